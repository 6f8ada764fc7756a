// Stand-in for Yandex AppMetrica's Unity plugin (global AppMetrica; nothing is sent): Instance is
// never null and takes every report.
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
    void ReportError(string condition, string stackTrace);
}

public static class AppMetrica
{
    public static IYandexAppMetrica Instance { get; } = new Reporter();

    sealed class Reporter : IYandexAppMetrica
    {
        public void ReportEvent(string message) { }
        public void ReportEvent(string message, IDictionary<string, object> parameters) { }
        public void ReportError(string condition, string stackTrace) { }
    }
}
