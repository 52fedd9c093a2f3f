// Stand-in for Unity's engine services (UnityEngine): Debug, Application, Screen, Input, PlayerPrefs, attributes and small enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool quiet;
        public static void Log(object message) { if (!quiet) Console.WriteLine(Str(message)); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to highlight that object in the editor
        /// when the log entry is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { if (!quiet) Console.Error.WriteLine("Warning: " + Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// These four draw nothing in this stub, unlike Unity, whose DrawLine and DrawRay show
        /// lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        static string Str(object o) { return o == null ? "Null" : o.ToString(); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }

    public static class Application
    {
        public static bool quitRequested;
        static string root;
        static string Dir(string sub)
        {
            root = root ?? Path.Combine(Path.GetTempPath(), "unity-standin");
            var d = Path.Combine(root, sub);
            Directory.CreateDirectory(d);
            return d;
        }
        /// <summary>
        /// Always true in this stub; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Only logs the address, where Unity opens it in the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only sets quitRequested in this stub, while Unity's Quit shuts down a built player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The new size takes effect at once and the full flag is ignored; Unity applies a
        /// resolution change when the current frame ends and also switches full-screen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public sealed class Input
    {
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// No input device is read in this stub: touchCount is always 0, GetMouseButton always
        /// false and GetAxis 0 for any name, where Unity reports the live state.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static bool GetMouseButton(int button) { return false; }
        public static float GetAxis(string name) { return 0f; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> store;
        static Dictionary<string, string> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, string>();
                var file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    foreach (var line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) store[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return store;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                var c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Every set writes the whole file at once when PLAYERPREFS_FILE names one, and without it
        /// values live only in memory; Unity keeps changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, string value) { Store[key] = value; Save(); }
        public static void Save()
        {
            var file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (string.IsNullOrEmpty(file) || store == null) return;
            var sb = new StringBuilder();
            foreach (var kv in store) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
        }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Store.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Store.TryGetValue(key, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var i) ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Store.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue; }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
        public string componentMenu { get; }
        public int componentOrder { get; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

// Stand-in for Unity's UI namespace (UnityEngine.UI): the project's files import it but use none of its types.
namespace UnityEngine.UI
{
    static class NamespaceMarker { }
}
