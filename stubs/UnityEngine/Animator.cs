// Stand-in for UnityEngine's Animator: keeps the parameters and the state asked of it; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag)
        {
            // No tag ever matches, because nothing runs here.
            return false;
        }
    }

    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name)
        {
            return false;
        }

        public bool IsUserName(string name)
        {
            return false;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public AnimatorCullingMode cullingMode { get; set; }

        internal string playedState { get; private set; }

        public static int StringToHash(string name)
        {
            // FNV-1a over the characters: the same name gives the same hash in every run.
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        internal bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        internal bool IsTriggerSet(string name)
        {
            return triggers.Contains(name);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Only the state name is kept; the layer and the normalized time are ignored.
            playedState = stateName;
        }

        public bool HasState(int layerIndex, int stateID)
        {
            // Always false here, so any caller that checks for a state before playing it never
            // plays it; Unity answers from the controller.
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }
    }
}
