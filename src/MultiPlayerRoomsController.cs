/*
 * Builds the multiplayer room list from the synced game types and decides what a click on each
 * room does. A click on a locked level offers to buy it at its price in levelPrices. An unlocked
 * room the player can afford is stored as MultiplayerConnection.SelectedRoomType, with its level
 * as the selected level, before the matching screen opens. The list is rebuilt on Display, after a
 * purchase and whenever the connection reports new settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using CyraRex;

public class MultiPlayerRoomsController: MonoBehaviour
{
    public GameObject Container;
    public GameObject RoomPrefab;
    public GameObject RoomsContainer;
    public Text StatusText;

    private static MultiPlayerRoomsController _instance;

    /// <summary>
    /// Coin cost to unlock each level by name; village costs nothing.
    /// </summary>
    private Dictionary<string, int> levelPrices = new Dictionary<string, int>()
    {
        {"village", 0},
        {"desert", 5000},
        {"city", 10000},
        {"winter", 20000}
    };

    public void ButtonBackClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        Hide();
        GarageController.instance.display();
    }

    public void Display()
    {
        Adunion4Unity.Instance.showBannerAd(1);
        MenuController.menuState = MenuState.ROOMSELECT;
        updateContents();
        Container.SetActive(true);
        SharedMenusController.instance.signInActive = true;

        GarageCameraController.displayFlag();

        Analytics.LogScreen("Multiplayer Room Selection");
    }

    /// <summary>
    /// Re-shows the status text, so it stays visible until the next rebuild with synced game types
    /// hides it.
    /// </summary>
    public static void Hide()
    {

        Adunion4Unity.Instance.closeBannerAd();
        instance.StatusText.gameObject.SetActive(true);
        instance.Container.SetActive(false);
        GarageCameraController.hideFlag();
    }

    void OnDisable()
    {
        MultiplayerConnection.MultiPlayerSettingsReceived -= OnMultiPlayerSettingsReceived;
    }

    void OnEnable()
    {
        MultiplayerConnection.MultiPlayerSettingsReceived += OnMultiPlayerSettingsReceived;
    }

    void OnMultiPlayerSettingsReceived()
    {
        updateContents();
    }
    
    /// <summary>
    /// Three cases, checked in order: the level is locked, the player cannot cover the bet, or the
    /// player enters the room.
    /// </summary>
    private void RoomClicked(MultiPlayerGameType room)
    {
        Debug.LogError("RoomID: " + room.RoomID);
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

        if(!DataController.instance.isLevelUnlocked(room.Level))
        {
            PopupController.display(ScriptLocalization.error, string.Format(ScriptLocalization.roomnotunlocked, Utilities.ucFirst(room.Level), levelPrices[room.Level]));
            PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
            PopupController.addButton(ScriptLocalization.yes, delegate()
            {
                // The price is checked when the player accepts, against the coin balance at that
                // moment.
                if(DataController.instance.coins < levelPrices[room.Level])
                {
                    PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforroom);
                    PopupController.addButton(ScriptLocalization.no, null, PopupButtonColor.GRAY);
                    PopupController.addButton(ScriptLocalization.yes, delegate()
                    {
                        StoreController.instance.display();
                    }, PopupButtonColor.YELLOW);
                }
                else
                {
                    // Coins are removed, then the level is unlocked and the list rebuilt so the
                    // room shows as open.
                    DataController.instance.removeCoins(levelPrices[room.Level], DataController.CoinTransactionType.LEVELPURCHASE);
                    DataController.instance.unlockLevel(room.Level);
                    MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
                    updateContents();
                }
            }, PopupButtonColor.YELLOW);
        }
        else if(DataController.instance.coins < room.Bet)
        {
            PopupController.display(ScriptLocalization.error, ScriptLocalization.notenoughcoinsforroom);
            PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.GRAY);
        }
        else
        {
            // Both must be set before MultiPlayerMatchingController.Display, which reads the
            // selected room.
            MultiplayerConnection.SelectedRoomType = room;
            ApplicationController.selectedLevel = room.Level;
            Hide();
            MultiPlayerMatchingController.instance.Display();
        }

    }

    private void updateContents()
    {
        //Reset the container
        for (int i = RoomsContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(RoomsContainer.transform.GetChild(i).gameObject);
        }

        // While no game types are synced the list stays empty and the status text stays visible.
        if(ApplicationController.instance.syncedData.gameTypes != null)
        {
            StatusText.gameObject.SetActive(false);
            foreach(MultiPlayerGameType gameType in ApplicationController.instance.syncedData.gameTypes)
            {
                GameObject roomGO = Instantiate(RoomPrefab) as GameObject;
                Room room = roomGO.GetComponent<Room>();
                // room is declared inside the loop, so each listener captures its own entry and
                // reads its GameType when clicked.
                room.GetComponent<Button>().onClick.AddListener(() =>
                {
                    RoomClicked(room.GameType);
                });
                room.Setup(gameType);
                roomGO.transform.SetParent(RoomsContainer.transform, false);
            }
        }
    }

    /// <summary>
    /// Searches the scene for the component while none is cached, and keeps the first one it finds.
    /// </summary>
    public static MultiPlayerRoomsController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MultiPlayerRoomsController>();
            }
            return _instance;
        }
    }

}
