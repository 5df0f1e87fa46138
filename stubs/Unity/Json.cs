// Stand-in for Unity's JsonUtility: an object's serialized fields to and from JSON, with Unity's rules. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fields only (no properties), public or [SerializeField], not [NonSerialized], static, const or readonly;
    /// of a script, the fields its own classes declare (base classes first). Kinds: primitives, strings (null
    /// written as ""), enums (as numbers), arrays and List&lt;T&gt; of the other kinds (not of arrays or lists),
    /// [Serializable] classes and structs (a null one written as a new one, at most 10 deep), the engine's value
    /// types (Vector2/3, Quaternion, Color, Rect...) by their fields, and UnityEngine.Object references, written as
    /// {"instanceID":n} and never read back. Dictionaries, delegates and other types are left out.
    /// Bad JSON throws ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(ms, options))
            {
                w.WriteStartObject();
                if (IsComposite(obj.GetType())) WriteFields(w, obj, 0);
                w.WriteEndObject();
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object obj = Activator.CreateInstance(type, true);
            using (JsonDocument doc = Parse(json)) ReadFields(doc.RootElement, obj, 0);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            using (JsonDocument doc = Parse(json)) ReadFields(doc.RootElement, objectToOverwrite, 0);
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        // ---- which fields ----
        static FieldInfo[] Fields(Type type)
        {
            lock (fields)
            {
                if (fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    if (t.Assembly == engine && typeof(Object).IsAssignableFrom(t)) break;   // the engine's own base classes
                    chain.Insert(0, t);
                }
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, true))
                            list.Add(f);
                return fields[type] = list.ToArray();
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static Type Element(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
        static bool IsLeaf(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string); }

        // A [Serializable] class or struct of the project, or one of the engine's value types.
        static bool IsComposite(Type t)
        {
            if (IsLeaf(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static bool Supported(Type t, bool collection)
        {
            if (IsLeaf(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) return collection && Supported(Element(t), false);
            return IsComposite(t);
        }

        // ---- writing ----
        static void WriteFields(Utf8JsonWriter w, object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) WriteReal(w, (float)v, ((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) WriteReal(w, (double)v, ((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(char)) w.WriteNumberValue((int)(char)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                var o = v as Object;
                w.WriteStartObject();
                w.WriteNumber("instanceID", o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (object e in (IList)v) WriteValue(w, e, Element(t), depth);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (depth < MaxDepth)
                {
                    object o = v ?? New(t);
                    if (o != null) WriteFields(w, o, depth);
                }
                w.WriteEndObject();
            }
        }

        static void WriteReal(Utf8JsonWriter w, double d, string text)
        {
            if (double.IsFinite(d)) w.WriteRawValue(text);
            else w.WriteStringValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity");
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return t.IsAbstract || t.IsInterface ? null : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }   // Unity makes a class with no parameterless constructor without running one
        }

        // ---- reading ----
        static void ReadFields(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v) && TryRead(v, f.FieldType, f.GetValue(target), depth + 1, out object value))
                    f.SetValue(target, value);
        }

        // Lenient like Unity: a value of the wrong kind leaves the field as it was.
        static bool TryRead(JsonElement v, Type t, object current, int depth, out object value)
        {
            value = null;
            JsonValueKind k = v.ValueKind;
            try
            {
                if (t == typeof(string))
                {
                    if (k == JsonValueKind.String) value = v.GetString();
                    else if (k == JsonValueKind.Null) value = "";
                    else if (k == JsonValueKind.Number || k == JsonValueKind.True || k == JsonValueKind.False) value = v.GetRawText();
                    else return false;
                }
                else if (t == typeof(bool))
                {
                    if (k == JsonValueKind.True || k == JsonValueKind.False) value = v.GetBoolean();
                    else if (k == JsonValueKind.Number) value = v.GetDouble() != 0;
                    else return false;
                }
                else if (t == typeof(float) || t == typeof(double))
                {
                    double d;
                    if (k == JsonValueKind.Number) d = v.GetDouble();
                    else if (k != JsonValueKind.String || !double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
                    value = t == typeof(float) ? (object)(float)d : d;
                }
                else if (t.IsEnum)
                {
                    if (k == JsonValueKind.Number) value = Enum.ToObject(t, v.TryGetInt64(out long l) ? l : (long)v.GetDouble());
                    else if (k != JsonValueKind.String || !Enum.TryParse(t, v.GetString(), true, out value)) return false;
                }
                else if (t == typeof(char))
                {
                    if (k != JsonValueKind.Number) return false;
                    value = (char)v.GetInt32();
                }
                else if (t.IsPrimitive)
                {
                    if (k != JsonValueKind.Number) return false;
                    if (t == typeof(ulong)) value = v.TryGetUInt64(out ulong u) ? u : (ulong)v.GetDouble();
                    else value = Convert.ChangeType(v.TryGetInt64(out long l) ? l : (long)v.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                else if (typeof(Object).IsAssignableFrom(t)) return false;
                else if (t.IsArray || IsList(t))
                {
                    if (k != JsonValueKind.Array) return false;
                    Type et = Element(t);
                    var items = new List<object>();
                    foreach (JsonElement item in v.EnumerateArray())
                        items.Add(TryRead(item, et, null, depth, out object x) ? x : (et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : null));
                    IList result = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Count; i++) { if (t.IsArray) result[i] = items[i]; else result.Add(items[i]); }
                    value = result;
                }
                else
                {
                    if (k != JsonValueKind.Object || depth > MaxDepth) return false;
                    object target = current ?? New(t);
                    if (target == null) return false;
                    ReadFields(v, target, depth);
                    value = target;
                }
                return true;
            }
            catch (Exception ex) when (ex is OverflowException || ex is FormatException || ex is InvalidCastException) { return false; }
        }
    }
}
