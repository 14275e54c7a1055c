/*
 * Shows a popup announcing a free car: display defers the work through a coroutine, which then
 * opens the panel, fills the message with the duration, shows the car's rendered texture and plays
 * the popup sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreeCarPopupController : MonoBehaviour
{
    private static FreeCarPopupController _instance;

    public static FreeCarPopupController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FreeCarPopupController>();
            }
            return _instance;
        }
    }

    public Text messageLabel;
    public RawImage carTexture;
    public GameObject container;

    public void buttonCloseClicked()
    {
        hide();
    }

    public static void display(string carModel, int duration)
    {
        instance.StartCoroutine(instance.displayDelayed(carModel, duration));
    }

    public IEnumerator displayDelayed(string carModel, int duration)
    {
        // The panel opens only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        instance.container.SetActive(true);
        // Replaces every %1 in the localized description with the duration number.
        instance.messageLabel.text = I2.Loc.ScriptLocalization.freecardescription.Replace("%1", duration.ToString());
        instance.carTexture.texture = MultiPlayerRenderCamera.instance.getCarTexture(carModel);
        MenuSoundController.instance.playFromPool(AudioType.UI_POPUP);
    }

    public static void hide()
    {
        instance.container.SetActive(false);
    }
}
