// Stand-in for the Amplitude Unity SDK (global class Amplitude; nothing is sent): one instance;
// each call is appended to Amplitude.Calls, e.g. "logEvent Tutorial1 {step=Finish:Complete}".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class Amplitude
{
    static Amplitude instance;

    // Calls may come from several threads: lock it to read.
    public static readonly List<string> Calls = new List<string>();

    public bool logging;

    static void Record(string call) { lock (Calls) Calls.Add(call); }

    static string Text(IDictionary<string, object> properties)
    {
        return properties == null ? "{}" : "{" + string.Join(", ", properties.Select(kv => kv.Key + "=" + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}";
    }

    public static Amplitude getInstance()
    {
        lock (Calls) return instance ?? (instance = new Amplitude());
    }

    public void setServerUrl(string serverUrl) { Record("setServerUrl " + serverUrl); }
    public void trackSessionEvents(bool enabled) { Record("trackSessionEvents " + enabled); }
    public void init(string apiKey) { Record("init " + apiKey); }
    public void logEvent(string evt, IDictionary<string, object> properties) { Record("logEvent " + evt + " " + Text(properties)); }
    public void setUserProperty(string property, string value) { Record("setUserProperty " + property + "=" + value); }

    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature, string revenueType, IDictionary<string, object> eventProperties)
    {
        Record("logRevenue " + productId + " " + quantity + " " + price.ToString(CultureInfo.InvariantCulture) + " " + revenueType + " " + Text(eventProperties));
    }
}
