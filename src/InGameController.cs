/*
 * Drives the in-race HUD: speed, distance or time left, score and multiplier, high-speed and
 * wrong-lane notices, the 3-2-1-GO countdown, floating near-miss scores and cracked-glass
 * overlays. Start picks the score panel through setScoreUI and shows either the distance or the
 * time widgets by game type. Update then refreshes the labels from the static GameController
 * state, at most every 0.2 s on low quality settings. Other systems call the public methods to
 * start animations, which run as coroutines on this component. The singleton accessor lets the
 * static timer methods reach the scene instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Text;
using I2.Loc;

public class InGameController : MonoBehaviour
{

	/// <summary>
	/// Read from GameController in Start and dereferenced on every UI refresh, so it must be set
	/// before the first Update runs.
	/// </summary>
	private CarController carController;

	public GameObject container;
	public GameObject brokenGlassLeftGO;
	public GameObject brokenGlassRightGO;
	public Image distanceBGSprite;
	public Text distanceAmountLabel;
	public Text distanceUnitLabel;

	public Text timeLeftAmountLabel;
	public Image timeLeftBGSprite;
	public Mask timeLeftBGMask;
	private bool isTimeIncreasing = false;
	public Image extraTimeAnimationSprite;

	public Text speedAmountLabel;

	private ScoreUI scoreUI;
	public ScoreUI scoreLeft;
	public ScoreUI scoreRight;

	public Text timerLabel;

	/// <summary>
	/// Static, so its value is shared by every instance and outlives scene reloads; a stale future
	/// value only delays the first limited refresh.
	/// </summary>
	private static float nextUIUpdate = 0;
	/// <summary>
	/// When true, Update refreshes the HUD only once each 0.2 s; when false, the condition in
	/// Update holds every frame.
	/// </summary>
	private bool isUIUpdatesLimited = false;

	public Image gasPedalSprite;
	public Image brakePedalSprite;

	public GameObject notificationForHighSpeedGO;
	public Text notificationForHighSpeedText;

	public GameObject notificationForWrongLaneGO;
	public Text notificationForWrongLaneText;

	private string[] speedTextCaches = new string[300];

	/// <summary>
	/// Keeps Update from calling showMultiplier or hideMultiplier on every refresh; it only changes
	/// when the multiplier crosses its thresholds.
	/// </summary>
	private bool scoreMultiplierIsActive = false;

	public delegate void screenTimerBeganHandler();

	public static event screenTimerBeganHandler screenTimerBegan;

	public delegate void screenTimerEndedHandler();

	public static event screenTimerEndedHandler screenTimerEnded;

	// Near pass
	public RectTransform nearPassContainer;
	public Text[] nearPassTexts;
	public Color nearPassColor = new Color32(117, 206, 130, 255);
	public Vector2[] nearPassPositions;
	/// <summary>
	/// Static ring-buffer cursor into nearPassTexts, so several near misses in a row use different
	/// labels instead of restarting one label's animation.
	/// </summary>
	private static int currentNearPassIndex = 0;

	/// <summary>
	/// Holds the running clock animation; while it is non-null, a second start request is ignored,
	/// and stop sets it back to null.
	/// </summary>
	public static IEnumerator timeAttackTimerAnimationEnumerator = null;
	private static InGameController _instance = null;

	/// <summary>
	/// Lazily finds the scene's controller on first access and caches it; the static timer methods
	/// depend on it.
	/// </summary>
	public static InGameController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<InGameController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Returns an anchored position in nearPassContainer: x is a 0 to 1 viewport fraction times the
	/// container width, offset sideways by direction. Slow motion is checked before the camera
	/// mode. For example, the hood camera with direction -1 and width 1000 gives ((0.5 - 0.3) *
	/// 1000, 220) = (200, 220). Any other mode yields (0, 0).
	/// </summary>
	Vector2 calculateNearPassPosition(float direction)
	{
		if (GameController.isSlowMotionActive) {
			// Slow motion camera
			return new Vector2(
				(Camera.main.WorldToViewportPoint(carController.transform.position).x + direction * 0.05f) * nearPassContainer.rect.width,
				120
			);
		} else if (CameraController.instance.currentCameraSettings.mode == CameraMode.TOP) {
			// Chase camera
			return new Vector2(
				(Camera.main.WorldToViewportPoint(carController.transform.position).x + direction * 0.1f) * nearPassContainer.rect.width,
				220
			);
		} else if (CameraController.instance.currentCameraSettings.mode == CameraMode.HOOD) {
			// Hood camera
			return new Vector2(
				(0.5f + direction * 0.3f) * nearPassContainer.rect.width,
				220
			);
		} else if (CameraController.instance.currentCameraSettings.mode == CameraMode.BACK) {
			// Back camera
			return new Vector2(
				(0.5f + direction * 0.1f) * nearPassContainer.rect.width,
				220
			);
		}
		return new Vector2(0, 0);
	}

	public void displayBrokenGlass(bool isLeft)
	{
		GameObject glassGO;
		if (isLeft)
		{
			glassGO = brokenGlassLeftGO;
		}
		else
		{
			glassGO = brokenGlassRightGO;
		}
		// The crack overlay appears only with the hood camera and a quality level above 0;
		// otherwise the call does nothing.
		if (CameraController.instance.currentCameraSettings.mode == CameraMode.HOOD && DataController.instance.qualityLevel > 0)
			StartCoroutine(displayBrokenGlassCoroutine(glassGO));
	}

	/// <summary>
	/// Shows the overlay at full alpha for 1 s, then lowers the shader's _Alpha linearly from 1 to
	/// 0 over 2 s, and finally deactivates the object.
	/// </summary>
	IEnumerator displayBrokenGlassCoroutine(GameObject glassGO)
	{
		int alphaID = Shader.PropertyToID("_Alpha");
		Material brokenGlassMaterial = glassGO.GetComponent<RawImage>().material;
		brokenGlassMaterial.SetFloat(alphaID, 1.0f);

		glassGO.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		float start = Time.time;
		float end = start + 2.0f;
		while (Time.time < end)
		{
			brokenGlassMaterial.SetFloat(alphaID, 1.0f - (Time.time - start) / 2.0f);
			yield return false;
		}
		glassGO.SetActive(false);
	}

	public void displayUI()
	{
		container.SetActive(true);
	}

	public void disableNotification(NotificationWidget widget)
	{
		widget.notificationLabel.enabled = false;
		widget.notificationBG.enabled = false;
	}

	private void extraTimeEnded()
	{
		isTimeIncreasing = false;
		timeLeftBGMask.enabled = false;
		extraTimeAnimationSprite.enabled = false;
	}

	private void extraTimeStarted()
	{
		isTimeIncreasing = true;
		timeLeftBGMask.enabled = true;
		extraTimeAnimationSprite.enabled = true;
	}

	public static string GarbageFreeString(StringBuilder sb)
	{
		// Uses reflection to read the non-public instance field "_str" from the builder and casts
		// its value to string.
		return (string)sb.GetType().GetField("_str", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sb);
	}

	public void hideMultiplier()
	{
		scoreMultiplierIsActive = false;
		if (scoreUI != null) {
			scoreUI.MultiplierFG.enabled = false;
			scoreUI.MultiplierBG.enabled = false;
			scoreUI.MultiplierText.enabled = false;
		}
	}

	public void hideUI()
	{
		container.SetActive(false);
	}

	/// <summary>
	/// Unsubscribing from the static GameController events here matches the subscription in
	/// OnEnable, so a disabled or destroyed HUD gets no extra-time callbacks.
	/// </summary>
	private void OnDisable()
	{
		GameController.extraTimeStarted -= extraTimeStarted;
		GameController.extraTimeEnded -= extraTimeEnded;
	}

	private void OnEnable()
	{
		GameController.extraTimeStarted += extraTimeStarted;
		GameController.extraTimeEnded += extraTimeEnded;
	}

	/// <summary>
	/// The lane index selects a preset start position from nearPassPositions, so it must be a valid
	/// index into that array.
	/// </summary>
	public void playNearMissAnimation(int laneIndex, int score)
	{
		Text text = nearPassTexts[currentNearPassIndex];
		// Prefix increment, then modulo: with 3 labels and the cursor at 2, this call uses label 2
		// and the cursor wraps to 0.
		currentNearPassIndex = ++currentNearPassIndex % nearPassTexts.Length;

		text.text = string.Format("+{0}", score);
		text.color = nearPassColor;
		text.enabled = true;

		Vector2 startPos = nearPassPositions[laneIndex];
		StartCoroutine(playNearMissAnimationEnumerator(text, startPos));
	}

	/// <summary>
	/// Same as the lane overload, but the start point is computed from the car's position on screen
	/// and the active camera.
	/// </summary>
	public void playNearMissAnimation(float direction, int score)
	{
		Text text = nearPassTexts[currentNearPassIndex];
		currentNearPassIndex = (++currentNearPassIndex) % nearPassTexts.Length;

		text.text = string.Format("+{0}", score);
		text.color = nearPassColor;
		text.enabled = true;

		Vector2 startPos = calculateNearPassPosition(direction);
		StartCoroutine(playNearMissAnimationEnumerator(text, startPos));
	}

	/// <summary>
	/// Moves the label 60 units up over 0.6 s. The colour parameter (t - 0.3) / 0.3 is negative for
	/// the first 0.3 s and Lerp clamps it, so the text stays opaque for 0.3 s and then fades with
	/// its shadow. The label needs a Shadow component, because its effectColor is set on every
	/// frame.
	/// </summary>
	public IEnumerator playNearMissAnimationEnumerator(Text nearPassText, Vector2 startPos)
	{
		float startTime = Time.time;
		float duration = 0.6f;
		float endTime = Time.time + duration;

		Color startColor = nearPassColor;
		Color shadowStartColor = Color.black;
		Color shadowEndColor = Color.black;
		Color endColor = nearPassColor;
		endColor.a = 0;
		shadowEndColor.a = 0;
		Vector2 endPos = startPos + new Vector2(0, 60);

		RectTransform rectTransform = nearPassText.rectTransform;
		Shadow shadow = nearPassText.GetComponent<Shadow>();

		while (Time.time < endTime)
		{
			nearPassText.color = Color32.Lerp(startColor, endColor, (Time.time - startTime - 0.3f) / 0.3f);
			shadow.effectColor = Color32.Lerp(shadowStartColor, shadowEndColor, (Time.time - startTime - 0.3f) / 0.3f);
			rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, (Time.time - startTime) / duration);
			yield return new WaitForEndOfFrame();
		}

		nearPassText.enabled = false;
	}

	/// <summary>
	/// Multiplayer uses the right panel only when the room has a positive target distance, and
	/// otherwise no panel. Free ride uses none, and every other game type uses the left one. Each
	/// panel not chosen is hidden; the chosen one is not re-enabled here.
	/// </summary>
	public void setScoreUI()
	{
		scoreUI = null;
		if (ApplicationController.gameType == GameType.MULTIPLAYER) {
			if (MultiplayerConnection.SelectedRoomType.TargetDistance > 0) {
				scoreUI = scoreRight;
			}
		} else if (ApplicationController.gameType != GameType.FREE_RIDE) {
			scoreUI = scoreLeft;
		}

		// Disable
		if (scoreUI != scoreLeft) {
			scoreLeft.MultiplierText.enabled = false;
			scoreLeft.MultiplierBG.enabled = false;
			scoreLeft.MultiplierFG.enabled = false;
			scoreLeft.Text.enabled = false;
			scoreLeft.BG.enabled = false;
		}

		if (scoreUI != scoreRight) {
			scoreRight.MultiplierText.enabled = false;
			scoreRight.MultiplierBG.enabled = false;
			scoreRight.MultiplierFG.enabled = false;
			scoreRight.Text.enabled = false;
			scoreRight.BG.enabled = false;
		}

	}

	public void showMultiplier()
	{
		scoreMultiplierIsActive = true;

		if (scoreUI != null) {
			scoreUI.MultiplierFG.enabled = true;
			scoreUI.MultiplierBG.enabled = true;
			scoreUI.MultiplierText.enabled = true;
		}
	}

	private void Start()
	{
		// Must run before the game-type branch below, because the multiplayer case compares
		// scoreUI with scoreRight.
		setScoreUI();

		isUIUpdatesLimited = DataController.instance.qualityLevel < 2;

		// Caching strings to avoid garbage collection
		for (int i = 0; i < 300; i++) {
			speedTextCaches[i] = i.ToString();
		}

		carController = GameController.carController;
		if (ApplicationController.gameType == GameType.TIME_ATTACK) {
			distanceBGSprite.enabled = false;
			distanceAmountLabel.enabled = false;
			distanceUnitLabel.enabled = false;

			timeLeftAmountLabel.enabled = true;
			timeLeftBGSprite.enabled = true;
		} else if (ApplicationController.gameType == GameType.FREE_RIDE) {
			distanceBGSprite.enabled = true;
			distanceAmountLabel.enabled = true;
			distanceUnitLabel.enabled = true;

			timeLeftAmountLabel.enabled = false;
			timeLeftBGSprite.enabled = false;
		} else if (ApplicationController.gameType == GameType.MULTIPLAYER && scoreUI == scoreRight) {
			distanceBGSprite.enabled = false;
			distanceAmountLabel.enabled = false;
			distanceUnitLabel.enabled = false;

			timeLeftAmountLabel.enabled = false;
			timeLeftBGSprite.enabled = false;
		} else {
			distanceBGSprite.enabled = true;
			distanceAmountLabel.enabled = true;
			distanceUnitLabel.enabled = true;

			timeLeftAmountLabel.enabled = false;
			timeLeftBGSprite.enabled = false;
		}
	}

	/// <summary>
	/// Shows 3, 2, 1 and GO. Each step holds for 0.2 s, fades to transparent while shrinking to 0.7
	/// scale over 0.1 s, then waits 0.2 s, so each step takes 0.5 s and the whole countdown 2 s. It
	/// uses realtimeSinceStartup, so Time.timeScale does not stretch it. screenTimerEnded fires as
	/// GO appears, before it fades.
	/// </summary>
	private IEnumerator startScreenTimer()
	{
		if (screenTimerBegan != null) {
			screenTimerBegan();
		}

		Color startColor = new Color32(66, 139, 55, 255);
		Color finalColor = new Color32(66, 139, 55, 0);
		Vector3 startScale = Vector3.one;
		Vector3 finalScale = Vector3.one * 0.7f;
		float holdDuration = 0.2f;
		float fadeDuration = 0.1f;
		float begin = Time.realtimeSinceStartup;

		timerLabel.enabled = true;
		timerLabel.text = "3";
		timerLabel.color = startColor;
		timerLabel.rectTransform.localScale = startScale;

		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + fadeDuration) {
			timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / fadeDuration);
			timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / fadeDuration);
			yield return false;
		}
      
		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		timerLabel.text = "2";
		timerLabel.color = startColor;
		timerLabel.rectTransform.localScale = startScale;

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + fadeDuration) {
			timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / fadeDuration);
			timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / fadeDuration);
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		timerLabel.text = "1";
		timerLabel.color = startColor;
		timerLabel.rectTransform.localScale = startScale;

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + fadeDuration) {
			timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / fadeDuration);
			timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / fadeDuration);
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		timerLabel.text = "GO";
		timerLabel.color = startColor;
		timerLabel.rectTransform.localScale = startScale;

		if (screenTimerEnded != null) {
			screenTimerEnded();
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + fadeDuration) {
			timerLabel.color = Color.Lerp(startColor, finalColor, (Time.realtimeSinceStartup - begin) / fadeDuration);
			timerLabel.rectTransform.localScale = Vector3.Lerp(startScale, finalScale, (Time.realtimeSinceStartup - begin) / fadeDuration);
			yield return false;
		}

		begin = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < begin + holdDuration) {
			yield return false;
		}

		timerLabel.enabled = false;
	}

	/// <summary>
	/// Static entry point, guarded by the stored enumerator so repeated calls do not stack clock
	/// animations.
	/// </summary>
	public static void startTimeAttackTimerAnimation()
	{
		if (timeAttackTimerAnimationEnumerator == null) {
			timeAttackTimerAnimationEnumerator = instance.timeAttackTimerAnimation();
			instance.StartCoroutine(timeAttackTimerAnimationEnumerator);
		}
	}

	public void startTimer()
	{
		StartCoroutine(startScreenTimer());
	}

	/// <summary>
	/// Resets the background to white even when no animation was running, so the widget never stays
	/// tinted red.
	/// </summary>
	public static void stopTimeAttackTimerAnimation()
	{
		if (timeAttackTimerAnimationEnumerator != null) {
			instance.StopCoroutine(timeAttackTimerAnimationEnumerator);
			timeAttackTimerAnimationEnumerator = null;
		}

		instance.timeLeftBGSprite.color = Color.white;
	}

	/// <summary>
	/// Loops until stopped: a clock tick, then a white-to-red pulse over 0.5 s, a second tick when
	/// under 4 s remain, then back to white over 0.5 s. It runs on Time.time, so slow motion or a
	/// zero time scale slows or freezes the pulse.
	/// </summary>
	public IEnumerator timeAttackTimerAnimation()
	{
		float startTime, duration;
		float endTime;

		while (true) {
			SoundController.instance.playFromPool(AudioType.UI_CLOCK);

			startTime = Time.time;
			duration = 0.5f;
			endTime = startTime + duration;
			while (Time.time < endTime) {
				timeLeftBGSprite.color = Color.Lerp(Color.white, Color.red, (Time.time - startTime) / duration);
				yield return new WaitForEndOfFrame();
			}

			if (GameController.timeAttackLeftTime < 4) {
				SoundController.instance.playFromPool(AudioType.UI_CLOCK);
			}

			startTime = Time.time;
			duration = 0.5f;
			endTime = startTime + duration;
			while (Time.time < endTime) {
				timeLeftBGSprite.color = Color.Lerp(Color.red, Color.white, (Time.time - startTime) / duration);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private void Update()
	{
		// The deadline is always reset; it only matters when updates are limited, capping
		// refreshes to five per second.
		if (!isUIUpdatesLimited || nextUIUpdate <= Time.time) {
			nextUIUpdate = Time.time + 0.2f;

			if (carController.carStatus != CarStatus.CRASHED) {
				speedAmountLabel.text = Mathf.CeilToInt(carController.currentSpeed).ToString();
			} else {
				speedAmountLabel.text = "0";
			}

			if (ApplicationController.gameType == GameType.TIME_ATTACK) {
				if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.PAUSED) {
					timeLeftAmountLabel.text = GameController.getTimeLeft();
					if (isTimeIncreasing) {
						// Scrolls the extra-time stripe upward and wraps at 128 so the pattern
						// repeats.
						extraTimeAnimationSprite.rectTransform.anchoredPosition = new Vector2(0, (extraTimeAnimationSprite.rectTransform.anchoredPosition.y + Time.deltaTime * 100) % 128);
					}
				} else {
					// Before and after the race, the label shows the full configured duration
					// rounded to whole seconds.
					timeLeftAmountLabel.text = Mathf.RoundToInt(GameController.timeAttackDuration).ToString();
				}
			} else {

				distanceAmountLabel.text = string.Format("{0:0.00}", carController.getDistance());
			}

			if (ApplicationController.gameType != GameType.FREE_RIDE) {
				if (scoreUI != null) {
					scoreUI.Text.text = Mathf.FloorToInt(GameController.selfScore).ToString();
				}

				if (GameController.currentHighSpeedDuration > 0) {
					if (!notificationForHighSpeedGO.activeSelf) {
						notificationForHighSpeedGO.SetActive(true);
					}
					notificationForHighSpeedText.text = ScriptLocalization.highspeed + "  " + GameController.currentHighSpeedDuration.ToString("0.0") + " " + ScriptLocalization.seconds;
				} else {
					if (notificationForHighSpeedGO.activeSelf) {
						notificationForHighSpeedGO.SetActive(false);
					}
				}

				// The wrong-lane notice applies only to non-multiplayer two-lane roads; in other
				// cases it is left as it is.
				if (ApplicationController.gameType != GameType.MULTIPLAYER && ApplicationController.laneType == LaneType.TWOLANES) {
					if (GameController.currentOppositeLaneDuration > 0) {
						if (!notificationForWrongLaneGO.activeSelf) {
							notificationForWrongLaneGO.SetActive(true);
						}
						notificationForWrongLaneText.text = ScriptLocalization.wronglane + "  " + GameController.currentOppositeLaneDuration.ToString("0.0") + " " + ScriptLocalization.seconds;
					} else {
						if (notificationForWrongLaneGO.activeSelf) {
							notificationForWrongLaneGO.SetActive(false);
						}
					}
				}
			}

			// Shown once the multiplier exceeds 1 and hidden once it drops below 2.
			if (!scoreMultiplierIsActive && GameController.selfScoreMultiplier > 1) {
				showMultiplier();
			} else if (scoreMultiplierIsActive && GameController.selfScoreMultiplier < 2) {
				hideMultiplier();
			}

			if (scoreMultiplierIsActive && scoreUI != null) {
				// The fill shows the remaining share of the multiplier's time, and the text reads,
				// for example, x3.
				scoreUI.MultiplierFG.fillAmount = GameController.getSelfScoreMultiplierTimeLeftPercent();
				scoreUI.MultiplierText.text = "x" + GameController.selfScoreMultiplier;
			}
		}
	}
}
