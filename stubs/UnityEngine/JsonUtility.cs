// Stand-in for Unity's JsonUtility and its serialization rules (the engine is not on this machine); also used by Instantiate to copy fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        // Unity's rules: public and [SerializeField] fields (no properties), nested [Serializable] classes,
        // arrays and List<T>, enums as ints; a null string is written "" and a null nested object as defaults.
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsArray || t.IsEnum) throw new ArgumentException("JSON must represent an object type.");
            var ms = new MemoryStream();
            var opts = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(ms, opts)) WriteObject(w, obj, t, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            var target = Serial.New(type);
            FromJsonOverwrite(json, target);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                Fill(objectToOverwrite, doc.RootElement, 0);
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (depth <= Serial.MaxDepth)
                foreach (var f in Serial.Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
            if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0); w.WriteEndObject(); return; }
            var elem = Serial.ElementType(t);
            if (elem != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, elem, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? Serial.New(t), t, depth + 1);
        }

        static void Fill(object target, JsonElement e, int depth)
        {
            if (depth > Serial.MaxDepth) return;
            foreach (var f in Serial.Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out var v)) continue;
                if (Read(v, f.FieldType, f.GetValue(target), depth, out var value)) f.SetValue(target, value);
            }
        }

        static bool Read(JsonElement v, Type t, object current, int depth, out object value)
        {
            value = null;
            try
            {
                switch (v.ValueKind)
                {
                    case JsonValueKind.String:
                        if (t == typeof(string)) { value = v.GetString(); return true; }
                        return false;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        if (t == typeof(bool)) { value = v.GetBoolean(); return true; }
                        return false;
                    case JsonValueKind.Number:
                        if (t.IsEnum) { value = Enum.ToObject(t, v.GetInt64()); return true; }
                        if (t == typeof(float)) { value = v.GetSingle(); return true; }
                        if (t == typeof(double)) { value = v.GetDouble(); return true; }
                        if (t == typeof(bool)) { value = v.GetDouble() != 0; return true; }
                        if (t.IsPrimitive) { value = Convert.ChangeType(v.TryGetInt64(out var l) ? l : (long)v.GetDouble(), t, CultureInfo.InvariantCulture); return true; }
                        return false;
                    case JsonValueKind.Array:
                        var elem = Serial.ElementType(t);
                        if (elem == null) return false;
                        var items = new List<object>();
                        foreach (var x in v.EnumerateArray()) items.Add(Read(x, elem, null, depth, out var item) ? item : Serial.Default(elem));
                        if (t.IsArray)
                        {
                            var arr = Array.CreateInstance(elem, items.Count);
                            for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                            value = arr;
                        }
                        else
                        {
                            var list = (IList)Activator.CreateInstance(t);
                            foreach (var x in items) list.Add(x);
                            value = list;
                        }
                        return true;
                    case JsonValueKind.Object:
                        if (typeof(Object).IsAssignableFrom(t) || t == typeof(string) || t.IsPrimitive || Serial.ElementType(t) != null) return false;
                        var obj = current ?? Serial.New(t);
                        Fill(obj, v, depth + 1);
                        value = obj;
                        return true;
                    case JsonValueKind.Null:
                        if (!t.IsValueType && t != typeof(string)) { value = null; return true; }
                        return false;
                }
            }
            catch (Exception) { }
            return false;
        }
    }

    // Which fields Unity serializes, and how instances are made without running constructors that need arguments.
    internal static class Serial
    {
        internal const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                var chain = new List<Type>();
                for (var k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
                     && k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(ValueType); k = k.BaseType)
                    chain.Insert(0, k);
                var list = new List<FieldInfo>();
                foreach (var k in chain)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                fs = list.ToArray();
                fieldCache[t] = fs;
                return fs;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializable(f.FieldType, 0);
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (depth == 0)
            {
                var e = ElementType(t);
                if (e != null) return IsSerializable(e, 1);
            }
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsArray || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly && t.IsValueType;
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : null; }

        // The parameterless constructor when there is one (field initializers run), else a blank instance.
        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Instantiate's field copy: Unity-serialized fields of game classes; every field of the stand-ins' own
        // classes except the engine's bookkeeping. References inside the cloned tree point to the clones.
        static readonly HashSet<string> engineFields = new HashSet<string> { "go", "destroyed", "id", "enableCalled", "awoken", "started", "startQueued", "parentTr", "children" };
        static readonly Dictionary<Type, List<FieldInfo>> copied = new Dictionary<Type, List<FieldInfo>>();
        internal static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in CopiedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static List<FieldInfo> CopiedFields(Type t)
        {
            lock (copied)
            {
                if (copied.TryGetValue(t, out var list)) return list;
                var engine = typeof(Object).Assembly;
                list = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(Object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (k.Assembly == engine ? !engineFields.Contains(f.Name) && !f.IsInitOnly : IsSerialized(f)) list.Add(f);
                return copied[t] = list;
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate) return v;
            // The clone gets a new UnityEvent object rather than a copy of the source's, so
            // listeners set on the source are not carried over; Unity's Instantiate copies the
            // serialized persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(CopyValue(x, map, depth + 1));
                return n;
            }
            if (depth < MaxDepth && IsSerializable(t, 1) && !(v is Object))
            {
                var n = New(t);
                foreach (var f in Fields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
