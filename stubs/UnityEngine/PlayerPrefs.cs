// Stand-in for the engine's key-value preferences, kept in one JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data { get { if (store == null) Load(); return store; } }

        internal static void Load()
        {
            var path = FilePath;
            store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each set or delete here writes the whole file at once, unlike Unity, where changes reach
        /// disk only on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Data.strings.Remove(key); Data.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.ints.Remove(key); Data.strings[key] = value; Save(); }
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.strings.Remove(key); Save(); }
    }
}
