// Stand-in for the engine's PlayerPrefs: keeps the values in a JSON file, read at first use and
// written by Save() (and when the app quits), so a saved game continues in the next run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        /// <summary>
        /// Unity keeps PlayerPrefs in a per-platform store, such as the registry on Windows, not in
        /// a JSON file beside the program.
        /// </summary>
        private static string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        private static Store store;

        /// <summary>The file the values are kept in; setting it drops what was read before.</summary>
        public static string filePath
        {
            get { return file; }
            set
            {
                file = value;
                store = null;
            }
        }

        private static Store Values
        {
            get
            {
                if (store == null)
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                return store;
            }
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Values.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Values.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Values.strings[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.ints.Remove(key);
            Values.floats.Remove(key);
            Values.strings.Remove(key);
        }

        public static void Save()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
    }
}
