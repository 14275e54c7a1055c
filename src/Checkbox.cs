using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// On/off toggle: a click flips it and hands the new state to eventListener
// (SettingsController.sfxChanged / musicChanged).
public class Checkbox : MonoBehaviour, IPointerClickHandler
{
	[System.Serializable]
	public class CheckboxEvent : UnityEvent<bool> {}

	public GameObject		checkmark;
	public CheckboxEvent	eventListener;

	private bool			_isChecked;

	public bool				isChecked
	{
		get {
			return _isChecked;
		}
		set {
			_isChecked = value;
			checkmark.SetActive(value);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		isChecked = !isChecked;
		eventListener.Invoke(isChecked);
	}
}
