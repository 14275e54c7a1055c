/*
 * Shows modal tutorial overlays: a two-step controls tutorial, plus single panels for slow motion,
 * high speed and nitro. The static display methods load the tutorial prefab from Resources on
 * first use and reuse it after that. They then raise tutorialVisibilityChanged, turn on the panel
 * and fade out the car engine sound. Start freezes the game with Time.timeScale = 0, so every wait
 * and tween runs on real time. Each panel is closed by its button, by closeActiveTutorial, or, for
 * slow motion and nitro, by that input. Closing raises the matching ended event and clears the
 * DataController flag for that tutorial.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class TutorialController : MonoBehaviour
{
	
	public delegate void TutorialEndedDelegate();
	public static event TutorialEndedDelegate tutorialEnded;
	
	public delegate void tutorialVisibilityChangedDelegate(TutorialStep step);
	public static event tutorialVisibilityChangedDelegate tutorialVisibilityChanged;
	
	public static event TutorialEndedDelegate nitroTutorialEnded;
	public static event TutorialEndedDelegate highSpeedTutorialEnded;
	public static event TutorialEndedDelegate slowMotionTutorialEnded;

	public static TutorialController instance;
	public static GameObject containerGO;
	
	public GameObject controlsGO;
	public GameObject highSpeedGO;
	public GameObject slowMotionGO;
	public GameObject nitroGO;
	
	public GameObject bgGO;
	public GameObject gasBGGO;
	public GameObject gasLabelGO;
	public Text gasLabel;
	public GameObject brakeBGGO;
	public GameObject brakeLabelGO;
	public Text brakeLabel;
	public Text descriptionLabel;
	
	public Transform phoneTransform;
	public GameObject carIconGO;
	
	public GameObject buttonGO;
	
	/// <summary>
	/// Controls tutorial stage: 1 runs the gas/brake animation, 2 runs the tilt-to-steer animation,
	/// 3 finishes the tutorial. It is only ever increased, by buttonClicked.
	/// </summary>
	private int tutorialStep = 1;
	
	
	// STATIC METHODS // 
	public static void displayControls() {
		TutorialController.loadIfNeeded();
		TutorialController.instance.controlsGO.SetActive(true);
	}

	public static void displaySlowMotion() {
		TutorialController.loadIfNeeded();
		
		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.SLOWMOTION);
		}

		TutorialController.instance.slowMotionGO.SetActive(true);
		
		SoundController.instance.fadeOutCarEngineVolume();
	}
	
	public static void displayHighSpeed() {
		TutorialController.loadIfNeeded();
		
		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.HIGHSPEED);
		}
		
		TutorialController.instance.highSpeedGO.SetActive(true);
		
		SoundController.instance.fadeOutCarEngineVolume();
	}

	public static void displayNitro() {
		TutorialController.loadIfNeeded();
		
		if (tutorialVisibilityChanged != null) {
			tutorialVisibilityChanged(TutorialStep.NITRO);
		}
		
		TutorialController.instance.nitroGO.SetActive(true);
		SoundController.instance.fadeOutCarEngineVolume();
	}
	
	/// <summary>
	/// Only the first active panel is closed, checked in this order. For the controls panel,
	/// buttonClicked moves on one step, so at step 1 this shows step 2 rather than closing.
	/// </summary>
	public static void closeActiveTutorial() {				
		if (TutorialController.instance != null) {
			
			if (TutorialController.instance.controlsGO.activeSelf) {
				TutorialController.instance.buttonClicked();
			} else if (TutorialController.instance.slowMotionGO.activeSelf) {
				TutorialController.instance.slowMotionButtonClicked();
			} else if (TutorialController.instance.highSpeedGO.activeSelf) {
				TutorialController.instance.highSpeedButtonClicked();
			} else if (TutorialController.instance.nitroGO.activeSelf) {
				TutorialController.instance.nitroButtonClicked();
			}
			
		}
	}
	
	/// <summary>
	/// True when any of the four panels is active, and false before the prefab has ever been
	/// loaded.
	/// </summary>
	public static bool isOpen {
		get {
			if (TutorialController.instance == null) {
				return false;
			}
			
			if (!TutorialController.instance.controlsGO.activeSelf && !TutorialController.instance.highSpeedGO.activeSelf && !TutorialController.instance.slowMotionGO.activeSelf && !TutorialController.instance.nitroGO.activeSelf) {
				return false;
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// containerGO is cached statically, so later calls reuse the same object. instance is set here
	/// so callers can use it straight away, before that object's Start has run.
	/// </summary>
	private static void loadIfNeeded() {
		if (TutorialController.containerGO == null) {
			GameObject prefab = Resources.Load("UI/Tutorial") as GameObject;
			TutorialController.containerGO = UnityEngine.Object.Instantiate(prefab) as GameObject;
		}
		
		TutorialController.instance = TutorialController.containerGO.GetComponent<TutorialController>();
	}
	
	// METHODS //
	void OnDisable() {
		InputController.slowmotionPressed -= new InputController.slowmotionPressedHandler(this.slowmotionPressed);
		InputController.nitroPressed -= new InputController.nitroPressedHandler(this.nitroPressed);
	}
	
	void OnEnable() {
		InputController.slowmotionPressed += new InputController.slowmotionPressedHandler(this.slowmotionPressed);
		InputController.nitroPressed += new InputController.nitroPressedHandler(this.nitroPressed);
	}
	
	/// <summary>
	/// Start runs once per instantiated prefab, so later display calls on the cached object do not
	/// freeze time again or restart the step animation.
	/// </summary>
	public void Start() {
		TutorialController.instance = this;
		Time.timeScale = 0f;
		
		this.displayStep();
	}
	
	private void displayStep() {
		if (this.tutorialStep == 1) {
			StartCoroutine(this.displayStep1Animation());
		} else if (this.tutorialStep == 2) {
			StartCoroutine(this.displayStep2Animation());
		} else if (this.tutorialStep == 3) {
			controlsGO.SetActive(false);
			bgGO.SetActive(false);
		
			if (tutorialEnded != null) {
				tutorialEnded();
			}
		
			DataController.instance.shouldDisplayTutorialForControls = false;
		}
	}
	
	/// <summary>
	/// Every 1.5 real seconds this switches the highlight between brake and gas, dimming the other
	/// label to alpha 128 of 255. The continue button appears after the first full cycle, 3 seconds
	/// in. The step is checked again after each wait because a click during the wait moves to step
	/// 2. Without that check, this loop would bring step-1 visuals back over step 2.
	/// </summary>
	private IEnumerator displayStep1Animation() {
		this.descriptionLabel.text = ScriptLocalization.tutorialcontrols;

		while (this.tutorialStep == 1) {
			yield return StartCoroutine(TutorialController.WaitForRealSeconds(1.5f));

			if (this.tutorialStep == 1) {
				this.gasBGGO.SetActive(false);
				this.brakeBGGO.SetActive(true);
				this.gasLabel.color = new Color32(255, 255, 255, 128);
				this.brakeLabel.color = Color.white;
			}

			yield return StartCoroutine(TutorialController.WaitForRealSeconds(1.5f));

			if (this.tutorialStep == 1) {
				this.gasBGGO.SetActive(true);
				this.brakeBGGO.SetActive(false);
				this.gasLabel.color = Color.white;
				this.brakeLabel.color = new Color32(255, 255, 255, 128);
				this.buttonGO.SetActive(true);
			}
		}
  }
	
	/// <summary>
	/// Each 4-second cycle tilts the phone to -10 degrees while the car icon moves to x = 100, over
	/// 1 s. It then swings to +10 degrees and x = -100 over 2 s, and returns to 0 over 1 s. Tweens
	/// use TimeScaleIndependentUpdate because timeScale is 0 during the tutorial.
	/// </summary>
	private IEnumerator displayStep2Animation() {
		this.buttonGO.SetActive(false);
		this.gasBGGO.SetActive(false);
		this.brakeBGGO.SetActive(false);
		this.gasLabelGO.SetActive(false);
		this.brakeLabelGO.SetActive(false);
		this.carIconGO.SetActive(true);

		this.descriptionLabel.text = ScriptLocalization.steerbyrotation;

		const float tiltAngle = 10f;

		while (this.tutorialStep == 2) {
			Go.to(this.phoneTransform, 1f, new GoTweenConfig().localRotation(new Vector3(0f, 0f, -tiltAngle)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineOut));
			Go.to(this.carIconGO.transform, 1f, new GoTweenConfig().localPosition(new Vector3(100f, -40f, 0f)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

			yield return StartCoroutine(TutorialController.WaitForRealSeconds(1f));

			Go.to(this.phoneTransform, 2f, new GoTweenConfig().localRotation(new Vector3(0f, 0f, tiltAngle)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineInOut));
			Go.to(this.carIconGO.transform, 2f, new GoTweenConfig().localPosition(new Vector3(-100f, -40f, 0f)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));

			yield return StartCoroutine(TutorialController.WaitForRealSeconds(2f));
			
			Go.to(this.phoneTransform, 1f, new GoTweenConfig().localRotation(new Vector3(0f, 0f, 0f)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.SineIn));
			Go.to(this.carIconGO.transform, 1f, new GoTweenConfig().localPosition(new Vector3(0f, -40f, 0f)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
				
			yield return StartCoroutine(TutorialController.WaitForRealSeconds(1f));

			if (this.tutorialStep == 2) {
				this.buttonGO.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Polls the unscaled realtimeSinceStartup every frame. Unity's WaitForSeconds uses scaled time
	/// and would never finish while timeScale is 0.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time) {
		float start = Time.realtimeSinceStartup;
       	while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Any click past step 3 increments the counter, but displayStep then matches no branch and
	/// does nothing.
	/// </summary>
	public void buttonClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
		this.tutorialStep++;
		this.displayStep();
	}
	
	/// <summary>
	/// This handler and the two below it share one pattern: hide the panel, notify listeners, fade
	/// the engine back in, and clear the tutorial's DataController flag.
	/// </summary>
	public void nitroButtonClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
		this.nitroGO.SetActive(false);
		
		if (nitroTutorialEnded != null) {
			nitroTutorialEnded();
		}
		
		SoundController.instance.fadeInCarEngineVolume();
		
		DataController.instance.shouldDisplayTutorialForNitro = false;
	}
	
	public void slowMotionButtonClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
		this.slowMotionGO.SetActive(false);
		
		if (slowMotionTutorialEnded != null) {
			slowMotionTutorialEnded();
		}
		
		SoundController.instance.fadeInCarEngineVolume();
		
		DataController.instance.shouldDisplayTutorialForSlowMotion = false;
	}
	
	public void highSpeedButtonClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		
		this.highSpeedGO.SetActive(false);
		
		if (highSpeedTutorialEnded != null) {
			highSpeedTutorialEnded();
		}
		
		SoundController.instance.fadeInCarEngineVolume();
		
		DataController.instance.shouldDisplayTutorialForHighSpeed = false;
	}
	
	/// <summary>
	/// Pressing the slow-motion control while its tutorial is showing closes it, just like the
	/// button. High speed has no input shortcut here.
	/// </summary>
	private void slowmotionPressed()
	{
		if (this.slowMotionGO.activeSelf) {
			this.slowMotionButtonClicked();
		}
	}
	
	private void nitroPressed()
	{
		if (this.nitroGO.activeSelf) {
			this.nitroButtonClicked();
		}
	}
}
