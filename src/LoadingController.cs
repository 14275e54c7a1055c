/*
 * Shows or hides the loading overlay by toggling container on the scene's LoadingController, found
 * through a lazily cached static lookup.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour {

    public GameObject container;

    private static LoadingController _instance;

    public static LoadingController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LoadingController>();
            }
            return _instance;
        }
    }

    public static void display()
    {
        instance.container.SetActive(true);
    }

    public static void hide()
    {
        instance.container.SetActive(false);
    }
}
