// Stand-in for the JSONObject library (Defective Studios, v1.4-style API): a JSON value tree with
// a parser and a compact printer. Objects keep their fields as parallel `keys` / `list` lists in
// insertion order. Invalid input parses to a NULL-type object and never throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    const int MaxDepth = 512;

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool b;

    // true when the number is whole and held exactly in `whole` (parsed without '.'/exponent, or added as int)
    bool useInt;
    long whole;

    public float f { get { return n; } }
    /// <summary>
    /// Casts the stored long to int, so a whole number outside the int range wraps around; the
    /// library instead exposes i as a public long field, which callers can also assign.
    /// </summary>
    public int i { get { return (int)whole; } }


    /// <summary>
    /// Gives 0 when there is no list, as for a STRING, NUMBER, BOOL or NULL value, where the
    /// library returns -1.
    /// </summary>
    public int Count { get { return list == null ? 0 : list.Count; } }

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
            list = new List<JSONObject>();
        if (t == Type.OBJECT)
            keys = new List<string>();
    }

    public JSONObject(string json)
    {
        Parse(json);
    }

    public static JSONObject Create(string json)
    {
        return new JSONObject(json);
    }

    static JSONObject StringObject(string s)
    {
        JSONObject o = new JSONObject(Type.STRING);
        o.str = s;
        return o;
    }

    static JSONObject IntObject(long v)
    {
        JSONObject o = new JSONObject(Type.NUMBER);
        o.SetNumber(v);
        return o;
    }

    void SetNumber(long v)
    {
        useInt = true;
        whole = v;
        n = v;
    }

    void SetNumber(float v)
    {
        useInt = false;
        n = v;
        whole = float.IsNaN(v) ? 0 : v >= long.MaxValue ? long.MaxValue : v <= long.MinValue ? long.MinValue : (long)v;
    }

    // ---------- reading ----------

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT || keys == null)
            return null;
        int k = keys.IndexOf(name);
        return k >= 0 ? list[k] : null;
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys != null && keys.Contains(name);
    }

    // ---------- writing ----------

    public void Add(JSONObject obj)
    {
        if (obj == null)
            return;
        if (type != Type.ARRAY)
        {
            // like the library: adding an element turns the value (even an OBJECT) into an ARRAY
            type = Type.ARRAY;
            if (list == null)
                list = new List<JSONObject>();
        }
        list.Add(obj);
    }

    public void Add(int val)
    {
        Add(IntObject(val));
    }

    public void Add(string val)
    {
        Add(StringObject(val));
    }

    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
            return;
        if (type != Type.OBJECT)
        {
            if (keys == null)
                keys = new List<string>();
            if (list == null)
                list = new List<JSONObject>();
            // an ARRAY becoming an OBJECT names its elements by index, like the library
            while (keys.Count < list.Count)
                keys.Add(keys.Count.ToString(CultureInfo.InvariantCulture));
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string val)
    {
        AddField(name, StringObject(val));
    }

    public void AddField(string name, int val)
    {
        AddField(name, IntObject(val));
    }

    public void AddField(string name, float val)
    {
        JSONObject o = new JSONObject(Type.NUMBER);
        o.SetNumber(val);
        AddField(name, o);
    }

    public void AddField(string name, bool val)
    {
        JSONObject o = new JSONObject(Type.BOOL);
        o.b = val;
        AddField(name, o);
    }

    // ---------- parsing ----------

    void Parse(string text)
    {
        if (text == null)
            return;
        string s = text.Trim();
        if (s.Length == 0)
            return;
        int pos = 0;
        JSONObject v = ParseValue(s, ref pos, 0);
        if (v != null)
        {
            SkipWhite(s, ref pos);
            if (pos != s.Length)
                v = null;
        }
        if (v == null && s[0] == '"')
        {
            // the library reads anything starting with a quote as a string: what lies between the first and last character
            v = StringObject(s.Length >= 2 ? s.Substring(1, s.Length - 2) : string.Empty);
        }
        if (v != null)
            CopyFrom(v);
    }

    void CopyFrom(JSONObject v)
    {
        type = v.type;
        list = v.list;
        keys = v.keys;
        str = v.str;
        n = v.n;
        b = v.b;
        useInt = v.useInt;
        whole = v.whole;
    }

    static void SkipWhite(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            pos++;
    }

    static bool Word(string s, ref int pos, string word)
    {
        if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
            return false;
        pos += word.Length;
        return true;
    }

    // returns null on a syntax error
    static JSONObject ParseValue(string s, ref int pos, int depth)
    {
        SkipWhite(s, ref pos);
        if (pos >= s.Length || depth > MaxDepth)
            return null;
        char c = s[pos];
        if (c == '{')
        {
            JSONObject o = new JSONObject(Type.OBJECT);
            pos++;
            SkipWhite(s, ref pos);
            if (pos < s.Length && s[pos] == '}')
            {
                pos++;
                return o;
            }
            while (true)
            {
                SkipWhite(s, ref pos);
                string key = ParseString(s, ref pos);
                if (key == null)
                    return null;
                SkipWhite(s, ref pos);
                if (pos >= s.Length || s[pos] != ':')
                    return null;
                pos++;
                JSONObject v = ParseValue(s, ref pos, depth + 1);
                if (v == null)
                    return null;
                o.keys.Add(key);
                o.list.Add(v);
                SkipWhite(s, ref pos);
                if (pos >= s.Length)
                    return null;
                if (s[pos++] == '}')
                    return o;
                if (s[pos - 1] != ',')
                    return null;
            }
        }
        if (c == '[')
        {
            JSONObject a = new JSONObject(Type.ARRAY);
            pos++;
            SkipWhite(s, ref pos);
            if (pos < s.Length && s[pos] == ']')
            {
                pos++;
                return a;
            }
            while (true)
            {
                JSONObject v = ParseValue(s, ref pos, depth + 1);
                if (v == null)
                    return null;
                a.list.Add(v);
                SkipWhite(s, ref pos);
                if (pos >= s.Length)
                    return null;
                if (s[pos++] == ']')
                    return a;
                if (s[pos - 1] != ',')
                    return null;
            }
        }
        if (c == '"')
        {
            string str = ParseString(s, ref pos);
            return str == null ? null : StringObject(str);
        }
        bool isTrue = Word(s, ref pos, "true");
        if (isTrue || Word(s, ref pos, "false"))
        {
            JSONObject o = new JSONObject(Type.BOOL);
            o.b = isTrue;
            return o;
        }
        if (Word(s, ref pos, "null"))
            return new JSONObject();
        return ParseNumber(s, ref pos);
    }

    static JSONObject ParseNumber(string s, ref int pos)
    {
        int start = pos;
        bool integral = true;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
        {
            if (s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E')
                integral = false;
            pos++;
        }
        string num = s.Substring(start, pos - start);
        if (num.Length == 0 || num[0] == '+' || !char.IsDigit(num[num.Length - 1]))
            return null;
        JSONObject o = new JSONObject(Type.NUMBER);
        long l;
        double d;
        if (integral && long.TryParse(num, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
            o.SetNumber(l);
        else if (double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            o.SetNumber((float)d);
        else
            return null;
        return o;
    }

    // reads a quoted string at pos (unescaping it); null on a syntax error
    static string ParseString(string s, ref int pos)
    {
        if (pos >= s.Length || s[pos] != '"')
            return null;
        pos++;
        StringBuilder sb = new StringBuilder();
        while (pos < s.Length)
        {
            char c = s[pos++];
            if (c == '"')
                return sb.ToString();
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (pos >= s.Length)
                return null;
            char e = s[pos++];
            switch (e)
            {
                case '"': sb.Append('"'); break;
                case '\\': sb.Append('\\'); break;
                case '/': sb.Append('/'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u':
                    int code;
                    if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        return null;
                    sb.Append((char)code);
                    pos += 4;
                    break;
                default:
                    return null;
            }
        }
        return null;
    }

    // ---------- printing ----------

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb, 0);
        return sb.ToString();
    }

    void Print(StringBuilder sb, int depth)
    {
        if (depth > MaxDepth)
        {
            sb.Append("null");
            return;
        }
        switch (type)
        {
            case Type.STRING:
                PrintString(sb, str);
                break;
            case Type.NUMBER:
                PrintNumber(sb);
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; list != null && k < list.Count; k++)
                {
                    if (k > 0)
                        sb.Append(',');
                    PrintString(sb, keys[k]);
                    sb.Append(':');
                    list[k].Print(sb, depth + 1);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; list != null && k < list.Count; k++)
                {
                    if (k > 0)
                        sb.Append(',');
                    list[k].Print(sb, depth + 1);
                }
                sb.Append(']');
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    /// <summary>
    /// Prints a NaN or infinite float as null, whereas the library writes a quoted marker string
    /// for each of NaN, positive infinity and negative infinity.
    /// </summary>
    void PrintNumber(StringBuilder sb)
    {
        if (useInt)
            sb.Append(whole.ToString(CultureInfo.InvariantCulture));
        else if (float.IsNaN(n) || float.IsInfinity(n))
            sb.Append("null");
        else if (n == Math.Floor(n) && Math.Abs(n) < 9e18f)
            sb.Append(((long)n).ToString(CultureInfo.InvariantCulture));
        else
            sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
    }

    static void PrintString(StringBuilder sb, string s)
    {
        sb.Append('"');
        if (s != null)
        {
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
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
        }
        sb.Append('"');
    }
}
