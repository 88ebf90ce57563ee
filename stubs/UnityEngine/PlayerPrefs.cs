// Stand-in for the Unity engine's PlayerPrefs: ints, floats and strings kept in a file (one
// "kind<TAB>key<TAB>value" line each), loaded when the host names the file and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_path;

        /// <summary>
        /// Values set before Load are dropped; Unity has no such call and reads its stored
        /// preferences by itself at start.
        /// </summary>
        internal static void Load(string path)
        {
            s_path = path;
            s_values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                if (parts[0] == "int") s_values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "float") s_values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else s_values[parts[1]] = parts[2];
            }
        }

        /// <summary>
        /// Writes nothing until Load has named a file, whereas Unity always writes to its platform
        /// store.
        /// </summary>
        public static void Save()
        {
            if (s_path == null) return;
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_values)
            {
                string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                text.Append(kind).Append('\t').Append(pair.Key).Append('\t')
                    .Append(string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value)).Append('\n');
            }
            File.WriteAllText(s_path, text.ToString());
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value; }

        /// <summary>What is kept, sorted by key, for the host to print.</summary>
        internal static SortedDictionary<string, object> All { get { return new SortedDictionary<string, object>(s_values); } }
    }
}
