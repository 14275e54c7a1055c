// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || path != file)
				{
					file = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Writes the file on every change; Unity waits for Save or quit.
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(Values));
		}

		// Forgets what is in memory, so the next read comes from the file, as after a restart.
		public static void Reload()
		{
			values = null;
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			// Types share one text map, so SetString("5") then GetInt gives 5 here; Unity returns
			// the default for another type's key.
			return int.TryParse(GetString(key, null), out int v) ? v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		}
	}
}
