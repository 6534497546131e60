// Stand-in for the Unity engine's PlayerPrefs (Unity cannot be had here): the settings live in
// playerprefs.json in the data folder, written on Save() and on quit, read again when the data
// folder changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _folder;

        /// <summary>
        /// Each value is stored with its kind: "i:", "f:" or "s:".
        /// </summary>
        private static Dictionary<string, string> Values
        {
            get
            {
                if (_folder != Application.persistentDataPath)
                {
                    _folder = Application.persistentDataPath;
                    var file = Path.Combine(_folder, "playerprefs.json");
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s:" + value;
        }

        /// <summary>
        /// defaultValue when the key is missing or holds another kind.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = Get(key, "i:");
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var value = Get(key, "f:");
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Values));
        }

        private static string Get(string key, string kind)
        {
            string value;
            return Values.TryGetValue(key, out value) && value.StartsWith(kind) ? value.Substring(2) : null;
        }
    }
}
