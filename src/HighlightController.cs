using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Points out a feature: a frame over the given icon with a title and a description, over a dark
/// overlay.
/// </summary>
public class HighlightController : MonoBehaviour
{
	private static HighlightController _instance;

	public GameObject container;
	public RectTransform highlightRect;
	public Text titleLabel;
	public Text descriptionLabel;

	public static HighlightController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<HighlightController>();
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

	/// <summary>
	/// The frame sits on the icon and is padding larger than it on every side.
	/// </summary>
	public static void show(Image icon, int padding, string title, string description)
	{
		instance.highlightRect.position = icon.rectTransform.position;
		instance.highlightRect.sizeDelta = new Vector2(icon.rectTransform.rect.width + padding * 2, icon.rectTransform.rect.height + padding * 2);
		instance.titleLabel.text = title;
		instance.descriptionLabel.text = description;
		instance.container.SetActive(true);
		MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
	}

	/// <summary>
	/// Menu highlights come from the startup queue, so closing one moves the queue on.
	/// </summary>
	public void hide()
	{
		container.SetActive(false);
		MenuController.executeNextStartupAction();
	}
}
