/*
 * Tap turns a player's actions into host calls: a named button click that must succeed, a popup
 * button matched by its shown label, or a key held for one 1/30 s frame. After each one it runs
 * the host 0.2 s. MenuTests walk the main menu from a fresh install through screen changes by
 * buttons and Escape, the order of the startup popups, one-time multiplayer coins, buying locked
 * levels and downloading streamed ones, mode choice and its memory, free-ride settings, and
 * settings saved across a restart. Launch and Levels bring a test to the start screen or the level
 * screen with the greetings closed.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// A player's taps: a scene button by name, a popup button by its label, a key.
public static class Tap
{
	public static void Button(string name)
	{
		// The assert message is the button name, so a failed click says which one.
		Assert.True(Host.Click(name), name);
		Host.Run(0.2f);
	}

	// A new user's greetings after the sync: the daily bonus, then the mail invite, both closed.
	public static void Greetings()
	{
		// Closing the bonus brings the invite popup, whose title must be earncoins. It is then
		// declined.
		Button("BonusClose");
		Assert.Equal(ScriptLocalization.earncoins, PopupController.instance.titleLabel.text);
		Popup(ScriptLocalization.no);
	}

	public static void Popup(string label)
	{
		// The label must match the shown, localized text exactly.
		PopupButton button = PopupController.instance.activeButtons.Find(b => b.buttonLabel.text == label);
		button.buttonSprite.GetComponent<Button>().onClick.Invoke();
		Host.Run(0.2f);
	}

	public static void Key(KeyCode key)
	{
		// The key is down for exactly one frame, so the game sees a single press.
		Input.SetKey(key, true);
		Engine.Step(1f / 30f);
		Input.SetKey(key, false);
		Host.Run(0.2f);
	}
}

public class MenuTests : GameTest
{
	static void Launch()
	{
		// Open panels that a static flag marks (the back key asks them first).
		MiniGameController.isOpen = ShareController.isOpen = false;
		Program.Start();
		Host.Run(3f);
		// A fresh install greets with the bonus and the invite, so both are closed before a test
		// starts.
		Tap.Greetings();
	}

	[Fact]
	public void MenusLeadToTheRaceAndBackByButtonsAndEscape()
	{
		Launch();
		// A day on, offers change twice while the invite waits for the start screen: it comes once.
		DataController.instance.batchEmailLastDisplay = 0;
		// Two offer buttons are tapped in turn, so the offers change twice before Play is tapped.
		Tap.Button("+500");
		Tap.Button("+500 2");
		Tap.Button("Play");
		Host.Run(1f);
		// Back from the garage brings the waiting invite; after one No it is gone.
		Tap.Button("Back");
		Tap.Popup(ScriptLocalization.no);
		Assert.False(PopupController.isOpen, "invited once");
		Host.Run(1f);
		Tap.Button("Play");
		Tap.Button("Next");
		// Next on the level screen stays disabled until a level is picked. Tapping village then
		// moves on to mode select.
		Assert.Equal((MenuState.LEVELSELECT, false), (MenuController.menuState, LevelMenuController.instance.nextButton.interactable));
		Tap.Button("village");
		Assert.Equal((MenuState.MODESELECT, "village"), (MenuController.menuState, ApplicationController.selectedLevel));
		Tap.Button("Back");
		Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
		Tap.Key(KeyCode.Escape);
		Assert.Equal(MenuState.CARSELECT, MenuController.menuState);
		// A popup over the garage goes first.
		DataController.instance.coins = 0;
		Tap.Button("NextCar");
		Tap.Button("Buy");
		Tap.Key(KeyCode.Escape);
		Assert.Equal((false, MenuState.CARSELECT), (PopupController.isOpen, MenuController.menuState));
		Tap.Key(KeyCode.Escape);
		// Leaving the garage reverts to golf_r4, since the car shown was not bought. On the start
		// screen, Escape opens the exit dialog and a second Escape closes it.
		Assert.Equal((MenuState.PLAYNOWSCREEN, "golf_r4"), (MenuController.menuState, GarageController.instance.currentCar.model));
		Tap.Key(KeyCode.Escape);
		Assert.True(ExitController.isOpen);
		Tap.Key(KeyCode.Escape);
		Assert.Equal((false, MenuState.PLAYNOWSCREEN), (ExitController.isOpen, MenuController.menuState));
		Host.Run(1f);
		Tap.Button("Play");
		Tap.Button("Next");
		// Village is still selected, so this time Next goes through to mode select. OneWay then
		// loads the game scene as ENDLESS.
		Tap.Button("Next");
		Tap.Button("OneWay");
		Host.Run(1f);
		Assert.Equal(("game", GameType.ENDLESS, "village"), (Application.loadedLevelName, ApplicationController.gameType, ApplicationController.selectedLevel));
	}

	[Fact]
	public void StartupPopupsComeInOrder()
	{
		Program.Start();
		Host.Run(3f);
		// A first start has no settings yet: no promotion, the daily bonus at once.
		Assert.Equal((false, true), (PromotionController.isOpen, DailyBonusController.isOpen));
		Tap.Button("BonusClose");
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal((true, false), (PromotionController.isOpen, DailyBonusController.isOpen));
		Tap.Button("PromoClose");
		Assert.True(DailyBonusController.isOpen);
		Tap.Button("BonusClose");
		ApplicationController.instance.syncedData.newVersion = true;
		Application.LoadLevel("mainmenu");
		Host.Run(2f);
		Assert.Equal((true, ScriptLocalization.newversiontitle, false), (PopupController.isOpen, PopupController.instance.titleLabel.text, PromotionController.isOpen));
		Tap.Popup(ScriptLocalization.ok);
		Assert.StartsWith("market://", Application.openedURLs[Application.openedURLs.Count - 1]);
		Application.LoadLevel("mainmenu");
		Host.Run(2f);
		Assert.False(PopupController.isOpen, "reminded once an hour");
	}

	[Fact]
	public void MultiplayerGivesItsFreeCoinsOnce()
	{
		Launch();
		DataController.instance.coins = 0;
		Tap.Button("Multiplayer");
		// The first Multiplayer tap turns 0 coins into 2500. After backing out twice, a second tap
		// leaves 2500.
		Assert.Equal((2500, GameType.MULTIPLAYER), (DataController.instance.coins, ApplicationController.gameType));
		Tap.Button("Next");
		Assert.Equal(MenuState.ROOMSELECT, MenuController.menuState);
		Tap.Key(KeyCode.Escape);
		Tap.Key(KeyCode.Escape);
		Host.Run(1f);
		Tap.Button("Multiplayer");
		Assert.Equal(2500, DataController.instance.coins);
	}

	static void Levels(int coins)
	{
		// Ends on the level screen holding exactly coins.
		Launch();
		DataController.instance.coins = coins;
		Tap.Button("Play");
		Tap.Button("Next");
	}

	[Fact]
	public void LockedLevelIsBoughtThenPicked()
	{
		Levels(6000);
		// city stays locked and 6000 coins stay unspent. The popup is then dismissed.
		Tap.Button("city");
		Tap.Popup(ScriptLocalization.ok);
		Assert.Equal((6000, false), (DataController.instance.coins, DataController.instance.isLevelUnlocked("city")));
		Tap.Button("desert");
		LevelData desert = LevelMenuController.instance.levelFromID("desert");
		// The first desert tap buys it: 6000 drops to 1000 (a cost of 5000), the level unlocks and
		// the screen stays. The second tap picks it and charges nothing.
		Assert.Equal((1000, true, false, MenuState.LEVELSELECT), (DataController.instance.coins, DataController.instance.isLevelUnlocked("desert"), desert.lockIcon.activeSelf, MenuController.menuState));
		Tap.Button("desert");
		Assert.Equal((MenuState.MODESELECT, "desert", "desert", 1000), (MenuController.menuState, ApplicationController.selectedLevel, DataController.instance.lastSelectedLevel, DataController.instance.coins));
	}

	[Fact]
	public void StreamedLevelIsDownloadedBeforeItIsPicked()
	{
		Program.Start();
		// Set after Program.Start, so every mainmenu built later marks winter as streamed.
		Engine.sceneBuilder = scene =>
		{
			Scenes.Build(scene);
			if (scene == "mainmenu")
			{
				Object.FindObjectOfType<LevelMenuController>().levelFromID("winter").streamed = true;
			}
		};
		Application.streamedLevels.Add("winter");
		Host.Run(3f);
		Tap.Greetings();
		Tap.Button("Play");
		Tap.Button("Next");
		LevelData winter = LevelMenuController.instance.levelFromID("winter");
		Assert.True(winter.downloadIcon.activeSelf);
		// A server that never answers: a second tap while the download runs picks nothing; the lost connection fails it.
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// Port 0 takes a free port. The listener accepts connections but never answers.
		System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		silent.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://localhost:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
		Host.Click("winter");
		Host.Click("winter");
		// Stopping the listener drops the open connection, so the download fails with a popup and
		// the level screen stays.
		silent.Stop();
		Host.Run(0.2f);
		Assert.Equal((true, MenuState.LEVELSELECT), (PopupController.isOpen, MenuController.menuState));
		Tap.Popup(ScriptLocalization.ok);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		Tap.Button("winter");
		Application.streamedLevels.Clear();
		Assert.Equal((MenuState.MODESELECT, "winter", false), (MenuController.menuState, ApplicationController.selectedLevel, winter.downloadIcon.activeSelf));
		// A successful download leaves version 1 of winter's URL in the cache and hides the
		// download icon.
		Assert.True(Caching.IsVersionCached(LevelMenuController.instance.levelDownloadUrl("winter"), 1));
	}

	[Fact]
	public void ModeStartsTheRaceIsRememberedAndShowsHighScores()
	{
		Levels(0);
		// Set before village is tapped, so the mode screen reads them: index 0 shows 1200, index 1
		// shows 0 and index 3 shows 300.
		DataController.instance.highscoreForOneWay = 1200;
		DataController.instance.highscoreForTimeAttack = 300;
		Tap.Button("village");
		ModeSelectController modes = ModeSelectController.instance;
		Assert.Equal(("1200", "0", "300", false), (modes.gameModes[0].highScoreLabel.text, modes.gameModes[1].highScoreLabel.text, modes.gameModes[3].highScoreLabel.text, modes.nextButton.interactable));
		Tap.Button("TimeAttack");
		Host.Run(1f);
		// Time attack races on two lanes.
		Assert.Equal(("game", GameType.TIME_ATTACK, LaneType.TWOLANES), (Application.loadedLevelName, ApplicationController.gameType, ApplicationController.laneType));
		Program.StartGame();
		Host.Run(3f);
		Tap.Button("Play");
		Tap.Button("Next");
		Tap.Button("Next");
		// After a restart, mode 3 is still selected, and Next starts it straight away.
		Assert.True(ModeSelectController.instance.gameModes[3].selectedBG.enabled);
		Tap.Button("Next");
		Host.Run(1f);
		Assert.Equal(("game", GameType.TIME_ATTACK, "village"), (Application.loadedLevelName, ApplicationController.gameType, ApplicationController.selectedLevel));
	}

	[Fact]
	public void FreeRideStartsWithItsSpeedAndDensity()
	{
		Levels(0);
		Tap.Button("village");
		Tap.Button("FreeRide");
		Host.Run(3f);
		// Free ride loads with time stopped while its settings panel shows, on four lanes.
		Assert.Equal((GameType.FREE_RIDE, LaneType.FOURLANES, 0f), (ApplicationController.gameType, ApplicationController.laneType, Time.timeScale));
		FreeModeSettingsController free = FreeModeSettingsController.instance;
		free.speedSlider.value = 0.8f;
		free.densitySlider.value = 0.5f;
		Tap.Button("FreeStart");
		// FreeStart saves both slider values and resumes time at 1. With density 0.5, traffic
		// allows at most 7 cars.
		Assert.Equal((0.8f, 0.5f, 1f), (DataController.instance.freeModeSpeed, DataController.instance.freeModeDensity, Time.timeScale));
		Assert.Equal((false, 7), (free.container.activeSelf, GameController.instance.trafficController.maxAICount));
	}

	static void Select(SelectBox box, string value)
	{
		box.OnPointerClick(null);
		// Array.Find yields null when no option matches, and the test then fails on the call.
		Array.Find(Object.FindObjectsOfType<SelectBoxOption>(), o => o.parentSelectBox == box && o.value == value).OnPointerClick(null);
	}

	[Fact]
	public void SettingsAreSavedReadBackAndRaiseTheirEvents()
	{
		CyraRex.PGS.SignOut();
		// Signed out, so settings open with the sign-out button hidden.
		ApplicationController.isLoggedIn = false;
		Launch();
		int raised = 0;
		// The control handler adds 1 and the quality handler adds 10. A total of 11 means each
		// fired exactly once, and the sound, music, sensitivity, camera and acceleration changes
		// fired neither.
		DataController.controlChangedDelegate control = () => raised++;
		DataController.qualityChangedDelegate quality = q => raised += 10;
		DataController.controlChanged += control;
		DataController.qualityChanged += quality;
		Tap.Button("Settings");
		SettingsController s = SettingsController.instance;
		Assert.Equal((true, false, "buttons", "English"), (SettingsController.isOpen, s.signOutButton.activeSelf, s.controlList.value, s.languageList.value));
		Tap.Button("Sound");
		Tap.Button("Music");
		s.sensitivitySlider.value = 9f;
		Select(s.controlList, "joystick");
		Select(s.cameraList, "hood");
		Select(s.accelerationList, "auto");
		Select(s.qualityList, "low");
		DataController.controlChanged -= control;
		DataController.qualityChanged -= quality;
		Assert.Equal(11, raised);
		Tap.Button("SettingsClose");
		Program.StartGame();
		Host.Run(3f);
		DataController d = DataController.instance;
		// The Sound and Music taps left both volumes at 0, and "low" quality is stored as level 0.
		Assert.Equal((0f, 0f, 9f), (d.sfxVolume, d.musicVolume, d.sensitivity));
		Assert.Equal((ControlMode.JOYSTICK, CameraMode.HOOD, AccelerationMode.AUTO, 0), (d.controlMode, d.cameraMode, d.accelerationMode, d.qualityLevel));
		s = SettingsController.instance;
		Assert.Equal(("joystick", "low", false), (s.controlList.value, s.qualityList.value, s.sfxToggle.isChecked));
		Tap.Button("SignIn");
		Tap.Button("Settings");
		// Signing out also clears the login flag and closes settings.
		Tap.Button("SignOut");
		Assert.Equal((false, false, false), (CyraRex.PGS.IsSignedIn, ApplicationController.isLoggedIn, SettingsController.isOpen));
	}
}
