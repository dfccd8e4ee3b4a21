// Stand-in for Unity's Component, Behaviour and MonoBehaviour. The messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy) are found by reflection, private ones included, and called by the Engine as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // 生命周期状态：Awake 已调用、Start 已调用、OnEnable 已调用（尚未 OnDisable）
        internal bool awoken, started, enableCalled, registered;
        internal Action awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;

        static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        /// <summary>
        /// Only these seven messages are bound, so this stub never calls FixedUpdate,
        /// OnApplicationQuit, OnValidate, trigger, collision or mouse messages, all of which Unity
        /// does call.
        /// </summary>
        static readonly string[] messages = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };

        internal void BindMessages()
        {
            if (!messageCache.TryGetValue(GetType(), out MethodInfo[] found))
            {
                found = new MethodInfo[messages.Length];
                for (int i = 0; i < messages.Length; i++)
                    for (Type t = GetType(); t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                        found[i] = t.GetMethod(messages[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messageCache[GetType()] = found;
            }
            Action[] bound = new Action[messages.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                MethodInfo m = found[i];
                if (m == null) continue;
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    var f = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), this, m);
                    bound[i] = () => StartCoroutine(f());
                }
                else if (m.ReturnType == typeof(void)) bound[i] = (Action)Delegate.CreateDelegate(typeof(Action), this, m);
                else bound[i] = () => m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            (awake, onEnable, start, update, lateUpdate, onDisable, onDestroy) = (bound[0], bound[1], bound[2], bound[3], bound[4], bound[5], bound[6]);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = null;
            for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            // A missing method throws MissingMethodException in this stub, whereas Unity logs an
            // error instead of throwing.
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
            if (co != null) co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
    }
}
