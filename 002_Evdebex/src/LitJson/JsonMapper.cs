/*
 * Converts between JSON text, JsonData trees and typed objects. On reading, the text is parsed
 * into a tree by ToObject(string), and Import then walks that tree against the target type,
 * passing primitives to ImportValue and arrays to ImportArray. On writing, Export sends each value
 * to the JsonWriter, checking first for a registered exporter, then for built-in kinds, and
 * otherwise reading the members that MembersOf lists. Per-type member lists, importers and
 * exporters are kept in shared static dictionaries that all calls use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace TelteRex.LitJson
{
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    /// <summary>
    /// Maps JSON text to objects and back. Public fields and properties are read under their JsonAttrib
    /// name (or their own name); missing keys leave the member as it is and unknown keys are skipped.
    /// On writing, a type that marks any member with JsonAttrib writes only its marked members (so
    /// computed or storage-only members stay out, e.g. InventoryItem.PurchasedDateTime, which is sent
    /// as the marked PurchasedDateTimeTicks); a type with no marks writes all its readable members.
    /// Registered importers convert a JSON value (string, int, long, double or bool) to a member type;
    /// registered exporters write a type their own way.
    /// </summary>
    public static class JsonMapper
    {
        /// <summary>
        /// A cached reflection view of one field or property: its wire name, its declared type, and
        /// the flags Import and Export consult.
        /// </summary>
        internal class Member
        {
            public string Name;
            public Type Type;
            public FieldInfo Field;
            public PropertyInfo Property;
            public bool IgnoreNull;
            public bool CanRead;
            public bool CanWrite;
            public bool Marked;
            /// <summary>
            /// A property is read through reflection even when only its getter exists; Export calls
            /// this only when CanRead is set.
            /// </summary>
            public object Get(object o) { return Field != null ? Field.GetValue(o) : Property.GetValue(o, null); }
            public void Set(object o, object v) { if (Field != null) Field.SetValue(o, v); else Property.SetValue(o, v, null); }
        }

        /// <summary>
        /// Filled lazily by MembersOf (or ahead of time by JsonAttrib.Init) and never cleared.
        /// </summary>
        private static readonly Dictionary<Type, List<Member>> _members = new Dictionary<Type, List<Member>>();
        /// <summary>
        /// Keyed first by the runtime type of the JSON primitive (string, int, long, double or
        /// bool), then by the target type.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<Type, Func<object, object>>> _importers = new Dictionary<Type, Dictionary<Type, Func<object, object>>>();
        /// <summary>
        /// Looked up by an object's exact runtime type, so an exporter registered for a base class
        /// or interface is not used for its derived types.
        /// </summary>
        private static readonly Dictionary<Type, Action<object, JsonWriter>> _exporters = new Dictionary<Type, Action<object, JsonWriter>>();
        /// <summary>
        /// Parsing is lenient: trailing commas are accepted and comments are skipped.
        /// </summary>
        private static readonly JsonDocumentOptions _parseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        /// <summary>
        /// Seven fractional digits with no offset, so the written text keeps full tick precision
        /// but not the DateTime's kind.
        /// </summary>
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fffffff";

        public static void RegisterImporter<TJson, TValue>(ImporterFunc<TJson, TValue> importer)
        {
            lock (_importers)
            {
                Dictionary<Type, Func<object, object>> byTarget;
                if (!_importers.TryGetValue(typeof(TJson), out byTarget))
                    _importers[typeof(TJson)] = byTarget = new Dictionary<Type, Func<object, object>>();
                // Registering the same source and target pair again replaces the earlier importer.
                byTarget[typeof(TValue)] = v => importer((TJson)v);
            }
        }

        public static void RegisterExporter<T>(ExporterFunc<T> exporter)
        {
            lock (_exporters)
                _exporters[typeof(T)] = (o, w) => exporter((T)o, w);
        }

        /// <summary>Parses JSON text into a tree; a JSON null gives null.</summary>
        public static JsonData ToObject(string json)
        {
            // Missing text throws, while the text null parses to a null reference.
            if (json == null)
                throw new JsonException("No JSON text to read");
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, _parseOptions))
                    return JsonData.From(doc.RootElement);
            }
            catch (System.Text.Json.JsonException e)
            {
                // Parse errors are rewrapped so that callers only need to catch this library's
                // JsonException.
                throw new JsonException(e.Message, e);
            }
        }

        public static T ToObject<T>(string json)
        {
            // For a value type T, a JSON null gives default(T): the text null read as int gives 0.
            return (T)ToObject(json, typeof(T));
        }

        public static object ToObject(string json, Type type)
        {
            return Import(type, ToObject(json));
        }

        public static string ToJson(object obj)
        {
            JsonWriter w = new JsonWriter();
            Export(obj, w);
            return w.ToString();
        }

        /// <summary>A value as a tree: JsonData as it is, anything else through its JSON text.</summary>
        internal static JsonData ToJsonData(object value)
        {
            if (value == null)
                return null;
            // Anything other than JsonData goes out to text and back, so an enum becomes an Int
            // node and a DateTime a String node.
            return value as JsonData ?? ToObject(ToJson(value));
        }

        /// <summary>Maps a tree to an object of the given type.</summary>
        internal static object Import(Type type, JsonData data)
        {
            // Nullable targets are unwrapped, but under is kept so that a null maps to null for
            // int? and to 0 for int.
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null)
                type = under;
            if (data == null)
                return type.IsValueType && under == null ? Activator.CreateInstance(type) : null;
            if (type == typeof(JsonData))
                return data;
            // Every primitive goes to ImportValue whatever the target, which also returns it
            // unchanged when the target is object.
            if (data.Value != null)
                return ImportValue(type, data.Value);
            // An object target with an array or object value receives the tree itself.
            if (type == typeof(object))
                return data;
            if (data.IsArray)
                return ImportArray(type, data);
            // The type must implement both the non-generic IDictionary and IDictionary`2; each key
            // is converted from its string, so {"3":x} read into Dictionary<int,T> gets key 3.
            Type dictType = typeof(IDictionary).IsAssignableFrom(type) ? type.GetInterface("IDictionary`2") : null;
            if (dictType != null)   // also a class derived from Dictionary<K,V> (StatData)
            {
                Type[] args = dictType.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (string key in data.Keys)
                    dict[ImportValue(args[0], key)] = Import(args[1], data[key]);
                return dict;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || type.IsInterface || type.IsAbstract)
                throw new JsonException("Can't read a JSON object into " + type);
            // The true argument allows a non-public parameterless constructor; a type without one
            // makes Activator throw.
            object obj = Activator.CreateInstance(type, true);
            foreach (Member m in MembersOf(type))
            {
                // Keys absent from the JSON leave the member at whatever value the constructor
                // gave it.
                if (!m.CanWrite || !data.ContainsKey(m.Name))
                    continue;
                JsonData v = data[m.Name];
                // A JSON null for a non-nullable value member is skipped rather than zeroing the
                // member.
                if (v == null && m.Type.IsValueType && Nullable.GetUnderlyingType(m.Type) == null)
                    continue;
                m.Set(obj, Import(m.Type, v));
            }
            return obj;
        }

        private static object ImportArray(Type type, JsonData data)
        {
            // The element type comes from an array or from the first generic argument, as in
            // List<T> or IEnumerable<T>.
            Type elem = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (elem == null)
                throw new JsonException("Can't read a JSON array into " + type);
            // Arrays and interfaces are filled as a List of the element type first; a concrete
            // generic type is created directly and must implement IList. For example, [1,2] read
            // as int[] fills a List<int> and is then copied into an int[2].
            IList list = (IList)Activator.CreateInstance(type.IsArray || type.IsInterface ? typeof(List<>).MakeGenericType(elem) : type);
            for (int i = 0; i < data.Count; i++)
                list.Add(Import(elem, data[i]));
            if (!type.IsArray)
                return list;
            Array arr = Array.CreateInstance(elem, list.Count);
            list.CopyTo(arr, 0);
            return arr;
        }

        /// <summary>Converts a JSON primitive (string, int, long, double, bool) to the target type.</summary>
        private static object ImportValue(Type type, object value)
        {
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null)
                type = under;
            Dictionary<Type, Func<object, object>> byTarget;
            Func<object, object> importer;
            // A registered importer for the exact pair of types comes before every built-in
            // conversion below.
            if (_importers.TryGetValue(value.GetType(), out byTarget) && byTarget.TryGetValue(type, out importer))
                return importer(value);
            if (type.IsInstanceOfType(value))
                return value;
            try
            {
                if (type.IsEnum)
                    return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                if (type == typeof(DateTime))
                    return value is string ? DateTime.Parse((string)value, CultureInfo.InvariantCulture) : new DateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                if (type == typeof(TimeSpan))
                    return value is string ? TimeSpan.Parse((string)value, CultureInfo.InvariantCulture) : new TimeSpan(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                // Everything else goes through Convert.ChangeType: a long of 5000000000 read into
                // int throws OverflowException, which is wrapped below, and 2.5 read into int
                // gives 2.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Only conversion failures are wrapped; any other exception is rethrown unchanged.
                if (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                    throw new JsonException("Can't read " + value + " into " + type, e);
                throw;
            }
        }

        private static void Export(object obj, JsonWriter w)
        {
            if (obj == null)
            {
                w.Write((string)null);
                return;
            }
            Type type = obj.GetType();
            Action<object, JsonWriter> exporter;
            // An exporter for the exact type takes precedence over every other branch, JsonData
            // and built-in kinds included.
            if (_exporters.TryGetValue(type, out exporter))
            {
                exporter(obj, w);
                return;
            }
            JsonData data = obj as JsonData;
            if (data != null)
            {
                data.WriteTo(w);
                return;
            }
            // Enums are written as their numeric value; ImportValue reads back either a number or
            // a name.
            if (type.IsEnum)
            {
                w.Write(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: w.Write((bool)obj); return;
                case TypeCode.Char:
                case TypeCode.String: w.Write(obj.ToString()); return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                // The small integer types widen to int; UInt32 goes with Int64 because it can
                // exceed int's maximum.
                case TypeCode.Int32: w.Write(Convert.ToInt32(obj)); return;
                case TypeCode.UInt32:
                case TypeCode.Int64: w.Write(Convert.ToInt64(obj)); return;
                case TypeCode.UInt64: w.Write((ulong)obj); return;
                case TypeCode.Single: w.Write((float)obj); return;
                case TypeCode.Double: w.Write((double)obj); return;
                case TypeCode.Decimal: w.Write((decimal)obj); return;
                // Written as text in DateFormat rather than as ticks.
                case TypeCode.DateTime: w.Write(((DateTime)obj).ToString(DateFormat, CultureInfo.InvariantCulture)); return;
            }
            if (obj is TimeSpan)
            {
                // The "c" format gives text such as 1.02:00:00 for one day and two hours, which
                // TimeSpan.Parse reads back.
                w.Write(((TimeSpan)obj).ToString("c", CultureInfo.InvariantCulture));
                return;
            }
            // Dictionaries are checked before IEnumerable because they are enumerable too; keys
            // are written with their invariant text.
            IDictionary dict = obj as IDictionary;
            if (dict != null)
            {
                w.WriteObjectStart();
                foreach (DictionaryEntry e in dict)
                {
                    w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    Export(e.Value, w);
                }
                w.WriteObjectEnd();
                return;
            }
            // Strings never reach this branch, because the type-code switch has already written
            // them.
            IEnumerable items = obj as IEnumerable;
            if (items != null)
            {
                w.WriteArrayStart();
                foreach (object item in items)
                    Export(item, w);
                w.WriteArrayEnd();
                return;
            }
            List<Member> members = MembersOf(type);
            // If any member carries JsonAttrib, the unmarked members are left out of the output.
            bool marked = members.Exists(x => x.Marked);
            w.WriteObjectStart();
            foreach (Member m in members)
            {
                // Properties without a public getter are skipped, as are unmarked members when the
                // type has marked ones.
                if (!m.CanRead || (!m.Marked && marked))
                    continue;
                object v = m.Get(obj);
                // Only members marked with NullValueIgnore are left out when null; other null
                // members are written as JSON null.
                if (v == null && m.IgnoreNull)
                    continue;
                w.WritePropertyName(m.Name);
                Export(v, w);
            }
            w.WriteObjectEnd();
        }

        /// <summary>
        /// The public instance fields and properties of a type, most derived first, each under its
        /// wire name. Properties are taken from the class that declares them, so private setters work.
        /// </summary>
        internal static List<Member> MembersOf(Type type)
        {
            // The whole build runs under the lock, so each type's list is computed once; callers
            // share the cached list.
            lock (_members)
            {
                List<Member> list;
                if (_members.TryGetValue(type, out list))
                    return list;
                list = new List<Member>();
                HashSet<string> seen = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                // Walks from the most derived type toward its bases, one declared level at a time,
                // so a derived member hides a base member of the same name.
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MemberInfo mi in t.GetMembers(flags))
                    {
                        FieldInfo f = mi as FieldInfo;
                        PropertyInfo p = mi as PropertyInfo;
                        // Constants, indexers, methods and events are skipped; only plain fields
                        // and non-indexed properties count.
                        if ((f == null || f.IsLiteral) && (p == null || p.GetIndexParameters().Length > 0))
                            continue;
                        if (!seen.Add(mi.Name))
                            continue;
                        // With inherit set, an attribute on an overridden property's base
                        // declaration still applies.
                        JsonAttrib attr = (JsonAttrib)Attribute.GetCustomAttribute(mi, typeof(JsonAttrib), true);
                        // The JsonAttrib Name replaces the CLR name when one is given; writing to
                        // a property needs any setter, private included, while reading needs a
                        // public getter.
                        list.Add(new Member
                        {
                            Name = attr != null && attr.Name != null ? attr.Name : mi.Name,
                            Type = f != null ? f.FieldType : p.PropertyType,
                            Field = f,
                            Property = p,
                            IgnoreNull = attr != null && attr.NullValueIgnore,
                            Marked = attr != null,
                            CanRead = f != null || p.GetGetMethod() != null,
                            CanWrite = f != null || p.GetSetMethod(true) != null
                        });
                    }
                }
                _members[type] = list;
                return list;
            }
        }
    }
}
