// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: handed on to PlayerPrefs unencrypted, lists kept as JSON.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue = 0)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
		}

		// A missing key reads as an empty list.
		public static T GetList<T>(string key) where T : new()
		{
			string json = PlayerPrefs.GetString(key, null);
			return json == null ? new T() : JsonConvert.DeserializeObject<T>(json);
		}

		public static void AddListItem<T>(string key, T item)
		{
			List<T> list = GetList<List<T>>(key);
			list.Add(item);
			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(list));
		}
	}
}
