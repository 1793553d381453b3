// Stand-in for SimpleJSON (Bunny83): the JSON node tree the scripts read and write, with the members they call.
// Parsing and writing are done by Newtonsoft.Json; the nodes keep SimpleJSON's ways (a missing key reads as a
// node equal to null that creates the key when assigned into, [-1] = appends, foreach gives key/value pairs).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] { get => new JSONLazyCreator(this, aKey); set { } }
        public virtual JSONNode this[int aIndex] { get => new JSONLazyCreator(this, null); set { } }

        public virtual string Value => "";
        public virtual int Count => 0;
        internal virtual double Number =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        public int AsInt => (int)Number;
        public float AsFloat => (float)Number;
        /// <summary>
        /// A string that is neither true nor false is read here by its number, so "abc" and "0"
        /// give false, unlike SimpleJSON, which gives true for any such string that is not empty.
        /// </summary>
        public bool AsBool => bool.TryParse(Value, out bool b) ? b : Number != 0;
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual JSONObject AsObject => this as JSONObject;

        /// <summary>
        /// On a JSONArray this does nothing in this stub, because the array has no key indexer to
        /// set, unlike SimpleJSON, where Add with a key appends the item to the array and ignores
        /// the key.
        /// </summary>
        public void Add(string aKey, JSONNode aItem) => this[aKey] = aItem;

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }

        public IEnumerable<KeyValuePair<string, JSONNode>> Linq
        {
            get { foreach (var pair in this) yield return pair; }
        }

        internal abstract void Write(JsonWriter writer);

        public override string ToString()
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text)) Write(writer);
            return text.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using var reader = new JsonTextReader(new StringReader(aJSON))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double
            };
            if (!Next(reader)) return null;
            return Read(reader);
        }

        static bool Next(JsonReader reader)
        {
            while (reader.Read())
                if (reader.TokenType != JsonToken.Comment) return true;
            return false;
        }

        static JSONNode Read(JsonReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JSONObject();
                    while (Next(reader) && reader.TokenType == JsonToken.PropertyName)
                    {
                        string key = (string)reader.Value;
                        Next(reader);
                        obj[key] = Read(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var array = new JSONArray();
                    while (Next(reader) && reader.TokenType != JsonToken.EndArray)
                        array.Add(Read(reader));
                    return array;
                case JsonToken.Integer:
                case JsonToken.Float:
                    return new JSONNumber(System.Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String:
                    return new JSONString((string)reader.Value);
                case JsonToken.Boolean:
                    return new JSONBool((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return new JSONNull();
                default:
                    throw new JsonReaderException("Unexpected JSON token " + reader.TokenType);
            }
        }

        // A JSON null, a missing key or index (the lazy creator) and a C# null all count as null.
        static bool IsNull(object o) => o is null || o is JSONNull || o is JSONLazyCreator;

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> aKeyValue) => aKeyValue.Value;
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get => aIndex < 0 || aIndex >= items.Count ? new JSONLazyCreator(this, null) : items[aIndex];
            set
            {
                if (aIndex < 0 || aIndex >= items.Count) Add(value);
                else items[aIndex] = value ?? new JSONNull();
            }
        }

        public override int Count => items.Count;

        public void Add(JSONNode aItem) => items.Add(aItem ?? new JSONNull());

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var item in items) yield return new KeyValuePair<string, JSONNode>(string.Empty, item);
        }

        internal override void Write(JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (var item in items) item.Write(writer);
            writer.WriteEndArray();
        }
    }

    public class JSONObject : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> fields = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get => fields.TryGetValue(aKey, out var node) ? node : new JSONLazyCreator(this, aKey);
            set => fields[aKey] = value ?? new JSONNull();
        }

        public override int Count => fields.Count;

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => fields.GetEnumerator();

        internal override void Write(JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (var pair in fields)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    // String, number and bool nodes equal another of their kind, or a string, with the same Value.
    abstract class JSONLeaf : JSONNode
    {
        /// <summary>
        /// A number node compared with a C# number (node == 5), or a bool node with a C# bool, is
        /// never equal in this stub, unlike SimpleJSON, where number and bool nodes compare by
        /// value with those types.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is string s ? Value == s : obj is JSONNode n && n.GetType() == GetType() && n.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    sealed class JSONString : JSONLeaf
    {
        readonly string data;
        public JSONString(string data) { this.data = data; }
        public override string Value => data;
        internal override void Write(JsonWriter writer) => writer.WriteValue(data);
    }

    sealed class JSONNumber : JSONLeaf
    {
        readonly double data;
        public JSONNumber(double data) { this.data = data; }
        public override string Value => data.ToString(CultureInfo.InvariantCulture);
        internal override double Number => data;

        internal override void Write(JsonWriter writer)
        {
            if (data == System.Math.Floor(data) && System.Math.Abs(data) < 1e15) writer.WriteValue((long)data);
            else writer.WriteValue(data);
        }
    }

    sealed class JSONBool : JSONLeaf
    {
        readonly bool data;
        public JSONBool(bool data) { this.data = data; }
        public override string Value => data ? "true" : "false";
        internal override double Number => data ? 1 : 0;
        internal override void Write(JsonWriter writer) => writer.WriteValue(data);
    }

    sealed class JSONNull : JSONNode
    {
        public override string Value => "null";
        internal override void Write(JsonWriter writer) => writer.WriteNull();
    }

    // What a missing key or index reads as: equal to null, and assigning into it (or asking it for an array or
    // object) creates it in its parent, object for a key, array for an index.
    sealed class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;

        public JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }

        T Set<T>(T node) where T : JSONNode
        {
            if (key == null) parent[-1] = node;
            else parent[key] = node;
            return node;
        }

        public override JSONNode this[string aKey]
        {
            get => new JSONLazyCreator(this, aKey);
            set => Set(new JSONObject())[aKey] = value;
        }

        public override JSONNode this[int aIndex]
        {
            get => new JSONLazyCreator(this, null);
            set => Set(new JSONArray()).Add(value);
        }

        public override JSONArray AsArray => Set(new JSONArray());
        public override JSONObject AsObject => Set(new JSONObject());
        internal override void Write(JsonWriter writer) => writer.WriteNull();
    }
}
