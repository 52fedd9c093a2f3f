// Stand-in for Unity's Resources and TextAsset (UnityEngine): real files under Resources folders, plain view files, blank placeholders for art.
// View files: `<path>.prefab` under a Resources folder is a view. Load(path) / Load<GameObject> builds it once (cached, not in the
// scene) and returns its root, which takes the file's name as a Unity prefab does. Every object of it is still a placeholder:
// GetComponent adds what is absent and transform.Find makes missing children. Instantiate copies it, references remapped.
// Format: UTF-8 text, one object per line; `#` starts a comment line; blank lines are skipped. Indentation (spaces) gives the
// hierarchy: a line indented deeper than the one before is its child; the first line is the root, every other line is under it.
//   [!]Name: Component Component(field=value, field=value) ...
// The name is everything before the first ':' (trimmed, may hold spaces); `!` makes the object inactive. Components follow,
// separated by spaces: a type name (short name: the Game assembly first, then the global namespace, then UnityEngine, then
// the rest; or a full name), optionally with settings of its public or [SerializeField] fields or settable properties:
//   field=@Path/To/Object  an object of this view by its path from the root (`@` alone is the root), given as GameObject,
//                          Transform or the component of the field's type on it (added if absent)
//   field=[@a, @b]         a List<T> or T[] of such values
//   field=12 | 1.5 | true | "text with \" and \\" | Word   numbers, booleans, strings, enum names
//   field=(x, y, z)        a Vector3 (a Transform's localPosition, a BoxCollider's size)
// Settings are applied once the whole hierarchy exists; nothing runs until it is instantiated into the scene.
// An unknown type, field or path or a malformed line throws with the file name and line number.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
        /// <summary>
        /// The empty extension is tried first, so a path that already names its extension still
        /// finds the file here, whereas Unity expects the extension to be left out.
        /// </summary>
        static readonly string[] extensions = { "", ".txt", ".xml", ".json", ".bytes", ".csv" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static readonly Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();

        internal static void ClearCache() { cache.Clear(); views.Clear(); }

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
            // When no view or file matches, a new placeholder object, component or instance is
            // returned and cached, instead of the null that Unity gives for a missing asset; null
            // comes back only for abstract components or types that cannot be built this way.
            Object result;
            var file = FindFile(path);
            var view = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? FindView(path) : null;
            if (view != null)
            {
                if (!views.TryGetValue(view, out var root) || !root) views[view] = root = ViewFile.Build(view, LastPart(path));
                result = type == typeof(Object) || type == typeof(GameObject) ? root : root.GetComponent(type);
            }
            else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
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

        static string FindView(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var root in Roots())
            {
                var f = Path.Combine(root, path + ".prefab");
                if (File.Exists(f)) return f;
            }
            return null;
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

        /// <summary>
        /// This returns an operation that is already done and unloads nothing, and UnloadAsset
        /// below ignores its argument, whereas Unity frees the unreferenced or given assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object asset) { }
    }

    // Builds a view file (format at the top of this file).
    sealed class ViewFile
    {
        readonly string file;
        int line;
        GameObject root;

        ViewFile(string file) { this.file = file; }

        Exception Error(string message) { return new InvalidDataException(file + ":" + line + ": " + message); }

        internal static GameObject Build(string file, string name) { return new ViewFile(file).Build(name); }

        GameObject Build(string name)
        {
            var stack = new List<KeyValuePair<int, GameObject>>();
            var settings = new List<(int line, Component component, string field, string value)>();
            var inactive = new List<GameObject>();
            var lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                line = i + 1;
                var text = lines[i].TrimEnd();
                var body = text.TrimStart(' ');
                if (body.Length == 0 || body[0] == '#') continue;
                if (char.IsWhiteSpace(body[0])) throw Error("indent with spaces only");
                int indent = text.Length - body.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                if (root != null && stack.Count == 0) throw Error("a second root: indent it under the first line");
                int colon = body.IndexOf(':');
                var objName = (colon < 0 ? body : body.Substring(0, colon)).Trim();
                bool off = objName.StartsWith("!");
                if (off) objName = objName.Substring(1).Trim();
                if (objName.Length == 0) throw Error("an object without a name");
                var go = Resources.Placeholder(objName);
                if (root == null) root = go;
                else go.transform.SetParentInternal(stack[stack.Count - 1].Value.transform, false);
                stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                if (off) inactive.Add(go);
                if (colon >= 0) ReadComponents(go, body.Substring(colon + 1), settings);
            }
            if (root == null) { line = 0; throw Error("no objects"); }
            foreach (var s in settings)
            {
                line = s.line;
                var t = s.component.GetType();
                var member = Member(t, s.field) ?? throw Error(t.Name + " has no field " + s.field);
                try
                {
                    if (member is FieldInfo f) f.SetValue(s.component, Value(s.value, f.FieldType));
                    else ((PropertyInfo)member).SetValue(s.component, Value(s.value, ((PropertyInfo)member).PropertyType));
                }
                catch (Exception e) when (!(e is InvalidDataException)) { throw Error(t.Name + "." + s.field + "=" + s.value + ": " + (e.InnerException ?? e).Message); }
            }
            foreach (var go in inactive) go.SetActive(false);
            root.name = name;
            return root;
        }

        void ReadComponents(GameObject go, string text, List<(int, Component, string, string)> settings)
        {
            var listed = new List<Component>();
            int p = 0;
            while (true)
            {
                while (p < text.Length && text[p] == ' ') p++;
                if (p >= text.Length) return;
                int start = p;
                while (p < text.Length && text[p] != ' ' && text[p] != '(') p++;
                var typeName = text.Substring(start, p - start);
                var type = ComponentType(typeName);
                var c = go.components.FirstOrDefault(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
                listed.Add(c);
                while (p < text.Length && text[p] == ' ') p++;
                if (p >= text.Length || text[p] != '(') continue;
                int close = Close(text, p);
                foreach (var setting in Split(text.Substring(p + 1, close - p - 1)))
                {
                    int eq = setting.IndexOf('=');
                    if (eq <= 0) throw Error(typeName + ": expected field=value, not " + setting);
                    settings.Add((line, c, setting.Substring(0, eq).Trim(), setting.Substring(eq + 1).Trim()));
                }
                p = close + 1;
            }
        }

        // The index of the bracket closing the one at `open`, skipping quoted strings.
        int Close(string text, int open)
        {
            int depth = 0;
            for (int i = open; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '"') i = QuoteEnd(text, i);
                else if (ch == '(' || ch == '[') depth++;
                else if ((ch == ')' || ch == ']') && --depth == 0) return i;
            }
            throw Error("unclosed " + text[open]);
        }

        int QuoteEnd(string text, int start)
        {
            for (int i = start + 1; i < text.Length; i++)
            {
                if (text[i] == '\\') i++;
                else if (text[i] == '"') return i;
            }
            throw Error("unclosed string");
        }

        // Splits at top-level commas.
        List<string> Split(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char ch = i < text.Length ? text[i] : ',';
                if (ch == '"') i = QuoteEnd(text, i);
                else if (ch == '(' || ch == '[') depth++;
                else if (ch == ')' || ch == ']') depth--;
                else if (ch == ',' && depth == 0)
                {
                    var part = text.Substring(start, Math.Min(i, text.Length) - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static MemberInfo Member(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return f;
                var p = t.GetProperty(name, flags);
                if (p != null && p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        object Value(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (text.StartsWith("["))
            {
                if (Close(text, 0) != text.Length - 1) throw Error("malformed list " + text);
                bool array = type.IsArray;
                var element = array ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
                    : throw Error("a list given to a field of type " + type.Name);
                var items = Split(text.Substring(1, text.Length - 2)).Select(x => Value(x, element)).ToList();
                if (!array)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                var arr = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (text.StartsWith("@")) return Reference(text.Substring(1).Trim(), type);
            if (text.StartsWith("(") && type == typeof(Vector3))
            {
                var n = Split(text.Substring(1, text.Length - 2)).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new float[3]).ToArray();
                return new Vector3(n[0], n[1], n[2]);
            }
            var s = text;
            if (text.StartsWith("\""))
            {
                if (QuoteEnd(text, 0) != text.Length - 1) throw Error("malformed string " + text);
                var sb = new StringBuilder();
                for (int i = 1; i < text.Length - 1; i++) sb.Append(text[i] == '\\' ? text[++i] : text[i]);
                s = sb.ToString();
            }
            if (type == typeof(string) || type == typeof(object)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            throw Error("cannot write " + text + " into a field of type " + type.Name);
        }

        object Reference(string path, Type type)
        {
            var go = root;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = go.transform.children.FirstOrDefault(c => c.name == part);
                if (next == null) throw Error("no object @" + path + " in this view");
                go = next.gameObject;
            }
            if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return go;
            if (type == typeof(Transform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type)) throw Error("@" + path + " given to a field of type " + type.Name);
            var c = go.FindComponent(type);
            if (c == null && (type.IsAbstract || type.IsInterface)) throw Error("@" + path + " has no " + type.Name);
            return c ?? go.AddComponent(type);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Short names: the Game assembly first, then the global namespace, then UnityEngine, then the rest.
        Type ComponentType(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var type))
                {
                    var found = Assemblies().SelectMany(Types)
                        .Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                        .GroupBy(Rank).OrderBy(g => g.Key).FirstOrDefault()?.Distinct().ToList();
                    if (found != null && found.Count > 1) throw Error("component " + name + " is ambiguous: " + string.Join(", ", found.Select(t => t.AssemblyQualifiedName)));
                    type = found?[0];
                    if (type != null) types[name] = type;
                }
                return type ?? throw Error("unknown component type " + name);
            }
        }

        static int Rank(Type t)
        {
            if (t.Assembly.GetName().Name == "Game") return t.Namespace == "Game" ? 0 : 1;
            return t.Namespace == null ? 2 : t.Namespace == "UnityEngine" ? 3 : 4;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // The loaded assemblies and those they reference (a component's assembly may not be loaded yet).
        static IEnumerable<Assembly> Assemblies()
        {
            var seen = new Dictionary<string, Assembly>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                var n = a.GetName().Name;
                if (seen.ContainsKey(n) || Platform(n)) continue;
                seen[n] = a;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (seen.ContainsKey(r.Name) || Platform(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
            }
            return seen.Values;
        }

        static bool Platform(string n) { return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib"; }
    }
}
