// Stand-in for DOTween's core and plugin namespaces (DG.Tweening.Core, DG.Tweening.Plugins.Core,
// DG.Tweening.Plugins.Options; src/ imports them): the getter/setter delegates, the manager that
// advances every tween once a frame from EngineHost.lateTick, and the value interpolation.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineHost.lateTick += Update;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        // tweens created during this update (e.g. in OnComplete) first move on the next one
        static void Update()
        {
            float dt = Time.deltaTime;
            int count = tweens.Count;
            for (int k = 0; k < count; k++)
            {
                if (tweens[k].active)
                    tweens[k].Step(tweens[k].isIndependentUpdate ? Time.unscaledDeltaTime : dt);
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static int KillAll(bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        // a tween on a value: the start is read when it starts; the last step writes the end value exactly
        internal static Tweener Value<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            Tweener tw = new Tweener(target, duration);
            T start = default(T);
            tw.begin = () => start = getter();
            tw.apply = (p, done) => setter(done ? endValue : lerp(start, endValue, p));
            return tw;
        }

        // a punch: shakes around the start value and ends back on it
        internal static Tweener Punch(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Tweener tw = new Tweener(target, duration);
            Vector3 start = default(Vector3);
            tw.begin = () => start = getter();
            tw.apply = (p, done) =>
            {
                float k = done ? 0f : Plugins.Core.Lerp.PunchFactor(p, vibrato * duration, elasticity);
                setter(new Vector3(start.x + punch.x * k, start.y + punch.y * k, start.z + punch.z * k));
            };
            return tw;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    struct VectorOptions
    {
        internal bool snapping;
    }
}

namespace DG.Tweening.Plugins.Core
{
    static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float t, VectorOptions options)
        {
            Vector3 v = new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
            if (options.snapping)
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            return v;
        }

        internal static Color Color(Color a, Color b, float t)
        {
            return new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t));
        }

        // Euler angles turning each axis the short way round (RotateMode.Fast)
        internal static Vector3 Angles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Delta(a.x, b.x) * t, a.y + Delta(a.y, b.y) * t, a.z + Delta(a.z, b.z) * t);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
                d -= 360f;
            else if (d < -180f)
                d += 360f;
            return d;
        }

        // offset (in units of the punch vector) at progress p: `swings` half-swings (vibrato per second
        // times duration) that die out linearly; elasticity scales how far they go back past the start
        internal static float PunchFactor(float p, float swings, float elasticity)
        {
            float s = (float)Math.Sin(p * Math.PI * Math.Max(1, Math.Round(swings)));
            if (s < 0f)
                s *= Math.Max(0f, Math.Min(1f, elasticity));
            return s * (1f - p);
        }
    }
}
