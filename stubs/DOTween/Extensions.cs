// Stand-in for DOTween (DG.Tweening): the DO* shortcuts and the tween setting and control extensions.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, endValue, snapping, () => target.position, v => target.position = v);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.position.x,
                v => target.position = new Vector3(v, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.position.y,
                v => target.position = new Vector3(target.position.x, v, target.position.z));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, endValue, snapping, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.localPosition.x,
                v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.localPosition.y,
                v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z));
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.localPosition.z,
                v => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, v));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, endValue, false, () => target.localScale, v => target.localScale = v);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, false, () => target.localScale.y,
                v => target.localScale = new Vector3(target.localScale.x, v, target.localScale.z));
        }

        /// <summary>Turns the local rotation to the given euler angles by the shortest way (or by
        /// the given angles after SetRelative).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored here, so every turn takes the shortest way, whereas in
            // DOTween the other RotateMode values allow turns beyond 360 degrees or around world
            // or local axes.
            return new Tweener(target, duration, t =>
            {
                Vector3 start = target.localEulerAngles;
                Vector3 end = t.isRelative ? start + endValue : endValue;
                Vector3 change = t.isRelative ? endValue : Shortest(start, end);
                return e => target.localRotation = Quaternion.Euler(e == 1f ? end : start + change * e);
            });
        }

        /// <summary>Turns the transform to face the point; AxisConstraint.Y keeps the look level,
        /// so it turns around Y only.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            return new Tweener(target, duration, t =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 direction = towards - target.position;
                if (axisConstraint == AxisConstraint.Y)
                {
                    direction = new Vector3(direction.x, 0f, direction.z);
                }
                Vector3 end = direction.sqrMagnitude > 0f
                    ? Quaternion.LookRotation(direction, up ?? Vector3.up).eulerAngles
                    : start;
                Vector3 change = Shortest(start, end);
                return e => target.rotation = Quaternion.Euler(e == 1f ? end : start + change * e);
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, t =>
            {
                Vector2 start = target.anchoredPosition;
                Vector2 end = t.isRelative ? start + endValue : endValue;
                return e => target.anchoredPosition = new Vector2(
                    Snap(Lerp(start.x, end.x, e), snapping), Snap(Lerp(start.y, end.y, e), snapping));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.anchoredPosition.x,
                v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, endValue, snapping, () => target.anchoredPosition.y,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, false, () => target.alpha, v => target.alpha = v);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return Axis(target, duration, endValue, false, () => target.volume, v => target.volume = v);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener Axis(object target, float duration, float endValue, bool snapping, Func<float> get, Action<float> set)
        {
            return new Tweener(target, duration, t =>
            {
                float start = get();
                float end = t.isRelative ? start + endValue : endValue;
                return e => set(Snap(Lerp(start, end, e), snapping));
            });
        }

        private static Tweener Vector(object target, float duration, Vector3 endValue, bool snapping, Func<Vector3> get, Action<Vector3> set)
        {
            return new Tweener(target, duration, t =>
            {
                Vector3 start = get();
                Vector3 end = t.isRelative ? start + endValue : endValue;
                return e => set(new Vector3(
                    Snap(Lerp(start.x, end.x, e), snapping),
                    Snap(Lerp(start.y, end.y, e), snapping),
                    Snap(Lerp(start.z, end.z, e), snapping)));
            });
        }

        private static float Lerp(float from, float to, float e)
        {
            return e == 1f ? to : from + (to - from) * e;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        private static Vector3 Shortest(Vector3 from, Vector3 to)
        {
            return new Vector3(Shortest(from.x, to.x), Shortest(from.y, to.y), Shortest(from.z, to.z));
        }

        private static float Shortest(float from, float to)
        {
            float change = (to - from) % 360f;
            if (change > 180f)
            {
                change -= 360f;
            }
            else if (change < -180f)
            {
                change += 360f;
            }
            return change;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.isSequenced)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever; 0 counts as one loop.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (!t.isSequenced)
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return SetLoops(t, loops);
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        /// <summary>true: advance on unscaled time, so the tween runs while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Sends the tween to its end, runs OnComplete and kills it; no effect on
        /// infinite loops or on a tween already killed.</summary>
        public static void Complete(this Tween t)
        {
            if (t.active && !t.isSequenced && t.loops >= 0)
            {
                t.DoComplete();
                t.DoKill();
            }
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.isSequenced)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
        }

        /// <summary>Tweens play as soon as they are made; this answers the tween.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            // Play does nothing in this stub, whereas in DOTween it starts or resumes a paused
            // tween.
            return t;
        }
    }
}
