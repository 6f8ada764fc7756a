// Stand-in for Firebase Analytics and Crashlytics (Firebase.Analytics, Firebase.Crashlytics): nothing
// is sent; each call is appended to the class's Calls list, e.g. "LogEvent level_up level=3".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;
        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, long value) { text = name + "=" + value.ToString(CultureInfo.InvariantCulture); }
        public Parameter(string name, double value) { text = name + "=" + value.ToString(CultureInfo.InvariantCulture); }
        public override string ToString() { return text; }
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

        // Calls come from the main thread and from task continuations: lock it to read.
        public static readonly List<string> Calls = new List<string>();

        static void Record(string call) { lock (Calls) Calls.Add(call); }

        public static void LogEvent(string name) { Record("LogEvent " + name); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Record("LogEvent " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
        }

        public static void SetUserProperty(string name, string property) { Record("SetUserProperty " + name + "=" + property); }
    }
}

namespace Firebase.Crashlytics
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Crashlytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static void LogException(Exception exception) { lock (Calls) Calls.Add("LogException " + exception.Message); }
    }
}
