/*
 * Checks that every script term has text and that switching languages relabels the settings
 * screen, then outlasts a restart. The language data holds English only, so AddCapitals reaches
 * LocalizationManager's private static languages dictionary by reflection and adds an upper-cased
 * copy of English under the code "xx". Dispose runs after each test: it sets the language back to
 * English, then nulls that dictionary so the added entry does not carry into the next test. Choose
 * and Options work the select boxes through their own pointer handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LocalizationTests : GameTest, IDisposable
{
	/// <summary>
	/// The private static dictionary of loaded languages, read and nulled through reflection.
	/// </summary>
	static readonly FieldInfo languages = typeof(LocalizationManager).GetField("languages", BindingFlags.NonPublic | BindingFlags.Static);

	public void Dispose()
	{
		LocalizationManager.CurrentLanguage = "English";
		languages.SetValue(null, null);
	}

	[Fact]
	public void EveryScriptTermResolves()
	{
		// Each public static property of ScriptLocalization must give non-empty text, and the
		// assert message names the failing term.
		foreach (PropertyInfo term in typeof(ScriptLocalization).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			Assert.False(string.IsNullOrEmpty((string)term.GetValue(null)), term.Name);
		}
	}

	// The language data holds English only: the test adds a second one, the English terms in capitals.
	static void AddCapitals()
	{
		// Runs before the reflected read so the private dictionary holds the loaded languages.
		LocalizationManager.GetAllLanguages();
		IDictionary all = (IDictionary)languages.GetValue(null);
		object english = all["English"];
		Type type = english.GetType();
		// true lets Activator use a non-public constructor. Terms are upper-cased with the
		// invariant culture, e.g. "Buttons" becomes "BUTTONS".
		object capitals = Activator.CreateInstance(type, true);
		type.GetField("code").SetValue(capitals, "xx");
		type.GetField("terms").SetValue(capitals, ((Dictionary<string, string>)type.GetField("terms").GetValue(english)).ToDictionary(t => t.Key, t => t.Value.ToUpperInvariant()));
		all["Capitals"] = capitals;
	}

	// Opens the box and taps its option, as the player does.
	static void Choose(SelectBox box, string value)
	{
		// Opening the box first creates its options. Single fails the test unless exactly one
		// option of this box has the value.
		box.OnPointerClick(null);
		Object.FindObjectsOfType<SelectBoxOption>().Single(o => o.parentSelectBox == box && o.value == value).OnPointerClick(null);
	}

	static string[] Options(SelectBox box)
	{
		box.OnPointerClick(null);
		// Texts come in the order FindObjectsOfType returns them, and the box is closed again so
		// later taps start from a shut box.
		string[] texts = Object.FindObjectsOfType<SelectBoxOption>().Where(o => o.parentSelectBox == box).Select(o => o.GetComponent<Text>().text).ToArray();
		box.close();
		return texts;
	}

	[Fact]
	public void SettingsAndSetLanguageSwitchTheLanguageAndTheSelectBoxesFollow()
	{
		// The language is added before Program.Start, so the settings list offers both Capitals
		// and English.
		AddCapitals();
		Program.Start();
		Host.Run(3f);
		Host.Click("Settings");
		Host.Run(0.2f);
		SettingsController settings = SettingsController.instance;
		Text control = settings.controlList.transform.Find("label").GetComponent<Text>();
		Assert.Equal(new[] { "Capitals", "English" }, settings.languageList.options);
		Assert.Equal(("Buttons", "English"), (control.text, LocalizationManager.CurrentLanguage));
		Choose(settings.languageList, "Capitals");
		Assert.Equal(("BUTTONS", "xx"), (control.text, LocalizationManager.CurrentLanguageCode));
		Assert.Equal(new[] { "TILT", "WHEEL", "BUTTONS", "JOYSTICK" }, Options(settings.controlList));
		// Option values stay lower-case ("wheel") while their shown texts follow the language.
		Choose(settings.controlList, "wheel");
		Assert.Equal(("WHEEL", ControlMode.STEERING_WHEEL), (control.text, DataController.instance.controlMode));

		SetLanguage flag;
		using (Engine.Build())
		{
			flag = Host.Add<SetLanguage>();
		}
		// A language the data lacks leaves the current one unchanged.
		flag._Language = "Klingon";
		Engine.Call(flag, "OnClick", null);
		Assert.Equal("Capitals", LocalizationManager.CurrentLanguage);
		flag._Language = "English";
		Engine.Call(flag, "OnClick", null);
		// Switching back to English relabels the options and the label the box already shows.
		Assert.Equal(new[] { "Tilt", "Wheel", "Buttons", "Joystick" }, Options(settings.controlList));
		Assert.Equal("Wheel", control.text);
		Host.Click("SettingsClose");
		Host.Click("Settings");
		Host.Run(0.2f);
		Assert.Equal("English", settings.languageList.transform.Find("label").GetComponent<Text>().text);
		// The choice is kept: the next start of the app comes back in it.
		Choose(settings.languageList, "Capitals");
		// Clearing the private current language makes the restarted game take its language from
		// the saved choice, not from memory.
		typeof(LocalizationManager).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal("Capitals", LocalizationManager.CurrentLanguage);
	}
}
