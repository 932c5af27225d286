// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object Gate = new object();
        private static string s_FilePath;
        private static JObject s_Values; // null until loaded

        // Stand-in only: where the values are kept. Setting it makes the next access read that file.
        public static string FilePath
        {
            get
            {
                lock (Gate) return s_FilePath ??= DefaultFilePath();
            }
            set
            {
                lock (Gate)
                {
                    s_FilePath = value;
                    s_Values = null;
                }
            }
        }

        private static string DefaultFilePath()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
            if (!string.IsNullOrEmpty(path)) return path;
            string folder = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "story-reader");
            return Path.Combine(folder, "playerprefs.json");
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            lock (Gate)
            {
                JToken token = Values()[key];
                return token != null && token.Type == JTokenType.Integer ? token.Value<int>() : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (Gate)
            {
                JToken token = Values()[key];
                return token != null && token.Type == JTokenType.Float ? token.Value<float>() : defaultValue;
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            lock (Gate)
            {
                JToken token = Values()[key];
                return token != null && token.Type == JTokenType.String ? token.Value<string>() : defaultValue;
            }
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));

        public static void SetFloat(string key, float value) => Set(key, new JValue(value));

        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));

        public static bool HasKey(string key)
        {
            lock (Gate) return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (Gate)
            {
                Values().Remove(key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (Gate)
            {
                s_Values = new JObject();
                Write();
            }
        }

        // Every change is already written; this writes the file once more.
        public static void Save()
        {
            lock (Gate) Write();
        }

        private static void Set(string key, JValue value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (Gate)
            {
                Values()[key] = value;
                Write();
            }
        }

        private static JObject Values()
        {
            if (s_Values != null) return s_Values;
            string path = FilePath;
            s_Values = new JObject();
            if (File.Exists(path))
            {
                try
                {
                    // Strings stay strings: no date parsing.
                    using var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None };
                    if (JToken.ReadFrom(reader) is JObject stored) s_Values = stored;
                }
                catch (JsonException e)
                {
                    Debug.LogWarning($"PlayerPrefs: {path} is not valid JSON, starting empty ({e.Message})");
                }
            }
            return s_Values;
        }

        // Written to a temporary file and moved into place, so a crash never leaves half a file.
        private static void Write()
        {
            string path = FilePath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            string temp = path + ".tmp";
            File.WriteAllText(temp, Values().ToString(Formatting.Indented));
            File.Move(temp, path, true);
        }
    }
}
