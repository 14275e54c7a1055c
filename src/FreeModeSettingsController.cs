/*
 * Edits the free-mode speed and density: Awake loads both from DataController into local fields
 * and the sliders, slider callbacks update only the fields, and hide writes them back and passes
 * them to GameController. Values are saved only when the panel closes through hide.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreeModeSettingsController : MonoBehaviour
{
    private static FreeModeSettingsController _instance;

    public static FreeModeSettingsController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FreeModeSettingsController>();
            }
            return _instance;
        }
    }

    public GameObject container;

    public Slider densitySlider;

    private float speed;
    public Slider speedSlider;
    private float density;

    private void Awake()
    {
       
            density = DataController.instance.freeModeDensity;
            speed = DataController.instance.freeModeSpeed;
            // The stored values are applied as normalized positions, 0 to 1 along each slider's
            // range.
            densitySlider.normalizedValue = DataController.instance.freeModeDensity;
            speedSlider.normalizedValue = DataController.instance.freeModeSpeed;
    }

    public void buttonCloseClicked()
    {
        hide();
    }

    public void densityChanged(float newValue)
    {
        density = newValue;
    }

    public static void display()
    {
        instance.StartCoroutine(instance.displayDelayed());
    }

    public IEnumerator displayDelayed()
    {
        yield return new WaitForEndOfFrame();
        instance.container.SetActive(true);
    }

    public void hide()
    {
        // Persists first, then notifies GameController with the same speed and density values.
        DataController.instance.freeModeSpeed = speed;
        DataController.instance.freeModeDensity = density;
        container.SetActive(false);
        GameController.instance.freeModeSettingsCompleted(speed, density);
    }

    public void speedChanged(float newValue)
    {
        speed = newValue;
    }
}
