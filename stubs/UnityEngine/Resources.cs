// Stand-in for Unity's Resources and TextAsset (UnityEngine): real files under Resources folders, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        string textValue;
        public TextAsset() { }
        public TextAsset(string text) { textValue = text ?? ""; data = Encoding.UTF8.GetBytes(textValue); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                if (textValue != null) return textValue;
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return textValue = Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        public static List<string> searchPaths = new List<string>();
        static readonly string[] extensions = { "", ".txt", ".xml", ".json", ".bytes", ".csv" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        static IEnumerable<string> Roots()
        {
            foreach (var p in searchPaths) yield return p;
            yield return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        internal static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var root in Roots())
                foreach (var ext in extensions)
                {
                    var f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return f;
                }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var key = type.FullName + "|" + path;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object result;
            var file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                result = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Object) || type == typeof(GameObject))
                result = Placeholder(LastPart(path));
            else if (typeof(Component).IsAssignableFrom(type))
                result = type.IsAbstract ? null : Placeholder(LastPart(path)).AddComponent(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(TextAsset))
                result = (Object)Activator.CreateInstance(type, true);
            else
                result = null;
            if (result is null) return null;
            if (!(result is Component)) result.name = LastPart(path);
            cache[key] = result;
            return result;
        }

        static string LastPart(string path)
        {
            var i = path.LastIndexOfAny(new[] { '/', '\\' });
            return i < 0 ? path : path.Substring(i + 1);
        }

        internal static GameObject Placeholder(string name)
        {
            var go = new GameObject(name, true) { placeholder = true, inScene = false };
            GameObject.sceneObjects.Remove(go);
            return go;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object asset) { }
    }
}
