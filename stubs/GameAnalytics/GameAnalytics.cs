// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK; nothing is sent): every call is taken.

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public static class GameAnalytics
    {
        /// <summary>
        /// Initialize here reads nothing, whereas the SDK's Initialize takes the game key and
        /// secret from its Settings asset.
        /// </summary>
        public static void Initialize() { }
        public static void NewDesignEvent(string eventName) { }
        public static void NewDesignEvent(string eventName, float eventValue) { }
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { }
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { }
        public static void SetCustomDimension01(string customDimension) { }
        public static void SetCustomDimension02(string customDimension) { }
        public static void SetCustomDimension03(string customDimension) { }
    }
}
