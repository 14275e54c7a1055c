/*
 * Runs the main menu scene: it picks the first screen at start, switches between the play-now
 * screen and the garage, and sends the back key to whichever overlay or screen is on top. The
 * static menuState records the active screen, and displayActiveScreen and hideActiveScreen turn it
 * into show or hide calls on the matching controller. Startup popups wait in startupActions and
 * run one at a time: showing the play-now screen starts the first, and the popups' buttons call
 * executeNextStartupAction to start the next. Offer icons, the ticket badge and sign-in follow-ups
 * are refreshed from static events that are subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuController : MonoBehaviour
{
    #region  Variables
    /// <summary>
    /// Queue of deferred popup actions, run front first by executeNextStartupActionIEnumerator.
    /// Entries are added in Start, by the check methods and by displayMailPopup.
    /// </summary>
    private List<StartupActions> startupActions = new List<StartupActions>();

    /// <summary>
    /// Static, so it survives scene reloads and the review prompt is queued at most once per
    /// process run, even if several qualifying launch counts pass.
    /// </summary>
    private static bool didAskForReview = false;
    public delegate void StartupActions();
    public GarageCameraController garageCameraController;
    public GameObject containerGO;
    public Camera menuCamera;

    public GameObject freeCarIconGO;

    public GameObject dailyBonusIconGO;

    public GameObject starterPackIconGO;
    public GameObject logoGO;
    public CanvasGroup logoGroup;
    public RectTransform logoRect;

    public GameObject freeTicketGO;

    public GameObject questsIconGO;

    public GameObject gameOfferIconGO;
    public RawImage gameOfferImageGO;
    public Text gameOfferCoinsLabel;

    public GameObject rateIconGO;
    public GameObject rateIconCoinsGO;
    public Text rateIconCoinsLabel;

    public GameObject plusOneIconGO;
    public GameObject plusOneIconCoinsGO;
    public Text plusOneIconCoinsLabel;

    public GameObject likeIconGO;
    public GameObject likeIconCoinsGO;
    public Text likeIconCoinsLabel;
    public ParticleSystem ticketParticles;
    public GameObject freeCoinsForMultiplayerGO;
    public Text freeCoinsForMultiplayerLabel;
    
    /// <summary>
    /// Holds the running logo coroutine. While it is non-null, buttonPlaynowClicked and
    /// buttonGarageBackClicked ignore clicks. Each animation sets it back to null when it finishes.
    /// </summary>
    private IEnumerator playNowAnimationEnumerator;
    public GarageController garageController;
    /// <summary>
    /// Static, so the value outlives this component. Awake resets it to PLAYNOWSCREEN, and Start
    /// may then move it to ROOMSELECT through forwardToRooms.
    /// </summary>
    public static MenuState menuState;

    public Image dailyBonusIcon;
    public Image starterPackIcon;
    public Image questsIcon;
    public Image freeCarIcon;

    #endregion

    /// <summary>
    /// Set just before a sign-in request, so that authenticationSucceeded knows which screen to
    /// open once sign-in completes.
    /// </summary>
    private TaskAfterSignIn taskAfterSignIn;
    #region Instance
    private static MenuController _instance;
    /// <summary>
    /// Finds the scene's controller on first use and caches it. With no MenuController in the scene
    /// it returns null, and the static helpers below would then throw on it.
    /// </summary>
    public static MenuController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<MenuController>();
            }
            return _instance;
        }
    }
    #endregion

    #region UnityMethods
    private void Awake()
    {
        menuState = MenuState.PLAYNOWSCREEN;
    }

    private void OnEnable()
    {
        // Each subscription is undone in OnDisable, so the static events never call into a
        // disabled or destroyed menu.
        DataController.ticketsChanged += displayFreeTicketBadge;
        StoreController.offersChanged += offersChanged;
        GarnodorManager.authenticationSucceededEvent += authenticationSucceeded;
    }

    private void OnDisable()
    {
        DataController.ticketsChanged -= displayFreeTicketBadge;
        StoreController.offersChanged -= offersChanged;
        GarnodorManager.authenticationSucceededEvent -= authenticationSucceeded;
    }

    void Start()
    {
        MenuSoundController.startMenuMusic();
        
        // Exactly one of three start paths runs: jump straight into the store, return to the
        // multiplayer room list while still connected, or show the play-now screen with its queued
        // startup popups.
        if (ApplicationController.shouldForwardToStore)
        {
            menuState = MenuState.PLAYNOWSCREEN;
            StoreController.instance.display();
        }
        else if (ApplicationController.shouldForwardToRooms && MultiplayerConnection.isConnected)
        {
            // forwardToRooms sets menuState to ROOMSELECT, so the displayActiveScreen call after
            // it shows the room list instead of the play-now screen.
            forwardToRooms();
            displayActiveScreen();
        }
        else
        {
            menuState = MenuState.PLAYNOWSCREEN;
            // Queued before the daily bonus check, so the promotion is the first action run and
            // the daily bonus comes after it.
            if (PromotionController.hasPromotion)
                startupActions.Add(PromotionController.display);
            checkIfDailyBonusShouldBeDisplayed();
            // Shows the play-now screen. That step can also queue the mail popup, and it starts
            // the first queued action.
            displayActiveScreen();
        }
        
        // Both flags are one-shot and are cleared whichever path ran, so the next menu load starts
        // normally.
        ApplicationController.shouldForwardToRooms = false;
        ApplicationController.shouldForwardToStore = false;
        
        CyraRex.Analytics.LogScreen("Main Menu");
        checkNewVersion();
    }

    void Update()
    {
        // Overlays are checked first and screens last. The first open one handles the key, so each
        // press closes only one layer. With no overlay open, the play-now screen opens the exit
        // dialog and every other screen steps back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopupController.isOpen)
            {
                PopupController.hide();
            }
            else if (PromotionController.isOpen)
            {
                PromotionController.instance.hide();
            }
			else if (TicketStoreController.isOpen){
				TicketStoreController.instance.hide();
			}
            else if (ExitController.isOpen)
            {
                ExitController.instance.hide();
            }
            else if (SettingsController.isOpen)
            {
                SettingsController.instance.hide();
            }
            else if (InviteController.isOpen)
            {
                InviteController.instance.hide();
            }
            else if (StarterPackController.isOpen)
            {
                StarterPackController.instance.hide();
            }
            else if (DailyBonusController.isOpen)
            {
                DailyBonusController.instance.hide();
            }
            else if (StoreController.isOpen)
            {
                StoreController.instance.hide(false);
            }
            else if (HighlightController.isOpen)
            {
                HighlightController.instance.hide();
            }
            else if (MiniGameController.isOpen)
            {
                MiniGameController.instance.buttonBackClicked();
            }
            else if (menuState == MenuState.ROOMSELECT)
            {
                MultiPlayerRoomsController.instance.ButtonBackClicked();
            }
            else if (menuState == MenuState.MATCHING)
            {
                MultiPlayerMatchingController.instance.ButtonBackClicked();
            }
            else if (menuState == MenuState.CARSELECT)
            {
                // In the garage, an open share picture is closed before the garage itself is left.
                if (ShareController.isOpen)
                {
                    ShareController.instance.buttonPictureCloseClicked();
                }
                else
                {
                    buttonGarageBackClicked();
                }
                
            }
            else if (menuState == MenuState.PLAYNOWSCREEN)
            {
                ExitController.display();
            }
            else if (menuState == MenuState.LEVELSELECT)
            {
                LevelMenuController.instance.buttonBackClicked();
            }
            else if (menuState == MenuState.MODESELECT)
            {
                ModeSelectController.instance.buttonBackClicked();
            }
        }
    }
    #endregion

    #region Callbacks
    private void authenticationSucceeded(string userId)
    {
        // Any other value, including NONE, does nothing.
        switch (taskAfterSignIn)
        {
            case TaskAfterSignIn.DISPLAYQUEST:
                CyraRex.PGS.ShowQuestList();
                break;
            case TaskAfterSignIn.DISPLAYLEADERBOARDS:
                CyraRex.PGS.ShowLeaderboards();
                break;
            case TaskAfterSignIn.DISPLAYACHIEVEMENTS:
                CyraRex.PGS.ShowAchievements();
                break;
            case TaskAfterSignIn.MULTIPLAYER:
                buttonPlaynowClicked(true);
                break;
        }

        // Reset after every sign-in, so a later sign-in that no button asked for opens no screen.
        taskAfterSignIn = TaskAfterSignIn.NONE;
    }
    #endregion

    #region Buttons

    public void buttonPlaynowClicked(bool isMultiPlayer)
    {

        // Clicks are ignored while a logo animation is running, so two coroutines never write the
        // logo at the same time.
        if (playNowAnimationEnumerator == null)
        {
            if (isMultiPlayer)
            {
                // The multiplayer bonus is paid only while offerMultiplayerCompleted is false. The
                // flag is set right after, so a second multiplayer press pays nothing, and
                // displayMultiplayerOffer then hides the badge.
                if (!DataController.instance.offerMultiplayerCompleted)
                    DataController.instance.addCoins(ApplicationController.instance.syncedData.freeCoinsForMultiplayer, DataController.CoinTransactionType.FREEOFFER);
                    
                DataController.instance.offerMultiplayerCompleted = true;
                displayMultiplayerOffer();
            }
            
            ApplicationController.gameType = isMultiPlayer ? GameType.MULTIPLAYER : GameType.ENDLESS;
            
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            garageCameraController.setCameraType(CameraType.GARAGE);
            showGarageUI();
            // On quality level 0 the slide-out animation is skipped and the logo is hidden at
            // once.
            if (DataController.instance.qualityLevel > 0)
            {
                playNowAnimationEnumerator = playNowAnimation();
                StartCoroutine(playNowAnimationEnumerator);
            }
            else
            {
                logoGO.SetActive(false);
            }
            // The play-now corner icons are hidden while the garage is shown.
            freeCarIconGO.SetActive(false);
            dailyBonusIconGO.SetActive(false);
            starterPackIconGO.SetActive(false);
            
            CyraRex.Analytics.LogEvent("Button", "Clicked", isMultiPlayer ? "Multiplayer" : "Singleplayer");
        }
        
    }

    public void buttonBonusGameClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // The current screen is hidden first so the mini game replaces it. menuState is left
        // unchanged.
        hideActiveScreen();
        MiniGameController.instance.display();
    }

    public void buttonFreeCarClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        InviteController.display();
    }

    public void buttonDailyBonusClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        DailyBonusController.display();
    }
    
    public void buttonStarterPackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        StarterPackController.display();
    }

    public void buttonGarageBackClicked()
    {
        // Ignored while the garage keyboard is open or a logo animation is running.
        if (GarageController.keyboard == null && playNowAnimationEnumerator == null)
        {
            garageController.buttonCancelClicked();
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            garageCameraController.setCameraType(CameraType.PLAYNOW);
            // The state is set before displayActiveScreen, so the play-now screen is shown and the
            // next queued startup action is started.
            menuState = MenuState.PLAYNOWSCREEN;
            displayActiveScreen();
            if (DataController.instance.qualityLevel > 0)
            {
                // The logo slides back from x 200 and alpha 0, which are the end values of
                // playNowAnimation and of forwardToRooms.
                playNowAnimationEnumerator = garageBackAnimation();
                StartCoroutine(playNowAnimationEnumerator);
            }
            // Here only the received flag decides, and the result replaces what
            // displayStarterPackIcon set during displayActiveScreen.
            starterPackIconGO.SetActive(!ObscuredPrefs.GetBool("IsStarterPackReceived", false));
        }
    }

    public void buttonFreeLotteryClicked()
    {
        Adunion4Unity.Instance.showInterstitial ("5");
    }

    public void buttonLikeClicked()
    {
        // With a live FBLIKE offer the store handles the click. Otherwise the offer is marked
        // completed and the page opens directly, with no coins granted here.
        FreeOffer likeOffer = StoreController.instance.getOfferWithType(FreeOfferType.FBLIKE);
        if (likeOffer != null)
        {
            StoreController.instance.buttonOfferClicked(likeOffer);
        }
        else
        {
            DataController.instance.offerFacebookCompleted = true;
            StoreController.instance.displayFacebookPage();
        }
    }

    public void buttonPlusOneClicked()
    {
        FreeOffer plusOneOffer = StoreController.instance.getOfferWithType(FreeOfferType.PLUSONE);
        if (plusOneOffer != null)
        {
            StoreController.instance.buttonOfferClicked(plusOneOffer);
        }
        else
        {
            // In the fallback, the loading overlay is shown and the store's coroutine hides it
            // again. The icons are then refreshed.
            LoadingController.display();
            StartCoroutine(StoreController.instance.hideLoadingController());
            CyraRex.Sharing.PlusOne("https://market.android.com/details?id=mobi.garnodor.racingfever");
            displayNextOfferIcon();
        }
    }

    public void buttonRateUsClicked()
    {
        // The fallback opens the store listing and marks rating as done, which also keeps
        // checkIfReviewShouldBeAsked from queueing the prompt again.
        FreeOffer rateOffer = StoreController.instance.getOfferWithType(FreeOfferType.RATE);
        if (rateOffer != null)
        {
            StoreController.instance.buttonOfferClicked(rateOffer);
        }
        else
        {
            Application.OpenURL("market://details?id=mobi.garnodor.racingfever");
            DataController.instance.offerRateCompleted = true;
        }
    }

    public void buttonGameOfferClicked()
    {
        Adunion4Unity.Instance.linkTo("moregame");
    }

    public void buttonSettingsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        SettingsController.display();
    }

    public void buttonHighScoresClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        // If the player is not signed in, the request is remembered in taskAfterSignIn and
        // replayed by authenticationSucceeded.
        if (CyraRex.PGS.IsSignedIn)
        {
            CyraRex.PGS.ShowLeaderboards();
        }
        else
        {
            taskAfterSignIn = TaskAfterSignIn.DISPLAYLEADERBOARDS;
            CyraRex.PGS.SignIn();
        }
    }

    public void buttonAchievementsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if (CyraRex.PGS.IsSignedIn)
        {
            CyraRex.PGS.ShowAchievements();
        }
        else
        {
            taskAfterSignIn = TaskAfterSignIn.DISPLAYACHIEVEMENTS;
            CyraRex.PGS.SignIn();
        }
    }

    public void buttonQuestsClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // The usage time is stamped before the sign-in check, so it is recorded even if sign-in
        // never completes.
        DataController.instance.featureUsageQuests = Utilities.currentTimestamp;

        if (CyraRex.PGS.IsSignedIn)
        {
            CyraRex.PGS.ShowQuestList();
        }
        else
        {
            taskAfterSignIn = TaskAfterSignIn.DISPLAYQUEST;
            CyraRex.PGS.SignIn();
        }
    }

    #endregion

    #region Methods

    private void checkHighlights()
    {
        if (DataController.instance.tickets > 0 && DataController.instance.featureUsageDailyBonus < Utilities.currentTimestamp - 1209600)
        {
            startupActions.Add(() =>
            {
                DataController.instance.featureUsageDailyBonus = Utilities.currentTimestamp;
                HighlightController.show(dailyBonusIcon, 50, ScriptLocalization.bonus_game, ScriptLocalization.featureDailyBonusDescription);
            });
        }
        else if (DataController.instance.featureUsageQuests < Utilities.currentTimestamp - 864000)
        {
            startupActions.Add(() =>
            {
                DataController.instance.featureUsageQuests = Utilities.currentTimestamp;
                HighlightController.show(questsIcon, 50, ScriptLocalization.featureQuestsTitle, ScriptLocalization.featureQuestsDescription);
            });
        }
        else if (DataController.instance.codes < 3 && DataController.instance.featureUsagePasscode < Utilities.currentTimestamp - 2592000)
        {
            startupActions.Add(() =>
            {
                DataController.instance.featureUsagePasscode = Utilities.currentTimestamp;
                HighlightController.show(freeCarIcon, 50, ScriptLocalization.freecar, ScriptLocalization.featurePassCodeDescription);
            });
        }
    }

    /// <summary>
    /// Returns true when the daily bonus was queued, in which case it runs after any action already
    /// waiting in the queue.
    /// </summary>
    public bool checkIfDailyBonusShouldBeDisplayed()
    {
        if (DailyBonusController.canClaimBonus)
        {
            startupActions.Add(DailyBonusController.display);
            return true;
        }
        
        return false;
    }

    public bool checkIfReviewShouldBeAsked()
    {   
        int launchCount = DataController.instance.launchCount;
        // The prompt is tied to exact launch counts. For example, launchCount 7 is found at index
        // 1 and qualifies, while 8 gives -1 and does not.
        List<int> displayCounts = new List<int> { 3, 7, 10, 15, 20, 30, 40, 50 };

        // All three conditions must hold: not yet asked in this process, a listed launch count,
        // and rating not already completed.
        if (!didAskForReview && displayCounts.IndexOf(launchCount) >= 0 && !DataController.instance.offerRateCompleted)
        {
            startupActions.Add(askForReview);
            return true;
        }

        return false;
    }

    private void askForReview()
    {
        didAskForReview = true;
        PopupController.display(ScriptLocalization.askforreviewtitle, ScriptLocalization.askforreview);
        // Both buttons continue the startup queue. Yes also marks rating as completed before it
        // opens the store.
        PopupController.addButton(ScriptLocalization.no, () =>
        {
            MenuController.executeNextStartupAction();
        }, PopupButtonColor.GRAY);
            
        PopupController.addButton(ScriptLocalization.yes, () =>
        {
            DataController.instance.offerRateCompleted = true;
            executeNextStartupAction();
            Application.OpenURL("market://details?id=mobi.garnodor.racingfever");
        }, PopupButtonColor.YELLOW);
    }

    private void checkNewVersion()
    {
        // The reminder shows at most once per 3600 timestamp units. For example, a last reminder
        // at 1000 blocks it until currentTimestamp passes 4600.
        if (ApplicationController.instance.syncedData.newVersion &&
            DataController.instance.lastVersionRemindTime < Utilities.currentTimestamp - 3600)
        {
            // The time is stamped before the popup is shown, so dismissing it still holds off the
            // next reminder.
            DataController.instance.lastVersionRemindTime = Utilities.currentTimestamp;
            PopupController.display(ScriptLocalization.newversiontitle, ScriptLocalization.newversiondescription);
            // Cancel carries a null action, so it only closes the popup.
            PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
            
            PopupController.addButton(ScriptLocalization.ok, () =>
            {
                Application.OpenURL("market://details?id=mobi.garnodor.racingfever");
            }, PopupButtonColor.YELLOW);
        }
    }

    private void displayMailPopup()
    {
        FreeOffer mailOffer = StoreController.instance.getOfferWithType(FreeOfferType.MAIL);
        // Needs a live MAIL offer, the mail offer to still be available, a full batch interval
        // since the last display, and a stored user id and password.
        if (mailOffer != null && DataController.instance.offerMailAvailable && DataController.instance.batchEmailLastDisplay < Utilities.currentTimestamp - ApplicationController.instance.syncedData.emailBatchInterval
            && DataController.instance.user_id != 0 && DataController.instance.pass != string.Empty)
        {
            // Stamped when queued, so a later call finds it within the interval and queues no
            // second popup.
            DataController.instance.batchEmailLastDisplay = Utilities.currentTimestamp;
            startupActions.Add(() =>
            {
                PopupController.display(ScriptLocalization.earncoins, string.Format(ScriptLocalization.earncoinswithinvite, mailOffer.offerData.coins.ToString("N0")));
                // No continues the startup queue.
                PopupController.addButton(ScriptLocalization.no, MenuController.executeNextStartupAction, PopupButtonColor.GRAY);
                PopupController.addButton(ScriptLocalization.yes, () =>
                {
                    CyraRex.Analytics.LogEvent( "INVITE", "Clicked", "Email from Popup");
                    BatchEmailSender.sendEmailBatch (this);     
                }, PopupButtonColor.YELLOW);
            });
        }
    }

    private void offersChanged()
    {
        displayNextOfferIcon();
    }

    /// <summary>
    /// Puts the menu straight into the room list, with the garage camera and without the play-now
    /// container, logo or corner icons.
    /// </summary>
    public void forwardToRooms()
    {
        garageCameraController.setCameraType(CameraType.GARAGE);
        containerGO.SetActive(false);

        if (DataController.instance.qualityLevel > 0)
        {
            // The logo is set to playNowAnimation's end values so that garageBackAnimation later
            // starts from matching values.
            logoRect.anchoredPosition = new Vector2(200f, 80f);
            logoGroup.alpha = 0f;
        }

        logoGO.SetActive(false);
        freeCarIconGO.SetActive(false);
        dailyBonusIconGO.SetActive(false);
        starterPackIconGO.SetActive(false);
        menuState = MenuState.ROOMSELECT;
    }

    /// <summary>
    /// Waits 0.25 s, then over 0.3 s slides the logo from x 200 to 0 and fades it in, with y held
    /// at 80.
    /// </summary>
    IEnumerator garageBackAnimation()
    {
        yield return new WaitForSeconds(0.25f);
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;

        float startX = 200f;
        float endX = 0f;

        float startAlpha = 0f;
        float endAlpha = 1f;

        // Progress is (Time.time - startTime) / duration, eased by SmoothStep. At 0.15 s the
        // progress is 0.5, giving x 100 and alpha 0.5. The loop ends at the first frame past
        // endTime without writing exact end values.
        while (Time.time < endTime)
        {
            logoRect.anchoredPosition = new Vector2(Mathf.SmoothStep(startX, endX, (Time.time - startTime) / duration), 80f);
            logoGroup.alpha = Mathf.SmoothStep(startAlpha, endAlpha, (Time.time - startTime) / duration);
            yield return new WaitForEndOfFrame();
        }

        playNowAnimationEnumerator = null;
    }


    /// <summary>
    /// The reverse of garageBackAnimation with no initial wait: over 0.3 s the logo slides from x 0
    /// to 200 and fades out.
    /// </summary>
    IEnumerator playNowAnimation()
    {
        float startTime = Time.time;
        float duration = 0.3f;
        float endTime = startTime + duration;

        float startX = 0f;
        float endX = 200f;

        float startAlpha = 1f;
        float endAlpha = 0f;

        while (Time.time < endTime)
        {
            logoRect.anchoredPosition = new Vector2(Mathf.SmoothStep(startX, endX, (Time.time - startTime) / duration), 80f);
            logoGroup.alpha = Mathf.SmoothStep(startAlpha, endAlpha, (Time.time - startTime) / duration);
            yield return new WaitForEndOfFrame();
        }
        // The logo is deactivated only after the fade, so it does not vanish mid-slide.
        logoGO.SetActive(false);
        playNowAnimationEnumerator = null;
    }

    private void showGarageUI()
    {
        containerGO.SetActive(false);
        garageController.display();
    }

    private void showMainMenuUI()
    {
        containerGO.SetActive(true);
        garageController.hide();

        // Lets the shared menus offer sign-in again now that the main menu is visible.
        SharedMenusController.instance.signInActive = true;
    }

    /// <summary>
    /// Shows whatever menuState names. Only PLAYNOWSCREEN rebuilds icons and badges and starts the
    /// startup queue.
    /// </summary>
    public void displayActiveScreen()
    {
        switch (menuState)
        {
            case MenuState.PLAYNOWSCREEN:
                // This runs before the queue is started below, because it ends in
                // displayMailPopup, which may add the invite popup to the queue.
                displayNextOfferIcon();
                containerGO.SetActive(true);
                logoGO.SetActive(true);
                displayMultiplayerOffer();
                freeCarIconGO.SetActive(true);
                dailyBonusIconGO.SetActive(true);
                displayStarterPackIcon();
                showMainMenuUI();
                executeNextStartupAction();
                displayFreeTicketBadge();
                break;
            case MenuState.CARSELECT:
                garageController.display();
                break;
            case MenuState.LEVELSELECT:
                LevelMenuController.instance.display();
                break;
            case MenuState.MODESELECT:
                ModeSelectController.instance.display();
                break;
            case MenuState.ROOMSELECT:
                MultiPlayerRoomsController.instance.Display();
                break;
            case MenuState.MATCHING:
                MultiPlayerMatchingController.instance.Display();
                break;
        }
    }

    /// <summary>
    /// Mirrors displayActiveScreen, hiding the screen that menuState names without changing
    /// menuState.
    /// </summary>
    public void hideActiveScreen()
    {
        switch (menuState)
        {
            case MenuState.PLAYNOWSCREEN:
                containerGO.SetActive(false);
                logoGO.SetActive(false);
                freeCarIconGO.SetActive(false);
                dailyBonusIconGO.SetActive(false);
                starterPackIconGO.SetActive(false);
                break;
            case MenuState.CARSELECT:
                garageController.hide();
                break;
            case MenuState.LEVELSELECT:
                LevelMenuController.instance.hide();
                break;
            case MenuState.MODESELECT:
                ModeSelectController.instance.hide();
                break;
            case MenuState.ROOMSELECT:
                MultiPlayerRoomsController.Hide();
                break;
            case MenuState.MATCHING:
                MultiPlayerMatchingController.hide();
                break;
        } 
    }

    /// <summary>
    /// A static entry point, so popup button callbacks can advance the queue without holding a
    /// reference.
    /// </summary>
    public static void executeNextStartupAction()
    {
        instance.StartCoroutine(instance.executeNextStartupActionIEnumerator());
    }

    IEnumerator executeNextStartupActionIEnumerator()
    {
        // Waiting three frames gives the closing popup time to finish. It also lets the caller
        // invoke the action before removing it: if the action itself calls
        // executeNextStartupAction, that call only starts another waiting coroutine, and RemoveAt
        // runs first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // An empty queue does nothing, which ends the startup chain.
        if (instance.startupActions.Count > 0)
        {
            instance.startupActions[0].Invoke();
            instance.startupActions.RemoveAt(0);
        }
    }

    /// <summary>
    /// The badge is shown only while at least one ticket is held. This runs on every ticketsChanged
    /// event.
    /// </summary>
    private void displayFreeTicketBadge()
    {
        if (DataController.instance.tickets > 0)
        {
            freeTicketGO.SetActive(true);
        }
        else
        {
            freeTicketGO.SetActive(false);
        }
    }

    public void displayMultiplayerOffer()
    {
        // All four conditions must hold. For example, with multiplayerCarLimit 3, a player owning
        // 2 purchased cars sees no badge even if the bonus is still unclaimed.
        if (ApplicationController.instance.syncedData.multiplayerEnabled &&
            !DataController.instance.offerMultiplayerCompleted &&
            DataController.instance.getPurchasedCarCount() >= ApplicationController.instance.syncedData.multiplayerCarLimit &&
            ApplicationController.instance.syncedData.freeCoinsForMultiplayer > 0)
        {
            freeCoinsForMultiplayerGO.SetActive(true);
            freeCoinsForMultiplayerLabel.text = "+" + ApplicationController.instance.syncedData.freeCoinsForMultiplayer.ToString("N0");
        }
        else
        {
            freeCoinsForMultiplayerGO.SetActive(false);
        }
    }
	
    /// <summary>
    /// Rebuilds the offer icons from the store's current free offers. All four icons are hidden
    /// first, and only those with a live offer are shown again.
    /// </summary>
    public void displayNextOfferIcon()
    {
        FreeOffer plusOne = StoreController.instance.getOfferWithType(FreeOfferType.PLUSONE);
        FreeOffer rate = StoreController.instance.getOfferWithType(FreeOfferType.RATE);
        FreeOffer gameOffer = StoreController.instance.getOfferWithType(FreeOfferType.GAMEOFFER);
        FreeOffer like = StoreController.instance.getOfferWithType(FreeOfferType.FBLIKE);

        rateIconGO.SetActive(false);
        plusOneIconGO.SetActive(false);
        gameOfferIconGO.SetActive(false);
        likeIconGO.SetActive(false);

        // Each coin sub-badge is shown only when its offer pays more than 0 coins. Unassigned
        // badge objects are skipped.
        if (plusOneIconCoinsGO != null && plusOne != null) plusOneIconCoinsGO.SetActive(plusOne.offerData.coins > 0);
        if (rateIconCoinsGO != null && rate != null) rateIconCoinsGO.SetActive(rate.offerData.coins > 0);
        if (likeIconCoinsGO != null && like != null) likeIconCoinsGO.SetActive(like.offerData.coins > 0);

        // Keys are the synced order values. SortedList.Add throws if two present offers share the
        // same order value.
        SortedList<int, GameObject> orderedIconList = new SortedList<int, GameObject>();

        bool offer_order_needed = true;

        if (plusOne != null && offer_order_needed)
        {
            orderedIconList.Add(ApplicationController.instance.syncedData.offerMenuOrder_PlusOne, plusOneIconGO);
        }

        if (rate != null && offer_order_needed)
        {
            orderedIconList.Add(ApplicationController.instance.syncedData.offerMenuOrder_Rate, rateIconGO);
        }

        if (gameOffer != null && offer_order_needed)
        {
            orderedIconList.Add(ApplicationController.instance.syncedData.offerMenuOrder_GameOffer, gameOfferIconGO);
        }

        if (like != null && offer_order_needed)
        {
            orderedIconList.Add(ApplicationController.instance.syncedData.offerMenuOrder_Like, likeIconGO);
        }

        if (gameOffer != null)
        {
            gameOfferCoinsLabel.text = "+" + gameOffer.offerData.coins.ToString();
            // Dictionary indexing throws if no texture is stored under the offer's adId.
            gameOfferImageGO.texture = StoreController.instance.jumpButtonsDictionary[gameOffer.offerData.adId];
            gameOfferIconGO.SetActive(true);
        }

        if (rate != null)
        {
            rateIconCoinsLabel.text = "+" + rate.offerData.coins.ToString();
        }

        if (plusOne != null)
        {
            plusOneIconCoinsLabel.text = "+" + plusOne.offerData.coins.ToString();
        }

        if (like != null)
        {
            likeIconCoinsLabel.text = "+" + like.offerData.coins.ToString();
        }

        // Icons are activated in ascending order value.
        foreach (GameObject icon in orderedIconList.Values)
        {
            icon.SetActive(true);
        }

        // Every offer refresh can also queue the mail invite popup when its conditions hold.
        displayMailPopup();
    }

    /// <summary>
    /// Loads the chosen car model, then enters the garage in single-player mode.
    /// </summary>
    public void displaySelectedCarModelInGarage(string model)
    {
        GarageController.instance.displayCarModel(model);
        buttonPlaynowClicked(false);
    }

    public void displayStarterPackIcon()
    {
        int lastTransactionTime = DataController.instance.lastCoinTransaction(DataController.CoinTransactionType.PURCHASE);

        // Shown only if a purchase exists, it is no later than starterPackEndTime, and the pack
        // has not been received. For example, a last purchase at 500 with an end time of 1000
        // shows the icon, while 0 or 1200 hides it.
        if (lastTransactionTime == 0 || lastTransactionTime > ApplicationController.instance.syncedData.starterPackEndTime || ObscuredPrefs.GetBool("IsStarterPackReceived", false))
        {
            starterPackIconGO.SetActive(false);
        }
        else
        {
            starterPackIconGO.SetActive(true);
        }
    }

    #endregion

    #region HelperMethods

    /// <summary>
    /// Emits count ticket particles 0.3 s apart. For example, a count of 3 emits at 0, 0.3 and 0.6
    /// s. A count of 0 or less emits nothing.
    /// </summary>
    public static void playTicketParticles(int count)
    {
        instance.StartCoroutine(instance.playTicketParticlesCoroutine(count));
    }

    public IEnumerator playTicketParticlesCoroutine(int count)
    {
        for(int i = 0; i < count; i++)
        {
            ticketParticles.Emit(1);
            yield return new WaitForSeconds(0.3f);
        }
    }
    #endregion 
}
