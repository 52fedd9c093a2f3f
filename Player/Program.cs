// Stand-in for the Unity player (host's part): starts Global, runs the player loop in real time, takes clicks and typing as text commands and prints the open windows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Game;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Points use Unity's screen space: (0,0) is the bottom left and (640,960) the top right,
        /// the size set in Main.
        /// </summary>
        const string Usage = "usage: Player [--center URL] [--channel PC|Android|IOS] [--prefs FILE] [--settle SECONDS] [--quiet]\n"
            + "commands on standard input: click NAME[#N] | type NAME[#N] TEXT | drag NAME[#N] DX DY [HOLD] | press NAME[#N] [SECONDS] | swipe NAME[#N] left|right|up|down | wait SECONDS | show | quit\n"
            + "(NAME may be X,Y: a tap or press on the scene at that screen point, from the bottom left of 640x960)";

        /// <summary>
        /// Seconds of frames run after each command before the windows are printed, so replies and
        /// animations have time to land.
        /// </summary>
        static float settle = 1f;

        public static int Main(string[] args)
        {
            string center = null, channel = null;
            try
            {
                // A flag missing its value makes args[++i] throw IndexOutOfRangeException, and a
                // bad number throws FormatException; both end in the usage text and exit code 2.
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--center": center = args[++i]; break;
                        case "--channel": channel = args[++i]; break;
                        // Set before Global is created below, so it is already in place when the
                        // game starts.
                        case "--prefs": Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", args[++i]); break;
                        case "--settle": settle = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--quiet": UnityEngine.Debug.quiet = true; break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // The data files under Resources: copied beside the program by the build, else the project's folder.
            if (!Directory.Exists(Path.Combine(AppContext.BaseDirectory, "Resources")))
            {
                // A null result leaves the search paths as they are.
                var dir = FindUp("002_Assets/src/Assets/Resources");
                if (dir != null) Resources.searchPaths.Add(dir);
            }
            // Set before Global is created, so the game starts at the size the X,Y commands
            // assume.
            Screen.SetResolution(640, 960, true);
            if (center != null) Singleton<ConfigMapping>.It.userCenter = Singleton<ConfigMapping>.It.gmCenter = center.TrimEnd('/');
            // The build's channel (Config.xml <channel>): on Android/IOS the recharge panel and payments go through the game server.
            if (channel != null) Singleton<ConfigMapping>.It.currentChannnelType = (ConfigMapping.ChannnelTye)Enum.Parse(typeof(ConfigMapping.ChannnelTye), channel, true);

            new GameObject("Global").AddComponent<Global>();
            // Startup gets at least two seconds of frames, even when --settle is smaller.
            Run(Math.Max(2f, settle));
            Print();

            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // At most three parts: the third keeps the rest of the line, spaces included.
                var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (parts[0])
                    {
                        case "quit": return 0;
                        // show runs no frames and only prints.
                        case "show": break;
                        case "wait":
                            Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                            break;
                        case "click":
                            // The name is the whole rest of the line, so it may contain spaces;
                            // with no name, "" matches nothing and prints "(no active )".
                            Click(parts.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "");
                            Run(settle);
                            break;
                        case "type":
                            // A name with spaces ("Input Field"): the fewest words that name an active object.
                            var rest = parts[1] + (parts.Length > 2 ? " " + parts[2] : "");
                            // For "type Input Field hello world" the first try is "Input"; if
                            // nothing has that name, "Input Field" is tried. The last word is
                            // never taken into the name, and with no space the whole rest is the
                            // name and the text is "".
                            int cut = rest.IndexOf(' ');
                            while (cut > 0 && FindActive(rest.Substring(0, cut)) == null && rest.IndexOf(' ', cut + 1) > 0) cut = rest.IndexOf(' ', cut + 1);
                            TypeInto(cut > 0 ? rest.Substring(0, cut) : rest, cut > 0 ? rest.Substring(cut + 1) : "");
                            Run(settle);
                            break;
                        case "drag":
                            // parts[2] holds "DX DY [HOLD]", so the drag NAME cannot contain
                            // spaces; a missing part throws IndexOutOfRangeException and prints
                            // the usage text.
                            var move = parts[2].Split(' ');
                            Drag(parts[1], float.Parse(move[0], CultureInfo.InvariantCulture), float.Parse(move[1], CultureInfo.InvariantCulture),
                                move.Length > 2 ? float.Parse(move[2], CultureInfo.InvariantCulture) : 0f);
                            Run(settle);
                            break;
                        case "press":
                            // The default of 1 second equals FingerGestures.LongPressDuration, so
                            // by default a press on a point also sends OnLongPress.
                            Press(parts[1], parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 1f);
                            Run(settle);
                            break;
                        case "swipe":
                            Swipe(parts[1], (FingerGestures.SwipeDirection)Enum.Parse(typeof(FingerGestures.SwipeDirection), parts[2], true));
                            Run(settle);
                            break;
                        default:
                            // An unknown command skips Print.
                            Console.WriteLine(Usage);
                            continue;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
                {
                    Console.WriteLine(Usage);
                    continue;
                }
                Print();
            }
            if (Application.quitRequested) Console.WriteLine("(the game quit)");
            return 0;
        }

        // Frames at the pace of the clock, as on a device, so that replies from the server arrive in game time.
        static void Run(float seconds)
        {
            var clock = Stopwatch.StartNew();
            double start = Time.unscaledTime;
            // The 1e-4 tolerance keeps float drift in unscaledTime from adding one extra frame.
            while (Time.unscaledTime - start < seconds - 1e-4 && !Application.quitRequested)
            {
                PlayerLoop.Frame();
                double ahead = (Time.unscaledTime - start) - clock.Elapsed.TotalSeconds;
                // Sleeps only while game time is more than 1 ms ahead of the wall clock; a slow
                // frame is not made up.
                if (ahead > 0.001) Thread.Sleep((int)(ahead * 1000));
            }
        }

        static Transform UIRoot()
        {
            return Global.It != null ? Global.It.UIParentTransform : null;
        }

        /// <summary>
        /// Depth first, each parent before its children. An inactive object hides its whole
        /// subtree, even children that are active themselves, and t itself is never yielded.
        /// </summary>
        static IEnumerable<GameObject> ActiveBelow(Transform t)
        {
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf) continue;
                yield return child.gameObject;
                foreach (var go in ActiveBelow(child)) yield return go;
            }
        }

        // NAME#N: the Nth active object of that name, in screen order (rows of a list share their children's names).
        public static GameObject FindActive(string name)
        {
            var root = UIRoot();
            // A # at position 0 is part of the name. A suffix that is not a number, or is not
            // greater than 0, leaves the # in the name.
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash);
            else n = 1;
            var hit = root == null ? null : ActiveBelow(root).Where(go => go.name == name).Skip(n - 1).FirstOrDefault();
            // Else a scene object with a collider, which UICamera on a scene camera also hits (the world map's islands).
            return hit ?? UnityEngine.Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).Where(go => go.name == name).Skip(n - 1).FirstOrDefault();
        }

        // As NGUI's UICamera does on a tap: the OnClick message to the object. A scene object (found by its collider) is also
        // tapped where a camera shows it, and X,Y taps the scene at that screen point, as FingerGestures reports a tap (the mine).
        public static void Click(string name)
        {
            var go = FindActive(name);
            Vector2 point;
            if (go == null && TryPoint(name, out point)) Tap(point, 0f);
            else if (go == null) Console.WriteLine("(no active " + name + ")");
            else
            {
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                // Only an object outside the UI root also gets a tap, at the first camera that
                // projects it onto the screen; OnClick is sent before that tap. With no UI root
                // there is no tap.
                var seen = UIRoot() == null || go.transform.IsChildOf(UIRoot()) ? null : UnityEngine.Object.FindObjectsOfType<Camera>()
                    .Select(c => c.WorldToScreenPoint(go.transform.position)).Where(s => s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height);
                if (seen != null && seen.Any()) Tap(seen.First(), 0f);
            }
        }

        static bool TryPoint(string text, out Vector2 point)
        {
            var xy = text.Split(',');
            float x = 0, y = 0;
            // The text needs exactly one comma with a number on each side: "120,480" gives (120,
            // 480).
            bool ok = xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            point = new Vector2(x, y);
            return ok;
        }

        // A finger down at a screen point and up there after SECONDS; held long enough, FingerGestures' long press comes first.
        static void Tap(Vector2 point, float seconds)
        {
            FingerGestures.Send("OnFingerDown", point);
            // With 0 seconds the finger goes down and up in the same frame, so Click never
            // produces a long press.
            if (seconds > 0) Run(seconds);
            if (seconds >= FingerGestures.LongPressDuration) FingerGestures.Send("OnLongPress", point);
            FingerGestures.Send("OnFingerUp", point);
        }

        // Typing into an input sets its text; into a popup list, picks that item; into a web view, is its page's message (path?key=value).
        public static void TypeInto(string name, string text)
        {
            var go = FindActive(name);
            var input = go == null ? null : go.GetComponents<UIInput>().FirstOrDefault();
            var popup = go == null ? null : go.GetComponents<UIPopupList>().FirstOrDefault();
            var web = go == null ? null : go.GetComponents<WebViewHandler>().FirstOrDefault();
            // Only the first component of each kind is used, and the checks run in order: an input
            // wins over a popup list, which wins over a web view.
            if (input != null) input.value = text;
            else if (popup != null) popup.value = text;
            else if (web != null) web.ReceiveMessage(text);
            else Console.WriteLine("(no active input " + name + ")");
        }

        // As UICamera does on a drag: OnDragStart, OnDrag with the move, OnDragEnd to the object.
        // HOLD: seconds the finger rests at the end before it lets go (OnPress true/false around it, as a touch does).
        public static void Drag(string name, float dx, float dy, float hold = 0f)
        {
            var go = FindActive(name);
            if (go == null) { Console.WriteLine("(no active " + name + ")"); return; }
            // With no HOLD, OnPress is never sent; the whole move goes in a single OnDrag.
            if (hold > 0) go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
            // The hold runs frames between OnDrag and OnDragEnd.
            if (hold > 0) Run(hold);
            go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            if (hold > 0) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        // A finger held down for SECONDS: OnPress(true), OnPress(false), then OnClick as UICamera sends on release, unless its collider went off meanwhile.
        public static void Press(string name, float seconds)
        {
            var go = FindActive(name);
            Vector2 point;
            if (go == null && TryPoint(name, out point)) { Tap(point, seconds); return; }
            if (go == null) { Console.WriteLine("(no active " + name + ")"); return; }
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            Run(seconds);
            // Checked after the hold and before OnPress(false). All() is true when there are no
            // colliders, so an object without one still gets OnClick.
            bool hit = go.activeInHierarchy && go.GetComponents<Collider>().All(c => c.enabled);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (hit) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        // As FingerGestures' swipe recognizer does: the OnSwipe message with its direction (left, right, up, down) to the object.
        public static void Swipe(string name, FingerGestures.SwipeDirection direction)
        {
            var go = FindActive(name);
            // Unlike click and press, swipe has no X,Y form.
            if (go == null) Console.WriteLine("(no active " + name + ")");
            else go.SendMessage("OnSwipe", new SwipeGesture { Direction = direction }, SendMessageOptions.DontRequireReceiver);
        }

        static void Print()
        {
            Console.WriteLine(Show());
        }

        // The open windows: the UI root's active children, with their shown labels, inputs and buttons.
        public static string Show()
        {
            var text = new System.Text.StringBuilder();
            var root = UIRoot();
            if (root == null) return "";
            var game = typeof(Global).Assembly;
            // Only the root's direct children count as windows; each window is scanned together
            // with its active subtree.
            foreach (Transform window in root)
            {
                if (!window.gameObject.activeSelf) continue;
                // Only script types from Global's assembly are listed; components from other
                // assemblies are left out.
                var scripts = window.GetComponents<MonoBehaviour>().Where(m => m.GetType().Assembly == game).Select(m => m.GetType().Name);
                text.AppendLine("[" + window.name + "] " + string.Join(" ", scripts));
                var buttons = new List<string>();
                foreach (var go in new[] { window.gameObject }.Concat(ActiveBelow(window)))
                {
                    foreach (var label in go.GetComponents<UILabel>())
                        if (label.enabled && label.alpha > 0 && !string.IsNullOrEmpty(label.text))
                            text.AppendLine("  " + go.name + ": " + label.text.Replace("\n", "\\n"));
                    foreach (var input in go.GetComponents<UIInput>())
                        text.AppendLine("  " + go.name + " = \"" + input.value + "\"");
                    foreach (var popup in go.GetComponents<UIPopupList>())
                        text.AppendLine("  " + go.name + " = \"" + popup.value + "\"");
                    if (go.GetComponents<WebViewHandler>().Any())
                        text.AppendLine("  " + go.name + " (web view: type its page's messages)");
                    var toggle = go.GetComponents<UIToggle>().FirstOrDefault();
                    var button = go.GetComponents<UIButton>().FirstOrDefault();
                    // Each object gives at most one button entry: a toggle wins over a button,
                    // which wins over a click listener.
                    if (toggle != null) buttons.Add(go.name + (toggle.value ? "[x]" : "[ ]"));
                    else if (button != null) buttons.Add(go.name + (button.isEnabled ? "" : "(disabled)"));
                    else if (go.GetComponents<UIEventListener>().Any(l => l.onClick != null)) buttons.Add(go.name);
                }
                if (buttons.Count > 0) text.AppendLine("  buttons: " + string.Join(", ", buttons));
            }
            return text.ToString();
        }

        static string FindUp(string relative)
        {
            // The current directory is searched first, then the program's directory, each up to
            // the file system root; the first folder that exists is used.
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var path = Path.Combine(dir.FullName, relative);
                    if (Directory.Exists(path)) return path;
                }
            return null;
        }
    }
}
