// Stand-in for Unity's Resources and the plain assets (Sprite, Texture, Texture2D, TextAsset, AudioClip). A GameObject is
// built once from the prefab layout Assets/Resources/<path>.json (an inactive template for Instantiate); art has nothing
// behind it and is a blank placeholder named after the path; a TextAsset is the text of the file (any extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_Bytes;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Clear() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            if (type == typeof(Object)) type = File.Exists(FullPath(path) + ".json") ? typeof(GameObject) : typeof(TextAsset);
            if (cache.TryGetValue((path, type), out Object found) && found != null) return found;
            Object asset;
            if (type == typeof(GameObject))
                asset = File.Exists(FullPath(path) + ".json") ? Layout.LoadPrefab(path, FullPath(path) + ".json") : null;
            else if (type == typeof(TextAsset))
            {
                string file = FindFile(path);
                asset = file != null ? new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } : null;
            }
            else
            {
                // Any other asset type always gives a new blank instance named after the path,
                // even when no file exists, unlike Unity, which returns null for a missing asset.
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path;
            }
            if (asset != null) cache[(path, type)] = asset;
            return asset;
        }

        static string FullPath(string path) => Path.Combine(Engine.ResourcesRoot, path);
        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(FullPath(path));
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) return f;
            return null;
        }
    }
}
