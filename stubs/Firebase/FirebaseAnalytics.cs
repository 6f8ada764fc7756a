// Stand-in for Firebase Analytics and Crashlytics (Firebase.Analytics, Firebase.Crashlytics): nothing
// is sent; every call is taken.
using System;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, string value) { }
        public Parameter(string name, long value) { }
        public Parameter(string name, double value) { }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventPresentOffer = "present_offer";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventLevelUp = "level_up";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";
        public const string ParameterValue = "value";
        public const string ParameterQuantity = "quantity";
        public const string ParameterItemId = "item_id";
        public const string ParameterItemName = "item_name";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterPrice = "price";
        public const string ParameterCurrency = "currency";
        public const string ParameterTransactionId = "transaction_id";
        public const string ParameterLevel = "level";

        /// <summary>
        /// These overloads drop every event in this stub, while Firebase Analytics records events
        /// and uploads them.
        /// </summary>
        public static void LogEvent(string name) { }
        public static void LogEvent(string name, string parameterName, string parameterValue) { }
        public static void LogEvent(string name, string parameterName, double parameterValue) { }
        public static void LogEvent(string name, string parameterName, long parameterValue) { }
        public static void LogEvent(string name, string parameterName, int parameterValue) { }
        public static void LogEvent(string name, params Parameter[] parameters) { }

        public static void SetUserProperty(string name, string property) { }
    }
}

namespace Firebase.Crashlytics
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Crashlytics
    {
        /// <summary>
        /// The exception is dropped in this stub, while Crashlytics records it as a non-fatal
        /// report.
        /// </summary>
        public static void LogException(Exception exception) { }
    }
}
