/*
 * Switches the garage into a photo mode and saves screenshots of it. The open and close buttons
 * swap the photo container with the garage and shared menus and keep the static isOpen flag in
 * step; the share button runs shareScreenshot, which hides the listed UI, writes the frame as a
 * PNG under the persistent data path and restores the UI.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

public class ShareController : MonoBehaviour
{
	public GameObject				containerGO;
	public GameObject[]	hideObjects;

	public GameObject androidBadge;
	public GameObject iosBadge;
	public InputField text;

	public bool			isProcessingScreenshot		= false;

	// singleton
	private static ShareController	_instance;

	public static bool 				isOpen;



	// Properties

	public static ShareController	instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<ShareController>();
			}
			
			return _instance;
		}
	}



	// Public



	public void		buttonPictureClicked()
	{
		containerGO.SetActive(true);
		GarageController.instance.containerGO.SetActive(false);
		SharedMenusController.instance.hide();
		isOpen = true;
	}

	public void		buttonPictureCloseClicked()
	{
		containerGO.SetActive(false);
		GarageController.instance.containerGO.SetActive(true);
		SharedMenusController.instance.display();
		isOpen = false;
	}

	public void		buttonPictureShareClicked()
	{
		// isProcessingScreenshot blocks a second capture while one is in progress.
		if (!isProcessingScreenshot)
		{
			StartCoroutine(shareScreenshot());
		}
	}
	
	public IEnumerator		shareScreenshot()
	{
		// The caption field is left out of the capture when it is empty or still holds the
		// localized placeholder text.
		if (ScriptLocalization.addtext.Equals(text.text) || text.text.Equals(string.Empty))
		{
			text.enabled = false;
		}

		isProcessingScreenshot = true;
		
		androidBadge.SetActive(true);
		iosBadge.SetActive(true);
		foreach (GameObject go in hideObjects)
		{
			go.SetActive(false);
		}

		// Waiting for the end of the frame lets the badge and hidden-object changes render before
		// ReadPixels copies the screen.
		yield return new WaitForEndOfFrame();

		Texture2D	screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply();
		byte[]		dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);

		// To Save:
		string destination = System.IO.Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		// Files are named from local time in the pattern yyyy-MM-dd-HHmmss, so two captures within
		// the same second get the same name and the later file replaces the earlier one.
		File.WriteAllBytes(destination, dataToSave);

		androidBadge.SetActive(false);
		iosBadge.SetActive(false);

		isProcessingScreenshot = false;

		foreach (GameObject go in hideObjects)
		{
			go.SetActive(true);
		}
		text.enabled = true;
	}
}
