// Stand-in for UnityEngine.JsonUtility (Unity engine, not available here): JSON over Unity's serialized fields, with pretty print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || obj is IList) return "{}";
            StringBuilder b = new StringBuilder();
            WriteObject(b, obj, prettyPrint, 0, 0);
            return b.ToString();
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = Ser.New(type);
            object parsed = new Parser(json).ParseRoot();
            if (parsed is Dictionary<string, object> d) Fill(target, d);
            else throw new ArgumentException("JSON parse error: the document root must be an object.");
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            if (new Parser(json).ParseRoot() is Dictionary<string, object> d) Fill(objectToOverwrite, d);
        }

        static void Indent(StringBuilder b, bool pretty, int level) { if (pretty) { b.Append('\n'); b.Append(' ', level * 4); } }
        static void WriteObject(StringBuilder b, object obj, bool pretty, int level, int depth)
        {
            b.Append('{');
            bool first = true;
            if (depth < 10)
                foreach (FieldInfo f in Ser.SerializedFields(obj.GetType()))
                {
                    if (!first) b.Append(',');
                    first = false;
                    Indent(b, pretty, level + 1);
                    WriteString(b, f.Name);
                    b.Append(pretty ? ": " : ":");
                    WriteValue(b, f.GetValue(obj), f.FieldType, pretty, level + 1, depth + 1);
                }
            if (!first) Indent(b, pretty, level);
            b.Append('}');
        }
        static void WriteValue(StringBuilder b, object v, Type t, bool pretty, int level, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = v as Object;
                b.Append(pretty ? "{\n" : "{").Append(pretty ? new string(' ', (level + 1) * 4) : "").Append(pretty ? "\"instanceID\": " : "\"instanceID\":")
                 .Append(o == null ? 0 : o.GetInstanceID()).Append(pretty ? "\n" + new string(' ', level * 4) + "}" : "}");
                return;
            }
            if (t == typeof(string)) { WriteString(b, (string)v ?? ""); return; }
            if (t == typeof(bool)) { b.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { b.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { b.Append(FloatText((float)v)); return; }
            if (t == typeof(double)) { b.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { b.Append((int)(char)v); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { b.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            Type elem = t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null);
            if (elem != null)
            {
                IList list = v as IList;
                b.Append('[');
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) b.Append(',');
                        Indent(b, pretty, level + 1);
                        WriteValue(b, list[i], elem, pretty, level + 1, depth);
                    }
                    Indent(b, pretty, level);
                }
                b.Append(']');
                return;
            }
            if (v == null) v = Ser.New(t);
            WriteObject(b, v, pretty, level, depth);
        }
        static string FloatText(float f)
        {
            if (float.IsNaN(f)) return "NaN";
            if (float.IsPositiveInfinity(f)) return "Infinity";
            if (float.IsNegativeInfinity(f)) return "-Infinity";
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
            return s;
        }
        static void WriteString(StringBuilder b, string s)
        {
            b.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': b.Append("\\\""); break;
                    case '\\': b.Append("\\\\"); break;
                    case '\n': b.Append("\\n"); break;
                    case '\r': b.Append("\\r"); break;
                    case '\t': b.Append("\\t"); break;
                    case '\b': b.Append("\\b"); break;
                    case '\f': b.Append("\\f"); break;
                    default:
                        if (c < 0x20) b.Append("\\u").Append(((int)c).ToString("x4")); else b.Append(c);
                        break;
                }
            }
            b.Append('"');
        }

        static void Fill(object target, Dictionary<string, object> d)
        {
            foreach (FieldInfo f in Ser.SerializedFields(target.GetType()))
            {
                object raw;
                if (!d.TryGetValue(f.Name, out raw)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                object cur = f.GetValue(target);
                f.SetValue(target, ConvertValue(raw, f.FieldType, cur));
            }
        }
        static object ConvertValue(object raw, Type t, object current)
        {
            if (t == typeof(string)) return raw == null ? null : raw is Num n0 ? n0.text : raw.ToString();
            if (t == typeof(bool)) return raw is bool bo ? bo : raw is Num nb ? nb.text != "0" : false;
            if (t.IsEnum)
            {
                if (raw is Num ne) return Enum.ToObject(t, long.Parse(ne.text.Split('.')[0], CultureInfo.InvariantCulture));
                if (raw is string se) { try { return Enum.Parse(t, se); } catch (ArgumentException) { return current; } }
                return current;
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                string s = raw is Num n ? n.text : raw is bool b ? (b ? "1" : "0") : raw as string;
                if (s == null) return current;
                if (t == typeof(float)) return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t == typeof(double)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t == typeof(char)) return (char)int.Parse(s, CultureInfo.InvariantCulture);
                double dv = double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(Math.Truncate(dv), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return current;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = raw as List<object> ?? new List<object>();
                IList result = t.IsArray ? (IList)Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object v = ConvertValue(items[i], elem, elem.IsValueType ? Activator.CreateInstance(elem) : null);
                    if (t.IsArray) result[i] = v; else result.Add(v);
                }
                return result;
            }
            if (raw is Dictionary<string, object> d)
            {
                object obj = Ser.New(t);
                Fill(obj, d);
                return obj;
            }
            return current;
        }

        sealed class Num { public string text; }
        sealed class Parser
        {
            readonly string s; int i;
            public Parser(string s) { this.s = s; }
            public object ParseRoot() { object v = Value(); return v; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            Exception Err() { return new ArgumentException("JSON parse error at " + i); }
            object Value()
            {
                Ws();
                if (i >= s.Length) throw Err();
                char c = s[i];
                if (c == '{')
                {
                    i++;
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    Ws();
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    while (true)
                    {
                        Ws();
                        string k = Str();
                        Ws();
                        if (i >= s.Length || s[i] != ':') throw Err();
                        i++;
                        d[k] = Value();
                        Ws();
                        if (i < s.Length && s[i] == ',') { i++; continue; }
                        if (i < s.Length && s[i] == '}') { i++; return d; }
                        throw Err();
                    }
                }
                if (c == '[')
                {
                    i++;
                    List<object> l = new List<object>();
                    Ws();
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    while (true)
                    {
                        l.Add(Value());
                        Ws();
                        if (i < s.Length && s[i] == ',') { i++; continue; }
                        if (i < s.Length && s[i] == ']') { i++; return l; }
                        throw Err();
                    }
                }
                if (c == '"') return Str();
                if (s.Length - i >= 4 && s.Substring(i, 4) == "true") { i += 4; return true; }
                if (s.Length - i >= 5 && s.Substring(i, 5) == "false") { i += 5; return false; }
                if (s.Length - i >= 4 && s.Substring(i, 4) == "null") { i += 4; return null; }
                int st = i;
                while (i < s.Length && ("+-.eE".IndexOf(s[i]) >= 0 || char.IsLetterOrDigit(s[i]))) i++;
                if (st == i) throw Err();
                return new Num { text = s.Substring(st, i - st) };
            }
            string Str()
            {
                if (i >= s.Length || s[i] != '"') throw Err();
                i++;
                StringBuilder b = new StringBuilder();
                while (i < s.Length && s[i] != '"')
                {
                    char c = s[i++];
                    if (c != '\\') { b.Append(c); continue; }
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': b.Append('\n'); break;
                        case 'r': b.Append('\r'); break;
                        case 't': b.Append('\t'); break;
                        case 'b': b.Append('\b'); break;
                        case 'f': b.Append('\f'); break;
                        case 'u': b.Append((char)System.Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                        default: b.Append(e); break;
                    }
                }
                i++;
                return b.ToString();
            }
        }
    }
}
