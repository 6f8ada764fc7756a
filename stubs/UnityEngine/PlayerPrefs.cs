// Stand-in for Unity's PlayerPrefs (the engine is not on this machine): a JSON file under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static readonly object gate = new object();
        const string FileName = "PlayerPrefs.json";

        /// <summary>
        /// Unity keeps prefs in a platform store (the registry on Windows, for example), not in a
        /// file under persistentDataPath.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                try
                {
                    using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            var kind = p.Value.GetProperty("type").GetString();
                            var v = p.Value.GetProperty("value");
                            values[p.Name] = kind == "int" ? v.GetInt32() : kind == "float" ? (object)v.GetSingle() : v.GetString();
                        }
                }
                catch (System.Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            // The file is rewritten on each Set here, while Unity writes to disk only at Save or
            // on quit.
            lock (gate) { Values[key] = value; Write(); }
        }
        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Write(); } }
        public static void Save() { lock (gate) Write(); }

        static void Write()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (var kv in Values)
                {
                    w.WriteStartObject(kv.Key);
                    if (kv.Value is int i) { w.WriteString("type", "int"); w.WriteNumber("value", i); }
                    else if (kv.Value is float f) { w.WriteString("type", "float"); w.WriteNumber("value", f); }
                    else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            var tmp = FilePath + ".tmp";
            File.WriteAllBytes(tmp, ms.ToArray());
            File.Move(tmp, FilePath, true);
        }

        internal static void Forget() { lock (gate) values = null; }
    }
}
