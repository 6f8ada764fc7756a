// Stand-in for the Flurry Unity SDK (FlurrySDK; nothing is sent): every call is taken.
using System.Collections.Generic;

namespace FlurrySDK
{
    public sealed class Flurry
    {
        public enum LogLevel { VERBOSE = 2, DEBUG, INFO, WARN, ERROR, ASSERT }

        public static void LogEvent(string eventId) { }
        public static void LogEvent(string eventId, IDictionary<string, string> parameters) { }

        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, IDictionary<string, string> parameters) { }

        public static void OnError(string errorId, string message, string errorClass) { }
        public static void SetUserId(string userId) { }

        public static class UserProperties
        {
            public static void Set(string propertyName, string propertyValue) { }
        }

        public class Builder
        {
            public Builder WithCrashReporting(bool crashReporting) { return this; }
            public Builder WithLogEnabled(bool enableLog) { return this; }
            public Builder WithLogLevel(LogLevel logLevel) { return this; }
            public Builder WithMessaging(bool enableMessaging) { return this; }
            /// <summary>
            /// Build here ignores the key and every option set before it, whereas the SDK's Build
            /// starts the Flurry agent with them.
            /// </summary>
            public void Build(string apiKey) { }
        }
    }
}
