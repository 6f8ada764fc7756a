// Stand-in for the Amplitude Unity SDK (global class Amplitude; nothing is sent): one instance
// that takes every call.
using System.Collections.Generic;

public class Amplitude
{
    static readonly Amplitude instance = new Amplitude();

    public bool logging;

    public static Amplitude getInstance() { return instance; }

    public void setServerUrl(string serverUrl) { }
    public void trackSessionEvents(bool enabled) { }
    public void init(string apiKey) { }
    public void logEvent(string evt, IDictionary<string, object> properties) { }
    public void setUserProperty(string property, string value) { }
    public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature, string revenueType, IDictionary<string, object> eventProperties) { }
}
