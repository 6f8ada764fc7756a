// Stand-in for Unity's Debug (the engine is not on this machine): console output plus Application.logMessageReceived(Threaded).
using System;
using System.Threading;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        [ThreadStatic] static int depth;
        /// <summary>
        /// This is always true here, even where Unity reports false in a release player.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        /// <summary>
        /// The context object is dropped; Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
        public static void LogAssertion(object message) { Write(LogType.Assert, Text(message), ""); }
        public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }

        static string Text(object m) { return m == null ? "Null" : m.ToString(); }

        static void Write(LogType type, string condition, string stack)
        {
            if (EngineHost.LogToConsole)
            {
                string line = type == LogType.Log ? condition : "[" + type + "] " + condition;
                if (type == LogType.Exception && stack.Length > 0) line += Environment.NewLine + stack;
                Console.WriteLine(line);
            }
            // Unity raises logMessageReceived on the main thread only; a log made inside a handler is not re-raised.
            if (depth > 0) return;
            depth++;
            try { Application.RaiseLog(condition, stack, type, Engine.IsMainThread); }
            catch (Exception e) { if (EngineHost.LogToConsole) Console.WriteLine("[Exception] in a log handler: " + e); }
            finally { depth--; }
        }
    }
}
