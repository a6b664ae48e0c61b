// Stand-in for DOTween's tween types (DG.Tweening.Tween / Tweener, TweenCallback, Ease, RotateMode):
// a tween holds its timing, ease and callbacks; the value it drives is reached through two closures
// (read the start value when the tween starts, write the value for an eased progress).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        InBack,
        OutBack,
        InElastic
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal bool isIndependentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;

        bool started;
        float elapsed;

        internal Action begin;
        internal Action<float, bool> apply;

        // one frame of this tween; dt is the game's scaled delta time
        internal void Step(float dt)
        {
            if (hasTarget && target == null)
            {
                active = false;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
                return;
            if (!started)
            {
                started = true;
                if (!Run(begin))
                    return;
            }
            float time = elapsed - delay;
            bool done = time >= duration;
            float p = done ? 1f : EaseMath.Evaluate(ease, time / duration);
            if (!Run(() => apply(p, done)))
                return;
            Fire(onUpdate);
            if (done && active)
            {
                active = false;
                Fire(onComplete);
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            active = false;
            if (!complete || (hasTarget && target == null))
                return;
            if (!started)
            {
                started = true;
                if (!RunKilled(begin))
                    return;
            }
            if (RunKilled(() => apply(1f, true)))
                Fire(onComplete);
        }

        // getter/setter trouble kills the tween (like DOTween's safe mode) and is reported to EngineHost.errors; true when it went fine
        bool Run(Action a)
        {
            if (RunKilled(a))
                return true;
            active = false;
            return false;
        }

        static bool RunKilled(Action a)
        {
            try
            {
                a();
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.EngineHost.Report(e);
                return false;
            }
        }

        static void Fire(TweenCallback callback)
        {
            if (callback != null)
                RunKilled(() => callback());
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            Core.TweenManager.Add(this);
        }
    }

    // Robert Penner's easing equations for the eases the game uses; t runs 0..1
    static class EaseMath
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI * 0.5);
                case Ease.InBack:
                    return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Back + 1f) * t + Back) + 1f;
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f)
                        return t <= 0f ? 0f : 1f;
                    const double period = 0.3;
                    t -= 1f;
                    return (float)(-Math.Pow(2, 10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period));
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
