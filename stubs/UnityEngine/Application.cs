// Stand-in for Unity's UnityEngine.Application: scene loading through Engine, URLs opened are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		static readonly List<string> levels = new List<string>();
		public static readonly List<string> openedURLs = new List<string>();
		public static bool isPlaying = true;
		public static string bundleIdentifier = "com.example.racing";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool quitRequested;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Here an index counts levels in the order they were first loaded, and LoadLevel(int) uses
		/// the same order. Unity uses the build-settings index instead, and this value stays -1
		/// until a level loads.
		/// </summary>
		public static int loadedLevel
		{
			get { return levels.IndexOf(loadedLevelName); }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "userdata");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			if (!levels.Contains(name))
			{
				levels.Add(name);
			}
			Engine.LoadScene(name);
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(levels[index]);
		}

		// Levels that ship in asset bundles, named by the host: loadable once their bundle is cached.
		public static readonly List<string> streamedLevels = new List<string>();

		public static bool CanStreamedLevelBeLoaded(string name)
		{
			return !streamedLevels.Contains(name) || Caching.cached.Keys.Any(k => k.Contains("/" + name + "."));
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
		}

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}
}
