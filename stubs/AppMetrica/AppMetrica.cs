// Stand-in for Yandex AppMetrica's Unity plugin (global AppMetrica; nothing is sent): Instance is
// never null; each report is appended to AppMetrica.Calls, e.g. "ReportEvent IAP {coin=100, ...}".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
    void ReportError(string condition, string stackTrace);
}

public static class AppMetrica
{
    // Calls may come from several threads: lock it to read.
    public static readonly List<string> Calls = new List<string>();

    public static IYandexAppMetrica Instance { get; } = new Recorder();

    sealed class Recorder : IYandexAppMetrica
    {
        static void Record(string call) { lock (Calls) Calls.Add(call); }

        public void ReportEvent(string message) { Record("ReportEvent " + message); }

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
            Record("ReportEvent " + message + " {" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
        }

        public void ReportError(string condition, string stackTrace) { Record("ReportError " + condition + " " + stackTrace); }
    }
}
