// Stand-in for Unity's Object (UnityEngine): names, fake-null after destruction, Instantiate with reference remapping, Destroy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            PlayerLoop.ScheduleDestroy(obj, Time.timeD + Math.Max(0f, t)); // the frame's own clock: a float Time.time can round past it and put off the destroy a frame
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, and every object is destroyed at once.
        /// Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            obj.DestroyNow();
        }
        /// <summary>
        /// The body is empty in this stub, so the target is not marked in any way. Unity keeps the
        /// target's root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal virtual void DestroyNow() { destroyed = true; }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in GameObject.sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
    }

    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, worldSpace, pos, rot);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                var clone = CloneGameObject(c.gameObject, parent, worldSpace, pos, rot, map);
                return map[c];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var root = Build(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            var t = root.transform;
            if (parent != null)
            {
                t.SetParentInternal(parent, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            else if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
            root.RefreshState();
            return root;
        }

        static GameObject Build(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelf;
            go.placeholder = src.placeholder;
            map[src] = go; map[src.transform] = go.transform;
            var st = src.transform; var t = go.transform;
            t.localPositionValue = st.localPositionValue; t.localRotationValue = st.localRotationValue; t.localScaleValue = st.localScaleValue;
            if (parent != null) { t.parentValue = parent.transform; parent.transform.children.Add(t); }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectValue = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children.ToArray()) Build(child.gameObject, go, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    bool unityRules = IsGameAssembly(t.Assembly);
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Unity serialises no C# delegates (UIEventListener.onClick, Action fields): a copy starts without them.
                        if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType) || unityRules && (fi.IsInitOnly || !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) || !UnitySerialized(fi.FieldType))) continue;
                        list.Add(fi);
                    }
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        // Unity serialises no field of a plain class without [Serializable] (a window's model): the copy keeps its own new one.
        static bool UnitySerialized(Type t)
        {
            if (t.IsArray) return UnitySerialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerialized(t.GetGenericArguments()[0]);
            // Any struct passes this check, and so do arrays and Lists nested inside one another,
            // because the test recurses on element types. Unity serialises a custom struct only
            // when it is marked [Serializable], and it serialises no nested containers such as
            // jagged arrays or a List of arrays.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable && t.Assembly != typeof(object).Assembly;
        }

        // The project's own scripts copy as Unity serialises them (public or [SerializeField] fields); stand-ins copy all their state but [NonSerialized] fields.
        static bool IsGameAssembly(Assembly a)
        {
            var n = a.GetName().Name;
            return n == "Game" || n.StartsWith("Game.") || n == "Assembly-CSharp";
        }

        // [Serializable] classes of the scripts or stand-ins are copied by value, as Unity serialises them inline.
        static readonly Dictionary<Type, bool> inlineCache = new Dictionary<Type, bool>();
        static bool Inline(Type t)
        {
            lock (inlineCache)
            {
                if (inlineCache.TryGetValue(t, out var b)) return b;
                b = t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable
                    && !typeof(IEnumerable).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    && t.Assembly.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine");
                return inlineCache[t] = b;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map, depth));
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy. Unity serialises a null field of a plain
                // [Serializable] class as a new empty instance, so its copy never holds null
                // there.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array arr:
                {
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map, depth));
                    return copy;
                }
                default:
                    // Past depth seven this returns the source's own object, so the original and
                    // the copy share it. Unity instead stops serialising nested inline classes at
                    // a depth of ten.
                    if (depth >= 7 || !Inline(value.GetType())) return value;
                    var inline = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, inline, map, depth + 1);
                    return inline;
            }
        }
    }
}
