// Stand-in for Unity's JNI bridge AndroidJavaObject/AndroidJavaClass (no Android here): a device with only the apps EngineHost.InstalledApps names; calls are logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, string javaStackTrace) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        // Activities the game asked Android to start (intent descriptions), for the host and tests.
        public static readonly List<string> StartedActivities = new List<string>();
        readonly string className;
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args.Length > 0)
            {
                lock (StartedActivities) StartedActivities.Add(args[0].ToString());
                Debug.Log("Android startActivity: " + args[0]);
            }
        }
        // Intent setters return the intent; a launch intent exists only for an installed app; Uri.parse gives its address; other calls give an object of that name.
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName.StartsWith("set") && args.Length > 0) data[methodName.Substring(3)] = args[0];
            if (typeof(T) != typeof(AndroidJavaObject)) return default(T);
            if (methodName == "getLaunchIntentForPackage") return EngineHost.InstalledApps.Contains(args[0] as string) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
            if (methodName.StartsWith("set")) return (T)(object)this;
            return (T)(object)new AndroidJavaObject(methodName == "parse" ? args[0].ToString() : methodName, args);
        }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T Get<T>(string fieldName) { return GetStatic<T>(fieldName); }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default(T);
        }
        public override string ToString()
        {
            var s = className;
            foreach (var kv in data) s += " " + kv.Key + "=" + kv.Value;
            return s;
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
