// Stand-in for Appodeal's Unity plugin (AppodealAds.Unity.Api / .Common; no ad network here).
// A blank rewarded video: once initialized, cache() loads one, canShow() is true while it is loaded,
// and show() plays it to the end. Like the SDK, callbacks come from a background thread (the code
// marshals them through its Dispatcher): Loaded after cache; Shown, Finished, Closed(true) after show.
using System.Threading.Tasks;

namespace AppodealAds.Unity.Common
{
    // The project's copy names every callback with an "Appodeal" suffix.
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoadedAppodeal(bool isPrecache);
        void onRewardedVideoFailedToLoadAppodeal();
        void onRewardedVideoShowFailedAppodeal();
        void onRewardedVideoShownAppodeal();
        void onRewardedVideoClickedAppodeal();
        void onRewardedVideoClosedAppodeal(bool finished);
        void onRewardedVideoFinishedAppodeal(double amount, string name);
        void onRewardedVideoExpiredAppodeal();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;
        public enum LogLevel { None, Debug, Verbose }

        static readonly object gate = new object();
        static int initializedTypes, loadedTypes;
        static IRewardedVideoAdListener listener;
        static Task callbacks = Task.CompletedTask;

        public static void setTesting(bool test) { }
        public static void setLogLevel(LogLevel level) { }
        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoListener) { listener = rewardedVideoListener; }
        public static void initialize(string appKey, int adTypes, bool hasConsent) { lock (gate) initializedTypes |= adTypes; }

        public static void cache(int adTypes)
        {
            lock (gate)
            {
                if ((initializedTypes & adTypes & REWARDED_VIDEO) == 0) return;
                loadedTypes |= REWARDED_VIDEO;
            }
            Callback(l => l.onRewardedVideoLoadedAppodeal(false));
        }

        public static bool canShow(int adTypes) { lock (gate) return (loadedTypes & adTypes & REWARDED_VIDEO) != 0; }

        public static bool show(int adTypes, string placement)
        {
            lock (gate)
            {
                if ((loadedTypes & adTypes & REWARDED_VIDEO) == 0) return false;
                loadedTypes &= ~REWARDED_VIDEO;
            }
            Callback(l => l.onRewardedVideoShownAppodeal());
            Callback(l => l.onRewardedVideoFinishedAppodeal(1, "reward"));
            Callback(l => l.onRewardedVideoClosedAppodeal(true));
            return true;
        }

        // Runs callbacks one after another on a pool thread, in the order they were raised.
        static void Callback(System.Action<IRewardedVideoAdListener> call)
        {
            var l = listener;
            if (l == null) return;
            lock (gate) callbacks = callbacks.ContinueWith(_ =>
            {
                try { call(l); }
                catch (System.Exception e) { UnityEngine.Debug.LogError("Appodeal callback failed: " + e); }
            });
        }
    }
}
