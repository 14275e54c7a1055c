/*
 * Drives the menu bar shared across screens: the coin counter, the sign-in button or the signed-in
 * user's name and picture, the store icons and two background panels. While enabled it listens to
 * coinsChanged, profileChanged and profileImageChanged. A coin change starts an animation that
 * counts the label from the last shown total to the new one, and profile events swap between the
 * sign-in button and the user info.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CyraRex;

public class SharedMenusController : MonoBehaviour
{
	public Text			coinsLabel;
	public static float	coinChangeAnimationDuration	= 1;
	public GameObject	signinButtonGO;
	public GameObject	userInfoGO;
	public Text			usernameLabel;
	public RawImage		userPicture;

	public GameObject	topMenu;
	public GameObject	centerBG;
	public GameObject	miniGameBG;
	public GameObject	signInContainer;
	public GameObject	storeOpenIcon;
	public GameObject	storeCloseIcon;
	public GameObject	containerGO;

	public ParticleSystem	coinParticles;

	/// <summary>
	/// Last total shown on the label; it is set in Start and afterwards only when a coin animation
	/// finishes.
	/// </summary>
	private int				oldCoins						= -1;

	private static SharedMenusController _instance;



	// Accessors

	public static SharedMenusController	instance
	{
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType<SharedMenusController>();
			}

			return _instance;
		}
	}

	public bool signInActive
	{
		set
		{
			signInContainer.SetActive(value);
		}
	}


	// Public


	public void	buttonSigninClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		PGS.SignIn();
	}

	public void	buttonStoreClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		StoreController.instance.display();
	}

	public void display()
	{
		containerGO.SetActive(true);
	}

	public void	displayCenterBG()
	{
		centerBG.SetActive(true);
	}

	public void	displayMiniGameBG()
	{
		miniGameBG.SetActive(true);
	}

	public void hide()
	{
		containerGO.SetActive(false);
	}

	public void	hideCenterBG()
	{
		centerBG.SetActive(false);
	}

	public void	hideMiniGameBG()
	{
		miniGameBG.SetActive(false);
	}

	void OnDisable()
	{
		DataController.coinsChanged -= updateCoins;
		ApplicationController.profileChanged -= updateProfile;
		ApplicationController.profileImageChanged -= updateProfileImage;
	}
	
	void OnEnable()
	{
		DataController.coinsChanged += updateCoins;
		ApplicationController.profileChanged += updateProfile;
		ApplicationController.profileImageChanged += updateProfileImage;
		// Also called directly, so the profile area matches the login state as soon as the menu is
		// enabled.
		updateProfile();
	}

	public static void playCoinParticles()
	{
		instance.coinParticles.Play();
	}

	void Start()
	{
		oldCoins = DataController.instance.coins;
		coinsLabel.text = oldCoins.ToString("N0");
	}

	public void storeClosed()
	{
		hideCenterBG();
		storeOpenIcon.SetActive(true);
		storeCloseIcon.SetActive(false);
	}

	public void storeOpened()
	{
		displayCenterBG();
		storeOpenIcon.SetActive(false);
		storeCloseIcon.SetActive(true);
		signInActive = true;
	}



	// Private

	private void updateCoins()
	{
		StartCoroutine(updateCoinsAnimation());
	}

	private IEnumerator updateCoinsAnimation()
	{
		float	startTime				= Time.time;
		int		newCoins				= DataController.instance.coins;
		Color	oldColor				= new Color(1.0f, 0.77f, 0.0f);
		Color	newColor;
		float	lerpPoint;
		float	colorLerpPoint;

		coinsLabel.color				= oldColor;

		// Increasing coins
		if (oldCoins <= newCoins)
		{
			newColor						= new Color(0.21f, 0.7f, 0.15f);
		}
		// Decreasing coins
		else
		{
			newColor						= new Color(0.76f, 0.03f, 0.0f);
		}

		// Animation
		while (Time.time < startTime + coinChangeAnimationDuration)
		{
			lerpPoint 		= (Time.time - startTime) / coinChangeAnimationDuration;
			// lerpPoint runs from 0 to 1 across the whole duration, while colorLerpPoint repeats
			// every second: in its first half the color moves toward newColor, in the second half
			// back. At 0.25 s the color is halfway to newColor, and at 0.75 s it is halfway back.
			colorLerpPoint	= (Time.time - startTime) % 1f;
			
			if (colorLerpPoint < 0.5f)
			{
				coinsLabel.color			= Color.Lerp(oldColor, newColor, colorLerpPoint * 2);
			}
			else
			{
				coinsLabel.color			= Color.Lerp(newColor, oldColor, (colorLerpPoint - 0.5f) * 2);
			}
			
			// The count is interpolated as a float and rounded by the N0 format: going from 100 to
			// 200 coins, at lerpPoint 0.5 the label shows 150, with group separators in larger
			// numbers.
			coinsLabel.text				= Mathf.Lerp(oldCoins, newCoins, lerpPoint).ToString("N0");
			yield return new WaitForEndOfFrame();
		}

		// End of animation
		coinsLabel.text				= newCoins.ToString("N0");
		coinsLabel.color			= oldColor;
		
		oldCoins = newCoins;

		// The duration is reset to 1, so any other value put in the public static field lasts only
		// until one animation ends.
		coinChangeAnimationDuration	= 1;
	}

	private void updateProfile()
	{
		if (ApplicationController.isLoggedIn)
		{
			userInfoGO.SetActive(true);
			signinButtonGO.SetActive(false);
			
			usernameLabel.text	= DataController.instance.username;
			
			updateProfileImage();
		}
		else
		{
			userInfoGO.SetActive(false);
			signinButtonGO.SetActive(true);
		}
	}

	private void updateProfileImage()
	{
		// A null texture leaves the previous picture in place.
		if (ApplicationController.playerImageTexture != null)
		{
			userPicture.texture	= ApplicationController.playerImageTexture;
		}
	}
}
