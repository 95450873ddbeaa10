// Stand-in for Unity's PlayerPrefs: string key/values kept in the JSON file Player.PrefsFile, written at each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get { if (values == null) Load(); return values; }
        }

        internal static void Load() => values = File.Exists(Player.PrefsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Player.PrefsFile)) : new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(Player.PrefsFile, JsonSerializer.Serialize(Values));
        }

        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }
}
