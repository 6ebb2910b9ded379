// Stand-in for the game engine: JSON of serialized fields, over System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Public and [SerializeField] fields (not properties) along the type hierarchy; nested
    // [Serializable] classes, arrays, List<T>; enums as numbers. References to engine objects are
    // skipped. Missing JSON members leave the field as it is; unknown members are ignored.
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions
                {
                    Indented = prettyPrint,
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object target = Serialization.NewInstance(type);
            using (JsonDocument doc = Parse(json))
            {
                ReadInto(target, doc.RootElement, 0);
            }
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            using (JsonDocument doc = Parse(json))
            {
                ReadInto(objectToOverwrite, doc.RootElement, 0);
            }
        }

        private static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, new JsonDocumentOptions
                {
                    AllowTrailingCommas = true,
                    CommentHandling = JsonCommentHandling.Skip
                });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // ---- writing ----

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Serialization.GetSerializedFields(obj.GetType()))
                {
                    // Fields referring to engine objects, or to arrays and lists of them, are left
                    // out of the JSON here; Unity writes such references as instance IDs.
                    if (IsEngineObjectType(f.FieldType))
                    {
                        continue;
                    }
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t == typeof(float))
            {
                float f = (float)v;
                w.WriteNumberValue(float.IsNaN(f) || float.IsInfinity(f) ? 0f : f);
            }
            else if (t == typeof(double))
            {
                double d = (double)v;
                w.WriteNumberValue(double.IsNaN(d) || double.IsInfinity(d) ? 0.0 : d);
            }
            else if (t == typeof(decimal))
            {
                w.WriteNumberValue((decimal)v);
            }
            else if (t == typeof(ulong))
            {
                w.WriteNumberValue((ulong)v);
            }
            else if (t == typeof(char))
            {
                w.WriteNumberValue((long)(char)v);
            }
            else if (t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t.IsArray || Serialization.IsList(t))
            {
                Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && !IsEngineObjectType(elem))
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        WriteValue(w, item, elem, depth + 1);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                // A nested [Serializable] class or struct; null is written as a default instance.
                WriteObject(w, v ?? Serialization.NewInstance(t), depth + 1);
            }
        }

        private static bool IsEngineObjectType(Type t)
        {
            return typeof(Object).IsAssignableFrom(t)
                || (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                || (Serialization.IsList(t) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]));
        }

        // ---- reading ----

        private static void ReadInto(object target, JsonElement obj, int depth)
        {
            // A root value that is not a JSON object leaves the target unchanged in this stub;
            // Unity throws ArgumentException because the JSON must represent an object type.
            if (obj.ValueKind != JsonValueKind.Object || depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in Serialization.GetSerializedFields(target.GetType()))
            {
                if (IsEngineObjectType(f.FieldType) || !obj.TryGetProperty(f.Name, out JsonElement e))
                {
                    continue;
                }
                if (TryRead(e, f.FieldType, f.GetValue(target), depth, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static bool TryRead(JsonElement e, Type t, object existing, int depth, out object value)
        {
            value = null;
            try
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String:
                        if (t == typeof(string))
                        {
                            value = e.GetString();
                            return true;
                        }
                        if (t.IsEnum)
                        {
                            value = Enum.Parse(t, e.GetString(), true);
                            return true;
                        }
                        return false;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        if (t == typeof(bool))
                        {
                            value = e.GetBoolean();
                            return true;
                        }
                        return false;
                    case JsonValueKind.Number:
                        return TryReadNumber(e, t, out value);
                    case JsonValueKind.Null:
                        if (t == typeof(string))
                        {
                            value = "";
                            return true;
                        }
                        if (t.IsArray)
                        {
                            value = Array.CreateInstance(t.GetElementType(), 0);
                            return true;
                        }
                        if (Serialization.IsList(t))
                        {
                            value = Activator.CreateInstance(t);
                            return true;
                        }
                        return false;
                    case JsonValueKind.Array:
                        return TryReadArray(e, t, depth, out value);
                    case JsonValueKind.Object:
                        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || Serialization.IsList(t))
                        {
                            return false;
                        }
                        object target = existing ?? Serialization.NewInstance(t);
                        ReadInto(target, e, depth + 1);
                        value = target;
                        return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidOperationException)
            {
                return false;
            }
            return false;
        }

        private static bool TryReadNumber(JsonElement e, Type t, out object value)
        {
            value = null;
            if (t == typeof(float))
            {
                value = (float)e.GetDouble();
            }
            else if (t == typeof(double))
            {
                value = e.GetDouble();
            }
            else if (t == typeof(decimal))
            {
                value = e.GetDecimal();
            }
            else if (t == typeof(bool))
            {
                value = e.GetDouble() != 0;
            }
            else if (t.IsEnum)
            {
                value = Enum.ToObject(t, e.TryGetInt64(out long l) ? l : (long)e.GetDouble());
            }
            else if (t == typeof(char))
            {
                value = (char)e.GetInt32();
            }
            else if (t.IsPrimitive)
            {
                object n = e.TryGetInt64(out long l) ? (object)l : (e.TryGetUInt64(out ulong u) ? (object)u : Math.Truncate(e.GetDouble()));
                value = Convert.ChangeType(n, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                return false;
            }
            return true;
        }

        private static bool TryReadArray(JsonElement e, Type t, int depth, out object value)
        {
            value = null;
            Type elem;
            if (t.IsArray)
            {
                elem = t.GetElementType();
            }
            else if (Serialization.IsList(t))
            {
                elem = t.GetGenericArguments()[0];
            }
            else
            {
                return false;
            }
            int n = e.GetArrayLength();
            Array items = Array.CreateInstance(elem, n);
            int i = 0;
            foreach (JsonElement item in e.EnumerateArray())
            {
                if (TryRead(item, elem, null, depth + 1, out object v))
                {
                    items.SetValue(v, i);
                }
                else if (elem.IsValueType)
                {
                    items.SetValue(Activator.CreateInstance(elem), i);
                }
                i++;
            }
            if (t.IsArray)
            {
                value = items;
            }
            else
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object v in items)
                {
                    list.Add(v);
                }
                value = list;
            }
            return true;
        }
    }
}
