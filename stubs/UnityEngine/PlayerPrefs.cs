// Stands in for Unity's engine API: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> data;

        static string FilePath { get { return Path.Combine(Engine.dataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return data;
            }
        }

        static object Get(string key) { object v; return Data.TryGetValue(key, out v) ? v : null; }

        public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is long || v is int ? System.Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { object v = Get(key); return v is double ? (float)(double)v : defaultValue; }
        public static string GetString(string key) { return Get(key) as string ?? ""; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }

        static void Set(string key, object value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Engine.dataPath);
            // Every Set writes the file at once, whereas Unity keeps changes in memory until Save
            // or quitting.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
