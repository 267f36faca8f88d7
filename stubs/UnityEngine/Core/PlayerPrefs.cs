// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): key/value store kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static bool dirty;

        /// <summary>
        /// Unity keeps prefs in a platform store such as the Windows registry; this stub keeps them
        /// in a tab-separated text file under persistentDataPath.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Data
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path) Load(path);
                return values;
            }
        }
        static void Load(string path)
        {
            values = new Dictionary<string, object>();
            loadedFrom = path;
            dirty = false;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        public static void SetInt(string key, int value) { Data[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Data[key] = value; dirty = true; }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; dirty = true; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Data.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) dirty = true; }
        public static void DeleteAll() { Data.Clear(); dirty = true; }
        public static void Save()
        {
            Dictionary<string, object> d = Data;
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in d)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                b.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(loadedFrom, b.ToString(), Encoding.UTF8);
            dirty = false;
        }
        internal static void FlushIfDirty() { if (dirty) { try { Save(); } catch (Exception e) { Debug.LogException(e); } } }
        // Forgets the in-memory copy so the next read loads the file again (after the data folder changes).
        internal static void Reload() { values = null; loadedFrom = null; dirty = false; }
    }
}
