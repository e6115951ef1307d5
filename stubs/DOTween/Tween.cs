// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by the frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal bool isSequenced;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal float elapsed;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Sets the value for a point within one loop (0 = start, 1 = end).</summary>
        internal abstract void Render(float fraction);

        internal virtual void Startup()
        {
        }

        internal virtual bool IsTargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        /// <summary>Moves the tween to the given time since it began, delay included. The start
        /// values are taken once the delay is over; reaching the end of the last loop sets the end
        /// value and runs OnComplete.</summary>
        internal void Goto(float time)
        {
            elapsed = time;
            if (time < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time - delay;
            if (loops >= 0 && t >= duration * loops)
            {
                if (completed)
                {
                    return;
                }
                completed = true;
                RenderLoop(loops - 1, 1f);
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            completed = false;
            int loop = duration > 0f ? (int)(t / duration) : 0;
            float fraction = duration > 0f ? Math.Min(1f, (t - loop * duration) / duration) : 1f;
            RenderLoop(loop, fraction);
        }

        private void RenderLoop(int loop, float fraction)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            Render(fraction);
        }

        internal void DoComplete()
        {
            if (!active || isSequenced || loops < 0)
            {
                return;
            }
            Goto(float.MaxValue);
        }

        internal virtual void DoKill()
        {
            active = false;
            TweenRunner.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Tweener, Action<float>> setup;
        private Action<float> apply;

        /// <summary>setup reads the start value when the tween starts and answers the setter of
        /// an eased fraction.</summary>
        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
            : base(target, duration)
        {
            this.setup = setup;
        }

        internal override void Startup()
        {
            apply = setup(this);
        }

        internal override void Render(float fraction)
        {
            apply(Easing.Evaluate(ease, fraction));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();

        internal Sequence()
            : base(null, 0f)
        {
            ease = Ease.Linear;
        }

        /// <summary>Takes the tween out of the frame loop and plays it after the ones before.</summary>
        internal void Add(Tween tween)
        {
            // DOTween also refuses to add a tween once the sequence has started playing, but this
            // stub has no such check, so a tween added later still lengthens the sequence and
            // plays in it.
            if (!tween.active || tween.isSequenced || ReferenceEquals(tween, this))
            {
                return;
            }
            TweenRunner.Remove(tween);
            tween.isSequenced = true;
            tween.delay = 0f;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            children.Add(tween);
            duration += tween.duration * tween.loops;
        }

        internal override void Render(float fraction)
        {
            float position = Easing.Evaluate(ease, fraction) * duration;
            float[] starts = new float[children.Count];
            float offset = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                starts[i] = offset;
                offset += children[i].duration * children[i].loops;
            }
            // Tweens not reached yet go back to their start, latest first (a new loop, or Yoyo).
            for (int i = children.Count - 1; i >= 0; i--)
            {
                Tween child = children[i];
                if (position < starts[i] && child.started && (child.elapsed > 0f || child.completed))
                {
                    child.Goto(0f);
                }
            }
            for (int i = 0; i < children.Count; i++)
            {
                if (position < starts[i])
                {
                    break;
                }
                float end = i + 1 < children.Count ? starts[i + 1] : duration;
                children[i].Goto(fraction >= 1f || position >= end ? float.MaxValue : position - starts[i]);
            }
        }

        internal override bool IsTargetDestroyed()
        {
            foreach (Tween child in children)
            {
                if (child.IsTargetDestroyed())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween child in children)
            {
                child.active = false;
            }
        }
    }
}
