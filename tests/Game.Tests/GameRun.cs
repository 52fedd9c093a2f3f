using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The program as the Player starts it: the server stand-in on a free port, then Global, with the Player's clicks.
    public abstract class GameRun : IDisposable
    {
        protected readonly GameServer.Server server;
        /// <summary>
        /// Filled by the server's threads, so every read and write takes this lock.
        /// </summary>
        protected readonly List<string> requests = new List<string>();

        protected GameRun(bool start = true)
        {
            // Done first, so that nothing the last test left behind sees this run's server or
            // objects.
            ResetStatics();
            // Game time runs ahead of the clock: enough pool threads that the server and WWW's blocking sends answer at once.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            // The game's Resources folder, located relative to the server's replies folder.
            var res = Path.GetFullPath(Path.Combine(GameServer.Server.FindReplies(), "../../../002_Assets/src/Assets/Resources"));
            // Added once only; the list persists from one test to the next.
            if (!Resources.searchPaths.Contains(res)) Resources.searchPaths.Add(res);
            // Port 0 lets the system pick a free port.
            server = new GameServer.Server(0, null) { Log = line => { lock (requests) requests.Add(line); } };
            server.Start();
            // Both the user and GM centres talk to this run's server.
            Singleton<ConfigMapping>.It.userCenter = Singleton<ConfigMapping>.It.gmCenter = server.Address;
            UnityEngine.Screen.SetResolution(640, 960, true);
            if (start)
            {
                new GameObject("Global").AddComponent<Global>();
                // Two seconds let Global start up before a test clicks anything.
                Wait(2);
            }
        }

        // A reply file of the server stand-in, to push it or a changed copy of it.
        protected static string Reply(string file)
        {
            return File.ReadAllText(Path.Combine(GameServer.Server.FindReplies(), file));
        }

        public void Dispose()
        {
            server.Stop();
            PlayerLoop.Reset();
        }

        // A fresh process: no objects, no listeners, no singletons, no saved prefs.
        static void ResetStatics()
        {
            PlayerLoop.Reset();
            UnityEngine.Random.seed = 1; // the same draws each run: the login scene's walking roles, the scenes' events
            // Messenger's listener table, taken as its first static dictionary field; clearing it
            // stops the last run's handlers from firing.
            var table = typeof(Messenger).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                .Select(f => f.GetValue(null)).OfType<IDictionary>().First();
            table.Clear();
            Global.It = null;
            // The scenes' statics point into destroyed scenes; queued event results belong to the last run.
            AdventureModel.SceneCtrl = null; AdventureModel.World = null; MiningModel.SceneCtrl = MiningModel.MeshSceneCtrl = null; MiningModel.World = null;
            EventsModel.EventsDataQueue.Clear();
            foreach (var type in typeof(Global).Assembly.GetTypes())
            {
                // Only concrete, non-generic types with a public parameterless constructor can
                // become Singleton<T>.
                if (type.IsAbstract || type.IsGenericTypeDefinition || type.GetConstructor(Type.EmptyTypes) == null) continue;
                Type single;
                // Types that break Singleton<>'s constraints or fail to load are skipped.
                try { single = typeof(Singleton<>).MakeGenericType(type); }
                catch (ArgumentException) { continue; }
                catch (TypeLoadException) { continue; }
                foreach (var field in single.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
                    if (!field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
            }
        }

        // From the login screen as a new player: register, play on the listed server, create the role through the
        // first story (skipped with its pass button) until scene "Adventure" (and its main screen, once that opens).
        protected void LogIn(string name = "tester")
        {
            ClickWhenShown("RegisterOrLoginButton");
            TypeInto("RegisterUserInput", name);
            TypeInto("RegisterPasswordInput", "123456");
            TypeInto("RegisterPasswordAgainInput", "123456");
            Click("AgreeCheckBox");
            Click("RegisterButton");
            ClickWhenShown("PlayButton");
            // A player with a role goes straight to "Adventure"; a new one gets startBtn first.
            WaitFor(() => Player.Program.FindActive("startBtn") != null || SceneManagerController.GetInstance().CurrentScene == "Adventure", 30);
            if (Player.Program.FindActive("startBtn") != null)
            {
                Click("startBtn");
                Click("10001");
                Click("sureBtn");
                Assert.True(WaitFor(() => Player.Program.FindActive("dialogBg") != null, 10));
                // Clicks through the story at most five times until the pass button appears.
                for (int i = 0; i < 5 && Player.Program.FindActive("passBtn") == null; i++) Click("bg");
                Click("passBtn");
                TypeInto("nameInput", name);
                Click("sureBtn");
            }
            Assert.True(WaitFor(() => SceneManagerController.GetInstance().CurrentScene == "Adventure", 30));
            // Not asserted: scene "Adventure" may be reached before its main screen opens.
            WaitFor(() => Player.Program.FindActive("AdventureMainView(Clone)") != null, 10);
        }

        // Clicks once the object shows (after a server reply, which may take longer than a frame), a frame later, as a
        // tap comes: the Start of the scripts just activated (which hooks their buttons) runs in the next frame.
        protected static void ClickWhenShown(string name, float seconds = 30)
        {
            WaitFor(() => Player.Program.FindActive(name) != null, seconds);
            PlayerLoop.Frame();
            Click(name);
        }

        protected static void Wait(float seconds)
        {
            // A condition that never holds runs the loop for the full time.
            PlayerLoop.RunUntil(() => false, seconds);
        }

        protected static bool WaitFor(Func<bool> done, float seconds = 5)
        {
            return PlayerLoop.RunUntil(done, seconds);
        }

        protected static void Click(string name)
        {
            // A failure shows the screen text, to tell what was open instead.
            Assert.True(Player.Program.FindActive(name) != null, "no active " + name + "\n" + ScreenText());
            Player.Program.Click(name);
            // One second after each click gives the reply and the new window time to show.
            Wait(1);
        }

        protected static void TypeInto(string name, string text)
        {
            Player.Program.TypeInto(name, text);
        }

        // The server's log: whether a line names that text, and how many do.
        protected bool Logged(string text)
        {
            lock (requests) return requests.Any(r => r.Contains(text));
        }

        protected int Count(string text)
        {
            lock (requests) return requests.Count(r => r.Contains(text));
        }

        protected static bool Open(string name)
        {
            return Player.Program.FindActive(name) != null;
        }

        protected static string ScreenText()
        {
            return Player.Program.Show();
        }

        protected static bool Shows(string text)
        {
            return ScreenText().Contains(text);
        }
    }
}
