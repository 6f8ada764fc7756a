// Stand-in for Unity IAP's UnityEngine.Purchasing.MiniJson (JSON to and from Dictionary<string,object>,
// List<object>, string, long, double, bool and null), built on System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        public static string JsonEncode(object json) { return JsonSerializer.Serialize(json); }

        /// <summary>Returns null for text that is not JSON, as Unity's MiniJson does.</summary>
        public static object JsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var v in e.EnumerateArray()) l.Add(Convert(v));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    // Imported by src (LocalizationController) but nothing from it is used.
    internal class __Anchor_MiniJSON { }
}

namespace UnityEngine.Purchasing.Security
{
    // Imported by src (PrepareMainMenu) but nothing from it is used.
    internal class __Anchor_Security { }
}
