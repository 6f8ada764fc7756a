// Stand-in for the Flurry Unity SDK (FlurrySDK; nothing is sent): each call is appended to
// Flurry.Calls, e.g. "LogEvent inviteFriend {step=socialList:telegram}".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FlurrySDK
{
    public sealed class Flurry
    {
        public enum LogLevel { VERBOSE = 2, DEBUG, INFO, WARN, ERROR, ASSERT }

        // Calls may come from several threads: lock it to read.
        public static readonly List<string> Calls = new List<string>();

        static void Record(string call) { lock (Calls) Calls.Add(call); }

        static string Text(IDictionary<string, string> parameters)
        {
            return parameters == null ? "{}" : "{" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value)) + "}";
        }

        public static void LogEvent(string eventId) { Record("LogEvent " + eventId); }
        public static void LogEvent(string eventId, IDictionary<string, string> parameters) { Record("LogEvent " + eventId + " " + Text(parameters)); }

        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, IDictionary<string, string> parameters)
        {
            Record("LogPayment " + productName + " " + productId + " " + quantity + " " + price.ToString(CultureInfo.InvariantCulture) + " " + currency + " " + transactionId + " " + Text(parameters));
        }

        public static void OnError(string errorId, string message, string errorClass) { Record("OnError " + errorId + " " + message + " " + errorClass); }
        public static void SetUserId(string userId) { Record("SetUserId " + userId); }

        public static class UserProperties
        {
            public static void Set(string propertyName, string propertyValue) { Record("UserProperties.Set " + propertyName + "=" + propertyValue); }
        }

        public class Builder
        {
            public Builder WithCrashReporting(bool crashReporting) { return this; }
            public Builder WithLogEnabled(bool enableLog) { return this; }
            public Builder WithLogLevel(LogLevel logLevel) { return this; }
            public Builder WithMessaging(bool enableMessaging) { return this; }
            public void Build(string apiKey) { Record("Build " + apiKey); }
        }
    }
}
