/*
 * Runs one race scene: it builds the level, traffic and cars, drives the race state each frame,
 * and ends, restarts or leaves the race. Nearly all state lives in static fields, so other scripts
 * read scores, timers and status without a reference, and the static events tell listeners when
 * the race starts, pauses, resumes, restarts or ends. Start builds the scene, then calls
 * resetProperties and carReady in that order. Countdowns end in screenTimerEnded, which sets
 * INGAME. In multiplayer, own actions are logged as timed events and the opponent's logged events
 * are replayed in Update against multiplayerGameTime.
 */
using System.Collections;
using System.Collections.Generic;
using CyraRex;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the near-pass combo window: the score multiplier drops back to 1 once
	/// this long has passed since the last near pass. The connection-lost notice also waits this
	/// long before ending the game.
	/// </summary>
	private const float nearPassMaximumDuration = 4f;

	/// <summary>
	/// Points for one near pass at multiplier 1. The same value of 100 is also used as the
	/// distance-to-coin factor, the high-speed threshold, the first tutorial speed and the upper
	/// bound of the rematch roll.
	/// </summary>
	private const float nearPassScore = 100f;
	public static float selfScore;
	public static float opponentScore;
	public GameObject finishLinePrefab;
	public GameObject waitingOpponentGO;
	private GameObject crashParticleGO;
	private ParticleSystem crashParticle;
	/// <summary>
	/// Toggled by slowmotionPressed; while true the time scale is 0.25 and slowmotionTimeLeft
	/// drains in Update.
	/// </summary>
	public static bool isSlowMotionActive = false;


	public static bool isNitroActive = false;
	/// <summary>
	/// Tracks whether the nitro input is held, separately from whether nitro is burning, so a near
	/// pass can restart nitro that ran out while the button stayed down.
	/// </summary>
	public static bool isNitroDown = false;
	/// <summary>
	/// Time.time of the last near pass; Update resets the multiplier when this is older than
	/// nearPassMaximumDuration.
	/// </summary>
	public static float lastSelfNearPassTime;
	/// <summary>
	/// Set from replayed multiplier events, on the local clock at replay time.
	/// </summary>
	public static float lastOpponentNearPassTime;
	public static CarController carController;

	public static CarController opponentController;

	public InGameController inGameController;

	public MultiplayerUIController multiplayerUIController;

	public GameOverController gameOverController;

	public LevelController levelController;

	public TrafficController trafficController;

	public MultiPlayerTrafficController multiplayerTrafficController;

	public CameraController cameraController;

	public SoundController soundController;

	public ExtraTimeController extraTimeController;

	public ExtraLifeUIController extraLifeUIController;

	/// <summary>
	/// Set by the free-ride settings screen; density is scaled by 14 into the traffic controller's
	/// AI limit.
	/// </summary>
	public float freeModeDensity = -1f;

	public float freeModeSpeed = -1f;

	/// <summary>
	/// Distance in thousands of world units along z, taken when the run is paused or finished.
	/// </summary>
	private static float finalDistance;

	public static float timeAttackStartTime;
	public static float timeAttackTotalDuration;

	/// <summary>
	/// Time.time when racing began; multiplayerGameTime and every logged event time are measured
	/// from it, and a short app pause moves it forward.
	/// </summary>
	public static float multiplayerGameStartTime;
	public static float multiplayerSelfFinishTime;
	public static float multiplayerOpponentFinishTime;
	/// <summary>
	/// Real time since startup when the local car crossed the finish line; a rematch request is
	/// only sent within 10 seconds of it.
	/// </summary>
	public static float multiplayerRealFinishTime;

	private TaskAfterSignIn taskAfterSignIn;

	/// <summary>
	/// The opponent event taken from the replay queue and not yet due; Update holds it until its
	/// time comes, then clears it so the next one is fetched.
	/// </summary>
	public static IngameData nextIngameData;

	/// <summary>
	/// Backing field for gameStatus; the property reads and writes it with no extra logic.
	/// </summary>
	public static GameStatus _gameStatus = GameStatus.INGAME;
	public static float lastCrashTime = 0f;
	public static bool isInExtraTime = false;
	public static float currentOppositeLaneDuration = 0f;
	public static float currentHighSpeedDuration = 0f;
	public static bool willDisplayTutorialForHighSpeed = false;
	public static bool willDisplayTutorialForSlowMotion = false;
	public static bool willDisplayTutorialForNitro = false;
	private static bool isFirstEndGame = false;
	public static float slowmotionTimeLeft = 1.5f;
	public static float nitroTimeLeft = 40f;

	public static float slowmotionTotalTime = 1.5f;
	public static float nitroTotalTime = 40f;

	public static int selfScoreMultiplier = 1;
	public static int opponentScoreMultiplier = 1;

	public static int maxScoreMultiplier = 1;

	/// <summary>
	/// Real time since startup when the app was sent to the background in multiplayer; used on
	/// return to judge how long it was away.
	/// </summary>
	private static float timePaused = 0;
	private static int finalNearPassCount;
	public static float finalWrongLaneDuration = 0f;

	public static float finalHighspeedDuration = 0f;

	public static float finalScore = 0f;

	public static float timeAttackLeftTime = 60f;

	public static float timeAttackDuration = 60f;

	/// <summary>
	/// Number of ticket continues allowed per run once the extra life is used; ticketContinueCount
	/// is reset to 0 in resetProperties.
	/// </summary>
	public static int ticketContinueLimit = 1;

	public static int ticketContinueCount = 0;

	/// <summary>
	/// When false, the record methods add nothing to multiplayerDataEvents; replay of an opponent
	/// crash near the car's position sets it false.
	/// </summary>
	public static bool isRecording = true;
	public static List<float> multiplayerDataCar = new List<float>();
	public static List<IngameData> multiplayerDataEvents = new List<IngameData>();

	public static GameStatus gameStatus
	{
		get { return _gameStatus; }
		set
		{
			_gameStatus = value;
		}
	}

	public delegate void ExtraTimeStatusHandler();

	/// <summary>
	/// Finishes a request started in highScoresClicked: if the leaderboards were asked for before
	/// sign-in, they open now, and the pending task is cleared either way.
	/// </summary>
	private void authenticationSucceeded(string userId)
	{
		if (taskAfterSignIn == TaskAfterSignIn.DISPLAYLEADERBOARDS)
		{
			PGS.ShowLeaderboards();
		}
		taskAfterSignIn = TaskAfterSignIn.NONE;
	}

	/// <summary>
	/// Takes the scene-wide singletons before Start runs and marks the menu state as in-game.
	/// </summary>
	private void Awake()
	{
		inGameController = InGameController.instance;
		gameOverController = GameOverController.instance;
		cameraController = CameraController.instance;
		soundController = SoundController.instance;
		extraTimeController = ExtraTimeController.instance;
		extraLifeUIController = ExtraLifeUIController.instance;
		MenuController.menuState = MenuState.INGAME;
	}

	/// <summary>
	/// Called once from the end of Start. It enables the car and the per-race controllers, then
	/// picks the opening step. Free ride freezes time and shows the settings screen, and
	/// freeModeSettingsCompleted continues later. Gyro players who still need the controls tutorial
	/// also start frozen, and tutorialEnded enables traffic and starts the timer. Every other case
	/// starts traffic and the countdown at once.
	/// </summary>
	public void carReady()
	{
		
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			opponentController.enabled = true;
			multiplayerUIController.enabled = true;
		}
		carController.enabled = true;
		inGameController.enabled = true;
		levelController.enabled = true;
		cameraController.enabled = true;
		gameOverController.enabled = true;
		soundController.enabled = true;
		extraTimeController.enabled = true;
		LoadingController.hide();
		// Here multiplayerGameStartTime is not set; it is only set on the branch below.
		if (ApplicationController.gameType == GameType.FREE_RIDE)
		{
			Time.timeScale = 0f;
			FreeModeSettingsController.display();
		}
		else
		{
			multiplayerGameStartTime = Time.time;
			if ((ApplicationController.gameType != GameType.MULTIPLAYER) && (InputController.instance.controlMode == ControlMode.GYRO) && DataController.instance.shouldDisplayTutorialForControls)
			{
				Time.timeScale = 0f;
				TutorialController.displayControls();
			}
			else
			{
				// Multiplayer uses the replayed traffic controller and turns off all in-race
				// tutorials so that time is never frozen mid-race.
				if (ApplicationController.gameType == GameType.MULTIPLAYER)
				{
					multiplayerTrafficController.enabled = true;
					willDisplayTutorialForHighSpeed = false;
					willDisplayTutorialForSlowMotion = false;
					willDisplayTutorialForNitro = false;
				}
				else
				{
					trafficController.enabled = true;
					if (DataController.instance.shouldDisplayTutorialForHighSpeed)
					{
						willDisplayTutorialForHighSpeed = true;
					}
					if (DataController.instance.shouldDisplayTutorialForSlowMotion)
					{
						willDisplayTutorialForSlowMotion = true;
					}
					if (DataController.instance.shouldDisplayTutorialForNitro)
					{
						willDisplayTutorialForNitro = true;
					}
				}
				InGameController.instance.startTimer();
			}
		}
	}

	/// <summary>
	/// Handles connectivity events only in multiplayer. Losing the connection starts the delayed
	/// game-over notice, and getting it back before the delay ends cancels it.
	/// </summary>
	private void connectivityChanged(bool nowConnected)
	{
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			if (nowConnected)
			{
				hideConnectionLost();
			}
			else
			{
				displayConnectionLostAndEndGame();
			}
		}
	}

	/// <summary>
	/// The static enumerator keeps this to one notice at a time; repeat disconnect events while it
	/// runs are ignored.
	/// </summary>
	private void displayConnectionLostAndEndGame()
	{
		if (connectionLostEnumerator == null)
		{
			connectionLostEnumerator = displayConnectionLostAndEndGameEnumerator();
			StartCoroutine(connectionLostEnumerator);
		}
	}

	private static IEnumerator connectionLostEnumerator;
	public GameObject connectionLostLabel;

	/// <summary>
	/// Shows the label for nearPassMaximumDuration (4) seconds, clears the guard, then ends the
	/// game. hideConnectionLost stops it first if the connection comes back.
	/// </summary>
	private IEnumerator displayConnectionLostAndEndGameEnumerator()
	{
		connectionLostLabel.SetActive(true);
		yield return new WaitForSeconds(nearPassMaximumDuration);
		connectionLostLabel.SetActive(false);
		connectionLostEnumerator = null;
		endMultiplayerGameWithDisconnect();
	}

	/// <summary>
	/// Ends a single-player run. The first game over since the static flag was last reset shows one
	/// interstitial placement, and later ones show the other. It then sets GAMEOVER, raises
	/// gameEnded and swaps the race UI for the game-over screen.
	/// </summary>
	private void displayGameOver()
	{
		if (!isFirstEndGame)
		{
			Adunion4Unity.Instance.showInterstitial("4");
			isFirstEndGame = true;
		}
		else {
			Adunion4Unity.Instance.showInterstitial("2");
		}
		gameStatus = GameStatus.GAMEOVER;
		if (gameEnded != null)
		{
			gameEnded();
		}
		InGameController.stopTimeAttackTimerAnimation();
		inGameController.hideUI();
		gameOverController.displayGameOverScreen();
	}

	/// <summary>
	/// Freezes time and leaves a single OK button, which goes through homeButtonClicked; that call
	/// sets the time scale back to 1 before loading the menu.
	/// </summary>
	private void endMultiplayerGameWithDisconnect()
	{
		gameStatus = GameStatus.GAMEOVER;
		Time.timeScale = 0f;
		PopupController.display(ScriptLocalization.connectionlost, ScriptLocalization.youaredisconnected);
		PopupController.addButton(ScriptLocalization.ok, homeButtonClicked, PopupButtonColor.YELLOW);
	}

	/// <summary>
	/// Does nothing if nitro is not burning, so it can be called on every crash and when the fuel
	/// runs out without logging duplicate off events.
	/// </summary>
	private void endNitro()
	{
		if (isNitroActive)
		{
			isNitroActive = false;
			recordNitroChanged(false);
			SoundController.instance.stopNitroSound();
			carController.turnExhaustOff();
		}
	}

	/// <summary>
	/// Called when the extra-time stretch of road ends; while isInExtraTime was true, Update added
	/// time in time attack instead of counting down.
	/// </summary>
	public static void extraTimeRoadEnded()
	{
		isInExtraTime = false;
		if (extraTimeEnded != null)
		{
			extraTimeEnded();
		}
	}

	public static void extraTimeRoadStarted()
	{
		isInExtraTime = true;
		if (extraTimeStarted != null)
		{
			extraTimeStarted();
		}
	}

	/// <summary>
	/// Callback from the free-ride settings screen. Density is scaled into the AI limit, for
	/// example 0.5 * 14 = 7 cars. If the screen was opened from pause through restart, the status
	/// is still PAUSED, so the run is restarted; otherwise this is the first start and only the
	/// countdown is needed.
	/// </summary>
	public void freeModeSettingsCompleted(float speed, float density)
	{
		Time.timeScale = 1f;
		freeModeSpeed = speed;
		freeModeDensity = density;
		// Reads through the static instance, which is this object once found.
		trafficController.maxAICount = Mathf.RoundToInt(instance.freeModeDensity * 14f);
		trafficController.enabled = true;
		if (gameStatus == GameStatus.PAUSED)
		{
			gameStatus = GameStatus.STARTING;
			playAgain();
		}
		else
		{
			InGameController.instance.startTimer();
		}
	}

	public static float getFinalDistance()
	{
		return finalDistance;
	}

	/// <summary>
	/// One coin per hundredth of a distance unit: a final distance of 2.5 gives 250 coins.
	/// </summary>
	public static int getFinalDistanceCoins()
	{
		return (int)(finalDistance * nearPassScore);
	}

	public static string getFinalHighSpeed()
	{
		return finalHighspeedDuration.ToString("0.0");
	}

	/// <summary>
	/// Ten coins per second of high speed: 7.9 seconds gives 79 coins after truncation.
	/// </summary>
	public static int getFinalHighSpeedCoins()
	{
		return (int)(finalHighspeedDuration * 10f);
	}

	public static int getFinalNearPass()
	{
		return finalNearPassCount;
	}

	public static int getFinalNearPassCoins()
	{
		// Twenty coins per near pass: 3 near passes give 60.
		return (int)(finalNearPassCount * 20f);
	}

	public static float getFinalScore()
	{
		return finalScore;
	}

	/// <summary>
	/// One coin per 100 points, truncated: a score of 1234 gives 12.
	/// </summary>
	public static int getFinalScoreCoins()
	{
		return (int)(finalScore * 0.01f);
	}

	/// <summary>
	/// Sum of the five per-category coin values, each already truncated to an int on its own.
	/// </summary>
	public static int getFinalTotalCoins()
	{
		return getFinalScoreCoins() + getFinalDistanceCoins() + getFinalNearPassCoins() + getFinalHighSpeedCoins() + getFinalWrongLaneCoins();
	}

	public static string getFinalWrongLane()
	{
		return finalWrongLaneDuration.ToString("0.0");
	}

	public static int getFinalWrongLaneCoins()
	{
		// Four coins per second in the wrong lane: 5.5 seconds gives 22.
		return (int)(finalWrongLaneDuration * 4f);
	}

	/// <summary>
	/// Fraction of the combo window left for the opponent's multiplier, full (1) when there is no
	/// combo. Example: last near pass at 10 s and now 11 s gives (4 + 10 - 11) / 4 = 0.75.
	/// </summary>
	public static float getOpponentScoreMultiplierTimeLeftPercent()
	{
		if (opponentScoreMultiplier == 1)
		{
			return 1f;
		}
		return (nearPassMaximumDuration + lastOpponentNearPassTime - Time.time) / nearPassMaximumDuration;
	}

	/// <summary>
	/// Same formula for the local player; the value reaches 0 when Update is about to reset the
	/// multiplier.
	/// </summary>
	public static float getSelfScoreMultiplierTimeLeftPercent()
	{
		if (selfScoreMultiplier == 1)
		{
			return 1f;
		}
		return (nearPassMaximumDuration + lastSelfNearPassTime - Time.time) / nearPassMaximumDuration;
	}

	public static string getTimeLeft()
	{
		return Mathf.RoundToInt(timeAttackLeftTime).ToString();
	}

	/// <summary>
	/// Only acts while the notice coroutine is pending, so a reconnect with no notice showing is a
	/// no-op.
	/// </summary>
	private void hideConnectionLost()
	{
		if (connectionLostEnumerator != null)
		{
			StopCoroutine(connectionLostEnumerator);
			connectionLostLabel.SetActive(false);
			connectionLostEnumerator = null;
		}
	}

	/// <summary>
	/// Opens the leaderboards at once if signed in; otherwise remembers the request, and
	/// authenticationSucceeded opens them after sign-in.
	/// </summary>
	private void highScoresClicked()
	{
		if (PGS.IsSignedIn)
		{
			PGS.ShowLeaderboards();
		}
		else
		{
			taskAfterSignIn = TaskAfterSignIn.DISPLAYLEADERBOARDS;
			PGS.SignIn();
		}
	}
	/// <summary>
	/// Resumes the countdown after the high-speed tutorial froze time in Update.
	/// </summary>
	public void highSpeedTutorialEnded()
	{
		InGameController.instance.startTimer();
	}

	/// <summary>
	/// Leaves the race for the main menu. The time scale is set back to 1 first because a pause or
	/// disconnect may have left it at 0. In multiplayer the menu is told to open the rooms view.
	/// </summary>
	private void homeButtonClicked()
	{
		ApplicationController.hideBanner();
		Time.timeScale = 1f;
		LoadingController.display();
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			ApplicationController.shouldForwardToRooms = true;
		}
		Tools.disableConnectionMonitor();
		Adunion4Unity.Instance.closeBannerAd();
		Application.LoadLevel("mainmenu");
	}

	/// <summary>
	/// Always records that the button is held, but only starts burning when nitro is off and fuel
	/// is left; the first check stops a repeat press from logging a second on event.
	/// </summary>
	private void nitroPressed()
	{
		isNitroDown = true;
		if (!isNitroActive && nitroTimeLeft > 0f)
		{
			isNitroActive = true;
			recordNitroChanged(true);
			SoundController.instance.startNitroSound();
			carController.turnExhaustOn();
		}
	}

	/// <summary>
	/// Clears the held flag and stops any burn, logging the off event in multiplayer.
	/// </summary>
	private void nitroReleased()
	{
		isNitroDown = false;
		if (isNitroActive)
		{
			isNitroActive = false;
			recordNitroChanged(false);
			SoundController.instance.stopNitroSound();
			carController.turnExhaustOff();
		}
	}
	public void nitroTutorialEnded()
	{
		InGameController.instance.startTimer();
	}

	/// <summary>
	/// Single player pauses when the app goes to the background during play, unless the extra-life
	/// dialog is open. In multiplayer the race cannot pause: on return, a gap over 3 real seconds
	/// ends the game as a disconnect. A shorter gap moves multiplayerGameStartTime forward by the
	/// gap, so the replayed opponent events stay in step with the race clock.
	/// </summary>
	private void OnApplicationPause(bool isClosed)
	{
		if (ApplicationController.gameType != GameType.MULTIPLAYER)
		{
			if ((isClosed && (gameStatus == GameStatus.INGAME) && !ExtraLifeUIController.isOpen))
			{
				pauseButtonClicked();
				return;
			}
		}
		else if ((ApplicationController.gameType != GameType.MULTIPLAYER) || (gameStatus != GameStatus.GAMEOVER))
		{
			if (isClosed)
			{
				timePaused = Time.realtimeSinceStartup;
			}
			else if ((timePaused > 0) && (Time.realtimeSinceStartup - timePaused > 3f))
			{
				endMultiplayerGameWithDisconnect();
			}
			else
			{
				multiplayerGameStartTime -= Time.realtimeSinceStartup - timePaused;
			}
		}
	}

	/// <summary>
	/// Undoes every subscription made in OnEnable; the events are static, so a handler left
	/// attached here would keep calling into a disabled controller. It also resets the physics step
	/// to 0.02 seconds.
	/// </summary>
	private void OnDisable()
	{
		Time.fixedDeltaTime = 0.02f;
		InputController.slowmotionPressed -= slowmotionPressed;
		InputController.nitroPressed -= nitroPressed;
		InputController.nitroReleased -= nitroReleased;
		InputController.pausePressed -= pauseButtonClicked;
		InputController.resumePressed -= resumeButtonClicked;
		InputController.settingsPressed -= settingsButtonClicked;
		InputController.restartPressed -= restartButtonClicked;
		InputController.homePressed -= homeButtonClicked;
		InputController.highScoresPressed -= highScoresClicked;
		InGameController.screenTimerEnded -= screenTimerEnded;
		TutorialController.tutorialEnded -= tutorialEnded;
		TutorialController.slowMotionTutorialEnded -= slowMotionTutorialEnded;
		TutorialController.nitroTutorialEnded -= nitroTutorialEnded;
		TutorialController.highSpeedTutorialEnded -= highSpeedTutorialEnded;

		GarnodorManager.authenticationSucceededEvent -= authenticationSucceeded;
		GarnodorManager.connectivityChangedEvent -= connectivityChanged;
	}

	/// <summary>
	/// Hooks input, tutorial, timer and platform events for as long as this controller is enabled.
	/// The list must match OnDisable one for one.
	/// </summary>
	private void OnEnable()
	{
		// The physics step is set here while the controller is enabled; OnDisable sets it back.
		Time.fixedDeltaTime = 10f;
		InputController.slowmotionPressed += slowmotionPressed;
		InputController.nitroPressed += nitroPressed;
		InputController.nitroReleased += nitroReleased;
		InputController.pausePressed += pauseButtonClicked;
		InputController.resumePressed += resumeButtonClicked;
		InputController.settingsPressed += settingsButtonClicked;
		InputController.restartPressed += restartButtonClicked;
		InputController.homePressed += homeButtonClicked;
		InputController.highScoresPressed += highScoresClicked;
		InGameController.screenTimerEnded += screenTimerEnded;
		TutorialController.tutorialEnded += tutorialEnded;
		TutorialController.slowMotionTutorialEnded += slowMotionTutorialEnded;
		TutorialController.nitroTutorialEnded += nitroTutorialEnded;
		TutorialController.highSpeedTutorialEnded += highSpeedTutorialEnded;
		GarnodorManager.authenticationSucceededEvent += authenticationSucceeded;
		GarnodorManager.connectivityChangedEvent += connectivityChanged;
	}

	/// <summary>
	/// Takes a snapshot of final distance and score, freezes time, shows the pause screen and
	/// raises gamePaused. Resuming runs the countdown, and screenTimerEnded then raises gameResumed
	/// because the status is PAUSED.
	/// </summary>
	public void pauseButtonClicked()
	{
		prepareFinalValues();
		Time.timeScale = 0f;
		gameStatus = GameStatus.PAUSED;
		PauseController.instance.display();
		if (gamePaused != null)
		{
			gamePaused();
		}
	}

	/// <summary>
	/// Restarts a run in the loaded scene: it resets the shared state, car, UI, level, camera,
	/// extra-time markers and traffic, resets the time-attack clock, raises gameRestarted, starts
	/// the countdown and unfreezes time. Callers set the status to STARTING and hide pause or
	/// game-over screens first.
	/// </summary>
	public static void playAgain()
	{
		resetProperties();
		carController.resetCar();
		instance.inGameController.displayUI();
		instance.levelController.resetLevel();
		instance.cameraController.resetCamera();
		instance.extraTimeController.resetExtraTimes();
		// Uses the single-player traffic controller, so this path applies to non-multiplayer
		// races.
		instance.trafficController.resetTraffic();
		if (ApplicationController.gameType == GameType.TIME_ATTACK)
		{
			timeAttackLeftTime = timeAttackDuration;
			timeAttackStartTime = Time.time;
		}
		if (gameRestarted != null)
		{
			gameRestarted();
		}
		InGameController.instance.startTimer();
		Time.timeScale = 1f;
		Analytics.LogScreen(ApplicationController.gameType + " - " + ApplicationController.laneType + " - " + ApplicationController.selectedLevel);
	}

	/// <summary>
	/// Moves the one shared crash effect to the hit point and parents it to the car that crashed,
	/// keeping its world position so it follows that car. Stop then Play restarts it even if it is
	/// still playing.
	/// </summary>
	public void playCrashParticleAtPos(Vector3 position, bool isSelf)
	{
		crashParticleGO.transform.position = position;
		crashParticle.transform.SetParent(!isSelf ? opponentController.transform : carController.transform, true);
		crashParticle.Stop(true);
		crashParticle.Play(true);
	}

	/// <summary>
	/// Spends one ticket continue and puts the car back on the road.
	/// </summary>
	public void playerContinuesWithTicket()
	{
		ticketContinueCount++;
		carController.realignCar();
	}

	/// <summary>
	/// Takes the final values now and shows the game over a second later, so the crash plays out
	/// first.
	/// </summary>
	public void playerDoesntContinueWithTicket()
	{
		prepareFinalValues();
		Invoke("displayGameOver", 1f);
	}

	/// <summary>
	/// A crash cancels slow motion (the toggle turns it off) and nitro, and marks the car crashed.
	/// The car is realigned after 1 second when it still has its extra life, in free ride, or in
	/// multiplayer. The extra life is used up in those cases too. Otherwise the extra-life ticket
	/// dialog appears while continues remain, and the game is over once they run out.
	/// </summary>
	public void playerMadeCrash(CollisionType collisionType, AIController aiController)
	{
		if (isSlowMotionActive)
		{
			slowmotionPressed();
		}
		endNitro();
		lastCrashTime = Time.time;
		carController.carStatus = CarStatus.CRASHED;
		if (carController.hasExtraLife || (ApplicationController.gameType == GameType.FREE_RIDE) || (ApplicationController.gameType == GameType.MULTIPLAYER))
		{
			carController.hasExtraLife = false;
			carController.Invoke("realignCar", 1f);
		}
		else if (ticketContinueCount < ticketContinueLimit)
		{
			extraLifeUIController.display();
		}
		else
		{
			playerDoesntContinueWithTicket();
		}

	}

	/// <summary>
	/// Scores at the current multiplier before raising it. From 1, one pass scores 100 and sets the
	/// multiplier to 2, and a second pass within 4 seconds scores 200. Each pass also adds 0.5
	/// seconds of nitro, up to the car's total. It may show the nitro tutorial, and it restarts
	/// nitro if the button is still held after the fuel ran out.
	/// </summary>
	public static void playerMadeNearPass(float direction)
	{
		lastSelfNearPassTime = Time.time;
		InGameController.instance.playNearMissAnimation(direction, (int)(nearPassScore * selfScoreMultiplier));
		selfScore += nearPassScore * selfScoreMultiplier;
		selfScoreMultiplier++;
		instance.recordMultiplierChange();
		maxScoreMultiplier = Mathf.Max(maxScoreMultiplier, selfScoreMultiplier);
		nitroTimeLeft = Mathf.Min(nitroTimeLeft + 0.5f, nitroTotalTime);
		if (willDisplayTutorialForNitro)
		{
			willDisplayTutorialForNitro = false;
			Time.timeScale = 0f;
			TutorialController.displayNitro();
		}
		if (isNitroDown && !isNitroActive)
		{
			instance.nitroPressed();
		}
		finalNearPassCount++;
	}

	/// <summary>
	/// Distance is z divided by 1000, the same scale the finish line uses (TargetDistance * 1000).
	/// Both values are read by the getFinal methods.
	/// </summary>
	private void prepareFinalValues()
	{
		finalDistance = carController.transform.position.z / 1000f;
		finalScore = selfScore;
	}

	/// <summary>
	/// Logs a crash with the AI car's multiplayer index so the opponent's client can replay it on
	/// that car.
	/// </summary>
	public void recordCrash(CollisionType collisionType, AIController aiController, bool carCrashed)
	{
		if ((ApplicationController.gameType == GameType.MULTIPLAYER) && isRecording)
		{
			multiplayerDataEvents.Add(new IngameDataCrash(multiplayerGameTime, aiController.multiplayerIndex, collisionType, carCrashed));
		}
	}

	public void recordMultiplierChange()
	{
		if ((ApplicationController.gameType == GameType.MULTIPLAYER) && isRecording)
		{
			multiplayerDataEvents.Add(new IngameDataMultiplierChanged(multiplayerGameTime, selfScoreMultiplier));
		}
	}

	public void recordNitroChanged(bool isOn)
	{
		if ((ApplicationController.gameType == GameType.MULTIPLAYER) && isRecording)
		{
			multiplayerDataEvents.Add(new IngameDataNitroChanged(multiplayerGameTime, isOn));
		}
	}

	/// <summary>
	/// Always stores the local finish time, even outside multiplayer, but logs the event only in
	/// multiplayer with recording on.
	/// </summary>
	public void recordTargetFinished()
	{
		multiplayerSelfFinishTime = multiplayerGameTime;
		if ((ApplicationController.gameType == GameType.MULTIPLAYER) && isRecording)
		{
			multiplayerDataEvents.Add(new IngameDataFinished(multiplayerGameTime));
		}
	}
	
	/// <summary>
	/// Hides the waiting overlay, withdraws the rematch request and stops the pending request
	/// coroutine. Clearing rematchEnumerator also lets ShouldOpponentAskRematch offer rematches
	/// again.
	/// </summary>
	public void rematchCancelButtonClicked()
	{
		waitingOpponentGO.SetActive(false);
		MultiplayerConnection.IsRematchRequested = false;
		if (rematchEnumerator != null)
		{
			StopCoroutine(rematchEnumerator);
			rematchEnumerator = null;
		}
	}

	/// <summary>
	/// A rematch costs the room's bet. Players who cannot pay are offered the store. Otherwise a
	/// request is sent only within 10 real seconds of crossing the line, and later than that the
	/// opponent is treated as having rejected. The coins are removed only when the opponent
	/// accepts, just before the race scene reloads.
	/// </summary>
	private void requestMultiplayerRematch()
	{
		if (DataController.instance.coins < MultiplayerConnection.SelectedRoomType.Bet)
		{
			PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforroom);
			PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
			PopupController.addButton(ScriptLocalization.yes, delegate
			{
				ApplicationController.shouldForwardToStore = true;
				LoadingController.display();
				Application.LoadLevel("mainmenu");
			}, PopupButtonColor.YELLOW);
		}
		else if (Time.realtimeSinceStartup - 10f < multiplayerRealFinishTime)
		{
			waitingOpponentGO.SetActive(true);
			rematchEnumerator = MultiplayerConnection.Instance.RematchOpponent(delegate(bool isSuccess, GameData gameData)
			{
				waitingOpponentGO.SetActive(false);
				rematchEnumerator = null;
				if (isSuccess)
				{
					DataController.instance.removeCoins(MultiplayerConnection.SelectedRoomType.Bet, DataController.CoinTransactionType.MULTIPLAYERBET);
					LoadingController.display();
					Adunion4Unity.Instance.closeBannerAd();
					Application.LoadLevel("game");
				}
				else
				{
					PopupController.display(ScriptLocalization.error, ScriptLocalization.opponentrejected);
					PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
				}
			});
			StartCoroutine(rematchEnumerator);
		}
		else
		{
			PopupController.display(ScriptLocalization.error, ScriptLocalization.opponentrejected);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		}
	}

	/// <summary>
	/// Clears the per-run state before each run; Start and playAgain call it. Nitro capacity comes
	/// from the car's upgraded value, so the car must already exist. Opponent values and
	/// time-attack time are not reset here; those are handled elsewhere.
	/// </summary>
	public static void resetProperties()
	{
		gameStatus = GameStatus.STARTING;
		InputController.isGasPressed = false;
		InputController.isBrakePressed = false;
		carController.carStatus = CarStatus.NORMAL;
		selfScore = 0f;
		isInExtraTime = false;
		finalNearPassCount = 0;
		finalHighspeedDuration = 0f;
		currentOppositeLaneDuration = 0f;
		finalWrongLaneDuration = 0f;
		slowmotionTimeLeft = 1.5f;
		slowmotionTotalTime = 1.5f;
		isSlowMotionActive = false;
		nitroTotalTime = carController.carData.upgradedNitro;
		nitroTimeLeft = carController.carData.upgradedNitro;
		selfScoreMultiplier = 1;
		maxScoreMultiplier = 1;
		lastSelfNearPassTime = 0f;
		ticketContinueCount = 0;
		multiplayerSelfFinishTime = 0f;
		multiplayerOpponentFinishTime = 0f;
		InGameController.stopTimeAttackTimerAnimation();
		ApplicationController.cacheInterstitial();
	}

	/// <summary>
	/// Multiplayer restart means a rematch, which needs the opponent to have finished. When paused,
	/// free ride reopens the settings screen, and freeModeSettingsCompleted restarts because the
	/// status is still PAUSED. Other modes ask for confirmation. From the game-over screen it
	/// restarts at once.
	/// </summary>
	private void restartButtonClicked()
	{
		Adunion4Unity.Instance.closeBannerAd();
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			if (multiplayerOpponentFinishTime > 0f)
			{
				requestMultiplayerRematch();
			}
			else
			{
				PopupController.display(ScriptLocalization.error, ScriptLocalization.pleasewaitopponent);
				PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			}
		}
		else if (gameStatus == GameStatus.PAUSED)
		{
			if (ApplicationController.gameType == GameType.FREE_RIDE)
			{
				PauseController.instance.hide();
				FreeModeSettingsController.display();
			}
			else
			{
				PopupController.display(ScriptLocalization.pleaseconfirm, ScriptLocalization.areyousuretorestart);
				PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
				PopupController.addButton(ScriptLocalization.yes, delegate
				{
					PauseController.instance.hide();
					gameStatus = GameStatus.STARTING;
					playAgain();
				}, PopupButtonColor.YELLOW);
			}
		}
		else
		{
			gameOverController.hideGameOverScreen();
			gameStatus = GameStatus.STARTING;
			playAgain();
		}
	}

	public void resumeButtonClicked()
	{
		InGameController.instance.startTimer();
		PauseController.instance.hide();
	}

	/// <summary>
	/// Runs when the countdown ends. It sets INGAME and sets the time scale back, keeping 0.25 if
	/// slow motion was on. Coming from PAUSED raises gameResumed. Any other prior state is a fresh
	/// start, which resets the time-attack clock and raises gameStarted. In multiplayer a lost
	/// connection at this point starts the disconnect notice.
	/// </summary>
	public void screenTimerEnded()
	{
		if ((ApplicationController.gameType == GameType.MULTIPLAYER) && !MultiplayerConnection.isConnected)
		{
			displayConnectionLostAndEndGame();
		}
		GameStatus previousStatus = gameStatus;
		gameStatus = GameStatus.INGAME;
		Time.timeScale = !isSlowMotionActive ? 1f : 0.25f;
		if (previousStatus == GameStatus.PAUSED)
		{
			if (gameResumed != null)
			{
				gameResumed();
			}
		}
		else
		{
			if (ApplicationController.gameType == GameType.TIME_ATTACK)
			{
				timeAttackStartTime = Time.time;
				timeAttackLeftTime = timeAttackDuration;
			}
			if (gameStarted != null)
			{
				gameStarted();
			}
		}
	}

	private void settingsButtonClicked()
	{
		SettingsController.display();
	}

	public static event ExtraTimeStatusHandler extraTimeEnded;

	public static event ExtraTimeStatusHandler extraTimeStarted;

	public delegate void GameStatusHandler();

	public static event GameStatusHandler gameEnded;

	public static event GameStatusHandler gamePaused;

	public static event GameStatusHandler gameRestarted;

	public static event GameStatusHandler gameResumed;

	public static event GameStatusHandler gameStarted;

	private static IEnumerator rematchEnumerator;

	/// <summary>
	/// After a random 2 to 4 second delay, this may show an opponent rematch offer. Both racers
	/// must have finished, their finish times must differ by less than the synced rematchMaxDiff,
	/// and no local request can be pending. A roll from 0 to 100 must also come in under the synced
	/// rematchPercent. Accepting runs the same coin check and rematch call as
	/// requestMultiplayerRematch.
	/// </summary>
	private IEnumerator ShouldOpponentAskRematch()
	{
		yield return new WaitForSeconds(Random.Range(2f, 4f));
		if (rematchEnumerator == null)
		{
			if ((multiplayerOpponentFinishTime > 0f) && (Mathf.Abs(multiplayerOpponentFinishTime - multiplayerSelfFinishTime) < ApplicationController.instance.syncedData.rematchMaxDiff) && (Random.Range(0f, nearPassScore) < ApplicationController.instance.syncedData.rematchPercent))
			{
				PopupController.display(ScriptLocalization.rematch, ScriptLocalization.rematchoffer.Replace("%1", MultiplayerConnection.GameData.Opponent.Name));
				PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
				PopupController.addButton(ScriptLocalization.yes, delegate
				{
					if (DataController.instance.coins < MultiplayerConnection.SelectedRoomType.Bet)
					{
						PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforroom);
						PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
						PopupController.addButton(ScriptLocalization.yes, delegate
						{
							ApplicationController.shouldForwardToStore = true;
							LoadingController.display();
							Application.LoadLevel("mainmenu");
						}, PopupButtonColor.YELLOW);
					}
					else
					{
						LoadingController.display();
						opponentRematchEnumerator = MultiplayerConnection.Instance.RematchOpponent(delegate(bool isSuccess, GameData gameData)
						{
							if (isSuccess)
							{
								DataController.instance.removeCoins(MultiplayerConnection.SelectedRoomType.Bet, DataController.CoinTransactionType.MULTIPLAYERBET);
								Adunion4Unity.Instance.closeBannerAd();
								Application.LoadLevel("game");
							}
							else
							{
								LoadingController.hide();
								PopupController.display(ScriptLocalization.error, ScriptLocalization.unknownerror);
								PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
							}
						});
						StartCoroutine(opponentRematchEnumerator);
					}
				}, PopupButtonColor.YELLOW);
			}
		}
	}

	/// <summary>
	/// Toggles slow motion: time runs at a quarter speed and strafe speed is five times the
	/// upgraded handling; turning it off restores both. Update calls this when slow-motion time
	/// runs out, and playerMadeCrash calls it to cancel.
	/// </summary>
	private void slowmotionPressed()
	{
		isSlowMotionActive = !isSlowMotionActive;
		if (isSlowMotionActive)
		{
			Time.timeScale = 0.25f;
			carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling * 5f;
			soundController.slowDownAudio();
		}
		else
		{
			Time.timeScale = 1f;
			carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling;
			soundController.endSlowDownAudio();
		}
	}

	private static IEnumerator opponentRematchEnumerator;
	public void slowMotionTutorialEnded()
	{
		InGameController.instance.startTimer();
	}

	/// <summary>
	/// Builds the scene in order: crash effect, fresh event logs, level theme, the traffic
	/// controller for the mode, then the player car. In multiplayer it also places the finish line
	/// and the opponent. It finishes with resetProperties and carReady, which need the car to
	/// exist.
	/// </summary>
	private void Start()
	{
		crashParticleGO = Instantiate(Resources.Load("Particles/crashParticle") as GameObject) as GameObject;
		crashParticle = crashParticleGO.GetComponent<ParticleSystem>();
		gameStatus = GameStatus.STARTING;
		isRecording = true;
		multiplayerDataCar = new List<float>();
		multiplayerDataEvents = new List<IngameData>();
		nextIngameData = null;
		string path;
		// Low quality loads the "Low" variant of the theme, except for the winter level, which
		// always loads its full version.
		if ((DataController.instance.qualityLevel > 0) || ApplicationController.selectedLevel.Equals("winter"))
		{
			path = "Theme/" + ApplicationController.selectedLevel;
		}
		else
		{
			path = "Theme/" + ApplicationController.selectedLevel + "Low";
		}
		levelController = (Instantiate(Resources.Load(path) as GameObject) as GameObject).GetComponent<LevelController>();
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			multiplayerTrafficController = (Instantiate(Resources.Load("General/MultiPlayerTrafficController") as GameObject) as GameObject).GetComponent<MultiPlayerTrafficController>();
		}
		else
		{
			trafficController = (Instantiate(Resources.Load("General/TrafficControllerLow") as GameObject) as GameObject).GetComponent<TrafficController>();
		}
		carController = CarController.InstantiatePlayer(ApplicationController.selectedCar);
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			if (MultiplayerConnection.SelectedRoomType.TargetDistance > 0)
			{
				GameObject finishLine = Instantiate(finishLinePrefab) as GameObject;
				finishLine.transform.position = new Vector3(0f, 0.02f, MultiplayerConnection.SelectedRoomType.TargetDistance * 1000);
			}
			opponentController = CarController.InstantiateOpponent(MultiplayerConnection.OpponentCarData.CarModel, MultiplayerConnection.OpponentCarData.ColorID, MultiplayerConnection.OpponentCarData.DecalID, MultiplayerConnection.OpponentCarData.TireID, string.Empty);
			// The two racers start on opposite sides, 1.75 units either side of centre, with
			// player 1 on the right.
			if (MultiplayerConnection.GameData.IsPlayer1)
			{
				carController.transform.position = new Vector3(1.75f, 0f, 0f);
				opponentController.transform.position = new Vector3(-1.75f, 0f, 0f);
			}
			else
			{
				carController.transform.position = new Vector3(-1.75f, 0f, 0f);
				opponentController.transform.position = new Vector3(1.75f, 0f, 0f);
			}
		}
		else
		{
			carController.transform.position = Vector3.zero;
		}
		if (ApplicationController.gameType != GameType.TIME_ATTACK)
		{
			ExtraTimeController.instance.gameObject.SetActive(false);
		}
		Shader.WarmupAllShaders();
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			Analytics.LogScreen("MULTIPLAYER GAME - " + MultiplayerConnection.SelectedRoomType.Name);
		}
		else
		{
			Analytics.LogScreen(ApplicationController.gameType + " - " + ApplicationController.laneType + " - " + ApplicationController.selectedLevel);
		}
		resetProperties();
		carReady();
	}

	/// <summary>
	/// Unfreezes time after the controls tutorial shown by carReady. It starts the single-player
	/// traffic that carReady skipped on that path, then starts the countdown.
	/// </summary>
	public void tutorialEnded()
	{
		Time.timeScale = 1f;
		if (trafficController != null)
		{
			trafficController.enabled = true;
		}
		InGameController.instance.startTimer();
	}

	/// <summary>
	/// Per-frame race logic, in order: the time-attack clock, combo decay, the slow-motion and
	/// nitro meters, tutorial triggers, high-speed time, and in multiplayer the finish check and
	/// opponent event replay.
	/// </summary>
	private void Update()
	{
		// The clock does not run while the countdown is on screen (STARTING) or after the race
		// ends.
		if ((ApplicationController.gameType == GameType.TIME_ATTACK) && (gameStatus != GameStatus.GAMEOVER) && (gameStatus != GameStatus.STARTING))
		{
			if (timeAttackLeftTime <= 0f)
			{
				soundController.fadeOutCarEngineVolume();
				timeAttackTotalDuration = Time.time - timeAttackStartTime;
				prepareFinalValues();
				carController.carStatus = CarStatus.CRASHED;
				displayGameOver();
			}
			else
			{
				if (isInExtraTime)
				{
					// On extra-time road the clock gains time in step with speed: at speed 50 it
					// gains 2 seconds per second.
					timeAttackLeftTime += Time.deltaTime * carController.currentSpeed / 25f;
				}
				else
				{
					timeAttackLeftTime -= Time.deltaTime;
				}
				// The warning animation runs only below 11 seconds; the enumerator check keeps it
				// from starting twice or stopping when it is not running.
				if ((timeAttackLeftTime < 11f) && (InGameController.timeAttackTimerAnimationEnumerator == null))
				{
					InGameController.startTimeAttackTimerAnimation();
				}
				else if ((timeAttackLeftTime > 11f) && (InGameController.timeAttackTimerAnimationEnumerator != null))
				{
					InGameController.stopTimeAttackTimerAnimation();
				}
			}
		}
		if ((selfScoreMultiplier > 1) && (nearPassMaximumDuration + lastSelfNearPassTime < Time.time))
		{
			selfScoreMultiplier = 1;
		}
		if ((opponentScoreMultiplier > 1) && (nearPassMaximumDuration + lastOpponentNearPassTime < Time.time))
		{
			opponentScoreMultiplier = 1;
		}
		if (isSlowMotionActive)
		{
			slowmotionTimeLeft -= Time.deltaTime;
			if (slowmotionTimeLeft <= 0f)
			{
				slowmotionPressed();
			}
		}
		else if (slowmotionTimeLeft < slowmotionTotalTime)
		{
			// Refills at 0.05 seconds per second of game time, so an empty 1.5 second meter takes
			// about 30 seconds to fill. It can go slightly past the total on the last step.
			slowmotionTimeLeft += Mathf.Min(slowmotionTotalTime, Time.deltaTime * 0.05f);
		}
		if (isNitroActive)
		{
			nitroTimeLeft -= Time.deltaTime;
			if (nitroTimeLeft <= 0f)
			{
				endNitro();
			}
		}
		// Each tutorial fires once, freezing time until its ended callback restarts the countdown.
		if (willDisplayTutorialForHighSpeed && (carController.currentSpeed > nearPassScore))
		{
			willDisplayTutorialForHighSpeed = false;
			Time.timeScale = 0f;
			TutorialController.displayHighSpeed();
		}
		if (willDisplayTutorialForSlowMotion && (carController.currentSpeed > 120f))
		{
			willDisplayTutorialForSlowMotion = false;
			Time.timeScale = 0f;
			TutorialController.displaySlowMotion();
		}
		if ((ApplicationController.gameType != GameType.FREE_RIDE) && (gameStatus == GameStatus.INGAME))
		{
			// Counts unbroken seconds at speed 100 or above, and resets to 0 as soon as the car
			// slows below it.
			if (carController.currentSpeed >= nearPassScore)
			{
				currentHighSpeedDuration += Time.deltaTime;
			}
			else
			{
				currentHighSpeedDuration = 0f;
			}
		}
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
		{
			Debug.Log("Car Position: " + carController.getPosition().z);
			// The status check makes this fire once: setting GAMEOVER stops it from firing again.
			// The flag passed to the UI says whether the opponent was still at or before the line.
			// If the opponent had already finished, the rematch offer check starts here.
			if (((gameStatus == GameStatus.INGAME) || (gameStatus == GameStatus.STARTING)) && (carController.getPosition().z > (MultiplayerConnection.SelectedRoomType.TargetDistance * 1000)))
			{
				recordTargetFinished();
				MultiplayerConnection.GameData.SelfFinished = true;
				inGameController.hideUI();
				cameraController.displayFlagAnimation();
				multiplayerRealFinishTime = Time.realtimeSinceStartup;
				multiplayerUIController.DisplayEndingAnimation((opponentController.getPosition().z <= (MultiplayerConnection.SelectedRoomType.TargetDistance * 1000)));
				soundController.fadeOutCarEngineVolume();
				gameStatus = GameStatus.GAMEOVER;
				if (multiplayerOpponentFinishTime > 0f)
				{
					StartCoroutine(ShouldOpponentAskRematch());
				}
			}
			// Replay takes one opponent event at a time and applies it only once its time is
			// reached, so at most one event is applied per frame.
			if (MultiplayerConnection.GameData.MultiplayerData.HasIngameDataLeft && (nextIngameData == null))
			{
				nextIngameData = MultiplayerConnection.GameData.MultiplayerData.GetNextIngameData();
			}
			if ((nextIngameData != null) && (nextIngameData.Time <= multiplayerGameTime))
			{
				if (nextIngameData.DataType == IngameData.CRASH)
				{
					IngameDataCrash data = (IngameDataCrash)nextIngameData;
					// A replayed crash hits the opponent only if that AI car is not already
					// crashed here. The effect goes on the side that was struck: half a width
					// right or left, or half a length ahead for any other collision type.
					if (data.CarCrashed && !multiplayerTrafficController.aiControllers[data.AIIndex].isCrashed)
					{
						opponentController.carStatus = CarStatus.CRASHED;
						opponentController.Invoke("makeInvulnerable", 1f);
						if (data.CollisionType == CollisionType.RIGHT)
						{
							playCrashParticleAtPos(opponentController.transform.position + (opponentController.halfWidth * Vector3.right), false);
						}
						else if (data.CollisionType == CollisionType.LEFT)
						{
							playCrashParticleAtPos(opponentController.transform.position - (opponentController.halfWidth * Vector3.right), false);
						}
						else
						{
							playCrashParticleAtPos(opponentController.transform.position + (opponentController.halfLength * Vector3.forward), false);
						}
					}
					// If the AI car is within 10 units of the opponent along the road, it is
					// stopped here as crashed with its collider off. A rear hit sets its speed to
					// the opponent's.
					if (Mathf.Abs(multiplayerTrafficController.aiControllers[data.AIIndex].aiTransform.position.z - opponentController.transform.position.z) < 10f)
					{
						isRecording = false;
						if (data.CollisionType == CollisionType.BACK)
						{
							multiplayerTrafficController.aiControllers[data.AIIndex].speed = opponentController.currentSpeed;
						}
						multiplayerTrafficController.aiControllers[data.AIIndex].isCrashed = true;
						multiplayerTrafficController.aiControllers[data.AIIndex].isColliderEnabled = false;
						multiplayerTrafficController.aiControllers[data.AIIndex].switchStops(true);
					}
					nextIngameData = null;
				}
				else if (nextIngameData.DataType == IngameData.MULTIPLIER)
				{
					IngameDataMultiplierChanged changedData = (IngameDataMultiplierChanged)nextIngameData;
					opponentScoreMultiplier = changedData.Multiplier;
					lastOpponentNearPassTime = Time.time;
					nextIngameData = null;
				}
				else if (nextIngameData.DataType == IngameData.FINISH)
				{
					// When the opponent finishes after the local player, the local UI is updated
					// and the rematch check starts. A local finish that comes later starts it
					// instead from the finish check above.
					multiplayerOpponentFinishTime = multiplayerGameTime;
					if (gameStatus != GameStatus.INGAME)
					{
						multiplayerUIController.UpdateOpponentFinishTime();
						StartCoroutine(ShouldOpponentAskRematch());
					}
					nextIngameData = null;
				}
				else if (nextIngameData.DataType == IngameData.NITRO)
				{
					IngameDataNitroChanged dataChanged = (IngameDataNitroChanged)nextIngameData;
					if (dataChanged.isOn)
					{
						opponentController.turnExhaustOn();
					}
					else
					{
						opponentController.turnExhaustOff();
					}
					nextIngameData = null;
				}
			}
		}
	}

	private static GameController _instance;

	/// <summary>
	/// Lazily finds the scene's controller on first use and caches it in a static field.
	/// </summary>
	public static GameController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Seconds since racing began on the scaled clock. Both logged and replayed events are compared
	/// against this.
	/// </summary>
	public static float multiplayerGameTime
	{
		get
		{
			return Time.time - multiplayerGameStartTime;
		}
	}
}
