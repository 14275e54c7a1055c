/*
 * Turns touch, tilt, keyboard and joystick input into shared steering, gas and brake values, and
 * relays UI button presses as static events. Start and each control or acceleration change pick
 * the mapping whose modes both match and show only its on-screen controls; later handlers act on
 * that currentMapping. Update runs each frame to derive steeringAngle and gas or brake for the
 * control mode, then redraws the slow-motion and nitro gauges. Tutorial, screen-timer and
 * game-state events toggle which buttons and the wheel camera are visible; the handlers are added
 * in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using CyraRex;

public class InputController : MonoBehaviour
{

    public delegate void highScoresPressedHandler();
    public delegate void homePressedHandler();
    public delegate void nitroPressedHandler();
    public delegate void nitroReleasedHandler();
    public delegate void pausePressedHandler();
    public delegate void restartPressedHandler();
    public delegate void resumePressedHandler();
    public delegate void settingsPressedHandler();
    public delegate void slowmotionPressedHandler();
    /// <summary>
    /// Each button handler below raises its event only when it has subscribers, since raising a
    /// null event throws.
    /// </summary>
    public static event highScoresPressedHandler highScoresPressed;
    public static event homePressedHandler homePressed;
    public static event nitroPressedHandler nitroPressed;
    public static event nitroReleasedHandler nitroReleased;
    public static event pausePressedHandler pausePressed;
    public static event restartPressedHandler restartPressed;
    public static event resumePressedHandler resumePressed;
    public static event settingsPressedHandler settingsPressed;
    public static event slowmotionPressedHandler slowmotionPressed;

    /// <summary>
    /// Static, so the alternation in pauseClicked carries over between instances.
    /// </summary>
    private static bool isPauseTwice = false;

    public Transform carContainerTransform;
    public Transform carBodyTransform;
    public ControlMode controlMode;
    public AccelerationMode accelerationMode;
    public ControlModeMapping[] controlModeMappings;
    public ControlModeMapping currentMapping;
    public GameObject steeringWheelCameraGO;
    public Transform steeringWheelTransform;
    /// <summary>
    /// steeringAngle stays within -1..1 in every mode; it, isGasPressed and isBrakePressed are
    /// static, so all readers share one value.
    /// </summary>
    public static float steeringAngle;
    public static bool isGasPressed;
    public static bool isBrakePressed;
    /// <summary>
    /// Held state of the on-screen steer controls, set by the pointer handlers and read each frame
    /// in Update.
    /// </summary>
    private static bool isSteerPressed;
    private static bool isSteerLeftPressed;
    private static bool isSteerRightPressed;
    public GameObject pauseButtonGO;
    public GameObject exitButtonGO;
    public GameObject exitButtonConfirmationGO;

    public Color slowMotionFullColor = new Color32(72, 157, 36, 255);
    public Color slowMotionHalfColor = new Color32(72, 157, 36, 255);
    public Color slowMotionEmptyColor = new Color32(72, 157, 36, 255);

    private static InputController _instance;
    /// <summary>
    /// Holds this default until Start copies the stored setting; it scales tilt steering and the
    /// rate of button steering.
    /// </summary>
    private float sensitivity = 0.5F;

    /// <summary>
    /// Dims the brake sprite to 40% alpha while held, and brakeReleased restores it; a mapping may
    /// have no brake sprite.
    /// </summary>
    public void brakePressed()
    {
        isBrakePressed = true;
        if(currentMapping.brakeSprite != null)
        {
            currentMapping.brakeSprite.color = new Color(1, 1, 1, 0.4f);
        }
    }

    public void brakeReleased()
    {
        isBrakePressed = false;
        if(currentMapping.brakeSprite != null)
        {
            currentMapping.brakeSprite.color = new Color(1, 1, 1, 1f);
        }
    }

    /// <summary>
    /// Reads both modes again because a change to either one can select a different mapping.
    /// </summary>
    private void controlOrAccelerationChanged()
    {
        controlMode = DataController.instance.controlMode;
		accelerationMode = DataController.instance.accelerationMode;
		enableSelectedControlGameObject ();
	}

	/// <summary>
	/// Hides the exit confirmation after 3 s, so in multiplayer a second pause press leaves only
	/// within that window.
	/// </summary>
	IEnumerator disableexitButtonConfirmationGO ()
	{
		yield return new WaitForSeconds (3);
		exitButtonConfirmationGO.SetActive (false);
	}

	private void enableSelectedControlGameObject ()
	{
		// Clears gas and brake so a control that was held under the old layout cannot stay latched
		// once it is hidden.
		InputController.isGasPressed = false;
		InputController.isBrakePressed = false;

		foreach (var eachMapping in controlModeMappings)
        {
            // Caches the gauge images for every mapping; Update reads them from currentMapping
            // each frame.
            eachMapping.slowMotionFGImage = eachMapping.slowMotionFGGO.GetComponent<Image>();

            if(eachMapping.nitroFGGO != null)
            {
                eachMapping.nitroFGImage = eachMapping.nitroFGGO.GetComponent<Image>();
            }

            // A mapping must match both modes; if none does, every root is hidden and
            // currentMapping keeps its earlier value.
            if (controlMode == eachMapping.controlMode && accelerationMode == eachMapping.accelerationMode) 
			{
				currentMapping = eachMapping;
				eachMapping.rootGO.SetActive (true);
			} 
			else 
			{
				eachMapping.rootGO.SetActive (false);
			}
		}

		if (controlMode == ControlMode.STEERING_WHEEL) 
		{
			steeringWheelCameraGO.SetActive (true);
		} 
		else 
		{
			steeringWheelCameraGO.SetActive (false);
		}


		// In multiplayer the slow-motion gauge and click area are hidden, whatever the mapping.
		if (ApplicationController.gameType == GameType.MULTIPLAYER) 
		{
            currentMapping.slowMotionBGGO.SetActive(false);
            currentMapping.slowMotionFGGO.SetActive (false);
			currentMapping.slowMotionClickArea.SetActive (false);
		}
	}

	/// <summary>
	/// This matters only in manual acceleration. In AUTO modes Update forces gas on every frame,
	/// and in joystick mode Update overwrites it every frame.
	/// </summary>
	public void gasPressed()
	{
		InputController.isGasPressed = true;
		currentMapping.gasSprite.color = new Color (1, 1, 1, 0.4f);
	}
	
	public void gasReleased()
	{
		InputController.isGasPressed = false;
		currentMapping.gasSprite.color = new Color (1, 1, 1, 1f);
	}

	/// <summary>
	/// Handler for pause, resume, start and end: the wheel camera shows only in steering-wheel mode
	/// while the game status is INGAME.
	/// </summary>
	private void hideOrShowWheelCamera ()
	{
		if (controlMode == ControlMode.STEERING_WHEEL && GameController.gameStatus == GameStatus.INGAME) 
		{
			steeringWheelCameraGO.SetActive (true);
		} 
		else 
		{
			steeringWheelCameraGO.SetActive (false);
		}
	}

	public void highScoresClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		if (highScoresPressed != null) 
		{
			highScoresPressed ();
		}
	}
	
	public void homeClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		if (homePressed != null) 
		{
			homePressed ();
		}
	}
	
	/// <summary>
	/// Nitro reports press and release separately, unlike the click-only buttons.
	/// </summary>
	public void nitroPointerDown ()
	{
		if (nitroPressed != null) 
		{
			nitroPressed ();
		}
	}
	
	public void nitroPointerUp()
	{
		if (nitroReleased != null) 
		{
			nitroReleased ();
		}
	}

	/// <summary>
	/// Removes every handler OnEnable added, so the static events stop calling a disabled or
	/// destroyed controller.
	/// </summary>
	void OnDisable ()
	{
        DataController.controlChanged -= controlOrAccelerationChanged;
		DataController.accelerationChanged -= controlOrAccelerationChanged;
		DataController.sensitivityChanged -= sensitivityChanged;
		TutorialController.tutorialVisibilityChanged -= tutorialVisibilityChanged;
        InGameController.screenTimerBegan -= screenTimerBegan;
        InGameController.screenTimerEnded -= screenTimerEnded;
        GameController.gamePaused -= hideOrShowWheelCamera;
		GameController.gameResumed -= hideOrShowWheelCamera;
		GameController.gameStarted -= hideOrShowWheelCamera;
		GameController.gameEnded -= hideOrShowWheelCamera;
	}

	void OnEnable ()
	{
        DataController.controlChanged += controlOrAccelerationChanged;
		DataController.accelerationChanged += controlOrAccelerationChanged;
		DataController.sensitivityChanged += sensitivityChanged;
		TutorialController.tutorialVisibilityChanged += tutorialVisibilityChanged;
        InGameController.screenTimerBegan += screenTimerBegan;
        InGameController.screenTimerEnded += screenTimerEnded;
        GameController.gamePaused += hideOrShowWheelCamera;
		GameController.gameResumed += hideOrShowWheelCamera;
		GameController.gameStarted += hideOrShowWheelCamera;
		GameController.gameEnded += hideOrShowWheelCamera;
	}

	/// <summary>
	/// Every second call shows an interstitial; calls from both branches below and from the Escape
	/// key all count.
	/// </summary>
	public void pauseClicked()
	{
        if (isPauseTwice)
        {
            isPauseTwice = false;
            Adunion4Unity.Instance.showInterstitial("2");

        }
        else
        {
            isPauseTwice = true;
        }

		// In multiplayer the first press shows the exit confirmation for 3 s, and a press while it
		// is still shown goes home.
		if (ApplicationController.gameType == GameType.MULTIPLAYER) 
		{
			if (exitButtonConfirmationGO.activeInHierarchy) 
			{
				homeClicked();
			} 
			else 
			{
				exitButtonConfirmationGO.SetActive (true);
				StartCoroutine (disableexitButtonConfirmationGO ());
			}
		} 
		else if (pauseButtonGO.activeSelf && GameController.carController.carStatus != CarStatus.CRASHED) 
		{
			// Outside multiplayer, pausing happens only while the pause button is visible and the
			// car has not crashed. The button and the slow-motion controls are hidden before
			// pausePressed is raised.
			MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
			pauseButtonGO.SetActive (false);
			if (ApplicationController.gameType != GameType.MULTIPLAYER) 
			{
                currentMapping.slowMotionBGGO.SetActive (false);
                currentMapping.slowMotionFGGO.SetActive (false);
				currentMapping.slowMotionClickArea.SetActive (false);
			}

			if (pausePressed != null) 
			{
				pausePressed ();
			}
		}
	}

	public void restartClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		if (restartPressed != null) 
		{
			restartPressed ();
		}
	}

	public void resumeClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		if (resumePressed != null) 
		{
			resumePressed ();
		}
	}

    /// <summary>
    /// The nitro controls are hidden in every game type. Pause and slow motion are changed only
    /// outside multiplayer, because Start and mapping selection already hide them in multiplayer.
    /// </summary>
    private void screenTimerBegan ()
    {
        if (ApplicationController.gameType != GameType.MULTIPLAYER)
        {
            pauseButtonGO.SetActive(false);
            currentMapping.slowMotionBGGO.SetActive(false);
            currentMapping.slowMotionFGGO.SetActive(false);
            currentMapping.slowMotionClickArea.SetActive(false);
        }

        currentMapping.nitroBGGO.SetActive(false);
        currentMapping.nitroFGGO.SetActive(false);
        currentMapping.nitroClickArea.SetActive(false);
    }

    /// <summary>
    /// Mirror of screenTimerBegan, showing the same objects again.
    /// </summary>
    private void screenTimerEnded()
    {
        if (ApplicationController.gameType != GameType.MULTIPLAYER)
        {
            pauseButtonGO.SetActive(true);
            currentMapping.slowMotionBGGO.SetActive(true);
            currentMapping.slowMotionFGGO.SetActive(true);
            currentMapping.slowMotionClickArea.SetActive(true);
        }

        currentMapping.nitroBGGO.SetActive(true);
        currentMapping.nitroFGGO.SetActive(true);
        currentMapping.nitroClickArea.SetActive(true);
    }

	private void sensitivityChanged (float newSensitivity)
	{
		sensitivity = newSensitivity;
	}

	public void settingsClicked()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
        if (settingsPressed != null) 
		{
			settingsPressed ();
		}
	}
	
	public void slowmotionClicked ()
	{
        if (slowmotionPressed != null) 
		{
			slowmotionPressed ();
		}
	}

	void Start ()
	{
		controlMode = DataController.instance.controlMode;
		accelerationMode = DataController.instance.accelerationMode;
		enableSelectedControlGameObject ();

		sensitivity = DataController.instance.sensitivity;

		if (ApplicationController.gameType == GameType.MULTIPLAYER) 
		{
			pauseButtonGO.SetActive (false);
			exitButtonGO.SetActive (true);
		}
	}

	/// <summary>
	/// Adds the horizontal drag as a fraction of screen width, times 20. On a screen 1080 pixels
	/// wide, a 54-pixel drag moves the angle by 1.0, from centre to full lock, before clamping to
	/// -1..1.
	/// </summary>
	public void steerDragged (BaseEventData pData)
	{
		steeringAngle = Mathf.Clamp (steeringAngle + ((PointerEventData)pData).delta.x / Screen.width * 20, -1, 1);
	}

	/// <summary>
	/// The steer handlers only record held state; Update turns that state into steering.
	/// </summary>
	public void steerLeftPressed (bool isPressed)
	{
		isSteerLeftPressed = isPressed;
	}

	public void steerPressed (bool isPressed)
	{
		isSteerPressed = isPressed;
	}

	public void steerRightPressed (bool isPressed)
	{
		isSteerRightPressed = isPressed;
	}


    /// <summary>
    /// Finds the scene's controller on first use and caches it. It stays null if none exists and is
    /// searched again on each access until one does.
    /// </summary>
    public static InputController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputController>();
            }
            return _instance;
        }
    }


	/// <summary>
	/// Cycles the camera from top to hood to back and then to top again; any other stored mode
	/// resets to TOP.
	/// </summary>
	public void toggleCamera ()
	{
		if (DataController.instance.cameraMode == CameraMode.TOP) 
		{
			DataController.instance.cameraMode = CameraMode.HOOD;
		} 
		else if (DataController.instance.cameraMode == CameraMode.HOOD) 
		{
			DataController.instance.cameraMode = CameraMode.BACK;
		}
		else
		{
			DataController.instance.cameraMode = CameraMode.TOP;
		}
	}

	/// <summary>
	/// NONE restores pause and slow motion. SLOWMOTION hides only the pause button and leaves slow
	/// motion as it is. Any other step hides pause but shows the slow-motion controls.
	/// </summary>
	private void tutorialVisibilityChanged (TutorialStep step)
	{
		if (step == TutorialStep.NONE) 
		{
			pauseButtonGO.SetActive (true);
            currentMapping.slowMotionBGGO.SetActive (true);
            currentMapping.slowMotionFGGO.SetActive (true);
			currentMapping.slowMotionClickArea.SetActive (true);
		} 
		else if (step == TutorialStep.SLOWMOTION) 
		{
			pauseButtonGO.SetActive (false);
		}
		else
		{
			pauseButtonGO.SetActive (false);
			currentMapping.slowMotionBGGO.SetActive (true);
            currentMapping.slowMotionFGGO.SetActive (true);
			currentMapping.slowMotionClickArea.SetActive (true);
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.C)) 
		{
			toggleCamera ();
		}

		// Escape closes the first open layer in this order: tutorial, then game over (goes home),
		// then pause (resumes). If none is open, it pauses.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			if (TutorialController.isOpen) 
			{
				TutorialController.closeActiveTutorial();
			} 
			else if (GameOverController.isOpen) 
			{
				homeClicked();
			} 
			else if (PauseController.isOpen) 
			{
				resumeClicked();
			} 
			else 
			{
				pauseClicked();
			}
		}

		// Joystick mode writes gas and brake from the vertical axis every frame, so it overrides
		// the on-screen gas and brake buttons; AUTO keeps gas on regardless.
		if (controlMode == ControlMode.JOYSTICK) 
		{
			steeringAngle = Input.GetAxis ("Horizontal");

			if (Input.GetKeyDown(KeyCode.Space) && slowmotionPressed != null)
			{
				slowmotionPressed ();
			}

			if (accelerationMode == AccelerationMode.AUTO || Input.GetAxis ("Vertical") > 0) 
			{
				InputController.isGasPressed = true;
			} 
			else 
			{
				InputController.isGasPressed = false;
			}
			if (Input.GetAxis ("Vertical") < 0) 
			{
				InputController.isBrakePressed = true;
			} 
			else 
			{
				InputController.isBrakePressed = false;
			}
		} 
		else if (controlMode == ControlMode.GYRO) 
		{
			// Tilt times sensitivity, then clamped: acceleration.x 0.8 at sensitivity 0.5 gives
			// 0.4.
			steeringAngle = Mathf.Clamp (Input.acceleration.x * sensitivity, -1, 1);
			// In manual acceleration this branch leaves gas to the on-screen buttons.
			if (accelerationMode == AccelerationMode.AUTO) 
			{
				InputController.isGasPressed = true;
			}
		} 
		else if (controlMode == ControlMode.BUTTONS) 
		{
			// Left wins when both are held. Steering moves at 2 × sensitivity per second, so at
			// 0.5 it takes 1 s from centre to full lock. When released, it returns at 20 per
			// second, 0.05 s from full lock.
			if (isSteerLeftPressed) 
			{
				InputController.steeringAngle = Mathf.MoveTowards (InputController.steeringAngle, -1, 2 * sensitivity * Time.deltaTime);
			} 
			else if (isSteerRightPressed) 
			{
				InputController.steeringAngle = Mathf.MoveTowards (InputController.steeringAngle, 1, 2 * sensitivity * Time.deltaTime);
			} 
			else 
			{
				InputController.steeringAngle = Mathf.MoveTowards (InputController.steeringAngle, 0, 20 * Time.deltaTime);
			}
			if (accelerationMode == AccelerationMode.AUTO) 
			{
				InputController.isGasPressed = true;
			}
		} 
		else if (controlMode == ControlMode.STEERING_WHEEL) 
		{
			// While the wheel is not held, the angle eases back at 5 per second; while held, only
			// steerDragged moves it.
			if (!isSteerPressed) 
			{
				InputController.steeringAngle = Mathf.MoveTowards (InputController.steeringAngle, 0, 5 * Time.deltaTime);
			}
			// The wheel graphic turns 60 degrees per unit of angle, opposite in sign: full lock at
			// 1 sets z to -60.
			steeringWheelTransform.localEulerAngles = new Vector3 (0, 0, -60 * InputController.steeringAngle);
			if (accelerationMode == AccelerationMode.AUTO) 
			{
				InputController.isGasPressed = true;
			}
		}

        // Fill is 0.778 times the remaining ratio, so a full tank shows 0.778. Colour blends from
        // empty to half over the lower half of the ratio and from half to full over the upper
        // half: a ratio of 0.25 gives t = 0.5 between the empty and half colours.
        currentMapping.slowMotionFGImage.fillAmount = 0.778f * GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime;
        if (GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime < 0.5f)
        {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionEmptyColor, slowMotionHalfColor, GameController.slowmotionTimeLeft / GameController.slowmotionTotalTime * 2);
        }
        else
        {
            currentMapping.slowMotionFGImage.color = Color.Lerp(slowMotionHalfColor, slowMotionFullColor, GameController.slowmotionTimeLeft * 2 / GameController.slowmotionTotalTime - 1);
        }

        // The nitro foreground is optional, so a mapping without it has no nitro gauge.
        if (currentMapping.nitroFGImage == null)
        {
            return;
        }
        // Nitro time is scaled against a fixed 8 and uses the slow-motion colours: 6 left gives
        // ratio 0.75, fill 0.5835, and t = 0.5 between the half and full colours.
        currentMapping.nitroFGImage.fillAmount = 0.778f * GameController.nitroTimeLeft / 8;
        if (GameController.nitroTimeLeft / 8 < 0.5f)
        {
            currentMapping.nitroFGImage.color = Color.Lerp(slowMotionEmptyColor, slowMotionHalfColor, GameController.nitroTimeLeft / 8 * 2);
        }
        else
        {
            currentMapping.nitroFGImage.color = Color.Lerp(slowMotionHalfColor, slowMotionFullColor, GameController.nitroTimeLeft * 2 / 8 - 1);
        }
    }
}
