// Stand-in for DOTween's Tween, Tweener, Sequence, TweenerCore and Path: timing, loops, callbacks, nesting.
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal float position;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool autoKill = true;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool isComplete;
        internal bool gotoByUpdate;
        internal Sequence sequenceParent;
        internal float sequencedPosition;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal virtual void Startup()
        {
        }

        // Applies the tween at a time inside one loop (0..duration), already mirrored for yoyo.
        internal abstract void ApplyAt(float time);

        internal void Update(float deltaTime)
        {
            if (!isPlaying || isComplete)
            {
                return;
            }
            if (DOTween.useSafeMode && target is Object unityTarget && unityTarget == null)
            {
                DoKill();
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + deltaTime, true);
        }

        // Moves the tween to a time since its start (delay excluded), firing its callbacks.
        internal void Goto(float to, bool byUpdate)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!playedOnce && byUpdate)
            {
                playedOnce = true;
                DOTween.Fire(onStart);
            }
            gotoByUpdate = byUpdate;
            bool complete = to >= FullDuration;
            position = complete ? FullDuration : to;
            int loop = complete ? loops - 1 : (duration > 0 ? (int)(to / duration) : 0);
            float time = complete ? duration : to - loop * duration;
            ApplyAt(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - time : time);
            if (complete && !isComplete && active)
            {
                isComplete = true;
                DOTween.Fire(onComplete);
                if (autoKill && sequenceParent == null)
                {
                    DoKill();
                }
            }
        }

        internal virtual void DoKill()
        {
            active = false;
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly System.Action startup;
        private readonly System.Action<float> apply;
        internal System.Action<bool> from;

        // startup reads the start value when the tween starts; apply sets the value for an eased 0..1.
        internal Tweener(object target, float duration, System.Action startup, System.Action<float> apply)
            : base(target, duration)
        {
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            if (startup != null)
            {
                startup();
            }
        }

        internal override void ApplyAt(float time)
        {
            apply(DOTween.Evaluate(easeType, duration > 0 ? time / duration : 1));
        }
    }

    // Plays its children by its own time; they leave the manager and are killed with it.
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();

        internal Sequence()
            : base(null, 0)
        {
        }

        internal void Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            tween.sequenceParent = this;
            tween.autoKill = false;
            tween.sequencedPosition = atPosition + tween.delay;
            tween.delay = 0;
            tween.elapsedDelay = 0;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            children.Add(tween);
            duration = Mathf.Max(duration, tween.sequencedPosition + tween.FullDuration);
        }

        internal override void ApplyAt(float time)
        {
            foreach (var child in children)
            {
                if (!active)
                {
                    return;
                }
                if (time >= child.sequencedPosition || child.startupDone)
                {
                    child.Goto(Mathf.Max(0, time - child.sequencedPosition), gotoByUpdate);
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var child in children)
            {
                child.active = false;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 endValue;

        internal TweenerCore(object target, float duration, T2 endValue, System.Action startup, System.Action<float> apply)
            : base(target, duration, startup, apply)
        {
            this.endValue = endValue;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Empty in this stub. DOTween's PathOptions carries path settings such as isClosedPath, which
    /// this stub keeps on Path instead.
    /// </summary>
    public struct PathOptions
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // A Catmull-Rom path through the start position and the given waypoints, at an even speed per segment length.
    public class Path
    {
        internal readonly Vector3[] waypoints;
        internal bool isClosedPath;
        private Vector3[] points;
        private float[] lengths;
        private float totalLength;

        internal Path(Vector3[] waypoints)
        {
            this.waypoints = waypoints;
        }

        internal void Start(Vector3 from)
        {
            var list = new List<Vector3> { from };
            list.AddRange(waypoints);
            if (isClosedPath)
            {
                list.Add(from);
            }
            points = list.ToArray();
            lengths = new float[points.Length - 1];
            totalLength = 0;
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = (points[i + 1] - points[i]).magnitude;
                totalLength += lengths[i];
            }
        }

        internal Vector3 GetPoint(float percentage)
        {
            float distance = Mathf.Clamp01(percentage) * totalLength;
            int last = points.Length - 1;
            for (int i = 0; i < last; i++)
            {
                if (distance <= lengths[i] || i == last - 1)
                {
                    float u = lengths[i] > 0 ? Mathf.Clamp01(distance / lengths[i]) : 1;
                    Vector3 p0 = points[Mathf.Max(i - 1, 0)];
                    Vector3 p1 = points[i];
                    Vector3 p2 = points[i + 1];
                    Vector3 p3 = points[Mathf.Min(i + 2, last)];
                    return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u)
                        + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
                }
                distance -= lengths[i];
            }
            return points[last];
        }
    }
}
