/*
 * Runs the exit dialog: display shows an interstitial, refreshes the app promotion slots and opens
 * the panel, and its buttons close it, quit the application or open a more-games link. The slots
 * are also refreshed whenever SyncedData raises settingsReady or exitAppsChanged while this
 * component is enabled. Each ExitAppUI slot is filled from the exitApps entry at the same index,
 * and slots past the list's count are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ExitApp
{
    public string image;
    public string icon;
    public double cpi;
    public string name;
    public string url;
}

[System.Serializable]
public class ExitAppUI
{
    public GameObject container;
    public Button button;
    public Text name;
    public RawImage icon;
}

public class ExitController : MonoBehaviour
{
    private static ExitController _instance;
    public GameObject container;
    public GameObject exitAppsContainer;
    public ExitAppUI[] exitAppsUI;

    public static ExitController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ExitController>();
            }
            return _instance;
        }
    }

    public static bool isOpen
    {
        get
        {
            // Reads the panel's own active flag, so it follows display and hide rather than
            // whether the component is enabled.
            return instance.container.activeSelf;
        }
    }

    public void buttonCancelClicked()
    {
        hide();
    }

    public void buttonExitClicked()
    {
        Application.Quit();
    }

    public void buttonMoreGameClicked()
    {
        Adunion4Unity.Instance.linkTo("moregame");
    }

    public static void display()
    {
        Adunion4Unity.Instance.showInterstitial("3");
        instance.updateApps();
        instance.container.SetActive(true);
    }

    public void hide()
    {
        container.SetActive(false);
    }

    void OnDisable()
    {
        SyncedData.settingsReady -= updateApps;
        SyncedData.exitAppsChanged -= updateApps;
    }

    void OnEnable()
    {
        SyncedData.settingsReady += updateApps;
        SyncedData.exitAppsChanged += updateApps;
    }

    private void updateApps()
    {
        for (int i = 0; i < exitAppsUI.Length; i++)
        {
            if (ApplicationController.instance.syncedData.exitApps.Count > i)
            {
                // Copy of the loop index for the callbacks; capturing i itself would give every
                // callback the value it holds after the loop ends.
                int i1 = i;

                exitAppsUI[i].name.text = ApplicationController.instance.syncedData.exitApps[i].name;

                Utilities.loadImageWithCache(ApplicationController.instance.syncedData.exitApps[i].icon, this, 
                    delegate(Texture2D texture) {
                        // A slot is shown only once its icon texture arrives; a missing RawImage
                        // or a null texture hides the slot.
                        if (exitAppsUI[i1].icon != null && texture != null)
                        {
                            exitAppsUI[i1].icon.texture = texture;
                            exitAppsUI[i1].container.SetActive(true);
                        }
                        else
                        {
                            exitAppsUI[i1].container.SetActive(false);
                        }
                    }
                );

                // Cleared first because updateApps runs on every settings event, and each run
                // would otherwise add another URL listener.
                exitAppsUI[i].button.onClick.RemoveAllListeners();
                exitAppsUI[i].button.onClick.AddListener(delegate() {
                    Application.OpenURL(ApplicationController.instance.syncedData.exitApps[i1].url);
                });
            }
            else exitAppsUI[i].container.SetActive(false);
        }
        // The outer container is hidden when the list is empty.
        exitAppsContainer.SetActive(ApplicationController.instance.syncedData.exitApps.Count != 0);
    }
}
