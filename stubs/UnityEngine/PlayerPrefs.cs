// Stand-in for Unity's PlayerPrefs: int, float and string values by key, kept in a plain text file prefs.txt,
// one "key<TAB>type<TAB>value" line per key (type i, f or s), read at Host.Reset and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Load(string folder)
        {
            file = Path.Combine(folder, "prefs.txt");
            values.Clear();
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')))
            {
                values[Unescape(p[0])] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Unescape(p[2]);
            }
        }

        /// <summary>
        /// Only this call writes prefs.txt; Unity also writes its prefs by itself when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.OrderBy(kv => kv.Key, System.StringComparer.Ordinal).Select(kv => Escape(kv.Key) + "\t"
                + (kv.Value is int i ? "i\t" + i.ToString(CultureInfo.InvariantCulture)
                : kv.Value is float f ? "f\t" + f.ToString("R", CultureInfo.InvariantCulture) : "s\t" + Escape((string)kv.Value))));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s) => Regex.Replace(s, "\\\\(.)", m => m.Groups[1].Value == "t" ? "\t"
            : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
    }
}
