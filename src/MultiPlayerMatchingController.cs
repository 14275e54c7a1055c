/*
 * Runs the multiplayer opponent-selection screen. It shows the player's own card and car. On a
 * random-opponent request it picks a recorded game from GameDataHolder and a recording from
 * CarDataHolder, stores them in MultiplayerConnection.GameData and announces the match. A match
 * reached either that way or through the MultiplayerConnection.GameReady event runs
 * UpdateOpponentData, which fills the opponent card, charges the room bet and starts
 * GameReadyAnimations; that coroutine counts up the pot and loads the game scene. The screen reads
 * MultiplayerConnection.SelectedRoomType throughout, so it must be set before Display is called,
 * as the rooms screen does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CyraRex;
using I2.Loc;

public class MultiPlayerMatchingController: MonoBehaviour
{
    public GameObject Container;
    public Animator ContainerAnimator;
    public CarStatBars SelfStats;
    public Text SelfName;
    public Text SelfCountry;
    public Text SelfWins;
    public RawImage SelfImage;
    public RawImage SelfCarImage;
    public CarStatBars OpponenentStats;
    public Text OpponenentName;
    public Text OpponenentCountry;
    public Text OpponenentWins;
    public RawImage OpponenentImage;
    public RawImage OpponenentCarImage;
    public ParticleSystem SelfParticleSystem;
    public ParticleSystem OpponentParticleSystem;
    /// <summary>
    /// Shown while a search is in progress, in place of OpponentTypeGO; the two are always toggled
    /// as a pair.
    /// </summary>
    public GameObject SearchingGO;
    public GameObject OpponentTypeGO;
    /// <summary>
    /// Activated at the start of GameReadyAnimations; from then on the back button does nothing.
    /// </summary>
    public GameObject OpponentGO;
    public Text RoomText;
    public Text SafeCoinText;
    
    private static MultiPlayerMatchingController _instance;
    /// <summary>
    /// Holds the running LoadUserImage coroutine so ButtonCancelSearchClicked can stop it; set back
    /// to null when the match finishes setting up.
    /// </summary>
    private IEnumerator loadUserImageEnumerator;
    private GameData curOpponentData;

    /// <summary>
    /// Goes back to the rooms screen only before an opponent has been revealed; once OpponentGO is
    /// active the match is committed and the press is ignored.
    /// </summary>
    public void ButtonBackClicked()
    {
        if(!OpponentGO.activeSelf)
        {
            // Resets the panels and stops any pending picture load before the container is hidden.
            ButtonCancelSearchClicked();

            hide();
            MultiPlayerRoomsController.instance.Display();
        }
    }

    public void ButtonCancelSearchClicked()
    {
        OpponentTypeGO.SetActive(true);
        SearchingGO.SetActive(false);

        CancelGetRandomOpponent();

        // The field is only non-null while an opponent picture load is running, so otherwise there
        // is nothing to stop.
        if(loadUserImageEnumerator != null)
        {
            StopCoroutine(loadUserImageEnumerator);
        }
    }

    public void ButtonFindFriendClicked()
    {
        Analytics.LogEvent("Multiplayer", "Find Friend", "Opponent");
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        // The friend option only shows a popup; OK sends an invite by email when the synced
        // mailInviteEnabled flag is on, and through a Twitter share otherwise.
        PopupController.display(ScriptLocalization.verysoon, ScriptLocalization.multiplayerfriendsoon);
        PopupController.addButton(ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
        PopupController.addButton(ScriptLocalization.ok, delegate()
        {
            Analytics.LogEvent("Multiplayer", "Clicked", "Email");

            if(ApplicationController.instance.syncedData.mailInviteEnabled)
            {
                Sharing.EmailInvite(ScriptLocalization.invitesubject, ScriptLocalization.invitetext + " http://invite-link.example");
            }
            else
            {
                Sharing.TwitterShare(ScriptLocalization.invitetext, "http://invite-link.example");
            }
        }, PopupButtonColor.YELLOW);


    }

    public void ButtonRandomOpponentClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        // Swaps the opponent-type buttons for the searching indicator before searching;
        // OnGameNotFound or the match setup swaps them back.
        OpponentTypeGO.SetActive(false);
        SearchingGO.SetActive(true);

        GetRandomOpponent();
    }

    /// <summary>
    /// Shows the player's card and the selected room name, both read from MultiplayerConnection, so
    /// CarData and SelectedRoomType must already be set.
    /// </summary>
    public void Display()
    {
        Adunion4Unity.Instance.showBannerAd(1);
        MenuController.menuState = MenuState.MATCHING;
        UpdateSelf();
        UpdateBottom();
        Container.SetActive(true);
        SharedMenusController.instance.signInActive = true;

        GarageCameraController.displayFlag();

        Analytics.LogScreen("Multiplayer Opponent Selection");
    }

    /// <summary>
    /// Reveals the opponent, plays the particles, counts the pot up over 2.5 seconds, then marks
    /// the match as in game and loads the game scene.
    /// </summary>
    IEnumerator GameReadyAnimations()
    {
        OpponentGO.SetActive(true);
        ContainerAnimator.Play("gameready");
        yield return new WaitForSeconds(0.2f);

        SelfParticleSystem.Play();
        OpponentParticleSystem.Play();

        MenuSoundController.instance.playFromPool(AudioType.COIN_COUNTING_LONG);
        float start = Time.time;
        float duration = 2.5f;
        float end = start + duration;
        // The pot is both players' bets, so a room bet of 500 shows a pot of 1000.
        int totalCoins = MultiplayerConnection.SelectedRoomType.Bet * 2;

        while (Time.time < end)
        {
            // Lerp clamps its fraction to 0..1; with a pot of 1000, at 1.25 s into the 2.5 s run
            // the text reads 500, formatted by N0 as a whole number with group separators.
            SafeCoinText.text = (Mathf.Lerp(0, totalCoins, (Time.time - start) / duration)).ToString("N0");
            yield return new WaitForEndOfFrame();
        }
        // Sets the exact final total, because the last loop frame can stop short of it.
        SafeCoinText.text = totalCoins.ToString("N0");

        yield return new WaitForSeconds(0.5f);

        // Set only after the count-up and the half-second pause, right before the banner is closed
        // and the scene changes.
        MultiplayerConnection.isInGame = true;

        Adunion4Unity.Instance.closeBannerAd();
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Static so other screens can close it through the looked-up instance; it leaves search state
    /// alone, so callers that need a reset call ButtonCancelSearchClicked first, as
    /// ButtonBackClicked does.
    /// </summary>
    public static void hide()
    {
        instance.Container.SetActive(false);
        GarageCameraController.hideFlag();
    }

    /// <summary>
    /// Downloads the opponent picture, then runs the same finishing steps as UpdateOpponentData:
    /// start the ready animations, charge the bet, hide the searching panel and clear the
    /// enumerator field.
    /// </summary>
    IEnumerator LoadUserImage(RawImage image, GameUserData userData)
    {
        // An empty picture URL skips the download and goes straight to the finishing steps.
        if (!MultiplayerConnection.GameData.Opponent.PictureURL.Equals(string.Empty))
        {
            WWW www = new WWW(userData.PictureURL);

            yield return www;

            // On a download error the image keeps its current texture and the match still goes
            // ahead.
            if (www.error == null)
            {
                image.texture = userData.PictureTexture = www.textureNonReadable;
            }
        }

        StartCoroutine(GameReadyAnimations());

        DataController.instance.removeCoins(MultiplayerConnection.SelectedRoomType.Bet, DataController.CoinTransactionType.MULTIPLAYERBET);
        SearchingGO.SetActive(false);
        loadUserImageEnumerator = null;
    }


    void OnDisable()
    {
        MultiplayerConnection.GameReady -= OnGameReady;
        MultiplayerConnection.GameNotFound -= OnGameNotFound;
    }

    /// <summary>
    /// Paired with OnDisable, so connection events are handled only while this screen's object is
    /// enabled.
    /// </summary>
    void OnEnable()
    {
        MultiplayerConnection.GameReady += OnGameReady;
        MultiplayerConnection.GameNotFound += OnGameNotFound;
    }

    /// <summary>
    /// Puts the opponent-type choice back and reports a server error in a popup.
    /// </summary>
    void OnGameNotFound()
    {
        OpponentTypeGO.SetActive(true);
        SearchingGO.SetActive(false);

        PopupController.display(ScriptLocalization.error, ScriptLocalization.multiplayer_servererror);
        PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
    }

    /// <summary>
    /// Called by the GameReady event and directly by GetRandomOpponent; it hides the store, then
    /// fills the opponent card and starts the reveal.
    /// </summary>
    void OnGameReady(GameData opponentData)
    {
        Debug.Log("On Game Ready");
        StoreController.instance.hide(true);        
        UpdateOpponentData(opponentData);
    }

    private void UpdateBottom()
    {
        RoomText.text = MultiplayerConnection.SelectedRoomType.Name;
    }

    /// <summary>
    /// Fills the opponent card the same way as UpdateOpponentData, but finishes through
    /// LoadUserImage, which loads the picture before running the ready sequence.
    /// </summary>
    private void UpdateOpponent()
    {
        OpponenentName.text = MultiplayerConnection.GameData.Opponent.Name;
        OpponenentCountry.text = MultiplayerConnection.GameData.Opponent.Country;
        OpponenentWins.text = MultiplayerConnection.GameData.Opponent.Wins.ToString();
        // The rendered side and top images are stored on MultiplayerConnection as well as shown
        // here.
        RenderCamTextureSet textureSet = MultiPlayerRenderCamera.instance.getCarTexture(MultiplayerConnection.OpponentCarData);
        MultiplayerConnection.OpponentCarPicture = textureSet.orthoTexture;
        MultiplayerConnection.OpponentCarTopPicture = textureSet.topTexture;
        OpponenentCarImage.texture = MultiplayerConnection.OpponentCarPicture;

        CarData carData = ApplicationController.getCarWithModel(MultiplayerConnection.OpponentCarData.CarModel);

        // Each bar is the stat over a fixed maximum, e.g. a top speed of 208 fills 208/260 = 0.8.
        // The FG bars take catalogue values of the car found by model, the UG bars the values in
        // the connection's car data.
        OpponenentStats.maxSpeedFG.fillAmount = carData.maxSpeed/260f;
        OpponenentStats.accelerationFG.fillAmount = carData.acceleration/100f;
        OpponenentStats.handlingFG.fillAmount = carData.handling/250f;
        OpponenentStats.brakingFG.fillAmount = carData.braking/250f;
        OpponenentStats.nitroFG.fillAmount = carData.nitro/8f;
        
        OpponenentStats.maxSpeedUG.fillAmount = MultiplayerConnection.OpponentCarData.MaxSpeed / 260f;
        OpponenentStats.accelerationUG.fillAmount = MultiplayerConnection.OpponentCarData.Acceleration / 100f;
        OpponenentStats.handlingUG.fillAmount = MultiplayerConnection.OpponentCarData.Handling / 250f;
        OpponenentStats.brakingUG.fillAmount = MultiplayerConnection.OpponentCarData.Braking / 250f;
        OpponenentStats.nitroUG.fillAmount = MultiplayerConnection.OpponentCarData.Nitro / 8f;

        loadUserImageEnumerator = LoadUserImage(OpponenentImage, MultiplayerConnection.GameData.Opponent);
        StartCoroutine(loadUserImageEnumerator);
    }

    /// <summary>
    /// Every value shown comes from MultiplayerConnection, so GameData and OpponentCarData must
    /// already hold the match before this runs.
    /// </summary>
    private void UpdateOpponentData(GameData opponentData)
    {
        Debug.Log("Update Opponent Data");

        //Set Opponent Name
        OpponenentName.text = MultiplayerConnection.GameData.Opponent.Name;

        //Set Opponent Country
        OpponenentCountry.text = MultiplayerConnection.GameData.Opponent.Country;

        //Set Opponent Wins
        OpponenentWins.text = MultiplayerConnection.GameData.Opponent.Wins.ToString();

        //Set Opponent Car
        RenderCamTextureSet textureSet = MultiPlayerRenderCamera.instance.getCarTexture(MultiplayerConnection.OpponentCarData);
        MultiplayerConnection.OpponentCarPicture = textureSet.orthoTexture;
        MultiplayerConnection.OpponentCarTopPicture = textureSet.topTexture;
        OpponenentCarImage.texture = MultiplayerConnection.OpponentCarPicture;

        //Opponent CarData
        CarData carData = ApplicationController.getCarWithModel(MultiplayerConnection.OpponentCarData.CarModel);
        
        //Opponent Raw Stat Values
        OpponenentStats.maxSpeedFG.fillAmount = carData.maxSpeed/260f;
        OpponenentStats.accelerationFG.fillAmount = carData.acceleration/100f;
        OpponenentStats.handlingFG.fillAmount = carData.handling/250f;
        OpponenentStats.brakingFG.fillAmount = carData.braking/250f;
        OpponenentStats.nitroFG.fillAmount = carData.nitro/8f;
        
        //Opponent Modified Stat Values
        OpponenentStats.maxSpeedUG.fillAmount = MultiplayerConnection.OpponentCarData.MaxSpeed / 260f;
        OpponenentStats.accelerationUG.fillAmount = MultiplayerConnection.OpponentCarData.Acceleration / 100f;
        OpponenentStats.handlingUG.fillAmount = MultiplayerConnection.OpponentCarData.Handling / 250f;
        OpponenentStats.brakingUG.fillAmount = MultiplayerConnection.OpponentCarData.Braking / 250f;
        OpponenentStats.nitroUG.fillAmount = MultiplayerConnection.OpponentCarData.Nitro / 8f;

        // The room bet is charged here, once per match found, as the reveal starts.
        StartCoroutine(GameReadyAnimations());

        DataController.instance.removeCoins(MultiplayerConnection.SelectedRoomType.Bet, DataController.CoinTransactionType.MULTIPLAYERBET);
        SearchingGO.SetActive(false);
        loadUserImageEnumerator = null;
    }

    /// <summary>
    /// Fills the player's card. The picture is set only when a player image texture exists;
    /// otherwise the image keeps the texture it already had.
    /// </summary>
    private void UpdateSelf()
    {    
        //Self Name
        SelfName.text = DataController.instance.username;

        //Self Picture
        if (ApplicationController.playerImageTexture != null)
        {
            SelfImage.texture = ApplicationController.playerImageTexture;
        }

        //Self Country
        SelfCountry.text = ApplicationController.instance.syncedData.countryName;

        //Self Wins
        SelfWins.text = DataController.instance.wins.ToString();
        
        //Self Car
        RenderCamTextureSet textureSet = MultiPlayerRenderCamera.instance.getCarTexture(MultiplayerConnection.CarData);
        MultiplayerConnection.SelfCarPicture = textureSet.orthoTexture;
        MultiplayerConnection.SelfCarTopPicture = textureSet.topTexture;
        SelfCarImage.texture = MultiplayerConnection.SelfCarPicture;

        CarData carData = ApplicationController.getCarWithModel(MultiplayerConnection.CarData.CarModel);

        //Self Raw Stat Values
        SelfStats.maxSpeedFG.fillAmount = carData.maxSpeed/260f;
        SelfStats.accelerationFG.fillAmount = carData.acceleration/100f;
        SelfStats.handlingFG.fillAmount = carData.handling/250f;
        SelfStats.brakingFG.fillAmount = carData.braking/250f;
        SelfStats.nitroFG.fillAmount = carData.nitro/8f;
        
        //Self Modified Stat Values
        SelfStats.maxSpeedUG.fillAmount = MultiplayerConnection.CarData.MaxSpeed / 260f;
        SelfStats.accelerationUG.fillAmount = MultiplayerConnection.CarData.Acceleration / 100f;
        SelfStats.handlingUG.fillAmount = MultiplayerConnection.CarData.Handling / 250f;
        SelfStats.brakingUG.fillAmount = MultiplayerConnection.CarData.Braking / 250f;
        SelfStats.nitroUG.fillAmount = MultiplayerConnection.CarData.Nitro / 8f;
    }

    /// <summary>
    /// Matches locally. It picks a random recorded game and a random car model ranked below the
    /// player's own in CarNameList to choose a replay, then announces the match at once through
    /// OnGameReady.
    /// </summary>
    private void GetRandomOpponent()
    {
        MultiPlayerCarData carData = MultiplayerConnection.CarData;
        Debug.Log("Player Acceleration: " + carData.Acceleration);
        Debug.Log("Player Nitro: " + carData.Nitro);
        Debug.Log("Player MaxSpeed: " + carData.MaxSpeed);
        Debug.Log("Player CarModel: " + carData.CarModel);

        if ((GameDataHolder.Instance != null) && (CarDataHolder.Instance != null))
        {
            List<GameData> gameDataList = GameDataHolder.Instance.Data;

            int count = gameDataList.Count;
            Debug.Log("User Count: " + count);

            if (count > 0)
            {
                System.Random random = new System.Random();
                int index = random.Next(0, count);

                GameData gameData = gameDataList[index];

                int roomId = MultiplayerConnection.SelectedRoomType.RoomID;

                string carModel = GarageController.instance.currentCar.carData.model;
                int modelIndex = CarDataHolder.Instance.CarNameList.IndexOf(carModel);
                // Next's upper bound is exclusive, so the pick is below the player's model: with
                // modelIndex 3 it is 0, 1 or 2; a model at index 0 gives 0.
                int  randomModelIndex = modelIndex == 0? 0 : random.Next(0, modelIndex);

                string randcarModel = CarDataHolder.Instance.CarNameList[randomModelIndex];

                // For index 0 in room 0, a freshly picked game keeps the recording it already
                // carries instead of looking one up.
                if (randomModelIndex == 0 && roomId ==0)
                {
                    int gameDataCount1 = GameDataHolder.Instance.Data.Count;
                    System.Random random1 = new System.Random();
                    int index1 = random1.Next(0, gameDataCount1);
                    gameData = GameDataHolder.Instance.Data[index1];

                    gameData.RoomID = roomId;
                    // The opponent is shown driving the player's own model; the random model only
                    // chooses the recording.
                    gameData.Opponent.CarData.CarModel = carModel; 


                    MultiplayerConnection.GameData = gameData;
                    MultiplayerConnection.GameData.MultiplayerData.ResetIndexes(); // because it starts at 1
                  
                    OnGameReady(gameData);

                }
                else
                {
                    MultiplayerData recording = null;
                    // Recordings are keyed by model and room: in room 2 the key is the model name
                    // followed by "_2".
                    string key = randcarModel + "_" + roomId;
                    // With no recording under this key, no match is announced.
                    if (CarDataHolder.Instance.CarDataDict.TryGetValue(key, out recording))
                    {
                        gameData.MultiplayerData = recording;

                        if (gameData.MultiplayerData != null)
                        {
                            Debug.Log("MultiplayerData Not Null");
                        }
                        else
                        {
                            Debug.Log("MultiplayerData Null");
                        }

                        MultiPlayerCarData opponentCarData = gameData.Opponent.CarData;

                        Debug.Log("Get Opponent!");

                        gameData.RoomID = roomId;
                        gameData.Opponent.CarData.CarModel = carModel;
                        MultiplayerConnection.GameData = gameData;
                        MultiplayerConnection.GameData.MultiplayerData.ResetIndexes(); // because it starts at 1
                        Debug.Log("Opponent RoomID: " + gameData.RoomID);
                        Debug.Log("Opponent ID: " + gameData.GameID);
                        Debug.Log("Opponent Name: " + gameData.Opponent.Name);
                        Debug.Log("Opponent Acceleration: " + opponentCarData.Acceleration);
                        Debug.Log("Opponent Nitro: " + opponentCarData.Nitro);
                        Debug.Log("Opponent MaxSpeed: " + opponentCarData.MaxSpeed);
                        Debug.Log("Opponent CarModel: " + opponentCarData.CarModel);

                        OnGameReady(gameData);
                    }

                }
            }
        }

    }

    private void CancelGetRandomOpponent()
    {

    }

    /// <summary>
    /// Searches the scene for the component while none is cached, and keeps the first one it finds.
    /// </summary>
    public static MultiPlayerMatchingController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MultiPlayerMatchingController>();
            }
            return _instance;
        }
    }
}
