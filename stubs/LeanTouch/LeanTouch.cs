// Stand-in for Lean Touch (Lean.Touch): the swipe event, raised by the host in place of a finger.
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch
    {
        public static bool GuiInUse { get; set; }

        public static event Action<LeanFinger> OnFingerSwipe;

        /// <summary>Host side: stands for a finger swiping across the screen.</summary>
        public static void RaiseFingerSwipe(LeanFinger finger)
        {
            if (OnFingerSwipe != null)
            {
                OnFingerSwipe(finger);
            }
        }

        internal static void Reset()
        {
            OnFingerSwipe = null;
            GuiInUse = false;
        }
    }

    public class LeanFinger
    {
        public bool StartedOverGui { get; set; }

        public Vector2 SwipeDelta { get; set; }
    }
}
