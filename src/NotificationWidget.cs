/*
 * Shows one notification: Prepare sets its text and the time its fade begins, and re-enables it.
 * Update fades the widget from white to transparent over half a second, then hands it to
 * InGameController.disableNotification and disables itself until the next Prepare.
 */
using UnityEngine;

public class NotificationWidget : MonoBehaviour {

    public NotificationType notificationType;
    public UnityEngine.UI.Text notificationLabel;
    public UnityEngine.UI.Image notificationBG;
    public UnityEngine.UI.Image widget;
    private float dissappearTime;
    private bool isDissapearing = false;
    private float dissappearDuration = 0.5f;
    private float activeDuration = 2f;
    private Color transparentColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	public void Prepare(NotificationType newType, string text)
    {
        notificationType = newType;
        notificationLabel.text = text;

        notificationLabel.enabled = true;
        notificationBG.enabled = true;

        // An opposite-direction notice begins fading at once; other types stay fully visible for
        // two seconds first.
        if (newType == NotificationType.OPPOSITE_DIRECTION)
        {
            dissappearTime = Time.time;
        }
        else {
            dissappearTime = Time.time + activeDuration;
        }

        isDissapearing = false;
        enabled = true;
        widget.color = Color.white;
    }

	void Start () {

	}
	
	void Update () {
	    
        if(dissappearTime < Time.time)
        {
            isDissapearing = true;
            // The fade fraction is time since the fade began divided by the half-second duration,
            // so 0.25 s in gives half transparency.
            widget.color = Color.Lerp(Color.white, transparentColor, (Time.time - dissappearTime) / dissappearDuration);
        }

        if(isDissapearing && Time.time > (dissappearTime + dissappearDuration))
        {
            InGameController.instance.disableNotification(this);
            isDissapearing = false;
            enabled = false;
        }
	}
}
