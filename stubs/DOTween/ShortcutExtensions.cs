// Stand-in for DOTween's shortcut extensions (ShortcutExtensions for Transform, DOTweenModuleUI for
// RectTransform, Image and Text): each starts a tween from the component's current value.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return TweenManager.Value(target, () => target.position, v => target.position = v, endValue, duration,
                (a, b, t) => Lerp.Vector3(a, b, t, options));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored in this stub, and every rotation goes through
            // Lerp.Angles; in DOTween the RotateMode chooses how the rotation runs, for example
            // FastBeyond360 lets it turn past a full circle.
            return TweenManager.Value(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Angles);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Value(target, () => target.localScale, v => target.localScale = v, endValue, duration,
                (a, b, t) => Lerp.Vector3(a, b, t, default(VectorOptions)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return TweenManager.Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return TweenManager.Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.Value(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp.Vector2);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.Value(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp.Vector2);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Color);
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Color);
        }

        // only the alpha moves; the other channels stay whatever they are meanwhile
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.Value(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, Lerp.Float);
        }
    }
}
