// Stand-in for DOTween's extension classes: tween control, tween settings, and the shortcuts the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            if (t.active)
            {
                t.DoKill();
            }
        }

        // Sends the tween to its end and fires OnComplete (nothing for infinite loops or nested tweens).
        public static void Complete(this Tween t)
        {
            if (!t.active || t.sequenceParent != null || t.loops < 0)
            {
                return;
            }
            t.elapsedDelay = t.delay;
            t.Goto(t.FullDuration, false);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : (loops < -1 ? -1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Sets the target to the given value (added to the current one when relative) at once and tweens back.
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t.from != null && !t.startupDone)
            {
                t.from(isRelative);
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath)
        {
            t.endValue.isClosedPath = closePath;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// withCallbacks is ignored in this stub; in DOTween it only decides whether callbacks
        /// inside Sequences fire. Here OnComplete of a top-level tween fires either way.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            var tweens = DOTween.WithTarget(target);
            foreach (var tween in tweens)
            {
                tween.Complete();
            }
            return tweens.Count;
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.VectorTo(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.VectorTo(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // LocalAxisAdd turns by endValue (degrees, may exceed 360) about the local axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration, () => start = target.rotation, e => target.rotation =
                mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(endValue * e) : Quaternion.Lerp(start, Quaternion.Euler(endValue), e));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Vibrate(target, duration, punch, vibrato, elasticity, true);
        }

        // Deterministic: the randomness of the shake's direction is not reproduced.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return Vibrate(target, duration, new Vector3(strength, strength, strength), vibrato, 1, fadeOut);
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            var p = new Path(path);
            return new TweenerCore<Vector3, Path, PathOptions>(target, duration, p, () => p.Start(target.position), e => target.position = p.GetPoint(e));
        }

        // The scale swings about its start value (vibrato swings a second, backward swings times
        // backScale, shrinking when fadeOut) and ends there.
        private static Tweener Vibrate(Transform target, float duration, Vector3 amount, int vibrato, float backScale, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            float swings = Mathf.Max(1, (int)(vibrato * duration));
            return new Tweener(target, duration, () => start = target.localScale, e =>
            {
                float wave = e >= 1 ? 0 : Mathf.Sin(Mathf.PI * swings * e);
                wave *= (wave < 0 ? backScale : 1) * (fadeOut ? 1 - e : 1);
                target.localScale = start + amount * wave;
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.FloatTo(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }
    }

    // DOTween Pro's manager of a GameObject's DOTweenAnimations; the game only toggles it.
    public class DOTweenVisualManager : MonoBehaviour
    {
    }
}
