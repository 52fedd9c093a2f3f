// Stand-in for Unity's GameObject, Component and Behaviour (UnityEngine): components, activation, lookups, SendMessage, placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool inScene = true;
        /// <summary>
        /// When set, GetComponent, GetComponent by name and GetComponentInChildren add a missing
        /// concrete component and return it instead of null, which Unity never does.
        /// </summary>
        internal bool placeholder;
        readonly Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { RefreshState(); }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
            RefreshState();
        }
        internal GameObject(string name, bool deferred)
        {
            this.name = name;
            transformValue = new Transform { gameObjectValue = this };
            components.Add(transformValue);
            sceneObjects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformValue; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool live { get { return inScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value) return;
            activeSelfValue = value;
            RefreshState();
        }
        public void SetActiveRecursively(bool state)
        {
            activeSelfValue = state;
            foreach (var t in transformValue.Descendants()) t.gameObject.activeSelfValue = state;
            RefreshState();
        }

        // Runs Awake/OnEnable/OnDisable for the whole hierarchy after an activation change.
        internal void RefreshState()
        {
            if (destroyed) return;
            foreach (var c in components.ToArray()) if (!c.destroyed) c.RefreshState();
            foreach (var child in transformValue.children.ToArray()) child.gameObject.RefreshState();
        }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: invalid type " + type); return null; }
            if (type == typeof(Transform)) return transformValue;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && FindComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            components.Add(c);
            c.RefreshState();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        static bool CanAdd(Type t) { return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters; }

        public Component GetComponent(Type type)
        {
            var c = FindComponent(type);
            if (c == null && placeholder && CanAdd(type)) c = AddComponent(type);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// Besides matching attached components by type name, this looks the name up among all
        /// loaded assemblies so it can add the component to a placeholder; Unity only searches what
        /// is attached.
        /// </summary>
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            var t = TypeByName(type);
            return t != null && placeholder && CanAdd(t) ? AddComponent(t) : null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        IEnumerable<GameObject> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transformValue.children.ToArray())
                foreach (var g in child.gameObject.Below(includeInactive)) yield return g;
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in Below(includeInactive)) { var c = g.FindComponent(type); if (c != null) return c; }
            // On a placeholder a miss among active objects is retried among inactive ones as well,
            // and failing that the component is added to this object itself; Unity returns null.
            if (!placeholder || !CanAdd(type)) return null;
            foreach (var g in Below(true)) { var c = g.FindComponent(type); if (c != null) return c; }
            return AddComponent(type);
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Below(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Below(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        /// <summary>
        /// Inactive objects are searched too, while Unity's GetComponentInParent without
        /// includeInactive returns components on active objects only.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = transformValue; t != null; t = t.parentValue) { var c = t.gameObject.FindComponent(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(new[] { this }, methodName, Messages.NoArg, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(new[] { this }, methodName, value, options); }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(Upwards(), methodName, Messages.NoArg, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(Upwards(), methodName, value, options); }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(Below(false).ToList(), methodName, Messages.NoArg, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Send(Below(false).ToList(), methodName, parameter, options); }
        List<GameObject> Upwards()
        {
            var list = new List<GameObject>();
            for (var t = transformValue; t != null; t = t.parentValue) list.Add(t.gameObject);
            return list;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.Trim('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentValue; ok = t != null && t.name == parts[i]; }
                if (ok && (!rooted || t.parentValue == null)) return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            bool wasLive = live;
            activeSelfValue = false;
            if (wasLive) RefreshState();
            foreach (var child in transformValue.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            transformValue.SetParentInternal(null, false);
            destroyed = true;
            sceneObjects.Remove(this);
        }

        // Shortcuts of Unity 4 (plain component lookups).
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        static readonly Dictionary<string, Type> typeNames = new Dictionary<string, Type>();
        internal static Type TypeByName(string name)
        {
            lock (typeNames)
            {
                if (typeNames.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
                    if (t != null) break;
                }
                return typeNames[name] = t;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue?.transform; } }
        public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        internal virtual void RefreshState() { }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            OnDestroying();
            destroyed = true;
            gameObjectValue?.components.Remove(this);
        }
        internal virtual void OnDestroying() { }

        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObjectValue.GetComponent(type); }
        public Component[] GetComponents(Type type) { return gameObjectValue.GetComponents(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t) { return gameObjectValue.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return gameObjectValue.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return gameObjectValue.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return gameObjectValue.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { gameObjectValue.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { gameObjectValue.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObjectValue.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObjectValue.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObjectValue.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectValue.BroadcastMessage(methodName, parameter, options); }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool enabledState;
        public bool enabled
        {
            get { return enabledValue; }
            set { if (enabledValue == value) return; enabledValue = value; if (!destroyed && gameObjectValue != null) RefreshState(); }
        }

        internal override void RefreshState()
        {
            bool should = !destroyed && gameObjectValue.live && enabledValue;
            if (should && !enabledState) { enabledState = true; OnEnabled(); }
            else if (!should && enabledState) { enabledState = false; OnDisabled(); }
        }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal override void OnDestroying()
        {
            if (enabledState) { enabledState = false; OnDisabled(); }
        }
    }

    static class Messages
    {
        internal static readonly object NoArg = new object();
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Candidates(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var m)) return m;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters && !list.Any(y => Same(x, y))));
                return cache[(type, name)] = list.ToArray();
            }
        }
        static bool Same(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }
        internal static MethodInfo Find(Type type, string name) { return Candidates(type, name).FirstOrDefault(m => m.GetParameters().Length == 0); }

        // Picks the method for an argument (NoArg = none): one parameter accepting it first, else none.
        static MethodInfo Pick(Type type, string name, object arg)
        {
            var cands = Candidates(type, name);
            if (arg != NoArg)
                foreach (var m in cands)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
            return cands.FirstOrDefault(m => m.GetParameters().Length == 0) ?? cands.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == NoArg);
        }

        internal static void Send(IList<GameObject> targets, string name, object arg, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in targets)
            {
                if (go.destroyed) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    var m = Pick(c.GetType(), name, arg);
                    if (m == null) continue;
                    received = true;
                    var ps = m.GetParameters();
                    object[] args = ps.Length == 0 ? null : new[] { arg == NoArg ? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) : arg };
                    Invoke(c, m, args);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }
    }
}
