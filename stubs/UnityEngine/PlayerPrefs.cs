// Stands in for the Unity engine: PlayerPrefs, kept as JSON in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs;
        private static string file;

        private static Dictionary<string, object> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (prefs == null || path != file)
                {
                    file = path;
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new Dictionary<string, object>();
                }
                return prefs;
            }
        }

        private static void Set(string key, object value)
        {
            lock (typeof(PlayerPrefs))
            {
                Prefs[key] = value;
                // Every change rewrites the whole file at once, whereas Unity holds changes in
                // memory until Save or quit.
                Save();
            }
        }

        private static object Get(string key)
        {
            lock (typeof(PlayerPrefs))
                return Prefs.TryGetValue(key, out object v) ? v : null;
        }

        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) as string ?? defaultValue;
        public static bool HasKey(string key) => Get(key) != null;

        public static void DeleteKey(string key)
        {
            lock (typeof(PlayerPrefs))
            {
                Prefs.Remove(key);
                Save();
            }
        }

        internal static void Forget()
        {
            lock (typeof(PlayerPrefs))
                prefs = null;
        }

        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                string json = JsonConvert.SerializeObject(Prefs);
                File.WriteAllText(file, json);
            }
        }
    }
}
