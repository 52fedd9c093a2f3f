// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (UnityEngine): script messages, StartCoroutine/StopCoroutine, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string message)
        {
            var m = Messages.Find(GetType(), message);
            if (m == null) return;
            var r = Messages.Invoke(this, m, null);
            if (r is IEnumerator e && !destroyed) StartCoroutine(e);
        }

        internal override void RefreshState()
        {
            if (!awoken && !destroyed && gameObjectValue.live)
            {
                awoken = true;
                PlayerLoop.behaviours.Add(this);
                Call("Awake");
                if (destroyed) return;
            }
            base.RefreshState();
            if (awoken && !destroyed && !gameObjectValue.live) StopAllCoroutines();
        }
        internal override void OnEnabled() { Call("OnEnable"); }
        internal override void OnDisabled()
        {
            Call("OnDisable");
            if (destroyed || !gameObjectValue.live) StopAllCoroutines();
        }
        internal override void OnDestroying()
        {
            base.OnDestroying();
            StopAllCoroutines();
            if (awoken) Call("OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (destroyed || gameObjectValue == null || !gameObjectValue.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            Coroutines.running.Add(co);
            Coroutines.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, Messages.NoArg); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var cands = Messages.Candidates(GetType(), methodName).Where(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType)).ToArray();
            var m = cands.FirstOrDefault(x => x.GetParameters().Length == (value == Messages.NoArg ? 0 : 1)) ?? cands.FirstOrDefault();
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value == Messages.NoArg ? null : value };
            return StartCoroutine(Messages.Invoke(this, m, args) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(c => c == routine); }
        public void StopAllCoroutines() { Coroutines.Stop(c => ReferenceEquals(c.owner, this)); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.list.RemoveAll(i => ReferenceEquals(i.owner, this)); }
        public void CancelInvoke(string methodName) { Invokes.list.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName); }
        public bool IsInvoking() { return Invokes.list.Any(i => ReferenceEquals(i.owner, this)); }
        public bool IsInvoking(string methodName) { return Invokes.list.Any(i => ReferenceEquals(i.owner, this) && i.name == methodName); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutines.Wait wait;
        internal double until;
        internal int readyFrame;
        internal object waitingOn;
        internal bool done;
    }

    static class Coroutines
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Until }
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                co.waitingOn = null;
                switch (cur)
                {
                    case null: co.wait = Wait.Frame; co.readyFrame = Time.frameCount + 1; return;
                    case WaitForSeconds w: co.wait = Wait.Seconds; co.until = Time.timeD + w.seconds; return;
                    case WaitForFixedUpdate _: co.wait = Wait.Fixed; return;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; return;
                    case Coroutine c:
                        if (c.done) continue;
                        co.wait = Wait.Until; co.waitingOn = c; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    case AsyncOperation _:
                    case WWW _:
                        co.wait = Wait.Until; co.waitingOn = cur; return;
                    default: co.wait = Wait.Frame; co.readyFrame = Time.frameCount + 1; return;
                }
            }
        }

        static bool Ready(Coroutine co, Wait phase)
        {
            if (co.done) return false;
            switch (co.wait)
            {
                case Wait.Frame: return phase == Wait.Frame && Time.frameCount >= co.readyFrame;
                case Wait.Seconds: return phase == Wait.Frame && Time.timeD + 1e-6 >= co.until;
                case Wait.Until:
                    switch (co.waitingOn)
                    {
                        case Coroutine c: return c.done;
                        case AsyncOperation a: return a.isDone;
                        case WWW w: return w.isDone;
                    }
                    return true;
                default: return co.wait == phase;
            }
        }

        internal static void Resume(Wait phase)
        {
            foreach (var co in running.ToArray())
                if (Ready(co, phase)) Step(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            foreach (var w in running.ToArray())
                if (!w.done && w.wait == Wait.Until && w.waitingOn == co) Step(w);
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var co in running.ToArray()) if (which(co)) { co.done = true; running.Remove(co); }
        }
    }

    static class Invokes
    {
        internal class Entry { public MonoBehaviour owner; public string name; public double time; public float rate; }
        internal static readonly List<Entry> list = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            if (Messages.Find(owner.GetType(), name) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            list.Add(new Entry { owner = owner, name = name, time = Time.timeD + Math.Max(0f, time), rate = rate });
        }

        internal static void Run()
        {
            foreach (var e in list.ToArray())
            {
                if (!list.Contains(e) || e.time > Time.timeD + 1e-6) continue;
                if (e.owner.destroyed) { list.Remove(e); continue; }
                if (e.rate > 0) e.time += e.rate; else list.Remove(e);
                var m = Messages.Find(e.owner.GetType(), e.name);
                if (m != null) Messages.Invoke(e.owner, m, null);
            }
        }
    }
}
