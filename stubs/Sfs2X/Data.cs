// Replacement for the SmartFox 2X client API's data objects: SFSObject/SFSArray store typed values
// and read them back; ToJson/NewFromJsonData carry them over the wire (see Wire.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        int GetInt(string key);
        long GetLong(string key);
        bool GetBool(string key);
        string GetText(string key);
        string GetUtfString(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutBool(string key, bool value);
        void PutText(string key, string value);
        void PutUtfString(string key, string value);
        void PutSFSArray(string key, ISFSArray value);
        string ToJson();
    }

    /// <summary>
    /// ISFSArray here adds only AddSFSObject to ICollection, and SFSArray stores whatever it is
    /// given; the SmartFox ISFSArray also has typed Add and Get methods such as AddInt, GetInt and
    /// GetSFSObject.
    /// </summary>
    public interface ISFSArray : ICollection
    {
        void AddSFSObject(ISFSObject value);
    }

    public class SFSObject : ISFSObject
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public string[] GetKeys() { return data.Keys.ToArray(); }

        T Get<T>(string key) { return data.TryGetValue(key, out object v) && v != null ? (T)v : default(T); }

        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public bool GetBool(string key) { return Get<bool>(key); }
        public string GetText(string key) { return Get<string>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public void PutInt(string key, int value) { data[key] = value; }
        public void PutLong(string key, long value) { data[key] = value; }
        public void PutBool(string key, bool value) { data[key] = value; }
        public void PutText(string key, string value) { data[key] = value; }
        public void PutUtfString(string key, string value) { data[key] = value; }
        public void PutSFSArray(string key, ISFSArray value) { data[key] = value; }

        /// <summary>Each value as [type, value]: i int, l long, b bool, s string, a array, o object.</summary>
        public string ToJson() { return ToNode().ToJsonString(); }

        internal JsonObject ToNode()
        {
            var o = new JsonObject();
            foreach (var kv in data) o[kv.Key] = Wrap(kv.Value);
            return o;
        }

        internal static JsonArray Wrap(object v)
        {
            switch (v)
            {
                case int i: return new JsonArray("i", i);
                case long l: return new JsonArray("l", l);
                case bool b: return new JsonArray("b", b);
                case string s: return new JsonArray("s", s);
                case SFSArray a: return new JsonArray("a", a.ToNode());
                case SFSObject o: return new JsonArray("o", o.ToNode());
                case null: return new JsonArray("n", null);
                default: throw new ArgumentException("Unsupported SFS value " + v.GetType());
            }
        }

        internal static object Unwrap(JsonNode node)
        {
            var pair = node.AsArray();
            string t = pair[0].GetValue<string>();
            JsonNode v = pair[1];
            switch (t)
            {
                case "i": return v.GetValue<int>();
                case "l": return v.GetValue<long>();
                case "b": return v.GetValue<bool>();
                case "s": return v.GetValue<string>();
                case "a": return SFSArray.FromNode(v.AsArray());
                case "o": return FromNode(v.AsObject());
                default: return null;
            }
        }

        internal static SFSObject FromNode(JsonObject node)
        {
            var o = new SFSObject();
            foreach (var kv in node) o.data[kv.Key] = Unwrap(kv.Value);
            return o;
        }

        public static SFSObject NewFromJsonData(string json) { return FromNode(JsonNode.Parse(json).AsObject()); }

        public override string ToString() { return ToJson(); }
    }

    public class SFSArray : ISFSArray
    {
        readonly List<object> items = new List<object>();

        public int Count { get { return items.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return items; } }
        public void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        public void AddSFSObject(ISFSObject value) { items.Add(value); }

        internal JsonArray ToNode()
        {
            var a = new JsonArray();
            foreach (object v in items) a.Add(SFSObject.Wrap(v));
            return a;
        }

        internal static SFSArray FromNode(JsonArray node)
        {
            var a = new SFSArray();
            foreach (JsonNode n in node) a.items.Add(SFSObject.Unwrap(n));
            return a;
        }
    }
}
