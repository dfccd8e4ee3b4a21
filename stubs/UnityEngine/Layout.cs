// Stand-in for Unity's scene and prefab files (not a Unity API): builds GameObjects from the JSON layouts of
// Assets/Scenes/<name>.json ({"roots": [...]}) and Assets/Resources/<path>.json (one object). Field values are set as the
// inspector would, converted by the field's type; references are paths inside the same file, else Resources paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
namespace UnityEngine
{
    internal static class Layout
    {
        static Dictionary<string, Type> types;

        class FileContext
        {
            public string file;
            public List<GameObject> roots = new List<GameObject>();
            public List<(object target, JObject values)> pending = new List<(object, JObject)>();
        }

        internal static GameObject LoadPrefab(string path, string file)
        {
            var ctx = new FileContext { file = file };
            GameObject go = Build(JObject.Parse(File.ReadAllText(file)), null, ctx);
            ctx.roots.Add(go);
            Apply(ctx);
            return go;
        }

        // 场景：先建好全部物体并赋值，再按创建顺序 Awake/OnEnable
        internal static void LoadScene(string name)
        {
            var ctx = new FileContext { file = Path.Combine(Engine.ScenesRoot, name + ".json") };
            foreach (JObject o in JObject.Parse(File.ReadAllText(ctx.file))["roots"] ?? new JArray())
                ctx.roots.Add(Build(o, null, ctx));
            Apply(ctx);
            var all = new List<GameObject>();
            void Collect(GameObject go)
            {
                all.Add(go);
                foreach (Transform c in go.transform.children) Collect(c.gameObject);
            }
            ctx.roots.ForEach(Collect);
            foreach (GameObject go in all) go.isAsset = false;
            Engine.roots.AddRange(ctx.roots);
            foreach (GameObject go in all)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) Engine.Register(mb);
            foreach (GameObject root in ctx.roots)
                if (root.activeInHierarchy) Engine.Activate(root);
        }

        static GameObject Build(JObject o, Transform parent, FileContext ctx)
        {
            var go = new GameObject((string)o["name"] ?? "GameObject", true) { activeSelf = (bool?)o["active"] ?? true };
            if (o["tag"] != null) go.tag = (string)o["tag"];
            if (parent != null) go.transform.Attach(parent, -1);
            foreach (JObject c in o["components"] ?? new JArray())
            {
                string typeName = (string)c["type"];
                if (typeName == "RectTransform") go.MakeRectTransform();
                Type type = FindType(typeName);
                if (type == null) { Debug.LogWarning("layout " + ctx.file + ": no component type " + typeName); continue; }
                ctx.pending.Add((typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponentRaw(type), c));
            }
            foreach (JObject child in o["children"] ?? new JArray()) Build(child, go.transform, ctx);
            return go;
        }

        static void Apply(FileContext ctx)
        {
            foreach (var (target, values) in ctx.pending) SetMembers(target, values, ctx);
        }

        static void SetMembers(object target, JObject values, FileContext ctx)
        {
            foreach (JProperty p in values.Properties())
            {
                if (p.Name == "type" && target is Component) continue;
                // An exact-case name match is tried first, then a case-insensitive one, and
                // FindMember also accepts public property setters. Unity's serializer matches
                // field names exactly and never calls property setters, so a layout can set values
                // here that a Unity scene could not.
                MemberInfo m = FindMember(target.GetType(), p.Name, StringComparison.Ordinal) ?? FindMember(target.GetType(), p.Name, StringComparison.OrdinalIgnoreCase);
                if (m == null) { Debug.LogWarning("layout " + ctx.file + ": " + target.GetType().Name + " has no field " + p.Name); continue; }
                Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                object current = m is FieldInfo cf ? cf.GetValue(target) : ((PropertyInfo)m).CanRead ? ((PropertyInfo)m).GetValue(target) : null;
                object value;
                if (typeof(UnityEventBase).IsAssignableFrom(mt))
                {
                    var ev = (UnityEventBase)(current ?? Activator.CreateInstance(mt, true));
                    foreach (JObject call in p.Value)
                    {
                        Object callTarget = Resolve((string)call["target"], typeof(GameObject), ctx);
                        if (call["component"] != null) callTarget = (callTarget as GameObject)?.GetComponent(FindType((string)call["component"]));
                        if (callTarget == null) { Debug.LogWarning("layout " + ctx.file + ": no call target " + call); continue; }
                        ev.AddPersistentCall(callTarget, (string)call["method"], call["argument"] is JValue a ? Plain(a) : null);
                    }
                    value = ev;
                }
                else value = Convert(p.Value, mt, current, ctx);
                if (m is FieldInfo field) field.SetValue(target, value);
                else ((PropertyInfo)m).SetValue(target, value);
            }
        }

        // 公有字段、[SerializeField] 私有字段，或公有属性的 setter
        static MemberInfo FindMember(Type type, string name, StringComparison cmp)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (string.Equals(f.Name, name, cmp) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) return f;
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (string.Equals(p.Name, name, cmp) && p.SetMethod != null && p.SetMethod.IsPublic) return p;
            }
            return null;
        }

        static object Plain(JValue v) => v.Type switch
        {
            JTokenType.Integer => (long)v >= int.MinValue && (long)v <= int.MaxValue ? (object)(int)v : (long)v,
            JTokenType.Float => (float)v,
            _ => v.Value,
        };

        static object Convert(JToken tok, Type t, object current, FileContext ctx)
        {
            if (tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return (string)tok;
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive || t == typeof(decimal)) return tok.ToObject(t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] v = tok.ToObject<float[]>();
                float At(int i, float d) => i < v.Length ? v[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resolve((string)tok, t, ctx);
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                var arr = Array.CreateInstance(e, tok.Count());
                int i = 0;
                foreach (JToken item in tok) arr.SetValue(Convert(item, e, null, ctx), i++);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JToken item in tok) list.Add(Convert(item, t.GetGenericArguments()[0], null, ctx));
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(t);
                Type[] kv = t.GetGenericArguments();
                foreach (JProperty p in ((JObject)tok).Properties())
                    dict[Convert(new JValue(p.Name), kv[0], null, ctx)] = Convert(p.Value, kv[1], null, ctx);
                return dict;
            }
            if (tok is JObject o)
            {
                object obj = current ?? Activator.CreateInstance(t, true);
                SetMembers(obj, o, ctx);
                return obj;
            }
            return tok.ToObject(t);
        }

        // 路径：先在同一文件内找（"Root/child/child"），再当作 Resources 路径
        static Object Resolve(string path, Type t, FileContext ctx)
        {
            if (path == null) return null;
            if (!typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)) return Resources.Load(path, t);
            string[] parts = path.Split('/', 2);
            GameObject go = null;
            foreach (GameObject root in ctx.roots)
                if (root.name == parts[0] && (parts.Length == 1 ? root.transform : root.transform.Find(parts[1])) is Transform found)
                {
                    go = found.gameObject;
                    break;
                }
            go ??= Resources.Load(path, typeof(GameObject)) as GameObject;
            Object result = go == null ? null : t == typeof(GameObject) ? go : go.GetComponent(t);
            if (result == null) Debug.LogWarning("layout " + ctx.file + ": no " + t.Name + " at " + path);
            return result;
        }

        // 组件类型：按简单类名在 UnityEngine 与 Assembly-CSharp 中查找
        internal static Type FindType(string name)
        {
            if (types == null)
            {
                try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
                types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a == typeof(Object).Assembly || a.GetName().Name == "Assembly-CSharp")
                        foreach (Type t in a.GetTypes())
                            if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !types.ContainsKey(t.Name)) types[t.Name] = t;
            }
            // If two component classes in the searched assemblies share a simple name, the one
            // seen first wins. Unity tells scripts apart by their script asset, not by class name.
            return types.TryGetValue(name, out Type type) ? type : null;
        }
    }
}
