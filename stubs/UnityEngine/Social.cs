// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms (the engine is not on this machine): a sign-in stand-in may set Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        UserState state { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        // Without a platform (no sign-in SDK activated) the local user is never signed in.
        public static ISocialPlatform Active { get { return active ?? (active = new NoPlatform()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        internal static void Reset() { active = null; }

        sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public void Authenticate(ILocalUser user, Action<bool> callback) { callback?.Invoke(false); }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return "0"; } }
            public UserState state { get { return UserState.Offline; } }
        }
    }
}
