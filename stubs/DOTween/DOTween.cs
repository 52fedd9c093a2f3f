// Stand-in for DOTween's entry point (DG.Tweening.DOTween): creates tweens and advances them with the player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
}

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// This stub's Ease lacks Flash, InFlash, OutFlash and InOutFlash, which the real DOTween Ease
    /// enum has.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent updater;

        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Step(float dt)
        {
            var now = tweens.ToArray();
            foreach (var t in now)
            {
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration, LerpColor, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            return new ShakeTweener(getter, setter, duration, strength, vibrato, randomness);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// This stub counts only playing, incomplete tweens. The real DOTween.IsTweening by default
        /// returns true for any active tween, including paused ones, unless alsoCheckIfIsPlaying is
        /// set.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            return tweens.Exists(t => t.active && t.playing && !t.complete && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)));
        }

        public static void Clear()
        {
            foreach (var t in tweens)
            {
                t.active = false;
            }
            tweens.Clear();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear)
            {
                return t;
            }
            if (ease == Ease.Unset)
            {
                ease = Ease.OutQuad;
            }
            int family = (ease - Ease.InSine) / 3, kind = (ease - Ease.InSine) % 3;
            Func<float, float> ein = x => EaseIn(family, x);
            if (kind == 0)
            {
                return ein(t);
            }
            if (kind == 1)
            {
                return 1 - ein(1 - t);
            }
            return t < 0.5f ? ein(t * 2) / 2 : 1 - ein(2 - t * 2) / 2;
        }

        private static float EaseIn(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case 1: case 2: case 3: case 4: return Mathf.Pow(t, family + 1);
                case 5: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
                case 6: return 1 - Mathf.Sqrt(Mathf.Max(0, 1 - t * t));
                case 7: return t <= 0 || t >= 1 ? t : -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f);
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - BounceOut(1 - t);
            }
        }

        private static float BounceOut(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
