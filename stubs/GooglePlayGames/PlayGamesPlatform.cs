// Stand-in for Google Play Games plugin 0.10.x (GooglePlayGames, GooglePlayGames.BasicApi; no Play
// services here). Sign-in succeeds only for the device account that the GPG_ACCOUNT environment
// variable names: an e-mail, or a player id. With no account it fails as a cancelled sign-in.
// The callback is made synchronously on the calling thread.
// Activate makes it Social.Active, so Social.localUser shows the signed-in player.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum SignInInteractivity { NoPrompt, CanPromptAlways, CanPromptOnce }
    public enum SignInStatus { Success, UiSignInRequired, DeveloperError, NetworkError, InternalError, Canceled, AlreadyInProgress, Failed, NotAuthenticated }

    public class PlayGamesClientConfiguration
    {
        public bool EnableRequestEmail { get; private set; }

        public class Builder
        {
            bool email;
            public Builder RequestEmail() { email = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableRequestEmail = email }; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        /// <summary>The Google account signed in on this device (the GPG_ACCOUNT environment variable): an
        /// e-mail or a player id; null or empty for none.</summary>
        static string DeviceAccount { get { return Environment.GetEnvironmentVariable("GPG_ACCOUNT"); } }

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return instance; } }
        public static void InitializeInstance(PlayGamesClientConfiguration config) { configuration = config; }
        public static PlayGamesPlatform Activate() { Social.Active = instance; return instance; }

        string signedIn;
        readonly LocalUser user;
        PlayGamesPlatform() { user = new LocalUser(this); }

        public ILocalUser localUser { get { return user; } }
        public void Authenticate(ILocalUser unused, Action<bool> callback) { user.Authenticate(callback); }

        public void Authenticate(SignInInteractivity interactivity, Action<SignInStatus> callback)
        {
            string account = DeviceAccount;
            signedIn = string.IsNullOrEmpty(account) ? null : account.Trim();
            callback?.Invoke(signedIn != null ? SignInStatus.Success : SignInStatus.Canceled);
        }

        public void SignOut() { signedIn = null; }

        public string GetUserEmail()
        {
            if (signedIn == null || !configuration.EnableRequestEmail) return null;
            return signedIn.Contains("@") ? signedIn : signedIn + "@gmail.com";
        }

        public string GetUserId()
        {
            if (signedIn == null) return null;
            if (!signedIn.Contains("@")) return signedIn;
            uint h = 2166136261;
            foreach (char c in signedIn.ToLowerInvariant()) h = (h ^ c) * 16777619;
            return "g" + h.ToString("D10");
        }

        public string GetUserDisplayName() { return signedIn == null ? null : signedIn.Split('@')[0]; }

        sealed class LocalUser : ILocalUser
        {
            readonly PlayGamesPlatform platform;
            public LocalUser(PlayGamesPlatform platform) { this.platform = platform; }
            public bool authenticated { get { return platform.signedIn != null; } }
            public string userName { get { return platform.GetUserDisplayName() ?? ""; } }
            public string id { get { return platform.GetUserId() ?? "0"; } }
            public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
            public void Authenticate(Action<bool> callback)
            { platform.Authenticate(SignInInteractivity.CanPromptOnce, s => callback?.Invoke(s == SignInStatus.Success)); }
        }
    }
}
