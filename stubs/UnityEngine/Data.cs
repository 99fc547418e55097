// Stand-in for Unity's PlayerPrefs and JsonUtility: not Unity itself. PlayerPrefs are kept in a
// JSON file whose path the host sets, so that saved data survives a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path = "PlayerPrefs.json";
        static Dictionary<string, string> data;

        // Setting the path (re)loads the file.
        public static string FilePath
        {
            get => path;
            set { path = value; data = null; }
        }

        static Dictionary<string, string> Data => data ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Data[key] = value;
            // The whole file is rewritten on every set, unlike Unity, which writes PlayerPrefs on
            // Save or on quit.
            File.WriteAllText(path, JsonSerializer.Serialize(data));
        }

        static string Get(string key) => Data.TryGetValue(key, out var v) ? v : null;

        /// <summary>
        /// A key saved with SetString is parsed here, so a value that is not a number throws; Unity
        /// keeps each key's type and returns the default instead.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            File.WriteAllText(path, "{}");
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
