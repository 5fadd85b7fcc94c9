// Replacement for LitJson's JsonMapper: ToJson(object) and ToObject(string / JsonReader) / ToObject<T>(string).
// Not LitJson's code: written from the game's calls (order lists, pay and user data, ad configuration, SDK
// replies) following LitJson's mapping rules: an object's public properties (readable, not indexers) and
// public fields; arrays and lists as JSON arrays; dictionaries as JSON objects (keys as text); enums as their
// number; unknown JSON members skipped on import; at most 100 levels deep. The text itself is parsed by
// System.Text.Json (JsonDocument).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        const int MaxDepth = 100;
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;
        static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions
        { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = MaxDepth + 1 };

        // ---- export ----

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            WriteValue(obj, sb, 0);
            return sb.ToString();
        }

        static void WriteValue(object obj, StringBuilder sb, int depth)
        {
            if (depth > MaxDepth)
                throw new JsonException("Max allowed object depth reached while trying to export from type " + obj?.GetType());
            switch (obj)
            {
                case null: sb.Append("null"); return;
                case JsonData d: d.Write(sb); return;
                case string s: JsonText.String(sb, s); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case double d: JsonText.Double(sb, d); return;
                case float f:
                    string t = f.ToString("R", CI);
                    sb.Append(t);
                    if (t.IndexOf('.') < 0 && t.IndexOf('E') < 0 && float.IsFinite(f)) sb.Append(".0");
                    return;
                case char c: JsonText.String(sb, c.ToString()); return;
                case DateTime dt: JsonText.String(sb, dt.ToString(CI)); return;
                case Enum e:
                    sb.Append(Convert.ToString(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()), CI), CI));
                    return;
                case int _: case long _: case byte _: case sbyte _: case short _: case ushort _: case uint _: case ulong _: case decimal _:
                    sb.Append(Convert.ToString(obj, CI));
                    return;
                case IDictionary dict:
                    sb.Append('{');
                    bool firstKey = true;
                    foreach (DictionaryEntry entry in dict)
                    {
                        if (!firstKey) sb.Append(',');
                        firstKey = false;
                        JsonText.String(sb, entry.Key as string ?? Convert.ToString(entry.Key, CI));
                        sb.Append(':');
                        WriteValue(entry.Value, sb, depth + 1);
                    }
                    sb.Append('}');
                    return;
                case IEnumerable list when obj is Array || obj is IList:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (object item in list)
                    {
                        if (!firstItem) sb.Append(',');
                        firstItem = false;
                        WriteValue(item, sb, depth + 1);
                    }
                    sb.Append(']');
                    return;
            }

            sb.Append('{');
            bool first = true;
            foreach (MemberInfo m in Members(obj.GetType()))
            {
                object v;
                if (m is PropertyInfo p) { if (!p.CanRead) continue; v = p.GetValue(obj, null); }
                else v = ((FieldInfo)m).GetValue(obj);
                if (!first) sb.Append(',');
                first = false;
                JsonText.String(sb, m.Name);
                sb.Append(':');
                WriteValue(v, sb, depth + 1);
            }
            sb.Append('}');
        }

        // Public instance properties (not indexers), then public instance fields.
        static IEnumerable<MemberInfo> Members(Type t)
        {
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.GetIndexParameters().Length == 0) yield return p;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                yield return f;
        }

        // ---- import ----

        public static JsonData ToObject(string json) => ToObject(new JsonReader(json));

        // Empty input gives a JsonData of no type yet; a JSON null gives null.
        public static JsonData ToObject(JsonReader reader)
        {
            // Everything left in the reader is taken and parsed as one value here, so text after
            // that value makes the parse fail; LitJson's ToObject reads a single value from the
            // reader and does not look at what follows it.
            string text = reader.ReadToEnd();
            if (string.IsNullOrWhiteSpace(text)) return new JsonData();
            using (JsonDocument doc = Parse(text)) return ToData(doc.RootElement);
        }

        public static T ToObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            using (JsonDocument doc = Parse(json)) return (T)ReadValue(typeof(T), doc.RootElement);
        }

        static JsonDocument Parse(string text)
        {
            // System.Text.Json accepts only double-quoted strings, so this stub rejects
            // single-quoted strings, which LitJson's reader accepts by default.
            try { return JsonDocument.Parse(text.TrimStart('\uFEFF'), ParseOptions); }
            catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON text: " + e.Message, e); }
        }

        static JsonData ToData(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonData();
                    o.MakeObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = ToData(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var items = new List<JsonData>();
                    foreach (JsonElement item in e.EnumerateArray()) items.Add(ToData(item));
                    return new JsonData(items);
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return new JsonData(i);
                    if (e.TryGetInt64(out long l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                default: return null;
            }
        }

        static object ReadValue(Type t, JsonElement e)
        {
            if (t == typeof(JsonData)) return ToData(e);
            Type under = Nullable.GetUnderlyingType(t);
            if (e.ValueKind == JsonValueKind.Null)
            {
                if (t.IsValueType && under == null) throw new JsonException("Can't assign null to an instance of type " + t);
                return null;
            }
            if (under != null) t = under;

            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    string s = e.GetString();
                    if (t == typeof(string) || t == typeof(object)) return s;
                    if (t == typeof(char) && s.Length == 1) return s[0];
                    if (t == typeof(DateTime)) return DateTime.Parse(s, CI);
                    throw CantAssign(s, typeof(string), t);
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (t == typeof(bool) || t == typeof(object)) return e.GetBoolean();
                    throw CantAssign(e.GetBoolean(), typeof(bool), t);
                case JsonValueKind.Number:
                    return ReadNumber(t, e);
                case JsonValueKind.Array:
                    return ReadArray(t, e);
                case JsonValueKind.Object:
                    return ReadObject(t, e);
            }
            throw new JsonException("Unexpected JSON value for type " + t);
        }

        static object ReadNumber(Type t, JsonElement e)
        {
            object n;   // as LitJson reads it: int if it fits, else long, else double
            if (e.TryGetInt32(out int i)) n = i;
            else if (e.TryGetInt64(out long l)) n = l;
            else n = e.GetDouble();
            if (t == typeof(object) || t == n.GetType()) return n;
            if (t.IsEnum && !(n is double)) return Enum.ToObject(t, Convert.ToInt64(n, CI));
            bool integral = t == typeof(int) || t == typeof(long) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(short)
                            || t == typeof(ushort) || t == typeof(uint) || t == typeof(ulong);
            bool real = t == typeof(double) || t == typeof(float) || t == typeof(decimal);
            if ((integral && !(n is double)) || real)
            {
                try { return Convert.ChangeType(n, t, CI); }
                catch (OverflowException) { }
            }
            throw CantAssign(n, n.GetType(), t);
        }

        static object ReadArray(Type t, JsonElement e)
        {
            if (t == typeof(object)) return ToData(e);
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var arr = Array.CreateInstance(et, e.GetArrayLength());
                int k = 0;
                foreach (JsonElement item in e.EnumerateArray()) arr.SetValue(ReadValue(et, item), k++);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t) && !t.IsAbstract)
            {
                Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(ReadValue(et, item));
                return list;
            }
            throw new JsonException("Type " + t + " can't act as an array");
        }

        static object ReadObject(Type t, JsonElement e)
        {
            if (t == typeof(object)) return ToData(e);
            if (t == typeof(string) || t.IsPrimitive || t.IsAbstract || t.IsArray)
                throw new JsonException("Type " + t + " can't act as an object");

            if (typeof(IDictionary).IsAssignableFrom(t))
            {
                Type[] ga = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    object key = ga[0] == typeof(string) ? p.Name
                        : ga[0].IsEnum ? Enum.Parse(ga[0], p.Name) : Convert.ChangeType(p.Name, ga[0], CI);
                    dict[key] = ReadValue(ga[1], p.Value);
                }
                return dict;
            }

            object instance;
            try { instance = Activator.CreateInstance(t); }
            catch (MissingMethodException) { throw new JsonException("Type " + t + " has no parameterless constructor"); }
            foreach (JsonProperty p in e.EnumerateObject())
            {
                PropertyInfo prop = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (prop != null && prop.GetIndexParameters().Length == 0)
                {
                    object v = ReadValue(prop.PropertyType, p.Value);
                    if (prop.CanWrite) prop.SetValue(instance, v, null);
                    continue;
                }
                FieldInfo field = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null && !field.IsInitOnly) field.SetValue(instance, ReadValue(field.FieldType, p.Value));
                // members the type lacks are skipped
            }
            return instance;
        }

        static JsonException CantAssign(object value, Type from, Type to) =>
            new JsonException(string.Format(CI, "Can't assign value '{0}' (type {1}) to type {2}", value, from, to));
    }
}
