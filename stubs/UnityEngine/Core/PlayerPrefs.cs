// Stand-in for the Unity engine: PlayerPrefs, small saved settings kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    store = null;
                    if (File.Exists(path))
                    {
                        try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
                        catch (JsonException) { store = null; }
                    }
                    store = store ?? new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (gate)
            {
                int v;
                return Current.Ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Current.Strings.Remove(key);
                Current.Ints[key] = value;
                Save();
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                string v;
                return Current.Strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Current.Ints.Remove(key);
                Current.Strings[key] = value ?? "";
                Save();
            }
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Current.Ints.ContainsKey(key) || Current.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Current.Ints.Remove(key);
                Current.Strings.Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Current.Ints.Clear();
                Current.Strings.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                var s = Current;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s));
            }
        }
    }
}
