// Stand-in for I2 Localization's LocalizationManager: terms read from src/I2/Loc/Languages.json (copied to the output folder);
// the chosen language is kept in PlayerPrefs and read back on first use.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		class Language
		{
			public string code;
			public Dictionary<string, string> terms;
		}

		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		static Dictionary<string, Language> languages;
		static string current;

		static Dictionary<string, Language> Languages
		{
			get
			{
				if (languages == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "Languages.json");
					languages = JsonConvert.DeserializeObject<Dictionary<string, Language>>(File.ReadAllText(path));
				}
				return languages;
			}
		}

		public static string CurrentLanguage
		{
			get
			{
				if (current == null)
				{
					current = PlayerPrefs.GetString("I2 Language", "English");
					current = HasLanguage(current) ? current : "English";
				}
				return current;
			}
			set
			{
				if (!HasLanguage(value))
				{
					return;
				}
				current = value;
				PlayerPrefs.SetString("I2 Language", value);
				foreach (Localize l in UnityEngine.Object.FindObjectsOfType<Localize>())
				{
					l.OnLocalize(true);
				}
				OnLocalizeEvent?.Invoke();
			}
		}

		public static string CurrentLanguageCode
		{
			get { return Languages[CurrentLanguage].code; }
		}

		/// <summary>
		/// allowDiscardingRegion and initialize are ignored, so only an exact name in the data
		/// matches. I2 with allowDiscardingRegion also matches a name that differs only in its
		/// region.
		/// </summary>
		public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true)
		{
			return language != null && Languages.ContainsKey(language);
		}

		public static List<string> GetAllLanguages()
		{
			return new List<string>(Languages.Keys);
		}

		// A term that the data lacks reads as null.
		public static string GetTermTranslation(string term, bool fixForRTL = false)
		{
			return term != null && Languages[CurrentLanguage].terms.TryGetValue(term, out string text) ? text : null;
		}
	}
}
