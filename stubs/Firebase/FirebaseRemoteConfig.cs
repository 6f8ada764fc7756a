// Stand-in for Firebase Remote Config's static API (Firebase.RemoteConfig). The "backend" is the
// public ServerValues dictionary (empty unless a test or host fills it): FetchAsync copies it and
// succeeds, ActivateFetched makes the copy active, and GetValue reads active values, then defaults,
// then gives an empty value, as the SDK does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public sealed class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime FetchTime { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string value;
        internal ConfigValue(string value) { this.value = value; }
        public string StringValue { get { return value ?? ""; } }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly object gate = new object();
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static readonly Dictionary<string, string> ServerValues = new Dictionary<string, string>();

        public static ConfigInfo Info { get { lock (gate) return info; } }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (gate) defaults = values.ToDictionary(kv => kv.Key, kv => Text(kv.Value));
        }

        /// <summary>
        /// In this stub cacheExpiration is ignored, so every call fetches at once and succeeds.
        /// Firebase instead keeps serving cached values until they are older than cacheExpiration,
        /// and its fetch can fail or be throttled.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (gate)
            {
                lock (ServerValues) fetched = new Dictionary<string, string>(ServerValues);
                info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Success, FetchTime = DateTime.UtcNow };
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null) return false;
                active = fetched;
                fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                string v;
                if (active.TryGetValue(key, out v) || defaults.TryGetValue(key, out v)) return new ConfigValue(v);
                return new ConfigValue(null);
            }
        }

        public static IEnumerable<string> GetKeysByPrefix(string prefix)
        {
            lock (gate) return active.Keys.Concat(defaults.Keys).Distinct().Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList();
        }

        // The SDK keeps defaults as text; booleans become "true"/"false".
        static string Text(object value)
        {
            if (value is bool) return (bool)value ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
