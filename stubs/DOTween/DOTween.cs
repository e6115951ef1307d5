// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the callback type and the option enums.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only a few eases are defined here, while DOTween's Ease has many more and begins with Unset,
    /// so the numeric values of these members differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Only Fast is defined here, while DOTween's RotateMode also has FastBeyond360, WorldAxisAdd
    /// and LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    public enum AxisConstraint
    {
        None = 0,
        Y = 4
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Kills the running tweens made on the given target; answers how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            return KillWhere(target, true, complete);
        }

        public static int KillAll(bool complete = false)
        {
            return KillWhere(null, false, complete);
        }

        /// <summary>
        /// Tweens are matched only by reference to their target, unlike DOTween, whose Kill also
        /// takes the argument as an id and kills the tweens given that id.
        /// </summary>
        private static int KillWhere(object target, bool matchTarget, bool complete)
        {
            int count = 0;
            foreach (Tween tween in TweenRunner.Snapshot())
            {
                if (!tween.active || (matchTarget && !ReferenceEquals(tween.target, target)))
                {
                    continue;
                }
                if (complete)
                {
                    tween.DoComplete();
                }
                tween.DoKill();
                count++;
            }
            return count;
        }
    }

    internal static class Easing
    {
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                default:
                    return t;
            }
        }
    }

    /// <summary>The running top-level tweens; the frame loop advances them once a frame.</summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static Tween[] Snapshot()
        {
            return tweens.ToArray();
        }

        internal static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed())
                {
                    tween.DoKill();
                    continue;
                }
                float dt = tween.isIndependentUpdate ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
                try
                {
                    tween.Goto(tween.elapsed + dt);
                }
                catch (System.Exception e)
                {
                    // As DOTween's safe mode does, a failing callback is logged and its tween ends.
                    UnityEngine.Debug.LogWarning(e);
                    tween.completed = true;
                }
                if (tween.completed)
                {
                    tween.DoKill();
                }
            }
        }

        internal static void Clear()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.DoKill();
            }
            tweens.Clear();
        }
    }
}
