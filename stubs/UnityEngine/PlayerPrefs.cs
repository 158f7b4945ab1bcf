// Stand-in for UnityEngine.PlayerPrefs: the keys live in one JSON file, the path in the environment variable
// PREFS, else playerprefs.json in the working folder. Changes are written at the end of each frame.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;

        internal static string FilePath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PREFS") is string p && p.Length > 0 ? p : "playerprefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; dirty = true; }

        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }

        public static void Save()
        {
            if (!dirty) return;
            dirty = false;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
