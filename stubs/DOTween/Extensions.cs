// Stand-in for DOTween's chained settings and its shortcuts on Transform and Material (DG.Tweening extensions).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each setter writes straight to the tween, so a null tween throws and a killed one is still
    /// changed, where DOTween's setters return such a tween untouched.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = t.delayLeft = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener On(object target, Tweener t)
        {
            t.target = target;
            return t;
        }

        private static Tweener Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = (TweenerCore<Vector3>)DOTween.To(getter, setter, endValue, duration);
            t.adjustEnd = (s, e) => new Vector3(s.x + Mathf.DeltaAngle(s.x, e.x), s.y + Mathf.DeltaAngle(s.y, e.y), s.z + Mathf.DeltaAngle(s.z, e.z));
            return On(target, t);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position, v => target.position = v, endValue, duration));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, bool useShortest360Route = true)
        {
            return Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, where true rounds the shaken position
        /// to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            return On(target, DOTween.Shake(() => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return On(target, DOTween.To(() => target.GetColor(property), c => target.SetColor(property, c), endValue, duration));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
