// Stand-in for DOTween's DG.Tweening.DOTween and its enums: the tween manager, stepped by the engine's frames.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour
    {
        ErrorsOnly = 2
    }

    // Only the eases the game uses; OutQuad is DOTween's default.
    public enum Ease
    {
        InOutSine = 4,
        OutQuad = 6,
        InCubic = 8,
        OutCubic = 9,
        InBack = 26,
        InBounce = 29
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        LocalAxisAdd = 3
    }

    public enum PathType
    {
        CatmullRom = 1
    }

    public enum PathMode
    {
        Full3D = 1
    }

    public static class DOTween
    {
        internal static bool useSafeMode = true;
        private static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            Host.Frame += Update;
            Host.Resetting += KillAllNow;
        }

        // Only the safe mode setting has an effect here (recycling and log level change nothing).
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return FloatTo(null, getter, setter, endValue, duration);
        }

        // The "virtual" tween: calls setter with a float going from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, null, e => setter(startValue + (endValue - startValue) * e));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static Tweener FloatTo(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ValueTween(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        internal static Tweener VectorTo(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ValueTween(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        internal static Tweener ColorTo(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return ValueTween(target, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        // A tween of a value read by getter and written by setter; start is read when the tween starts.
        internal static Tweener ValueTween<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            System.Func<T, T, float, T> lerp, System.Func<T, T, T> add)
        {
            T start = default(T);
            T end = endValue;
            bool fromSet = false;
            var tweener = new Tweener(target, duration, () =>
            {
                if (!fromSet)
                {
                    start = getter();
                }
            }, e => setter(lerp(start, end, e)));
            tweener.from = isRelative =>
            {
                T current = getter();
                start = isRelative ? add(current, endValue) : endValue;
                end = current;
                fromSet = true;
                setter(start);
            };
            return tweener;
        }

        internal static void Add(Tween tween)
        {
            Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        internal static List<Tween> WithTarget(object target)
        {
            return Tweens.FindAll(t => t.active && Equals(t.target, target));
        }

        // Runs a callback; in safe mode an exception in it is logged and play goes on, as DOTween does.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            if (!useSafeMode)
            {
                callback();
                return;
            }
            try
            {
                callback();
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.active || tween.sequenceParent != null)
                {
                    continue;
                }
                if (!useSafeMode)
                {
                    tween.Update(deltaTime);
                    continue;
                }
                try
                {
                    tween.Update(deltaTime);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogWarning("DOTween: a tween's target or value failed, the tween was killed: " + e.Message);
                    tween.DoKill();
                }
            }
        }

        private static void KillAllNow()
        {
            foreach (var tween in Tweens)
            {
                tween.active = false;
            }
            Tweens.Clear();
            useSafeMode = true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.InOutSine:
                    return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                case Ease.InBack:
                    // The overshoot is fixed at DOTween's default, 1.70158, whereas real DOTween
                    // lets an overload of SetEase change it.
                    return t * t * (2.70158f * t - 1.70158f);
                case Ease.InBounce:
                    return 1 - OutBounce(1 - t);
                default:
                    return -t * (t - 2);
            }
        }

        private static float OutBounce(float t)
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

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
