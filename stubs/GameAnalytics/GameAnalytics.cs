// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK; nothing is sent): each call is
// appended to GameAnalytics.Calls, e.g. "NewDesignEvent purchaseHour 13".
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public static class GameAnalytics
    {
        // Calls may come from several threads: lock it to read.
        public static readonly List<string> Calls = new List<string>();

        static void Record(params object[] parts)
        {
            var texts = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++) texts[i] = System.Convert.ToString(parts[i], CultureInfo.InvariantCulture);
            lock (Calls) Calls.Add(string.Join(" ", texts));
        }

        public static void Initialize() { Record("Initialize"); }
        public static void NewDesignEvent(string eventName) { Record("NewDesignEvent", eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Record("NewDesignEvent", eventName, eventValue); }
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { Record("NewErrorEvent", severity, message); }
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("NewResourceEvent", flowType, currency, amount, itemType, itemId);
        }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("NewBusinessEvent", currency, amount, itemType, itemId, cartType);
        }
        public static void SetCustomDimension01(string customDimension) { Record("SetCustomDimension01", customDimension); }
        public static void SetCustomDimension02(string customDimension) { Record("SetCustomDimension02", customDimension); }
        public static void SetCustomDimension03(string customDimension) { Record("SetCustomDimension03", customDimension); }
    }
}
