// Replacement for the JSONObject class the game's scripts use (a JSON tree: a NULL object becomes an array on
// Add and an object on AddField; GetString/GetInt/GetFloat/GetBool/GetArray read fields; ToString prints JSON).
// Not the original library's code: written from the game's calls (SaveModle, PlayerModle, NPCModle, ToolModle,
// ReadWriteJson, SDKManager ...). Parsing is handed to System.Text.Json; printing is compact JSON that parses
// back to the same tree (numbers keep their exact value, floats print their shortest round-trip form).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    static readonly CultureInfo CI = CultureInfo.InvariantCulture;
    static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions
    { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

    Type type;
    string str;
    double n;
    long i;
    bool useInt;
    bool b;
    List<string> keys;          // for OBJECT, parallel to list
    List<JSONObject> list;      // ARRAY items or OBJECT values

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT) keys = new List<string>();
        if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
    }

    // Parses JSON text; text that is empty or not JSON gives a NULL object (and an error in the log).
    public JSONObject(string json)
    {
        json = json?.Trim().TrimStart('\uFEFF');
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json, ParseOptions)) Fill(doc.RootElement);
        }
        catch (JsonException e)
        {
            type = Type.NULL; keys = null; list = null;
            UnityEngine.Debug.LogError("JSONObject: not valid JSON: " + e.Message);
        }
    }

    void Fill(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT; keys = new List<string>(); list = new List<JSONObject>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    var v = new JSONObject(); v.Fill(p.Value);
                    int at = keys.IndexOf(p.Name);
                    if (at >= 0) list[at] = v; else { keys.Add(p.Name); list.Add(v); }
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray()) { var v = new JSONObject(); v.Fill(item); list.Add(v); }
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                if (e.TryGetInt64(out long l)) { useInt = true; i = l; n = l; } else n = e.GetDouble();
                break;
            case JsonValueKind.True: type = Type.BOOL; b = true; break;
            case JsonValueKind.False: type = Type.BOOL; b = false; break;
            default: type = Type.NULL; break;
        }
    }

    static JSONObject StringValue(string s) => s == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = s };

    // Array building: a NULL (or any non-array) object turns into an array.
    public void Add(string value)
    {
        JSONObject item = StringValue(value);
        if (type != Type.ARRAY) { type = Type.ARRAY; keys = null; list = list ?? new List<JSONObject>(); }
        list.Add(item);
    }

    // Object building: a NULL object turns into an object; an existing field is replaced.
    public void AddField(string name, string value) => AddField(name, StringValue(value));
    public void AddField(string name, int value) => AddField(name, new JSONObject { type = Type.NUMBER, useInt = true, i = value, n = value });
    public void AddField(string name, bool value) => AddField(name, new JSONObject { type = Type.BOOL, b = value });

    public void AddField(string name, float value)
    {
        // keep the float's own decimal form ("0.1", not 0.100000001490116) so it reads back to the same float
        double d = float.IsFinite(value) ? double.Parse(value.ToString("R", CI), CI) : value;
        AddField(name, new JSONObject { type = Type.NUMBER, n = d });
    }

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            keys = new List<string>();
            if (type == Type.ARRAY) for (int k = 0; k < list.Count; k++) keys.Add(k.ToString(CI));
            else list = new List<JSONObject>();
            type = Type.OBJECT;
        }
        value = value ?? new JSONObject();
        int at = keys.IndexOf(name);
        if (at >= 0) list[at] = value; else { keys.Add(name); list.Add(value); }
    }

    JSONObject Field(string name)
    {
        if (type != Type.OBJECT || name == null) return null;
        int at = keys.IndexOf(name);
        return at < 0 ? null : list[at];
    }

    public bool HasField(string name) => Field(name) != null;

    // The value as text: a string as it is, a number or bool in JSON form, null for NULL, JSON text for the rest.
    public string GetString()
    {
        switch (type)
        {
            case Type.STRING: return str;
            case Type.NULL: return null;
            default: return ToString();
        }
    }

    // A missing field gives defaultValue; a field holding null gives null.
    public string GetString(string name, string defaultValue = null)
    {
        JSONObject f = Field(name);
        return f == null ? defaultValue : f.GetString();
    }

    public int GetInt(string name, int defaultValue = 0)
    {
        JSONObject f = Field(name);
        if (f == null) return defaultValue;
        if (f.type == Type.NUMBER) return f.useInt ? (int)f.i : (int)f.n;
        if (f.type == Type.BOOL) return f.b ? 1 : 0;
        if (f.type == Type.STRING)
        {
            if (int.TryParse(f.str, NumberStyles.Integer, CI, out int v)) return v;
            if (double.TryParse(f.str, NumberStyles.Float, CI, out double d)) return (int)d;
        }
        return defaultValue;
    }

    public float GetFloat(string name, float defaultValue = 0f)
    {
        JSONObject f = Field(name);
        if (f == null) return defaultValue;
        if (f.type == Type.NUMBER) return f.useInt ? f.i : (float)f.n;
        if (f.type == Type.BOOL) return f.b ? 1f : 0f;
        if (f.type == Type.STRING && float.TryParse(f.str, NumberStyles.Float, CI, out float v)) return v;
        return defaultValue;
    }

    public bool GetBool(string name, bool defaultValue = false)
    {
        JSONObject f = Field(name);
        if (f == null) return defaultValue;
        if (f.type == Type.BOOL) return f.b;
        if (f.type == Type.NUMBER) return f.n != 0;
        if (f.type == Type.STRING && bool.TryParse(f.str, out bool v)) return v;
        return defaultValue;
    }

    // The items of an array (the live list: adding to it adds to this array). A NULL object is an empty
    // container that was never filled (an empty list saved as null): it gives an empty list. Anything else: null.
    public List<JSONObject> GetArray()
    {
        if (type == Type.ARRAY) return list;
        if (type == Type.NULL) return new List<JSONObject>();
        return null;
    }

    // The items of the array in field name; null when the object has no such field.
    public List<JSONObject> GetArray(string name) => Field(name)?.GetArray();

    public override string ToString()
    {
        var sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: Quote(sb, str); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.NUMBER:
                if (useInt) sb.Append(i.ToString(CI));
                else if (double.IsFinite(n)) sb.Append(n.ToString("R", CI));
                else Quote(sb, n.ToString(CI));   // NaN/Infinity are not JSON numbers: kept as text, read back by GetFloat
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++) { if (k > 0) sb.Append(','); list[k].Print(sb); }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    Quote(sb, keys[k]); sb.Append(':'); list[k].Print(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", CI)); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }
}
