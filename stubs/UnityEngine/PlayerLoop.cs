// Stand-in for Unity's player loop and Time (UnityEngine); PlayerLoop is the host's API (not Unity's) to run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();

        internal static void ScheduleDestroy(Object obj, double at)
        {
            if (!pendingDestroys.Any(p => ReferenceEquals(p.Key, obj))) pendingDestroys.Add(new KeyValuePair<Object, double>(obj, at));
        }

        public static void Frame()
        {
            if (WWW.inFlight > 0) Thread.Sleep((int)(Time.unscaledDelta * 1000)); // a reply takes real time: frames keep the clock's pace
            Time.frameCount++;
            // Every frame advances by a fixed 0.02 s, or 1/captureFramerate when that is set,
            // whatever real time passed, whereas Unity measures each frame's real duration.
            Time.unscaledDeltaTime = Time.unscaledDelta;
            Time.deltaTimeValue = Time.unscaledDelta * Time.timeScale;
            Time.timeD += Time.deltaTimeValue;
            Time.unscaledD += Time.unscaledDelta;
            behaviours.RemoveAll(b => b.destroyed);
            RunStarts();

            Time.inFixed = true;
            while (Time.fixedD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
            {
                Time.fixedD += Time.fixedDeltaTime;
                Message("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Wait.Fixed);
            }
            Time.inFixed = false;

            RunStarts();
            Message("Update");
            Coroutines.Resume(Coroutines.Wait.Frame);
            Invokes.Run();
            Message("LateUpdate");
            Coroutines.Resume(Coroutines.Wait.EndOfFrame);

            foreach (var p in pendingDestroys.ToArray())
            {
                if (p.Value > Time.timeD + 1e-6) continue;
                pendingDestroys.Remove(p);
                if (p.Key) p.Key.DestroyNow();
            }
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Run(float seconds)
        {
            double game = Time.timeD + seconds - 1e-6, real = Time.unscaledD + seconds - 1e-6;
            while (Time.timeScale > 0 ? Time.timeD < game : Time.unscaledD < real) Frame();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.unscaledD + maxSeconds;
            while (!done())
            {
                if (Time.unscaledD >= end - 1e-6) return done();
                Frame();
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var go in GameObject.sceneObjects.ToArray()) if (go.transform.parentValue == null && !go.destroyed) go.DestroyNow();
            GameObject.sceneObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Coroutines.running.Clear();
            Invokes.list.Clear();
            Resources.ClearCache();
            Time.timeD = Time.unscaledD = Time.fixedD = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.captureFramerate = 0;
            Time.deltaTimeValue = Time.unscaledDeltaTime = 0f;
            Physics.ResetState();
            Application.quitRequested = false;
            PlayerPrefs.DeleteAll();
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.enabledState || b.destroyed) continue;
                b.started = true;
                b.Call("Start");
            }
        }

        static void Message(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.enabledState && !b.destroyed && b.started) b.Call(message);
        }
    }

    public sealed class Time
    {
        internal static double timeD, unscaledD, fixedD;
        internal static float unscaledDelta = 0.02f, deltaTimeValue;
        internal static bool inFixed;
        static int captureRate;

        public static float time { get { return (float)(inFixed ? fixedD : timeD); } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : deltaTimeValue; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)fixedD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        /// <summary>
        /// Returns the simulated unscaled clock, the same as unscaledTime, and not wall-clock time
        /// since startup as Unity does.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static int captureFramerate
        {
            get { return captureRate; }
            set { captureRate = value; unscaledDelta = value > 0 ? 1f / value : 0.02f; }
        }
    }
}
