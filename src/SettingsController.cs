/*
 * Binds the settings panel's widgets to values stored on DataController and LocalizationManager.
 * Awake fills string-to-value maps for controls, camera, acceleration, quality and language,
 * derives the reverse maps, and sets every widget from stored data; displayDelayed repeats that
 * sync each time the panel opens. Widget callbacks turn the option string back into a value
 * through the maps and write it to DataController, QualitySettings or LocalizationManager.
 * updateButtons shows or hides the reset and sign-out buttons, and it reruns on each
 * profileChanged event while the component is enabled.
 */
using CyraRex;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{

	public GameObject	container;
	public GameObject	resetButton;
	public GameObject	signOutButton;

	public Checkbox		sfxToggle;
	public Checkbox		musicToggle;
	public SelectBox	controlList;
	public SelectBox	cameraList;
	public SelectBox	accelerationList;
	public SelectBox	qualityList;
	public SelectBox	languageList;
	public Slider		sensitivitySlider;

	// List of data
	public Dictionary<string, string>			stringToLanguageCodes = new Dictionary<string, string>();
	/// <summary>
	/// Each string-keyed map is filled in Awake, and its reverse partner is built from it by
	/// swapping key and value. The string keys are the option values the select boxes report, so a
	/// string with no entry throws KeyNotFoundException in the matching callback.
	/// </summary>
	public Dictionary<string, int>				stringToQuality = new Dictionary<string, int>();
	public Dictionary<string, ControlMode>		stringToControlModes = new Dictionary<string, ControlMode>();
	public Dictionary<ControlMode, string>		controlModesToString = new Dictionary<ControlMode, string>();
	public Dictionary<string, AccelerationMode>	stringToAccelerationModes = new Dictionary<string, AccelerationMode>();
	public Dictionary<AccelerationMode, string>	accelerationModesToString = new Dictionary<AccelerationMode, string>();
	public Dictionary<string, CameraMode>		stringToCameraModes = new Dictionary<string, CameraMode>();
	public Dictionary<CameraMode, string>		cameraModesToString = new Dictionary<CameraMode, string>();
	public Dictionary<string, string>			languageCodesToString = new Dictionary<string, string>();
	public Dictionary<int, string>				qualityToString = new Dictionary<int, string>();

	private static	SettingsController		_instance;



	// Accessors

	public static	SettingsController		instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<SettingsController>();
			}
			
			return _instance;
		}
	}

	public static bool		isOpen
	{
		get {
			return instance.container.activeSelf;
		}
	}

	// Callbacks

	public void	accelerationChanged(string newAcceleration)
	{
		DataController.instance.accelerationMode = stringToAccelerationModes[newAcceleration];
	}

	void		Awake()
	{
		stringToControlModes.Add("gyro",		ControlMode.GYRO);
		stringToControlModes.Add("buttons",		ControlMode.BUTTONS);
		stringToControlModes.Add("wheel",		ControlMode.STEERING_WHEEL);
		stringToControlModes.Add("joystick",	ControlMode.JOYSTICK);

		stringToAccelerationModes.Add("manuel",	AccelerationMode.MANUEL);
		stringToAccelerationModes.Add("auto",		AccelerationMode.AUTO);

		stringToCameraModes.Add("top", CameraMode.TOP);
		stringToCameraModes.Add("hood", CameraMode.HOOD);
		stringToCameraModes.Add("back", CameraMode.BACK);

		List<string> allLanguages = LocalizationManager.GetAllLanguages();
		foreach (string language in allLanguages) {
			stringToLanguageCodes.Add(language, language);
		}
		allLanguages.Sort();
		languageList.options = allLanguages;

		stringToQuality.Add("low", 0);
		stringToQuality.Add("medium", 1);
		stringToQuality.Add("high", 2);

		// Add throws on a repeated key, so each forward map must hold distinct values before it
		// can be reversed.
		foreach (KeyValuePair<string, ControlMode> item in stringToControlModes) {
			controlModesToString.Add(item.Value, item.Key);
		}
		foreach (KeyValuePair<string, AccelerationMode> item in stringToAccelerationModes) {
			accelerationModesToString.Add(item.Value, item.Key);
		}
		foreach (KeyValuePair<string, CameraMode> item in stringToCameraModes) {
			cameraModesToString.Add(item.Value, item.Key);
		}
		foreach (KeyValuePair<string, string> item in stringToLanguageCodes) {
			languageCodesToString.Add(item.Value, item.Key);
		}
		foreach (KeyValuePair<string, int> item in stringToQuality) {
			qualityToString.Add(item.Value, item.Key);
		}

		// Initialize saved values
		sfxToggle.isChecked = DataController.instance.sfxVolume > 0.0f;
		musicToggle.isChecked = DataController.instance.musicVolume > 0.0f;

		sensitivitySlider.value = DataController.instance.sensitivity;

		// Each lookup throws KeyNotFoundException if DataController holds a value that has no
		// string, for example a quality level of 3 when only 0, 1 and 2 are mapped.
		controlList.setValue(controlModesToString[DataController.instance.controlMode]);
		cameraList.setValue(cameraModesToString[DataController.instance.cameraMode]);
		accelerationList.setValue(accelerationModesToString[DataController.instance.accelerationMode]);
		// On the first run (the flag reads as true when absent) the list is set to English and the
		// flag is stored as false; later runs show the current language. English must be among the
		// manager's languages or the lookup throws.
		if (ObscuredPrefs.GetBool("isFirstTime", true))
		{
			languageList.setValue(languageCodesToString["English"]);
			ObscuredPrefs.SetBool("isFirstTime", false);
		}
		else
		{
			languageList.setValue(languageCodesToString[LocalizationManager.CurrentLanguage]);
		}


		qualityList.setValue(qualityToString[DataController.instance.qualityLevel]);
	}

	public void buttonCloseClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		hide();
	}

	public void buttonResetGameClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		// Cancel passes a null callback. Reset clears all stored data, closes the banner ad and
		// reloads the currently loaded scene, so its objects start again from the cleared data.
		PopupController.display(ScriptLocalization.warning, ScriptLocalization.everythingwillbedeleted);
		PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
		PopupController.addButton(ScriptLocalization.reset, delegate {
			DataController.instance.clearAll();
            Adunion4Unity.Instance.closeBannerAd();
             
            Application.LoadLevel(Application.loadedLevel);
		}, PopupButtonColor.YELLOW);
	}

	public void buttonSignoutClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ApplicationController.instance.userSignedOut();
		PGS.SignOut();
		hide();
	}
	
	public void cameraChanged(string newCamera)
	{
		DataController.instance.cameraMode = stringToCameraModes[newCamera];
	}

	public void controlChanged(string newControl)
	{
		DataController.instance.controlMode = stringToControlModes[newControl];
	}

	public static void	display()
	{
		// Static so that callers need no reference; the coroutine runs on the cached instance and
		// defers the refresh to the end of the current frame.
		instance.StartCoroutine(instance.displayDelayed());
	}

	public IEnumerator	displayDelayed()
	{
		yield return new WaitForEndOfFrame();

		// Buttons and widgets are refreshed from stored values on every opening, since settings
		// may have changed after Awake. Unlike Awake, the language list always shows the current
		// language.
		updateButtons();
		container.SetActive(true);

		// Re-initialize values
		sfxToggle.isChecked = DataController.instance.sfxVolume > 0.0f;
		musicToggle.isChecked = DataController.instance.musicVolume > 0.0f;
		
		sensitivitySlider.value = DataController.instance.sensitivity;
		
		controlList.setValue(controlModesToString[DataController.instance.controlMode]);
		cameraList.setValue(cameraModesToString[DataController.instance.cameraMode]);
		accelerationList.setValue(accelerationModesToString[DataController.instance.accelerationMode]);
		languageList.setValue(languageCodesToString[LocalizationManager.CurrentLanguage]);
		
		qualityList.setValue(qualityToString[DataController.instance.qualityLevel]);
		// Outside a multiplayer game the banner is requested with argument 1 and inside one with
		// 7, matching the logged top and bottom placements.
		if (!MultiplayerConnection.isInGame)
		{
			Debug.Log("Top Center Banner");
            Adunion4Unity.Instance.showBannerAd(1);
		}
		else
		{
			Debug.Log("Bottom Center Banner");
            Adunion4Unity.Instance.showBannerAd(7);
		}
	}

	public void hide()
	{
		container.SetActive(false);
        Adunion4Unity.Instance.closeBannerAd();
	}
	
	public void languageChanged(string newLanguage)
	{
		LocalizationManager.CurrentLanguage = stringToLanguageCodes[newLanguage];
	}

	public void musicChanged(bool isChecked)
	{
		// Music and sound effects are on or off only: checked stores volume 1.0 and unchecked
		// stores 0.0, and the boxes are shown checked for any volume above zero.
		DataController.instance.musicVolume = (isChecked) ? 1.0f : 0.0f;
	}

	void OnDisable()
	{
		ApplicationController.profileChanged -= updateButtons;
	}

	void OnEnable()
	{
		ApplicationController.profileChanged += updateButtons;
	}

	public void qualityChanged(string newQuality)
	{
		DataController.instance.qualityLevel = stringToQuality[newQuality];
		// The level is saved and applied at once; low, medium and high map to levels 0, 1 and 2.
		QualitySettings.SetQualityLevel(stringToQuality[newQuality]);
	}

	public void	sensitivityChanged(float newSensitivity)
	{
		DataController.instance.sensitivity = newSensitivity;
	}

	public void sfxChanged(bool isChecked)
	{
		DataController.instance.sfxVolume = (isChecked) ? 1.0f : 0.0f;
	}

	void Start()
	{
		updateButtons();
	}

	private void	updateButtons()
	{
		// In a game both buttons are hidden; in the menus reset is always shown and sign-out only
		// when a user is logged in.
		if (MenuController.menuState == MenuState.INGAME)
		{
			resetButton.SetActive(false);
			signOutButton.SetActive(false);
		}
		else if (ApplicationController.isLoggedIn)
		{
			resetButton.SetActive(true);
			signOutButton.SetActive(true);
		}
		else
		{
			resetButton.SetActive(true);
			signOutButton.SetActive(false);
		}
	}
}
