// Stand-in for Unity's UnityEngine.Object: names, instance ids, destroyed objects equal null, Instantiate (a deep copy of
// the whole GameObject tree, as Unity's serializer does it), Destroy (deferred to the end of the frame), DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        internal bool destroyed;
        string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
        public static Object Instantiate(Object original) => Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false);

        // 延迟到帧末销毁（t 秒后）
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj == null) return;
            Engine.destroyQueue.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !(c is Behaviour b && !b.enabled)) return t;
            return null;
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.instanceId = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform, st = src.transform;
            if (parent == null || worldPositionStays)
            {
                t.position = st.position;
                t.eulerAngles = st.eulerAngles;
            }
            foreach (var pair in map) if (pair.Value is GameObject g) g.isAsset = false;
            Engine.roots.Add(root);
            if (parent != null) t.Reparent(parent, worldPositionStays);
            foreach (var pair in map) if (pair.Value is MonoBehaviour mb) Engine.Register(mb);
            if (root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name, true) { tag = s.tag, activeSelf = s.activeSelf };
            if (s.transform is RectTransform) d.MakeRectTransform();
            d.transform.CopyLocal(s.transform);
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (Component c in s.components)
                if (!(c is Transform)) map[c] = d.AddComponentRaw(c.GetType());
            foreach (Transform child in s.transform.children)
                CopyTree(child.gameObject, map).transform.Attach(d.transform, -1);
            return d;
        }

        // 只复制 Unity 会序列化的字段：公有或 [SerializeField]（引擎自身组件的全部状态），以及自动属性的后备字段
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // For script types, the private compiler-made backing fields of
                    // auto-properties are copied as well. Unity serializes such a field only when
                    // it is marked [field: SerializeField], so a clone here keeps auto-property
                    // values that a Unity clone would not carry over.
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !f.Name.EndsWith("k__BackingField")) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case UnityEventBase ev:
                    // Unity 只复制面板里的持久调用，不复制运行时监听
                    UnityEventBase e = ev.CloneFor(o => o is null || !map.TryGetValue(o, out Object mo) ? o : mo);
                    e.RemoveAllListeners();
                    return e;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
            }
            Type type = v.GetType();
            if (type.IsValueType || depth > 10) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth));
                return list;
            }
            // Classes without [Serializable] and types from System namespaces, such as Dictionary,
            // are returned as the same reference, so the source and the clone share one instance.
            // Unity does not serialize these fields, so a Unity clone never receives the source's
            // object.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("System") == true) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
