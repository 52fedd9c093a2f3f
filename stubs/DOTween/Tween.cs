// Stand-in for DOTween's Tween, Tweener and Sequence: delay, easing, loops, callbacks, a Sequence's timeline.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target, id;
        internal float delay, delayLeft, elapsed, clock;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease;
        internal bool active = true, playing = true, started, complete, relative, autoKill = true, nested;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            DOTween.Add(this);
        }

        internal abstract float LoopDuration { get; }
        internal virtual void Startup() { }
        internal abstract void Render(float fraction, int loop);
        internal virtual void RestartLoop() { }

        public float Duration(bool includeLoops = true)
        {
            return !includeLoops ? LoopDuration : loops < 0 ? float.PositiveInfinity : LoopDuration * loops;
        }

        public bool IsActive()
        {
            return active;
        }

        public bool IsPlaying()
        {
            return active && playing && !complete;
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public IEnumerator WaitForCompletion()
        {
            while (active && !complete)
            {
                yield return null;
            }
        }

        public void Complete()
        {
            if (!active || complete)
            {
                return;
            }
            // When loops is negative (infinite), this makes the current loop the last one, so the
            // tween jumps to that loop's end and completes. DOTween's Complete has no effect on a
            // tween with infinite loops.
            if (loops < 0)
            {
                loops = doneLoops + 1;
            }
            bool was = playing;
            playing = true;
            Advance(float.PositiveInfinity);
            playing = was;
        }

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                Complete();
            }
            if (!active)
            {
                return;
            }
            active = false;
            onKill?.Invoke();
        }

        internal void Advance(float dt)
        {
            if (!active || !playing || complete)
            {
                return;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            clock += dt;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0)
                {
                    return;
                }
                dt = -delayLeft;
                delayLeft = 0;
            }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            float d = LoopDuration, end = elapsed + dt;
            while (active)
            {
                float loopEnd = (doneLoops + 1) * d;
                if (end < loopEnd - 1e-5f)
                {
                    Render(Map(end - doneLoops * d), doneLoops);
                    elapsed = end;
                    onUpdate?.Invoke();
                    return;
                }
                Render(Map(d), doneLoops);
                elapsed = loopEnd;
                doneLoops++;
                onUpdate?.Invoke();
                onStepComplete?.Invoke();
                if (d <= 0 || loops >= 0 && doneLoops >= loops)
                {
                    complete = true;
                    onComplete?.Invoke();
                    if (autoKill && !nested)
                    {
                        Kill();
                    }
                    return;
                }
                if (loopType == LoopType.Restart)
                {
                    RestartLoop();
                }
            }
        }

        private float Map(float position)
        {
            float d = LoopDuration, p = d > 0 ? Mathf.Clamp01(position / d) : 1;
            if (loopType == LoopType.Yoyo && doneLoops % 2 == 1)
            {
                p = 1 - p;
            }
            return DOTween.Evaluate(ease, p);
        }

        internal virtual void Rewind()
        {
            if (started && active)
            {
                doneLoops = 0;
                Render(Map(0), 0);
            }
            elapsed = clock = 0;
            doneLoops = 0;
            delayLeft = delay;
            complete = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly float duration;
        private T start, end, endValue;
        internal Func<T, T, T> adjustEnd;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override float LoopDuration => duration;

        internal override void Startup()
        {
            start = getter();
            end = relative ? add(start, endValue) : endValue;
            if (adjustEnd != null)
            {
                end = adjustEnd(start, end);
            }
        }

        /// <summary>
        /// The loop index is ignored, so a LoopType.Incremental tween replays the same start-to-end
        /// range on every loop, just as Restart does. In DOTween, each Incremental loop continues
        /// from the end value of the loop before it.
        /// </summary>
        internal override void Render(float fraction, int loop)
        {
            setter(lerp(start, end, fraction));
        }
    }

    internal sealed class ShakeTweener : Tweener
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly float duration, randomness;
        private readonly Vector3 strength;
        private readonly int vibrato;
        private Vector3 start;
        private Vector3[] points;

        internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            ease = Ease.Linear;
        }

        internal override float LoopDuration => duration;

        internal override void Startup()
        {
            start = getter();
            int n = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float decay = 1 - (float)i / n, rad = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * decay;
                angle += 180 + UnityEngine.Random.Range(-randomness / 2, randomness / 2);
            }
        }

        internal override void Render(float fraction, int loop)
        {
            float x = Mathf.Clamp01(fraction) * (points.Length - 1);
            int i = Mathf.Min((int)x, points.Length - 2);
            setter(start + points[i] + (points[i + 1] - points[i]) * (x - i));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public int fired = -1;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration, lastStart;

        internal Sequence() : base(Ease.Linear) { }

        internal override float LoopDuration => duration;

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            // lastStart is set only when a tween is inserted, appended or joined. After
            // AppendCallback, InsertCallback or AppendInterval, Join therefore still lines up with
            // the last tween. DOTween's Join uses the position of the last tween, callback or
            // interval added.
            return Insert(lastStart, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.nested = true;
            items.Add(new Item { at = atPosition, tween = t });
            lastStart = atPosition;
            duration = Mathf.Max(duration, atPosition + t.delay + t.LoopDuration * Mathf.Max(1, t.loops));
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            duration = Mathf.Max(duration, atPosition);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Render(float fraction, int loop)
        {
            float position = fraction * duration;
            foreach (var item in items)
            {
                if (item.callback != null)
                {
                    if (position >= item.at - 1e-5f && item.fired != loop)
                    {
                        item.fired = loop;
                        item.callback();
                    }
                    continue;
                }
                var t = item.tween;
                float local = Mathf.Max(0, position - item.at);
                if (local < t.clock)
                {
                    t.Rewind();
                }
                if (local > t.clock)
                {
                    t.Advance(local - t.clock);
                }
            }
        }

        internal override void RestartLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].tween?.Rewind();
            }
        }

        internal override void Rewind()
        {
            RestartLoop();
            foreach (var item in items)
            {
                item.fired = -1;
            }
            elapsed = clock = 0;
            doneLoops = 0;
            delayLeft = delay;
            complete = false;
        }
    }
}
