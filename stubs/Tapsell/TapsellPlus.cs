// Stand-in for Tapsell's TapsellPlus Unity SDK (TapsellPlusSDK; no ad network here).
// A blank rewarded video: once initialized, every request for a zone gets a response id, and showing
// that id plays the video to the end. As in the SDK, callbacks run on the main thread; here they are
// called synchronously: onOpened, onRewarded, onClosed. A response id plays once.
using System;
using System.Collections.Generic;

namespace TapsellPlusSDK
{
    public class TapsellPlusAdModel { public string responseId; public string zoneId; }
    public class TapsellPlusErrorModel { public string zoneId; public string errorMessage; }
    public class TapsellPlusRequestError { public string zoneId; public string message; }
    public class TapsellPlusAdNetworkError
    {
        public string adNetwork; public string errorMessage;
        public override string ToString() { return adNetwork + ": " + errorMessage; }
    }

    public static class TapsellPlus
    {
        static bool initialized;
        static int responses;
        static readonly Dictionary<string, string> zoneOfResponse = new Dictionary<string, string>();
        static readonly HashSet<string> shown = new HashSet<string>();

        public static void Initialize(string key, Action<string> onSuccess, Action<TapsellPlusAdNetworkError> onFailed)
        {
            if (string.IsNullOrEmpty(key))
            {
                onFailed?.Invoke(new TapsellPlusAdNetworkError { adNetwork = "Tapsell", errorMessage = "empty app key" });
                return;
            }
            initialized = true;
            onSuccess?.Invoke("Tapsell");
        }

        public static void SetGdprConsent(bool consent) { }

        public static void RequestRewardedVideoAd(string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusRequestError> onError)
        {
            if (!initialized || string.IsNullOrEmpty(zoneId))
            {
                onError?.Invoke(new TapsellPlusRequestError { zoneId = zoneId, message = initialized ? "invalid zone id" : "TapsellPlus is not initialized" });
                return;
            }
            string responseId = "tapsell-response-" + (++responses);
            zoneOfResponse[responseId] = zoneId;
            onResponse?.Invoke(new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId });
        }

        public static void ShowRewardedVideoAd(string responseId, Action<TapsellPlusAdModel> onOpened, Action<TapsellPlusAdModel> onRewarded,
            Action<TapsellPlusAdModel> onClosed, Action<TapsellPlusErrorModel> onError)
        {
            string zoneId = null;
            if (responseId == null || !zoneOfResponse.TryGetValue(responseId, out zoneId) || !shown.Add(responseId))
            {
                onError?.Invoke(new TapsellPlusErrorModel { zoneId = zoneId, errorMessage = zoneId == null ? "unknown response id" : "ad already shown" });
                return;
            }
            var ad = new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId };
            onOpened?.Invoke(ad);
            onRewarded?.Invoke(ad);
            onClosed?.Invoke(ad);
        }
    }
}

namespace TapsellSDK
{
    // Imported by src (PrepareIronSource) but nothing from it is used.
    internal class __Anchor_TapsellSDK { }
}

namespace Tapsell
{
    // Imported by src (RecieveWsCommand.Profile) but nothing from it is used.
    internal class __Anchor_Tapsell { }
}
