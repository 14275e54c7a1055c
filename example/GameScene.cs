// The host's part of Unity's "game" scene: the race's controllers, HUD, panels and camera rig, with the
// inspector values the code reads. The car, level, traffic and tutorial come from Resources (Prefabs).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameScene
{
	/// <summary>
	/// Builds the scene's objects in sibling order. InputController comes first because its restart
	/// and home handlers are handed to the game-over and multiplayer buttons below, so those
	/// buttons call into input rather than into their own panel's controller.
	/// </summary>
	public static void Build()
	{
		// Host.Node gives the root a RectTransform and no parent, so every panel added with the
		// canvas argument becomes its child.
		GameObject canvas = Host.Node("Canvas");
		canvas.AddComponent<Canvas>();
		InputController input = Controls(canvas);
		// Host.Add without a parent makes GameController a root object outside the canvas. It is
		// named after its type, as Host.Add names every node.
		GameController game = Host.Add<GameController>();
		game.finishLinePrefab = Engine.Prefab("FinishLine");
		game.connectionLostLabel = Hidden("connectionLost", game.gameObject);
		game.waitingOpponentGO = Hidden("waitingOpponent", game.gameObject);
		// The cancel button is a child of waitingOpponentGO, which starts inactive, so it stays
		// hidden (and Unity's FindObjectsOfType, used by Host.Tappable, skips it) until that
		// object is shown.
		Host.Button("CancelRematch", game.waitingOpponentGO, game.rematchCancelButtonClicked);
		Rig();
		Sound();
		ExtraTimes();
		Plate();
		Hud(canvas);
		PauseController pause = Host.Add<PauseController>(canvas);
		pause.container = Hidden("container", pause.gameObject);
		// Plain buttons get no onClick listener here; the pause controller only receives
		// references to them.
		pause.resumeButton = Plain("Resume", pause.container);
		pause.restartButton = Plain("Restart", pause.container);
		pause.homeButton = Plain("Home", pause.container);
		pause.settingsButton = Plain("PauseSettings", pause.container);
		pause.highScoresButton = Plain("PauseHighScores", pause.container);
		GameOverController over = Host.Add<GameOverController>(canvas);
		// A disabled MonoBehaviour gets no Start or Update calls from Unity until something
		// enables it; the other panels built disabled below behave the same way.
		over.enabled = false;
		over.container = Hidden("container", over.gameObject);
		over.newHighScore = Host.Node("newHighScore", over.container).AddComponent<Text>();
		over.newHighScore.gameObject.AddComponent<I2.Loc.Localize>().Term = "newhighscore";
		Host.Button("Restart", over.container, input.restartClicked);
		Host.Button("Home", over.container, input.homeClicked);
		ExtraLife(canvas);
		MultiplayerUIController multi = Host.Add<MultiplayerUIController>(canvas);
		multi.enabled = false;
		// These stat holders are plain objects; Host.Wire fills their engine fields only if
		// CarStatBars is marked Serializable.
		multi.endingSelfStats = new CarStatBars();
		multi.endingOpponentStats = new CarStatBars();
		// Host.Wire's panel lookup checks a field named multiplayerContainer, so blanks it makes
		// for this controller go inside this hidden object.
		multi.multiplayerContainer = Hidden("container", multi.gameObject);
		multi.multiplayerEndObj = Hidden("end", multi.gameObject);
		Host.Button("Rematch", multi.multiplayerEndObj, input.restartClicked);
		Host.Button("AddCoins", multi.multiplayerEndObj, multi.buttonAddCoinsClicked);
		FreeModeSettingsController free = Host.Add<FreeModeSettingsController>(canvas);
		free.container = Hidden("container", free.gameObject);
		// Neither free-mode slider sets a range, so both keep Unity's default range of 0 to 1. The
		// settings panel's sensitivity slider is given 1 to 12 instead.
		free.speedSlider = Host.Node("speed", free.container).AddComponent<Slider>();
		free.speedSlider.onValueChanged.AddListener(free.speedChanged);
		free.densitySlider = Host.Node("density", free.container).AddComponent<Slider>();
		free.densitySlider.onValueChanged.AddListener(free.densityChanged);
		Host.Button("FreeStart", free.container, free.buttonCloseClicked);
		// Later siblings draw over earlier ones in Unity UI, so settings, popup and then loading,
		// made last, cover the panels above.
		Settings(canvas);
		Popup(canvas);
		Host.Add<LoadingController>(canvas);
	}

	/// <summary>
	/// Children made under the returned object are inactive in the hierarchy until it is activated.
	/// </summary>
	static GameObject Hidden(string name, GameObject parent)
	{
		GameObject go = Host.Node(name, parent);
		go.SetActive(false);
		return go;
	}

	static Button Plain(string name, GameObject parent)
	{
		return Host.Node(name, parent).AddComponent<Button>();
	}

	/// <summary>
	/// Returns the object rather than the Image because some callers store the GameObject and
	/// others call GetComponent&lt;Image&gt;() on it.
	/// </summary>
	static GameObject Picture(string name, GameObject parent)
	{
		GameObject go = Host.Node(name, parent);
		go.AddComponent<Image>();
		return go;
	}

	// The camera rig: moved by CameraController, the main camera a child of it.
	static void Rig()
	{
		CameraController rig = Host.Add<CameraController>();
		rig.enabled = false;
		GameObject cam = Host.Node("Camera", rig.gameObject);
		// The tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		rig.cam = cam.AddComponent<Camera>();
		// File.ReadAllText throws if data/camera.json is missing, so the scene cannot be built
		// without it.
		rig.cameraSettings = Host.Data<CameraSettings[]>("camera.json");
		// The Keyframe(time, value) constructor leaves both tangents at 0, so the curve goes from
		// 0 to 1 with an ease-in and ease-out rather than a straight line; at time 0.5 it gives
		// 0.5.
		rig.starterAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		rig.skyboxGO = Hidden("skybox", rig.gameObject);
		rig.skyboxGO.AddComponent<MeshRenderer>();
		rig.flag = Hidden("flag", rig.gameObject);
		rig.snowPrefab = Engine.Prefab("Snow");
		// The component goes onto the prefab object itself, so any copy instantiated from it
		// carries a SnowController.
		rig.snowPrefab.AddComponent<SnowController>();
	}

	// One pool per sound with one blank clip each, and one music clip.
	static void Sound()
	{
		SoundController sound = Host.Add<SoundController>();
		sound.enabled = false;
		List<AudioPool> pools = new List<AudioPool>();
		// Makes one pool per AudioType value. A value named X loads the clip at Resources path
		// "Sounds/X"; Resources.Load returns null for a path that does not exist.
		foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
		{
			pools.Add(new AudioPool { type = type, clips = new[] { Resources.Load<AudioClip>("Sounds/" + type) } });
		}
		sound.pool = pools.ToArray();
		sound.musicSounds = new[] { Resources.Load<AudioClip>("Sounds/music") };
	}

	// Four time-attack strips, each a 12-vertex mesh that ExtraTime stretches.
	static void ExtraTimes()
	{
		ExtraTimeController extra = Host.Add<ExtraTimeController>();
		extra.enabled = false;
		// Four lane x offsets, mirrored around 0, one for each of the four strips made below.
		extra.lanePositions = new[] { -5.03f, -1.7f, 1.7f, 5.03f };
		extra.extraTimes = new List<ExtraTime>();
		for (int i = 0; i < 4; i++)
		{
			GameObject strip = Host.Node("extraTime" + i, extra.gameObject);
			// The mesh has 12 zeroed vertices and UVs and no triangles, so it draws nothing until
			// its vertices and triangles are written.
			strip.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[12], uv = new Vector2[12] };
			ExtraTime time = strip.AddComponent<ExtraTime>();
			time.enabled = false;
			extra.extraTimes.Add(time);
		}
	}

	// The on-screen controls: one layout per control and acceleration mode, pause, exit and camera.
	// Made before GameController, so its Start reads the control mode after InputController.Start set it.
	static InputController Controls(GameObject canvas)
	{
		InputController input = Host.Add<InputController>(canvas);
		// The Pause and Exit buttons both call pauseClicked; Exit starts hidden.
		input.pauseButtonGO = Host.Button("Pause", input.gameObject, input.pauseClicked).gameObject;
		input.exitButtonGO = Host.Button("Exit", input.gameObject, input.pauseClicked).gameObject;
		input.exitButtonGO.SetActive(false);
		input.exitButtonConfirmationGO = Hidden("exitConfirmation", input.gameObject);
		Host.Button("Camera", input.gameObject, input.toggleCamera);
		List<ControlModeMapping> mappings = new List<ControlModeMapping>();
		// Makes one root per pair of control mode and acceleration mode, named from the two enum
		// names joined by "_". Two enums of 3 and 2 values would give 6 roots, each with its own
		// gas, brake, slow-motion and nitro objects.
		foreach (ControlMode control in Enum.GetValues(typeof(ControlMode)))
		{
			foreach (AccelerationMode acceleration in Enum.GetValues(typeof(AccelerationMode)))
			{
				GameObject root = Host.Node(control + "_" + acceleration, input.gameObject);
				mappings.Add(new ControlModeMapping
				{
					controlMode = control,
					accelerationMode = acceleration,
					rootGO = root,
					gasSprite = Picture("gas", root).GetComponent<Image>(),
					brakeSprite = Picture("brake", root).GetComponent<Image>(),
					slowMotionFGGO = Picture("slowMotionFG", root),
					nitroFGGO = Picture("nitroFG", root),
					slowMotionClickArea = Host.Button("SlowMotion", root, input.slowmotionClicked).gameObject
				});
			}
		}
		input.controlModeMappings = mappings.ToArray();
		return input;
	}

	// The race HUD: labels (Wire), near-miss texts with shadows, notices, cracked glass.
	static void Hud(GameObject canvas)
	{
		InGameController hud = Host.Add<InGameController>(canvas);
		hud.enabled = false;
		hud.container = Host.Node("HUD", hud.gameObject);
		hud.scoreLeft = new ScoreUI();
		hud.scoreRight = new ScoreUI();
		// The cast works because Host.Node added a RectTransform, which takes the place of the
		// object's Transform.
		hud.nearPassContainer = (RectTransform)Host.Node("nearPass", hud.container).transform;
		hud.nearPassContainer.sizeDelta = new Vector2(1280f, 720f);
		// Three near-pass texts, each with a Shadow on the same object.
		hud.nearPassTexts = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			hud.nearPassTexts[i] = Host.Node("nearPass" + i, hud.nearPassContainer.gameObject).AddComponent<Text>();
			hud.nearPassTexts[i].gameObject.AddComponent<Shadow>();
		}
		hud.notificationForHighSpeedGO = Hidden("highSpeed", hud.container);
		hud.notificationForHighSpeedText = Host.Node("label", hud.notificationForHighSpeedGO).AddComponent<Text>();
		hud.notificationForWrongLaneGO = Hidden("wrongLane", hud.container);
		hud.notificationForWrongLaneText = Host.Node("label", hud.notificationForWrongLaneGO).AddComponent<Text>();
		hud.brokenGlassLeftGO = Hidden("brokenGlassLeft", hud.container);
		hud.brokenGlassLeftGO.AddComponent<RawImage>();
		hud.brokenGlassRightGO = Hidden("brokenGlassRight", hud.container);
		hud.brokenGlassRightGO.AddComponent<RawImage>();
	}

	// The continue offer; its free (ad) continue waits for the "FreeExtraLife" countdown.
	static void ExtraLife(GameObject canvas)
	{
		ExtraLifeUIController life = Host.Add<ExtraLifeUIController>(canvas);
		life.enabled = false;
		life.box = Hidden("box", life.gameObject);
		Host.Button("Continue", life.box, life.buttonContinueClicked);
		Button free = Host.Button("FreeContinue", life.box, life.buttonFreeContinueClicked);
		Host.Button("NoThanks", life.box, life.buttonCancelClicked);
		// The countdown is a sibling of box, not a child of it. Its two texts sit on the
		// FreeContinue button it controls through HandleButton.
		TimeCountDownController countDown = Host.Node("FreeExtraLife", life.gameObject).AddComponent<TimeCountDownController>();
		countDown.PrefTag = "FreeExtraLife";
		countDown.CountDownDuration = 600;
		countDown.HandleButton = free;
		countDown.NormalText = Host.Node("label", free.gameObject).AddComponent<Text>();
		countDown.TimeText = Host.Node("time", free.gameObject).AddComponent<Text>();
		life.freeExtraLiveCountDown = countDown;
	}

	// The settings panel (also opened from the pause panel), closed at start.
	public static void Settings(GameObject canvas)
	{
		SettingsController settings = Host.Add<SettingsController>(canvas);
		// The field is named container, so Host.Wire places this controller's blanks inside this
		// hidden panel.
		GameObject c = settings.container = Hidden("container", settings.gameObject);
		Host.Button("SettingsClose", c, settings.buttonCloseClicked);
		settings.resetButton = Host.Button("Reset", c, settings.buttonResetGameClicked).gameObject;
		settings.signOutButton = Host.Button("SignOut", c, settings.buttonSignoutClicked).gameObject;
		settings.sfxToggle = Toggle("Sound", c, settings.sfxChanged);
		settings.musicToggle = Toggle("Music", c, settings.musicChanged);
		settings.sensitivitySlider = Host.Node("sensitivity", c).AddComponent<Slider>();
		settings.sensitivitySlider.minValue = 1f;
		settings.sensitivitySlider.maxValue = 12f;
		settings.sensitivitySlider.onValueChanged.AddListener(settings.sensitivityChanged);
		// Select takes its arguments in this order: name, parent, localization prefix, starting
		// value, handler, options. Here the control list starts at "buttons", one of its four
		// options.
		settings.controlList = Select("control", c, "control_opt", "buttons", settings.controlChanged, "gyro", "wheel", "buttons", "joystick");
		settings.cameraList = Select("camera", c, "camera_opt", "top", settings.cameraChanged, "top", "hood", "back");
		settings.accelerationList = Select("acceleration", c, "acceleration_opt", "manuel", settings.accelerationChanged, "manuel", "auto");
		settings.qualityList = Select("quality", c, "quality_opt", "high", settings.qualityChanged, "low", "medium", "high");
		// The language list has no options and an empty prefix; only its starting value "English"
		// is set here.
		settings.languageList = Select("language", c, "", "English", settings.languageChanged);
	}

	// A checkbox that a tap (Host.Click NAME) toggles.
	static Checkbox Toggle(string name, GameObject parent, UnityAction<bool> changed)
	{
		Checkbox box = Host.Node(name, parent).AddComponent<Checkbox>();
		// A new event object is made so that the listener has an event to attach to.
		box.eventListener = new Checkbox.CheckboxEvent();
		box.eventListener.AddListener(changed);
		return box;
	}

	static SelectBox Select(string name, GameObject parent, string prefix, string value, UnityAction<string> changed, params string[] options)
	{
		SelectBox box = Host.Node(name, parent).AddComponent<SelectBox>();
		box.options = new List<string>(options);
		box.localizationPrefix = prefix;
		box.value = value;
		box.eventListener = new SelectBox.SelectBoxEvent();
		box.eventListener.AddListener(changed);
		// The label first shows the raw value string, with no localization prefix applied.
		Host.Node("label", box.gameObject).AddComponent<Text>().text = value;
		Host.Node("bg", box.gameObject);
		// Builds the chain list > contents > item. The innermost object carries both the Text and
		// the SelectBoxOption.
		GameObject item = Host.Node("item", Host.Node("contents", Host.Node("list", box.gameObject)));
		item.AddComponent<Text>();
		item.AddComponent<SelectBoxOption>();
		return box;
	}

	// The plate camera rig, with the countries that get the EU badge.
	public static void Plate()
	{
		// PlateRenderer is a root object outside any canvas. The list holds 27 two-letter codes.
		Host.Add<PlateRenderer>().euMembers = new List<string> { "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE" };
	}

	// The popup with its pool of three buttons, closed at start.
	public static void Popup(GameObject canvas)
	{
		PopupController popup = Host.Add<PopupController>(canvas);
		GameObject c = Hidden("container", popup.gameObject);
		popup.container = c.transform;
		popup.usableButtons = new List<PopupButton>();
		// Makes a pool of three buttons, each inactive inside the hidden container. Every button
		// carries an Image on its own object and a Text on a "label" child.
		for (int i = 0; i < 3; i++)
		{
			GameObject button = Plain("PopupButton" + i, c).gameObject;
			button.SetActive(false);
			popup.usableButtons.Add(new PopupButton { gameObject = button, buttonSprite = button.AddComponent<Image>(), buttonLabel = Host.Node("label", button).AddComponent<Text>() });
		}
		// The close button is not in the pool and stays active inside the container.
		Host.Button("PopupClose", c, popup.buttonCloseClicked);
	}
}
