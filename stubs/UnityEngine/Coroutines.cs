// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds(Realtime), WaitForEndOfFrame,
// WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation. Time is the Engine's simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        object waitingFor;
        int readyFrame, endOfFrame = -1;
        float readyTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => endOfFrame >= 0;
        internal bool Ready => !done && (waitingFor switch
        {
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            _ => endOfFrame < 0 && Time.frameCount >= readyFrame && Time.time >= readyTime,
        });
        internal bool ReadyAtEndOfFrame => !done && endOfFrame >= 0 && Time.frameCount >= endOfFrame;

        // 运行到下一个 yield；嵌套的 IEnumerator 立即开始，结束后回到外层
        internal void Advance()
        {
            waitingFor = null;
            endOfFrame = -1;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Stop();
                    foreach (Coroutine w in waiters.ToArray())
                        if (w.waitingFor == this) w.Advance();
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine c)
                {
                    if (c.done) continue;
                    c.waiters.Add(this);
                }
                waitingFor = y;
                readyFrame = Time.frameCount + 1;
                readyTime = y is WaitForSeconds s ? Time.time + s.seconds : 0;
                if (y is WaitForEndOfFrame) endOfFrame = Engine.inFrame && !Engine.pastEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// In this stub it resumes one frame later, like yield null, unlike Unity, which resumes after
    /// the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    /// <summary>
    /// Has no completed event or priority, both of which Unity's AsyncOperation provides.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal string sceneName;
    }
}
