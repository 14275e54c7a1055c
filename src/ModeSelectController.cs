/*
 * Runs the game-mode selection screen. display refreshes each mode's high score and highlight,
 * then sets the Next button's state, shows the screen, shows a banner ad and logs the screen.
 * Picking a mode stores its id and sets the game and lane type on ApplicationController. Both mode
 * buttons and Next then close the banner, show the loading screen, stop menu music, mark the
 * player as in game and load the "game" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelectController : MonoBehaviour
{
    public GameObject containerGO;
    public GameModeData[] gameModes;
    public Button nextButton;
    public Text nextButtonText;
    public Shadow nextButtonTextShadow;

    private static ModeSelectController _instance;

    public void buttonBackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        this.hide();
        LevelMenuController.instance.display();
    }

    /// <summary>
    /// getGameModeDataByGameObject returns null when no entry matches the clicked object, so every
    /// mode button's object must appear in gameModes.
    /// </summary>
    public void buttonModeClicked(GameObject gameObject)
    {
        Adunion4Unity.Instance.closeBannerAd();
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        GameModeData gameModeData = this.getGameModeDataByGameObject(gameObject);
        DataController.instance.lastSelectedGameMode = gameModeData.id;
        ApplicationController.gameType = gameModeData.gameType;
        ApplicationController.laneType = gameModeData.laneType;
        LoadingController.display();
        MenuSoundController.stopMenuMusic();
        MultiplayerConnection.isInGame = true;
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Loads the game without choosing a mode. It uses the game and lane type that updateGameModes
    /// set from the last selected mode during display.
    /// </summary>
    public void buttonNextClicked()
    {
        Adunion4Unity.Instance.closeBannerAd();
        LoadingController.display();
        MenuSoundController.stopMenuMusic();
        MultiplayerConnection.isInGame = true;
        Application.LoadLevel("game");
    }

    public void display()
    {
        Adunion4Unity.Instance.showBannerAd(1);
        this.updateGameModes();
        this.updateNextButton();

        MenuController.menuState = MenuState.MODESELECT;
        this.containerGO.SetActive(true);
        SharedMenusController.instance.signInActive = true;
        SharedMenusController.instance.displayCenterBG();
        CyraRex.Analytics.LogScreen("Mode Selection");
    }

    /// <summary>
    /// Linear search that compares object references and returns the first match, or null if there
    /// is none.
    /// </summary>
    private GameModeData getGameModeDataByGameObject(GameObject go)
    {
        for (int i = 0; i < this.gameModes.Length; i++)
        {
            if (this.gameModes[i].go == go)
            {
                return this.gameModes[i];
            }
        }
        return null;
    }

    public void hide()
    {
        Adunion4Unity.Instance.closeBannerAd();
        this.containerGO.SetActive(false);
        SharedMenusController.instance.hideCenterBG();
    }

    /// <summary>
    /// High scores are written to indexes 0, 1 and 3 only, so gameModes needs at least four entries
    /// and the label at index 2 is not updated here. Every mode whose id equals the stored
    /// selection is highlighted and writes its types to ApplicationController, so with duplicate
    /// ids the last match in the array decides.
    /// </summary>
    void updateGameModes()
    {
        this.gameModes[0].highScoreLabel.text = DataController.instance.highscoreForOneWay.ToString();
        this.gameModes[1].highScoreLabel.text = DataController.instance.highscoreForTwoWay.ToString();
        this.gameModes[3].highScoreLabel.text = DataController.instance.highscoreForTimeAttack.ToString();

        foreach (GameModeData gameMode in this.gameModes)
        {
            if (gameMode.id == DataController.instance.lastSelectedGameMode)
            {
                gameMode.selectedBG.enabled = true;

                ApplicationController.gameType = gameMode.gameType;
                ApplicationController.laneType = gameMode.laneType;
            }
            else
            {
                gameMode.selectedBG.enabled = false;
            }
        }
    }

    /// <summary>
    /// When the stored mode id is an empty string, Next is disabled and its text is drawn at 30%
    /// alpha with no shadow. Any other id enables Next at full alpha with the shadow.
    /// </summary>
    void updateNextButton()
    {
        if (DataController.instance.lastSelectedGameMode.Equals(string.Empty))
        {
            this.nextButton.interactable = false;
            this.nextButtonText.color = new Color(0f, 0f, 0f, 0.3f);
            this.nextButtonTextShadow.enabled = false;
        }
        else
        {
            this.nextButton.interactable = true;
            this.nextButtonText.color = new Color(0f, 0f, 0f, 1f);
            this.nextButtonTextShadow.enabled = true;
        }
    }

    /// <summary>
    /// Looks for the object on first use and caches it. If no controller exists in the scene, the
    /// field stays null and the search runs again on every access.
    /// </summary>
    public static ModeSelectController instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<ModeSelectController>();
            return _instance;
        }
    }
}
