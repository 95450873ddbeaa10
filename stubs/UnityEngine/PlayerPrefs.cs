// Stand-in for Unity's PlayerPrefs: typed key/values kept in the JSON file Player.PrefsFile, written at each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are stored with a type prefix: "s:text", "i:42", "f:1.5".
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get { if (values == null) Load(); return values; }
        }

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            try
            {
                if (File.Exists(Player.PrefsFile))
                    values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Player.PrefsFile)) ?? values;
            }
            catch (JsonException) { }
        }

        static void Write(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        static string Read(string key, char type) =>
            Values.TryGetValue(key, out var v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;

        public static void SetString(string key, string value) => Write(key, "s:" + value);
        public static void SetInt(string key, int value) => Write(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Write(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Read(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Read(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Read(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(Player.PrefsFile, JsonSerializer.Serialize(Values));
    }
}
