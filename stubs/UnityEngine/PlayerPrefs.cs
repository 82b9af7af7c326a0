// Stand-in for Unity's PlayerPrefs, kept as a JSON file under Application.persistentDataPath and
// written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  public static class PlayerPrefs {
    private const string FILE_NAME = "PlayerPrefs.json";
    private static Dictionary<string, string> s_values;
    private static string s_loadedFrom;

    private static Dictionary<string, string> values {
      get {
        // Unity keeps PlayerPrefs in a platform store (the registry on Windows, a plist on macOS),
        // not in a file under persistentDataPath as here.
        string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
        if (s_values == null || s_loadedFrom != path) {
          s_loadedFrom = path;
          s_values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();
        }
        return s_values;
      }
    }

    public static bool HasKey(string key) => values.ContainsKey(key);

    public static void DeleteKey(string key) {
      values.Remove(key);
      Save();
    }

    public static int GetInt(string key, int defaultValue = 0) =>
      values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

    public static float GetFloat(string key, float defaultValue = 0f) =>
      values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;

    public static void SetInt(string key, int value) => set(key, value.ToString(CultureInfo.InvariantCulture));

    public static void SetFloat(string key, float value) => set(key, value.ToString("R", CultureInfo.InvariantCulture));

    public static void SetString(string key, string value) => set(key, value);

    private static void set(string key, string value) {
      values[key] = value;
      Save();
    }

    public static void Save() {
      Directory.CreateDirectory(Path.GetDirectoryName(s_loadedFrom));
      File.WriteAllText(s_loadedFrom, JsonSerializer.Serialize(values));
    }
  }
}
