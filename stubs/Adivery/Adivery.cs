// Stand-in for Adivery's Unity SDK (AdiveryUnity; no ad network here).
// A blank rewarded ad: once configured, PrepareRewardedAd loads a placement and Show plays it to the
// end. As in the SDK, OnRewardedAdLoaded and OnRewardedAdClosed come from a background thread (the
// code marshals them through its Dispatcher); OnError, raised when Show finds nothing loaded, comes
// synchronously on the calling thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AdiveryUnity
{
    public class AdiveryReward { public bool IsRewarded { get; internal set; } }
    public class AdiveryError { public string PlacementId { get; internal set; } public string Reason { get; internal set; } }

    public class AdiveryListener
    {
        public event EventHandler<AdiveryError> OnError;
        public event EventHandler<string> OnRewardedAdLoaded;
        public event EventHandler<AdiveryReward> OnRewardedAdClosed;

        internal void Error(AdiveryError e) { OnError?.Invoke(this, e); }
        internal void Loaded(string placementId) { OnRewardedAdLoaded?.Invoke(this, placementId); }
        internal void Closed(AdiveryReward r) { OnRewardedAdClosed?.Invoke(this, r); }
    }

    public static class Adivery
    {
        static readonly object gate = new object();
        static bool configured;
        static readonly List<AdiveryListener> listeners = new List<AdiveryListener>();
        static readonly HashSet<string> loaded = new HashSet<string>();
        static Task callbacks = Task.CompletedTask;

        public static void Configure(string appId) { configured = !string.IsNullOrEmpty(appId); }
        public static void SetLoggingEnabled(bool enabled) { }
        public static void AddListener(AdiveryListener listener) { lock (gate) listeners.Add(listener); }
        public static bool IsLoaded(string placementId) { lock (gate) return placementId != null && loaded.Contains(placementId); }

        public static void PrepareRewardedAd(string placementId)
        {
            if (!configured || placementId == null) return;
            lock (gate) loaded.Add(placementId);
            Background(l => l.Loaded(placementId));
        }

        public static void Show(string placementId)
        {
            bool wasLoaded;
            lock (gate) wasLoaded = placementId != null && loaded.Remove(placementId);
            if (!wasLoaded)
            {
                foreach (var l in Listeners()) l.Error(new AdiveryError { PlacementId = placementId, Reason = "ad is not loaded" });
                return;
            }
            Background(l => l.Closed(new AdiveryReward { IsRewarded = true }));
        }

        static List<AdiveryListener> Listeners() { lock (gate) return new List<AdiveryListener>(listeners); }

        // Runs the callbacks on a pool thread, in the order they were raised.
        static void Background(Action<AdiveryListener> call)
        {
            var targets = Listeners();
            lock (gate) callbacks = callbacks.ContinueWith(_ =>
            {
                try { foreach (var l in targets) call(l); }
                catch (Exception e) { UnityEngine.Debug.LogError("Adivery callback failed: " + e); }
            });
        }
    }
}
