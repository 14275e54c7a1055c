using System;
using System.Linq;
using CyraRex;
using UnityEngine;
using Xunit;

// A race as the player drives it: the menus' choices, then the pedals, the steering and the buttons.
public static class Race
{
	public static CarController Car => GameController.carController;
	public static InputController Pads => InputController.instance;

	// The menus' choices, then "game" for a player past the tutorials (unless setup), with that much traffic.
	public static void Start(GameType type, int traffic = 5, Action<DataController> setup = null)
	{
		Program.Start();
		Host.Run(3f);
		DataController data = DataController.instance;
		data.shouldDisplayTutorialForControls = data.shouldDisplayTutorialForHighSpeed = setup != null;
		data.shouldDisplayTutorialForNitro = data.shouldDisplayTutorialForSlowMotion = setup != null;
		setup?.Invoke(data);
		// The race keeps its pending tutorials in statics, which outlive a test.
		GameController.willDisplayTutorialForNitro = GameController.willDisplayTutorialForSlowMotion = false;
		ApplicationController.gameType = type;
		ApplicationController.laneType = type == GameType.TIME_ATTACK ? LaneType.TWOLANES : LaneType.FOURLANES;
		ApplicationController.selectedLevel = "village";
		ApplicationController.selectedCar = "golf_r4";
		Application.LoadLevel("game");
		Host.Run(0.2f);
		TrafficController.instance.maxAICount = traffic;
		Host.Run(1.8f);
	}

	// Frames until the condition holds, steering with the left/right buttons toward target's x (none: straight).
	public static bool Drive(Func<bool> until, float seconds, Func<float> target = null)
	{
		for (float t = 0f, x = Car.transform.position.x; t < seconds && !until(); t += 1f / 30f)
		{
			// Aims where the car will be a few frames on, so that it settles without swinging.
			float dx = target == null ? 0f : target() - 4f * Car.transform.position.x + 3f * x;
			x = Car.transform.position.x;
			Pads.steerRightPressed(dx > 0.1f);
			Pads.steerLeftPressed(dx < -0.1f);
			Host.Run(1f / 30f);
		}
		Pads.steerRightPressed(false);
		Pads.steerLeftPressed(false);
		return until();
	}

	// Beside the next car ahead, on its inner side, inside the near-miss distance.
	public static float Beside()
	{
		AIController ai = TrafficController.instance.activeAI.Where(a => a.transform.position.z > Car.transform.position.z).OrderBy(a => a.transform.position.z).FirstOrDefault();
		return ai == null ? Car.transform.position.x : ai.transform.position.x - Math.Sign(ai.transform.position.x) * (ai.halfWidth + Car.halfWidth + 0.4f);
	}

	// Full gas straight on into the traffic, past any tutorial on the way.
	public static bool Crash(float seconds = 40f)
	{
		Pads.gasPressed();
		return Drive(() => (TutorialController.isOpen && Host.Click("TutorialOK") ? false : Car.carStatus == CarStatus.CRASHED), seconds);
	}
}

public class RaceTests : GameTest
{
	[Fact]
	public void EndlessRaceFromTheMenus()
	{
		Program.Start();
		Host.Run(3f);
		Tap.Greetings();
		foreach (string name in new[] { "Play", "Next", "village", "OneWay" })
		{
			Tap.Button(name);
		}
		Assert.Equal((GameStatus.STARTING, true), (GameController.gameStatus, InGameController.instance.timerLabel.enabled));
		Host.Run(2f);
		Assert.Equal(GameStatus.INGAME, GameController.gameStatus);
		Race.Pads.gasPressed();
		Host.Run(3f);
		Assert.True(Race.Car.currentSpeed > 60f && GameController.selfScore > 0f && Race.Car.getDistance() > 0.05f);
		// Above 100 the high-speed tutorial freezes the race until its OK and a new countdown.
		Assert.True(Race.Drive(() => TutorialController.isOpen, 20f));
		float z = Race.Car.transform.position.z;
		Host.Run(1f);
		Assert.Equal((0f, z), (Time.timeScale, Race.Car.transform.position.z));
		Tap.Button("TutorialOK");
		Host.Run(1.5f);
		Assert.Equal((1f, false), (Time.timeScale, DataController.instance.shouldDisplayTutorialForHighSpeed));
		Race.Pads.gasReleased();
		Race.Pads.brakePressed();
		float speed = Race.Car.currentSpeed;
		Host.Run(0.5f);
		Assert.True(Race.Car.currentSpeed < speed - 20f);
		Race.Pads.brakeReleased();
		Tap.Button("Camera");
		Assert.Equal(CameraMode.HOOD, CameraController.instance.currentCameraSettings.mode);
		// A crash: golf_r4 has no extra life, the offer declines itself after 4 s, then the game over.
		Assert.True(Race.Crash());
		Host.Run(0.2f);
		Assert.True(ExtraLifeUIController.isOpen);
		Host.Run(5.5f);
		Assert.Equal((false, GameStatus.GAMEOVER, true), (ExtraLifeUIController.isOpen, GameController.gameStatus, GameOverController.isOpen));
	}

	[Fact]
	public void NearMissRaisesTheMultiplierAndTheScoreForFourSeconds()
	{
		Race.Start(GameType.ENDLESS, 1);
		// A second of nitro from the start (below 100, no near miss yet): the near miss refunds half a second.
		Race.Pads.gasPressed();
		Race.Pads.nitroPointerDown();
		Race.Drive(() => false, 1f, Race.Beside);
		Race.Pads.nitroPointerUp();
		float nitro = GameController.nitroTimeLeft;
		Assert.True(Race.Drive(() => GameController.getFinalNearPass() > 0, 25f, Race.Beside));
		Assert.Equal(2, GameController.selfScoreMultiplier);
		Assert.Contains(InGameController.instance.nearPassTexts, t => t.enabled && t.text == "+100");
		Assert.Equal(nitro + 0.5f, GameController.nitroTimeLeft, 3);
		// Braking below 100 (no more near misses): the multiplier drops back 4 s after the last one.
		Race.Pads.gasReleased();
		Race.Pads.brakePressed();
		Race.Drive(() => false, 3.5f, Race.Beside);
		Assert.Equal(2, GameController.selfScoreMultiplier);
		Race.Drive(() => false, 0.7f, Race.Beside);
		Assert.Equal(1, GameController.selfScoreMultiplier);
	}

	[Fact]
	public void NitroDrainsItsTankAndSlowMotionItsGauge()
	{
		Race.Start(GameType.ENDLESS, 0);
		Race.Pads.gasPressed();
		Host.Run(0.5f);
		float first = Race.Car.currentSpeed - 25f;
		Host.Run(5.5f);
		float speed = Race.Car.currentSpeed;
		Host.Run(1f);
		float gain = Race.Car.currentSpeed - speed;
		// Higher gears pull less: half a second in first gear adds more than a second in third.
		Assert.True(first > gain);
		Race.Pads.nitroPointerDown();
		Host.Run(1f);
		Assert.True(GameController.isNitroActive && Race.Car.currentSpeed - speed - gain > 3f * gain);
		Assert.Equal(2f, GameController.nitroTimeLeft, 1);
		// The 3 s tank empties while held; the speed may then stay above the car's top speed.
		Host.Run(2.5f);
		Assert.Equal((false, true), (GameController.isNitroActive, Race.Car.currentSpeed > 150f));
		Race.Pads.nitroPointerUp();
		Tap.Button("SlowMotion");
		Host.Run(0.1f);
		Assert.Equal((0.25f, CameraMode.SLOWMOTION), (Time.timeScale, CameraController.instance.currentCameraSettings.mode));
		// 1.5 s of game time is 6 s at quarter speed; then the gauge refills slowly.
		Host.Run(6.1f);
		Assert.Equal((1f, false, CameraMode.TOP), (Time.timeScale, GameController.isSlowMotionActive, CameraController.instance.currentCameraSettings.mode));
		Host.Run(2f);
		Assert.InRange(GameController.slowmotionTimeLeft, 0.05f, 0.2f);
	}

	[Fact]
	public void EveryControlModeSteersAndDrives()
	{
		Race.Start(GameType.ENDLESS, 0);
		DataController data = DataController.instance;
		// The host's right: tilt, the wheel dragged, the right button, the joystick's axis.
		foreach (ControlMode mode in Enum.GetValues(typeof(ControlMode)))
		{
			data.controlMode = mode;
			float x = Race.Car.transform.position.x;
			Program.Press("right", true);
			Host.Run(0.2f);
			Assert.True(InputController.steeringAngle > 0.5f && Race.Car.transform.position.x > x + 0.1f, mode.ToString());
			Program.Press("right", false);
			Host.Run(1f);
		}
		// The joystick's vertical axis is gas and brake; in auto mode gas is always on.
		Program.Press("gas", true);
		Host.Run(2f);
		Assert.True(InputController.isGasPressed && Race.Car.currentSpeed > 50f);
		Program.Press("brake", true);
		Host.Run(1f);
		Assert.Equal((false, true, 25f), (InputController.isGasPressed, InputController.isBrakePressed, Race.Car.currentSpeed));
		Program.Press("brake", false);
		data.controlMode = ControlMode.BUTTONS;
		data.accelerationMode = AccelerationMode.AUTO;
		Host.Run(2f);
		Assert.True(Race.Car.currentSpeed > 50f);
	}

	[Fact]
	public void TimeAttackClockGainsOnExtraTimeStripsAndEndsTheRunAtZero()
	{
		Race.Start(GameType.TIME_ATTACK, 0);
		Race.Pads.gasPressed();
		Assert.True(Race.Drive(() => GameController.isInExtraTime, 20f, Strip));
		float left = GameController.timeAttackLeftTime;
		Race.Drive(() => false, 0.2f, Strip);
		Assert.True(GameController.timeAttackLeftTime > left);
		// Restarted from the strip, the time attack starts from a full clock that counts down, and the
		// strips' hit areas go where the strips went.
		Tap.Button("Pause");
		Tap.Button("Restart");
		Tap.Button("Yes");
		Host.Run(2.5f);
		Assert.InRange(GameController.timeAttackLeftTime, 58f, 59.5f);
		Assert.All(ExtraTimeController.instance.extraTimes, e => Assert.Equal(e.transform.position.z, e.rect.y));
		Assert.False(InGameController.instance.distanceAmountLabel.enabled);
		// Off the gas, clear of the oncoming lanes, the clock runs out: the run ends as after a crash.
		Race.Pads.gasReleased();
		Race.Drive(() => false, 2f, () => 0.5f);
		for (int i = 0; i < 150 && GameController.gameStatus != GameStatus.GAMEOVER; i++)
		{
			Host.Run(1f, 0.1f);
		}
		Assert.Equal((GameStatus.GAMEOVER, true), (GameController.gameStatus, GameOverController.isOpen));
		Assert.True(GameController.timeAttackTotalDuration > 60f);
	}

	// The middle of the next extra-time strip ahead.
	static float Strip()
	{
		return ExtraTimeController.instance.extraTimes.Where(e => e.enabled && e.rect.yMax > Race.Car.transform.position.z).OrderBy(e => e.rect.y).Select(e => e.rect.center.x).DefaultIfEmpty(0f).First();
	}

	[Fact]
	public void FreeRideTakesItsSettingsAndSurvivesCrashes()
	{
		Race.Start(GameType.FREE_RIDE);
		Assert.Equal((0f, true), (Time.timeScale, FreeModeSettingsController.instance.container.activeSelf));
		FreeModeSettingsController.instance.speedSlider.value = 0f;
		FreeModeSettingsController.instance.densitySlider.value = 1f;
		Tap.Button("FreeStart");
		Host.Run(2f);
		Assert.Equal((1f, 14, 0f), (Time.timeScale, TrafficController.instance.maxAICount, DataController.instance.freeModeSpeed));
		// Speed 0 puts traffic at 60 % of the car's top speed, less 50 to 10.
		Assert.All(TrafficController.instance.activeAI, a => Assert.InRange(a.speed, 37f, 80f));
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Race.Crash());
			Host.Run(1.5f);
			Assert.Equal((GameStatus.INGAME, false, false), (GameController.gameStatus, ExtraLifeUIController.isOpen, GameOverController.isOpen));
			Assert.NotEqual(CarStatus.CRASHED, Race.Car.carStatus);
		}
		// A restart goes through the settings again: full speed puts traffic at the car's top speed, less 50 to 10.
		Tap.Button("Pause");
		Tap.Button("Restart");
		FreeModeSettingsController.instance.speedSlider.value = 1f;
		Tap.Button("FreeStart");
		Host.Run(2f);
		Assert.NotEmpty(TrafficController.instance.activeAI);
		Assert.All(TrafficController.instance.activeAI, a => Assert.InRange(a.speed, Race.Car.cachedCarData.upgradedMaxSpeed - 50f, Race.Car.cachedCarData.upgradedMaxSpeed - 10f));
	}

	[Fact]
	public void PauseStopsTheRaceAndLeadsOnFromItsPanel()
	{
		Race.Start(GameType.ENDLESS, 0);
		Race.Pads.gasPressed();
		Host.Run(2f);
		Tap.Button("Pause");
		float z = Race.Car.transform.position.z;
		Host.Run(1f);
		Assert.Equal((GameStatus.PAUSED, 0f, true, z), (GameController.gameStatus, Time.timeScale, PauseController.isOpen, Race.Car.transform.position.z));
		Tap.Button("Resume");
		Host.Run(1.5f);
		Assert.Equal((GameStatus.INGAME, 1f, false), (GameController.gameStatus, Time.timeScale, PauseController.isOpen));
		Assert.True(Race.Car.transform.position.z > z);
		// Going to the background pauses too; settings and high scores open over the panel.
		Command("background");
		Assert.Equal((GameStatus.PAUSED, true), (GameController.gameStatus, PauseController.isOpen));
		Tap.Button("PauseSettings");
		Assert.True(SettingsController.isOpen);
		Tap.Button("SettingsClose");
		PGS.SignOut();
		PGS.shown.Clear();
		Tap.Button("PauseHighScores");
		Assert.Equal((true, "Leaderboards"), (PGS.IsSignedIn, PGS.shown.LastOrDefault()));
		// Restart asks first, then the run starts over.
		Tap.Button("Restart");
		Tap.Popup(I2.Loc.ScriptLocalization.yes);
		Assert.Equal((GameStatus.STARTING, 0f, false), (GameController.gameStatus, GameController.selfScore, PauseController.isOpen));
		Assert.InRange(Race.Car.transform.position.z, 0f, 10f);
		Host.Run(2f);
		Tap.Key(KeyCode.Escape);
		Assert.True(PauseController.isOpen);
		Tap.Button("Home");
		Host.Run(1f);
		Assert.Equal(("mainmenu", 1f), (Application.loadedLevelName, Time.timeScale));
	}

	[Fact]
	public void TutorialsFreezeTheRaceUntilTheirOK()
	{
		// A new player on tilt controls: the controls tutorial comes before the countdown.
		Race.Start(GameType.ENDLESS, 1, data => data.controlMode = ControlMode.GYRO);
		Assert.Equal((true, 0f, GameStatus.STARTING), (TutorialController.isOpen, Time.timeScale, GameController.gameStatus));
		Tap.Button("TutorialOK");
		Host.Run(0.5f);
		Assert.False(Host.Click("TutorialOK"));
		Host.Run(4f);
		Tap.Button("TutorialOK");
		Host.Run(1.5f);
		Assert.Equal((false, 1f, GameStatus.INGAME), (TutorialController.isOpen, Time.timeScale, GameController.gameStatus));
		// The next race (on buttons): high speed above 100, nitro at the first near miss, slow motion above 120.
		DataController.instance.controlMode = ControlMode.BUTTONS;
		Application.LoadLevel("game");
		Host.Run(0.2f);
		TrafficController.instance.maxAICount = 1;
		Host.Run(1.8f);
		Race.Pads.gasPressed();
		string seen = "";
		while (seen.Length < 3 && Race.Drive(() => TutorialController.isOpen, 30f, Race.Beside))
		{
			float z = Race.Car.transform.position.z;
			Host.Run(0.5f);
			Assert.Equal((0f, z), (Time.timeScale, Race.Car.transform.position.z));
			// Two can open in the same frame; each OK closes one.
			for (TutorialController t = TutorialController.instance; TutorialController.isOpen; Tap.Button("TutorialOK"))
			{
				seen += t.slowMotionGO.activeSelf ? "S" : t.highSpeedGO.activeSelf ? "H" : "N";
			}
			Host.Run(1.5f);
		}
		Assert.Equal("HNS", string.Concat(seen.OrderBy(c => c)));
		DataController data = DataController.instance;
		Assert.False(data.shouldDisplayTutorialForControls || data.shouldDisplayTutorialForHighSpeed || data.shouldDisplayTutorialForNitro || data.shouldDisplayTutorialForSlowMotion);
	}

	[Fact]
	public void ExtraLifeContinuesForCoinsOrAfterAnAdOnceARun()
	{
		Race.Start(GameType.ENDLESS);
		DataController data = DataController.instance;
		data.coins = 1500;
		Assert.True(Race.Crash());
		Host.Run(0.2f);
		Tap.Button("Continue");
		Assert.Equal((500, false, CarStatus.BLINKING, GameStatus.INGAME), (data.coins, ExtraLifeUIController.isOpen, Race.Car.carStatus, GameController.gameStatus));
		// One continue a run: the next crash ends it.
		Assert.True(Race.Crash());
		Host.Run(1.2f);
		Assert.Equal((false, true), (ExtraLifeUIController.isOpen, GameOverController.isOpen));
		// The next run: too few coins stop the race behind an error; the ad continue works instead.
		Tap.Button("Restart");
		Host.Run(2f);
		data.coins = 999;
		Assert.True(Race.Crash());
		Host.Run(0.2f);
		Tap.Button("Continue");
		Assert.Equal((999, 0f, true), (data.coins, Time.timeScale, PopupController.isOpen));
		Tap.Popup(I2.Loc.ScriptLocalization.ok);
		Assert.Equal((1f, true), (Time.timeScale, ExtraLifeUIController.isOpen));
		Tap.Button("FreeContinue");
		Assert.Equal(("5", false, CarStatus.BLINKING), (Adunion4Unity.interstitials.Last(), ExtraLifeUIController.isOpen, Race.Car.carStatus));
		Assert.False(ExtraLifeUIController.instance.freeExtraLiveCountDown.HandleButton.enabled);
	}
}
