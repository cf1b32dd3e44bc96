// Replacement for SFSLitJson (SmartFox's copy of LitJson), handing the parsing and writing on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SFSLitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    /// <summary>
    /// Unlike LitJson's JsonData, which implements IList and IDictionary and lets its indexers and
    /// Add change it, this one is read-only and can't be enumerated. Only strings convert into it
    /// implicitly, where LitJson also takes int, long, double and bool.
    /// </summary>
    public class JsonData
    {
        readonly JsonType type;
        readonly object value;
        readonly List<JsonData> list;
        readonly List<KeyValuePair<string, JsonData>> members;

        JsonData(JsonType type, object value = null)
        {
            this.type = type;
            this.value = value;
            if (type == JsonType.Array) list = new List<JsonData>();
            if (type == JsonType.Object) members = new List<KeyValuePair<string, JsonData>>();
        }

        public JsonData(string s) : this(JsonType.String, s) { }

        public int Count
        {
            get
            {
                if (list != null) return list.Count;
                if (members != null) return members.Count;
                throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
            }
        }

        public JsonData this[string key]
        {
            get
            {
                if (members == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                foreach (var kv in members) if (kv.Key == key) return kv.Value;
                throw new KeyNotFoundException("The given key '" + key + "' was not present in the dictionary.");
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (list != null) return list[index];
                if (members != null) return members[index].Value;
                throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
            }
        }

        public static implicit operator JsonData(string s) { return new JsonData(s); }

        public static explicit operator int(JsonData d)
        {
            if (d.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)d.value;
        }

        public static explicit operator long(JsonData d)
        {
            if (d.type != JsonType.Long && d.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(d.value);
        }

        public static explicit operator double(JsonData d)
        {
            if (d.type != JsonType.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return (double)d.value;
        }

        public static explicit operator string(JsonData d)
        {
            if (d == null) return null;
            if (d.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)d.value;
        }

        public static explicit operator bool(JsonData d)
        {
            if (d.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)d.value;
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return (string)value;
                case JsonType.Boolean: return (bool)value ? "True" : "False";
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.Double: return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        internal static JsonData From(JsonNode node)
        {
            if (node == null) return null;
            if (node is JsonObject o)
            {
                var d = new JsonData(JsonType.Object);
                foreach (var kv in o) d.members.Add(new KeyValuePair<string, JsonData>(kv.Key, From(kv.Value)));
                return d;
            }
            if (node is JsonArray a)
            {
                var d = new JsonData(JsonType.Array);
                foreach (JsonNode n in a) d.list.Add(From(n));
                return d;
            }
            JsonElement e = node.GetValue<JsonElement>();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JsonData(JsonType.String, e.GetString());
                case JsonValueKind.True: return new JsonData(JsonType.Boolean, true);
                case JsonValueKind.False: return new JsonData(JsonType.Boolean, false);
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) return new JsonData(JsonType.Double, e.GetDouble());
                    if (e.TryGetInt32(out int i)) return new JsonData(JsonType.Int, i);
                    return new JsonData(JsonType.Long, e.GetInt64());
                default: return null;
            }
        }
    }

    public static class JsonMapper
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static JsonData ToObject(string json) { return JsonData.From(JsonNode.Parse(json)); }

        public static T ToObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), options); }
    }
}
