// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the local user is never signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    internal sealed class SignedOutUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.SignedOutUser();

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // Always reports failure, as no user is ever signed in.
            callback(false);
        }
    }
}
