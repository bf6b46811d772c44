/*
 * Holds one JSON value as a tagged node, where _type says which of _value, _list or _dict is in
 * use. Primitives live boxed in _value; arrays and objects get their containers from SetJsonType,
 * either directly or when an untyped node is first written through an indexer or Add. Trees are
 * built from parsed System.Text.Json elements by From and written back through JsonWriter by
 * WriteTo. Equality and hashing both compare the serialized text, so each call walks the whole
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace TelteRex.LitJson
{
    /// <summary>
    /// One JSON value: an object (keys kept in insertion order), an array, a string, a number
    /// (int, long or double) or a boolean. A JSON null is a null reference. Reading a missing key
    /// gives null; setting a key on an empty node makes it an object, adding makes it an array.
    /// </summary>
    public class JsonData : IEquatable<JsonData>
    {
        /// <summary>
        /// Stays None until a constructor or SetJsonType sets it, and it decides which of the other
        /// three fields holds the content.
        /// </summary>
        private JsonType _type;
        /// <summary>
        /// Null for None, Object and Array; Value, ToString and the mapper use this to tell
        /// primitives from containers.
        /// </summary>
        private object _value;                               // string, int, long, double or bool
        private List<JsonData> _list;
        private OrderedDictionary<string, JsonData> _dict;

        /// <summary>
        /// Leaves the node None: a later keyed set makes it an object, a later Add or index access
        /// makes it an array, and if left untouched it is written as {}.
        /// </summary>
        public JsonData() { }
        public JsonData(bool value) { _type = JsonType.Boolean; _value = value; }
        public JsonData(int value) { _type = JsonType.Int; _value = value; }
        public JsonData(long value) { _type = JsonType.Long; _value = value; }
        public JsonData(double value) { _type = JsonType.Double; _value = value; }
        public JsonData(string value) { _type = JsonType.String; _value = value; }

        public static implicit operator JsonData(bool value) { return new JsonData(value); }
        public static implicit operator JsonData(int value) { return new JsonData(value); }
        public static implicit operator JsonData(long value) { return new JsonData(value); }
        public static implicit operator JsonData(double value) { return new JsonData(value); }
        /// <summary>
        /// A null string becomes a null reference, which is how this model holds a JSON null; the
        /// other primitives can't be null.
        /// </summary>
        public static implicit operator JsonData(string value) { return value == null ? null : new JsonData(value); }

        /// <summary>
        /// The casts go through Convert with the invariant culture, so a string node "12" casts to
        /// int 12, a bool true to int 1, and a double 2.5 to int 2 (Convert rounds to even).
        /// ValueOf makes null nodes and containers throw InvalidCastException.
        /// </summary>
        public static explicit operator bool(JsonData data) { return Convert.ToBoolean(ValueOf(data), CultureInfo.InvariantCulture); }
        public static explicit operator int(JsonData data) { return Convert.ToInt32(ValueOf(data), CultureInfo.InvariantCulture); }
        public static explicit operator long(JsonData data) { return Convert.ToInt64(ValueOf(data), CultureInfo.InvariantCulture); }
        public static explicit operator double(JsonData data) { return Convert.ToDouble(ValueOf(data), CultureInfo.InvariantCulture); }
        /// <summary>
        /// Never throws: it uses ToString, so a number gives its invariant text and a container
        /// gives its JSON text.
        /// </summary>
        public static explicit operator string(JsonData data) { return data == null ? null : data.ToString(); }

        private static object ValueOf(JsonData data)
        {
            if (data == null || data._value == null)
                throw new InvalidCastException("JsonData holds no primitive value");
            return data._value;
        }

        /// <summary>The primitive held (string, int, long, double or bool), or null for objects and arrays.</summary>
        internal object Value { get { return _value; } }

        public JsonType GetJsonType() { return _type; }

        public bool IsObject { get { return _type == JsonType.Object; } }
        public bool IsArray { get { return _type == JsonType.Array; } }
        public bool IsString { get { return _type == JsonType.String; } }
        public bool IsInt { get { return _type == JsonType.Int; } }
        public bool IsLong { get { return _type == JsonType.Long; } }
        public bool IsDouble { get { return _type == JsonType.Double; } }
        public bool IsBoolean { get { return _type == JsonType.Boolean; } }

        /// <summary>Makes the node an empty value of the given kind.</summary>
        public void SetJsonType(JsonType type)
        {
            _type = type;
            // Any existing content is discarded, so switching an object node to Array drops all
            // its entries.
            _list = type == JsonType.Array ? new List<JsonData>() : null;
            _dict = type == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
            switch (type)
            {
                // Primitive kinds start at their zero value so that Value is non-null and the
                // casts and ToString see a primitive.
                case JsonType.String: _value = ""; break;
                case JsonType.Int: _value = 0; break;
                case JsonType.Long: _value = 0L; break;
                case JsonType.Double: _value = 0.0; break;
                case JsonType.Boolean: _value = false; break;
                default: _value = null; break;
            }
        }

        /// <summary>
        /// Used only by the string indexer's setter: it turns a None node into an object and
        /// rejects every other kind.
        /// </summary>
        private OrderedDictionary<string, JsonData> Dict
        {
            get
            {
                if (_type == JsonType.None)
                    SetJsonType(JsonType.Object);
                if (_type != JsonType.Object)
                    throw new InvalidOperationException("JsonData is not an object but " + _type);
                return _dict;
            }
        }

        /// <summary>
        /// Used by both index accessors and Add, so reading an index also turns a None node into an
        /// empty array, and that read then fails as out of range.
        /// </summary>
        private List<JsonData> List
        {
            get
            {
                if (_type == JsonType.None)
                    SetJsonType(JsonType.Array);
                if (_type != JsonType.Array)
                    throw new InvalidOperationException("JsonData is not an array but " + _type);
                return _list;
            }
        }

        /// <summary>The value under a key, or null when the node is no object or lacks the key.</summary>
        public JsonData this[string key]
        {
            get
            {
                JsonData v;
                // Never converts or throws: a non-object gives null, just as a missing key or a
                // stored JSON null does; ContainsKey is the way to tell these apart.
                return _type == JsonType.Object && _dict.TryGetValue(key, out v) ? v : null;
            }
            // A null value stores a key whose value is a JSON null; it is written out as null
            // rather than left out.
            set { Dict[key] = value; }
        }

        public JsonData this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        /// <summary>Items of an array or entries of an object; 0 for anything else.</summary>
        public int Count
        {
            get { return _type == JsonType.Array ? _list.Count : _type == JsonType.Object ? _dict.Count : 0; }
        }

        public ICollection<string> Keys
        {
            // A non-object gets a fresh empty array, so callers can enumerate keys without
            // checking the kind first.
            get { return _type == JsonType.Object ? (ICollection<string>)_dict.Keys : new string[0]; }
        }

        public bool ContainsKey(string key)
        {
            return _type == JsonType.Object && _dict.ContainsKey(key);
        }

        /// <summary>Appends to the array (an empty node becomes one); a non-JsonData value is mapped first.</summary>
        public int Add(object value)
        {
            // A JsonData argument is appended as the same instance rather than a copy; other
            // values are serialized and parsed back, and null is appended as a JSON null.
            List.Add(JsonMapper.ToJsonData(value));
            // Returns the new item's index, which is the list's last position.
            return _list.Count - 1;
        }

        public string ToJson()
        {
            JsonWriter w = new JsonWriter();
            WriteTo(w);
            return w.ToString();
        }

        /// <summary>An empty node is written as an empty object.</summary>
        internal void WriteTo(JsonWriter w)
        {
            // The default branch covers both Object and None, which is why an untouched node comes
            // out as {}.
            switch (_type)
            {
                case JsonType.Array:
                    w.WriteArrayStart();
                    foreach (JsonData item in _list)
                        Write(w, item);
                    w.WriteArrayEnd();
                    break;
                case JsonType.String: w.Write((string)_value); break;
                case JsonType.Int: w.Write((int)_value); break;
                case JsonType.Long: w.Write((long)_value); break;
                case JsonType.Double: w.Write((double)_value); break;
                case JsonType.Boolean: w.Write((bool)_value); break;
                default:
                    w.WriteObjectStart();
                    // A None node has no dictionary, so the guard keeps it to an empty object.
                    if (_dict != null)
                    {
                        foreach (KeyValuePair<string, JsonData> kv in _dict)
                        {
                            w.WritePropertyName(kv.Key);
                            Write(w, kv.Value);
                        }
                    }
                    w.WriteObjectEnd();
                    break;
            }
        }

        private static void Write(JsonWriter w, JsonData data)
        {
            // A null child, whether an array item or an object value, is written as a JSON null.
            if (data == null)
                w.Write((string)null);
            else
                data.WriteTo(w);
        }

        /// <summary>Builds a tree from parsed text.</summary>
        internal static JsonData From(JsonElement e)
        {
            JsonData d;
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    d = new JsonData();
                    d.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject())
                        d._dict[p.Name] = From(p.Value);
                    return d;
                case JsonValueKind.Array:
                    d = new JsonData();
                    d.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in e.EnumerateArray())
                        d._list.Add(From(item));
                    return d;
                case JsonValueKind.String: return new JsonData(e.GetString());
                // Picks the narrowest kind that fits: 42 becomes Int, 5000000000 (above int's
                // maximum) becomes Long, and 1.5 becomes Double, as does an integer beyond long's
                // range.
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (e.TryGetInt32(out i)) return new JsonData(i);
                    if (e.TryGetInt64(out l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                // Null, and any kind not listed above, becomes a null reference.
                default: return null;
            }
        }

        /// <summary>A primitive's own text (a string unquoted); objects and arrays as JSON.</summary>
        public override string ToString()
        {
            // Strings come out unquoted, so a string node a gives a here but "a" (quoted) from
            // ToJson.
            return _value != null ? Convert.ToString(_value, CultureInfo.InvariantCulture) : ToJson();
        }

        public bool Equals(JsonData other)
        {
            // Two nodes are equal when they serialize to the same text, so Int 1 equals Long 1,
            // {"a":1,"b":2} differs from {"b":2,"a":1}, and an empty node equals an empty object.
            return other != null && ToJson() == other.ToJson();
        }

        public override bool Equals(object obj) { return Equals(obj as JsonData); }

        /// <summary>
        /// Hashing the same text keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode() { return ToJson().GetHashCode(); }
    }
}
