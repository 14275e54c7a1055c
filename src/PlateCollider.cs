/*
 * Raises the static plateClicked event when the plate is pressed and released within 0.3 seconds.
 * A press is timed only on the car-select menu and only while the event has a subscriber.
 */
using UnityEngine;

public class PlateCollider : MonoBehaviour {

	public delegate void plateClickedDelegate();
	public static event plateClickedDelegate plateClicked;

	private float clickStartedTime;

	void OnMouseDown() {
		if(MenuController.menuState == MenuState.CARSELECT && plateClicked!=null) {
			clickStartedTime = Time.time;
		}
	}

	void OnMouseUp() {
		if(Time.time-clickStartedTime < 0.3f && plateClicked!=null) {
			plateClicked();
		}
	}
}
