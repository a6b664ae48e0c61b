// Stand-in for DOTween's static entry point and its generic tween extensions (DOTween.To,
// DOTween.KillAll, SetEase/SetDelay/OnUpdate/OnComplete, Kill/IsActive).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // the getter's owner counts as the target: once that object is destroyed the tween dies quietly
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Value(getter.Target as Object, getter, setter, endValue, duration, Lerp.Float);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return TweenManager.Value(getter.Target as Object, getter, setter, endValue, duration, Lerp.Vector2);
        }

        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // true: the tween runs on unscaled time, so it moves while Time.timeScale is 0
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // complete = true jumps to the end and fires OnComplete; false just stops
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.Kill(complete);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }
}
