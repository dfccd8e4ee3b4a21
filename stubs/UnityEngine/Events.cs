// Stand-in for Unity's UnityEngine.Events: UnityAction delegates, UnityEventBase with runtime listeners and persistent
// (inspector) calls, UnityEvent and UnityEvent<T0>. Persistent calls run first, by reflection, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class PersistentCall { public Object target; public string method; public object argument; }
        List<PersistentCall> persistent = new List<PersistentCall>();
        List<Delegate> listeners = new List<Delegate>();

        public void AddPersistentCall(Object target, string method, object argument = null) =>
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate d) => listeners.Add(d);

        protected void Call(Type[] types, object[] args, Action<Delegate> runListener)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null) continue;
                var methods = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == p.method).ToList();
                MethodInfo mi; object[] pass;
                if (p.argument != null)
                {
                    mi = methods.First(m => m.GetParameters().Length == 1);
                    Type t = mi.GetParameters()[0].ParameterType;
                    pass = new[] { t.IsInstanceOfType(p.argument) ? p.argument : t.IsEnum ? Enum.ToObject(t, Convert.ToInt32(p.argument)) : Convert.ChangeType(p.argument, t) };
                }
                else
                {
                    mi = methods.FirstOrDefault(m => m.GetParameters().Select(q => q.ParameterType).SequenceEqual(types))
                         ?? methods.First(m => m.GetParameters().Length == 0);
                    pass = mi.GetParameters().Length == 0 ? new object[0] : args;
                }
                mi.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, pass, null);
            }
            foreach (var d in listeners.ToArray()) runListener(d);
        }

        // Copy for Instantiate: the listeners as they are, persistent targets re-pointed by remap.
        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.listeners = new List<Delegate>(listeners);
            c.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument }).ToList();
            return c;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Call(Type.EmptyTypes, new object[0], d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Call(new[] { typeof(T0) }, new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
