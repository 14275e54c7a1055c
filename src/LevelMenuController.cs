/*
 * Runs the level selection screen, where each LevelData entry drives one grid tile shown as in
 * development, locked with a price, waiting for download, or ready. Start fills each entry's UI
 * references by child name and its unlock and download state, then refreshes the grid. A level
 * click starts a coroutine that buys a locked level, or downloads a streamed one whose scene
 * cannot load yet, or records the selection and opens mode select. Update redraws download
 * progress, and display, hide and the button handlers move between menus.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UnityEngine.UI;

public class LevelMenuController : MonoBehaviour {

    public GameObject containerGO;

    public Material desaturatedLevelMaterial;

    public LevelData[] levels;

    public Button nextButton;
    public Text nextButtonText;
    public Shadow nextButtonTextShadow;

    private static LevelMenuController _instance;



    /// <summary>
    /// Finds the controller in the scene on first access and caches it.
    /// </summary>
    public static LevelMenuController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LevelMenuController>();
            }
            return _instance;
        }
    }

	// Use this for initialization
	void Start () {

        foreach (LevelData item in levels)
        {
            item.isUnlocked = DataController.instance.isLevelUnlocked(item.id);
            // Non-streamed levels count as downloaded; streamed ones count only if version 1 of
            // their bundle is cached, the same version the download requests.
            item.isDownloaded = !item.streamed || Caching.IsVersionCached(levelDownloadUrl(item.id), 1);
            // Children are looked up by exact name under the container, so the scene must keep
            // these names.
            item.lockIcon = item.containerGO.transform.FindChild("lockIcon").gameObject;
            item.downloadIcon = item.containerGO.transform.FindChild("downloadIcon").gameObject;
            item.downloadProgress = item.containerGO.transform.FindChild("downloadProgress").GetComponent<Image>();
            item.downloadLabel = item.containerGO.transform.FindChild("downloadLabel").GetComponent<Text>();
            item.lockInfo = item.containerGO.transform.FindChild("lockInfo").gameObject;
            item.developmentInfo = item.containerGO.transform.FindChild("development").gameObject;
            // The price label sits under lockInfo rather than directly under the container.
            item.priceText = item.lockInfo.transform.FindChild("price").GetComponent<Text>();
            item.image = item.containerGO.transform.FindChild("img").GetComponent<RawImage>();
        }

        updateLevelPreviews();
        updateNextButton();
	}

    void Update()
    {
        foreach (LevelData item in levels)
        {
            // Only running downloads are drawn; once progress reaches 1, the bar and label keep
            // their last values until updateLevelPreviews changes them.
            if(item.downloader != null && item.downloader.progress < 1)
            {
                // The fill drains as the download advances: progress 0.25 gives fill 0.75 and the
                // label %25.
                item.downloadProgress.fillAmount = 1 - item.downloader.progress;
                item.downloadLabel.text = "%" + (int)(item.downloader.progress * 100);
            }
        }
    }

    public string levelDownloadUrl(string levelID)
    {
        // Builds the bundle address by substituting the level id into a fixed template.
        return "http://downloads.example/bundle/scene/{file}.unity3D".Replace("{file}", levelID);
    }

    /// <summary>
    /// Linear search by id; returns null when no entry matches.
    /// </summary>
    public LevelData levelFromID(string levelID)
    {
        foreach (LevelData item in levels)
        {
            if (item.id == levelID)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Unreleased levels ignore clicks. Locked levels are bought if coins suffice, and unlocked
    /// levels are downloaded first when needed and then selected.
    /// </summary>
    IEnumerator buttonLevelClickedRoutine(LevelData level)
    {
        if(level.isReleased)
        {
            if (level.isUnlocked)
            {
                // A click while the level's download runs waits for that download.
                if (level.downloader != null && !level.downloader.isDone)
                {
                    // The first click's coroutine finishes the selection once its download
                    // completes, so this one simply ends.
                    yield break;
                }
                // Downloads only when the level is streamed, no earlier download exists, and the
                // scene is not loadable yet.
                if (level.streamed && level.downloader == null && !Application.CanStreamedLevelBeLoaded(level.id))
                {
                    level.downloader = WWW.LoadFromCacheOrDownload(levelDownloadUrl(level.id), 1);
                    // Yielding the WWW suspends the coroutine until the download finishes or
                    // fails.
                    yield return level.downloader;

                    if (level.downloader.error == null)
                    {
                        // Reading assetBundle loads the downloaded bundle.
                        AssetBundle levelBundle = level.downloader.assetBundle;
                        level.isDownloaded = true;
                        updateLevelPreviews();
                    }
                    else
                    {
                        PopupController.display(ScriptLocalization.error, ScriptLocalization.leveldownloaderror + level.downloader.error);
                        PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.GRAY);
                        // Clearing the downloader lets the next click start a new download.
                        level.downloader = null;
                        updateLevelPreviews();
                        yield break;
                    }
                }

                // The selection is stored both for the current run and in DataController, which
                // updateLevelPreviews uses to highlight it.
                ApplicationController.selectedLevel = level.id;
                DataController.instance.lastSelectedLevel = level.id;
                hide();
                ModeSelectController.instance.display();
            }
            else
            {
                // A balance equal to the price is enough, so 500 coins buys a 500-coin level.
                if(DataController.instance.coins >= level.price)
                {
                    DataController.instance.removeCoins(level.price, DataController.CoinTransactionType.LEVELPURCHASE);
                    DataController.instance.unlockLevel(level.id);
                    // Buying only unlocks the level; another click is needed to download or select
                    // it.
                    level.isUnlocked = true;
                    updateLevelPreviews();
                    MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
                }
                else
                {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforitem);
                    PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.GRAY);
                }
            }
        }
    }

    // helpers

    void updateLevelPreviews()
    {
        // Branches follow precedence: unreleased beats locked, locked beats not downloaded, and
        // only a released, unlocked, downloaded level gets the normal material.
        foreach (LevelData item in levels)
        {
            if (!item.isReleased)
            {
                item.image.material = desaturatedLevelMaterial;
                item.developmentInfo.SetActive(true);
            }
            else if (!item.isUnlocked)
            {
                // N0 formats with no decimals and the culture's group separator, so 12500 shows as
                // 12,500 under English.
                item.priceText.text = item.price.ToString("N0");
                item.image.material = desaturatedLevelMaterial;
                item.lockIcon.SetActive(true);
                item.lockInfo.SetActive(true);
            }
            else if (!item.isDownloaded)
            {
                item.lockIcon.SetActive(false);
                item.lockInfo.SetActive(false);
                item.downloadIcon.SetActive(true);
                item.downloadLabel.gameObject.SetActive(true);
                item.downloadLabel.text = ScriptLocalization.download;
                item.downloadProgress.gameObject.SetActive(true);
            }
            else
            {
                item.image.material = null;
                item.downloadIcon.SetActive(false);
                item.downloadProgress.gameObject.SetActive(false);
                item.downloadLabel.gameObject.SetActive(false);
                item.lockIcon.SetActive(false);
                item.lockInfo.SetActive(false);
            }
			// Besides the highlight, this also sets ApplicationController.selectedLevel to the
			// stored last choice.
			if (item.id == DataController.instance.lastSelectedLevel)
			{
				item.selectedBG.enabled = true;
				ApplicationController.selectedLevel = item.id;
			}
			else
			{
				item.selectedBG.enabled = false;
			}
        }
    }

    void updateNextButton()
    {
        // The Next button needs a previous choice; with none, its text fades to 30% opacity and
        // loses its shadow.
        if(DataController.instance.lastSelectedLevel.Equals(string.Empty))
        {
            nextButton.interactable = false;
            nextButtonText.color = new Color(0f, 0f, 0f, 0.3f);
            nextButtonTextShadow.enabled = false;
        }
        else
        {
            nextButton.interactable = true;
            nextButtonText.color = new Color(0f, 0f, 0f, 1f);
            nextButtonTextShadow.enabled = true;
        }
    }

    // state

    public void display()
    {
        // Shows the banner ad, sets the menu state and refreshes the grid and Next button before
        // enabling the screen, so it opens with current state.
        Adunion4Unity.Instance.showBannerAd(1);
        MenuController.menuState = MenuState.LEVELSELECT;
        updateLevelPreviews();
        updateNextButton();
        containerGO.SetActive(true);
        SharedMenusController.instance.signInActive = true;
        SharedMenusController.instance.displayCenterBG();
        CyraRex.Analytics.LogScreen("Level Selection");
    }

    public void hide()
    {
        // Also closes the banner ad opened by display.
        containerGO.SetActive(false);
        SharedMenusController.instance.hideCenterBG();
        Adunion4Unity.Instance.closeBannerAd();
    }

    // button actions
    public void buttonLevelClicked(string levelName)
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        LevelData level = levelFromID(levelName);
        // Runs as a coroutine so a download can be awaited across frames without blocking the
        // menu.
        StartCoroutine(buttonLevelClickedRoutine(level));
    }

    public void buttonBackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        hide();
        GarageController.instance.display();
    }

    public void buttonNextClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Goes straight to mode select with the last chosen level, without a tile click.
        ApplicationController.selectedLevel = DataController.instance.lastSelectedLevel;
        hide();
        ModeSelectController.instance.display();
    }

}
