/*
 * Opens and closes the race pause panel, showing the banner while it is open, and in Start hooks
 * its five buttons to InputController's handlers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause panel of a race. Its buttons raise InputController's events, which GameController
/// handles (resume, restart, home, settings, high scores).
/// </summary>
public class PauseController : MonoBehaviour
{
	private static PauseController _instance;

	public GameObject container;
	public Button resumeButton;
	public Button restartButton;
	public Button homeButton;
	public Button settingsButton;
	public Button highScoresButton;

	/// <summary>
	/// Found once by FindObjectOfType and then cached, so a PauseController must be in the scene
	/// when it is first used.
	/// </summary>
	public static PauseController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PauseController>();
			}
			return _instance;
		}
	}

	public static bool isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}

	public void display()
	{
		container.SetActive(true);
		ApplicationController.displayBanner();
	}

	public void hide()
	{
		container.SetActive(false);
		ApplicationController.hideBanner();
	}

	void Start()
	{
		// Needs InputController.instance to exist at this Start; the listeners are added only
		// once, because Start runs once per component.
		resumeButton.onClick.AddListener(InputController.instance.resumeClicked);
		restartButton.onClick.AddListener(InputController.instance.restartClicked);
		homeButton.onClick.AddListener(InputController.instance.homeClicked);
		settingsButton.onClick.AddListener(InputController.instance.settingsClicked);
		highScoresButton.onClick.AddListener(InputController.instance.highScoresClicked);
	}
}
