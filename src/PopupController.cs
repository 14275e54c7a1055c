/*
 * Shows one modal popup with a title, a message and pooled buttons. addButton moves a button from
 * usableButtons to activeButtons, and hide strips every active button's listeners and returns it
 * to the pool. display hides at once but fills and shows the content one end of frame later, so
 * buttons must be added after display; buttons added before it are cleared by that hide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class PopupButton {
	public GameObject gameObject;
	public Image buttonSprite;
	public Text buttonLabel;
	public ButtonDelegate buttonDelegate;
	public delegate void ButtonDelegate();
}

public class PopupController : MonoBehaviour {

	private static PopupController _instance;
	public static PopupController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PopupController>();
			}
			return _instance;
		}
	}

	public Text titleLabel;
	public Sprite yellowSprite;
	public Sprite graySprite;

	public Text messageLabel;
	public List<PopupButton> usableButtons;
	public List<PopupButton> activeButtons;
	public Transform container;

	/// <summary>
	/// Reads the container's active state, so it is still false during the end-of-frame delay after
	/// display.
	/// </summary>
	public static bool isOpen {
		get {
			return instance.container.gameObject.activeSelf;
		}
	}

	public static void addButton(string text, UnityAction buttonDelegate=null, PopupButtonColor color=PopupButtonColor.YELLOW) {

		// Takes the first pooled button; with an empty pool this index throws, so the
		// inspector-filled usableButtons list caps how many buttons can show at once.
		PopupButton button = instance.usableButtons[0];
		instance.usableButtons.Remove(button);
		instance.activeButtons.Add(button);

		button.buttonLabel.text = text;
		button.gameObject.SetActive(true);
		button.gameObject.transform.SetAsLastSibling();

		// The listener hides before running the delegate, so the delegate can open a new popup
		// without it being closed again straight away.
		button.buttonSprite.GetComponent<Button>().onClick.AddListener( () => {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			hide();
			if(buttonDelegate != null) {
				buttonDelegate();
			}
		});

		button.buttonSprite.sprite = color==PopupButtonColor.YELLOW ? instance.yellowSprite : instance.graySprite;
	}

	public void buttonCloseClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		hide();
	}

	public static void display(string title, string message) {
		hide();
		instance.StartCoroutine(instance.displayDelayed(title, message));
	}

	public IEnumerator displayDelayed(string title, string message) {
		yield return new WaitForEndOfFrame();
		instance.container.gameObject.SetActive(true);

		instance.titleLabel.text = title;
		instance.messageLabel.text = message;

		MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
	}

	public static void hide() {
		instance.container.gameObject.SetActive(false);
		foreach(PopupButton button in instance.activeButtons) {
			// Listeners are removed so that a reused button cannot run a delegate from an earlier
			// popup.
			button.buttonSprite.GetComponent<Button>().onClick.RemoveAllListeners();
			button.gameObject.SetActive(false);
			instance.usableButtons.Add(button);
		}
		instance.activeButtons.Clear();
	}

}
