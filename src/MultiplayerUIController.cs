/*
 * Drives the multiplayer race overlay and its end-of-race screen. Start runs only when the game
 * type is multiplayer; it shows the overlay, caches the main camera and fills in names, avatars,
 * progress-car pictures and the distance-or-score layout once. Each frame, Update moves the self
 * and opponent cursors over the cars, places the progress markers and refreshes the leader
 * ordering and scores. DisplayEndingAnimation starts a coroutine that pays out a win, fills the
 * result panels, saves a recorded race if one was captured, and counts the pot down over time.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using System;


public class MultiplayerUIController : MonoBehaviour {
	/// <summary>
	/// Seconds after the level loads before the self cursor is hidden for the rest of the race.
	/// </summary>
	public const float selfCursorRemoveTime = 3.0f;

	//Container
	public GameObject multiplayerContainer;	
	//Avatars
	public RectTransform selfCursorRect;
	public RectTransform selfCursorPicRect;
	public UnityEngine.UI.RawImage selfCursorPicImage;	
    public RectTransform selfMainContainer;
	public UnityEngine.UI.RawImage selfImage;
	public UnityEngine.UI.Text selfName;
	public GameObject selfDistanceContainer;
	public GameObject selfScoreContainer;
    public UnityEngine.UI.Image selfMultiplierBG;
    public UnityEngine.UI.Image selfMultiplierFG;
    public UnityEngine.UI.Text selfMultiplierText;
    public bool selfScoreMultiplierIsActive = false;
    public UnityEngine.UI.Text selfDistance;
	public UnityEngine.UI.Text selfScore;
    
	public bool selfCursorVisible = true;
	
	public RectTransform opponentCursorRect;
	public RectTransform opponentCursorPicRect;	
	public UnityEngine.UI.RawImage opponentCursorPicImage;
    public RectTransform opponentMainContainer;
    public UnityEngine.UI.RawImage oppponentImage;
    public UnityEngine.UI.Text opponentName;
    public GameObject opponentDistanceContainer;
	public GameObject opponentScoreContainer;
    public UnityEngine.UI.Image opponentMultiplierBG;
    public UnityEngine.UI.Image opponentMultiplierFG;
    public UnityEngine.UI.Text opponentMultiplierText;
    public bool opponentScoreMultiplierIsActive = false;
    public UnityEngine.UI.Text opponentDistance;
    public UnityEngine.UI.Text opponentScore;
    
	//Progress bars
	public RectTransform progressSelf;
	public UnityEngine.UI.RawImage progressSelfCar;
	public RectTransform progressOpponent;
	public UnityEngine.UI.RawImage progressOpponentCar;

	//Notifications
	public RectTransform notificationsContainer;

    /// <summary>
    /// Cached in Start; UpdateAvatars reads its pitch and position every frame to find which world
    /// z range the camera sees.
    /// </summary>
    Transform cameraTransform;

    //Ending animation
    public Animator multiplayerEndAnimator;
    public GameObject multiplayerEndObj;
    public UnityEngine.UI.RawImage endingUserPicture;
    public UnityEngine.UI.Text endingUserName;
    public UnityEngine.UI.Text endingCoinCount;
    public UnityEngine.UI.Text endingSafeCoin;
    public UnityEngine.UI.Text endingSelfName;
    public UnityEngine.UI.Text endingSelfCountry;
    public UnityEngine.UI.Text endingSelfWins;
    public UnityEngine.UI.RawImage endingSelfImage;
    public UnityEngine.UI.RawImage endingSelfCarPicture;
    public GameObject endingSelfWin;
    public UnityEngine.UI.Text endingSelfTime;
    public GameObject endingSelfWinBorder;
    public GameObject endingSelfFlag;
    public GameObject endingSelfNewHighScore;
    public ParticleSystem endingSelfParticle;
    public CarStatBars endingSelfStats;

    public UnityEngine.UI.Text endingOpponentName;
    public UnityEngine.UI.Text endingOpponentCountry;
    public UnityEngine.UI.Text endingOpponentWins;
    public UnityEngine.UI.RawImage endingOpponentImage;
    public UnityEngine.UI.RawImage endingOpponentCarPicture;
    public GameObject endingOpponentWin;
    public UnityEngine.UI.Text endingOpponentTime;
    public GameObject endingOpponentWinBorder;
    public GameObject endingOpponentFlag;
    public ParticleSystem endingOpponentParticle;
    public CarStatBars endingOpponentStats;

    public void buttonAddCoinsClicked()
    {
        // Leaves the race for the main menu: the flag is set and the in-game state cleared before
        // the scene load, so whatever runs in the menu can read them.
        ApplicationController.shouldForwardToStore = true;
        LoadingController.display();
        MultiplayerConnection.isInGame = false;

        Application.LoadLevel("mainmenu");
    }
	public void DisplayEndingAnimation(bool didWin)
	{
		// Logs the result with the room name, then starts the ending coroutine; the coroutine runs
		// on this component, so disabling or destroying it stops the sequence.
		CyraRex.Analytics.LogEvent ("Multiplayer", didWin ? "Win" : "Lose", "Room: " + MultiplayerConnection.SelectedRoomType.Name);
		StartCoroutine(EndingAnimationEnumerator(didWin));
	}

	/// <summary>
	/// The pot is twice the room bet. The coin balance is read before any payout, so the count-up
	/// can run from the old balance to the old balance plus the pot. The payout and win increment
	/// happen before UpdateEndingScreenContents, so the wins label already includes this race.
	/// </summary>
	public IEnumerator EndingAnimationEnumerator(bool didWin)
	{
		var totalCoins = MultiplayerConnection.SelectedRoomType.Bet*2;
		var oldSelfCoins = DataController.instance.coins;
		var totalSelfCoins = DataController.instance.coins +  totalCoins;

		if (didWin) {
			DataController.instance.addCoins (totalCoins, DataController.CoinTransactionType.MULTIPLAYERWIN);
			DataController.instance.wins++;
		}

        UpdateEndingScreenContents(didWin);

		Adunion4Unity.Instance.showBannerAd(1);

        multiplayerEndObj.SetActive(true);
		multiplayerEndAnimator.Play ("multiplayerEndAnimation");

		yield return new WaitForSeconds (1);

		// Saves a recorded race once: car positions are copied as raw bytes, four per element, and
		// each event is serialized into its own fixed IngameData.LENGTH slot at offset i * LENGTH;
		// clearing isRecording keeps a later call from saving again.
		if (GameController.isRecording) {
			var carPositions = new byte[GameController.multiplayerDataCar.ToArray().Length * 4];
			Buffer.BlockCopy(GameController.multiplayerDataCar.ToArray(), 0, carPositions, 0, carPositions.Length);

			var ingameData = new byte[GameController.multiplayerDataEvents.ToArray().Length * IngameData.LENGTH];
			for (int i = 0; i < GameController.multiplayerDataEvents.Count; i++) {
				Buffer.BlockCopy(GameController.multiplayerDataEvents[i].Serialize(), 0, ingameData, i * IngameData.LENGTH, IngameData.LENGTH);
			}

			MultiplayerConnection.Instance.SaveGame(carPositions, ingameData, didWin, MultiplayerConnection.GameData.SelfFinished);
			GameController.isRecording = false;
		}

		MenuSoundController.instance.playFromPool (didWin ? AudioType.WIN : AudioType.LOST);
		yield return new WaitForSeconds (1);

		// The celebration particles play on whichever panel won.
		if (!didWin) {
			endingOpponentParticle.Play ();
		} else {
			endingSelfParticle.Play ();
		}

		MenuSoundController.instance.playFromPool (AudioType.COIN_COUNTING_LONG);

		// Counts the pot from its full value down to zero over 2.5 s; Mathf.Lerp clamps t to
		// [0,1]. For a bet of 500 the pot is 1000, and at 1.25 s the label reads 500 while a
		// winner's balance label is halfway between the old and new totals.
		float start = Time.time;
		float duration = 2.5f;
		float end = start + duration;

		while (Time.time < end) {
			endingSafeCoin.text = Mathf.Lerp (totalCoins, 0, (Time.time - start) / duration).ToString ("N0");

			if (didWin) {
				endingCoinCount.text = Mathf.Lerp (oldSelfCoins, totalSelfCoins, (Time.time - start) / duration).ToString ("N0");
			}

			yield return new WaitForEndOfFrame ();
		}

		// The final frame of the loop can end with t just under 1, so the exact end values are
		// written after it.
		endingSafeCoin.text = "0";

		if (didWin) {
			endingCoinCount.text = totalSelfCoins.ToString ("N0");
		}

		// Display an interstitial
		if( DataController.instance.shouldDisplayInterstitialsForMulti )
		{
			ApplicationController.displayInterstitial();
		}
	}

    /// <summary>
    /// Each avatar texture is assigned only when one is loaded, so images already in the prefab
    /// stay when no picture is available.
    /// </summary>
    private void SetAvatarImages()
    {
        if(ApplicationController.playerImageTexture != null)
        {
            selfCursorPicImage.texture = ApplicationController.playerImageTexture;
            selfImage.texture = ApplicationController.playerImageTexture;
        }

        if(MultiplayerConnection.GameData.Opponent.PictureTexture != null)
        {
            opponentCursorPicImage.texture = MultiplayerConnection.GameData.Opponent.PictureTexture;
            oppponentImage.texture = MultiplayerConnection.GameData.Opponent.PictureTexture;
        }
    }    
    
    /// <summary>
    /// A positive TargetDistance makes it a distance race; otherwise the race is decided by score.
    /// Multiplier widgets are hidden only in distance mode, since UpdateMultipliers runs only for
    /// score races.
    /// </summary>
    private void SetGameType()
    {
        //Look at the game data to determine the game type
        if(MultiplayerConnection.SelectedRoomType.TargetDistance > 0){
            //Display as distance
            selfScoreContainer.SetActive(false);
            opponentScoreContainer.SetActive(false);

            selfDistanceContainer.SetActive(true);
            opponentDistanceContainer.SetActive(true);

            selfMultiplierBG.gameObject.SetActive(false);
            opponentMultiplierBG.gameObject.SetActive(false);
        }else{
            //Display as score
            selfScoreContainer.SetActive(true);
            opponentScoreContainer.SetActive(true);

            selfDistanceContainer.SetActive(false);
            opponentDistanceContainer.SetActive(false);
        }
    }

    private void SetPlayerNames(){
        selfName.text = DataController.instance.username;
        opponentName.text = MultiplayerConnection.GameData.Opponent.Name;
    }
    private void SetProgressCars()
    {
        progressSelfCar.texture = MultiplayerConnection.SelfCarTopPicture;
        progressOpponentCar.texture = MultiplayerConnection.OpponentCarTopPicture;
    }

    /// <summary>
    /// A non-multiplayer game disables this component, so Update and its per-frame work never run;
    /// Update needs cameraTransform, which is cached here before any frame.
    /// </summary>
    private void Start()
    {
        if (ApplicationController.gameType != GameType.MULTIPLAYER)
        {
            //Disable script if single
            enabled = false;
            return;
        }

        multiplayerContainer.SetActive(true);

        cameraTransform = Camera.main.transform;

        SetGameType();
        SetAvatarImages();
        SetProgressCars();
        SetPlayerNames();

        //Set the notification container for multi
        notificationsContainer.anchoredPosition = new Vector2(0.0f, -296.0f);
    }

    /// <summary>
    /// Shows or hides the foreground, background and label of one side's multiplier together and
    /// stores the state, so UpdateMultipliers toggles only when the state changes.
    /// </summary>
    private void ToggleMultiplier(bool self, bool isActive)
    {
        if(self){
            selfScoreMultiplierIsActive = isActive;

            selfMultiplierFG.enabled = isActive;
            selfMultiplierBG.enabled = isActive;
            selfMultiplierText.enabled = isActive;
        }else{
            opponentScoreMultiplierIsActive = isActive;

            opponentMultiplierFG.enabled = isActive;
            opponentMultiplierBG.enabled = isActive;
            opponentMultiplierText.enabled = isActive;
        }
    }

    private void Update () {

        UpdateAvatars();
        UpdateProgress();
        UpdateScores();

	}

    /// <summary>
    /// Places one cursor over a car. Positions nearer than the visible range are clamped to its
    /// near edge and marked behind; positions beyond the far edge are clamped to it and get a fixed
    /// 180-degree rotation. The point one unit above the car is projected to the viewport, and a
    /// cursor whose x is outside [0,1] also counts as offscreen.
    /// </summary>
    private void UpdateAvatar(RectTransform cursorRect, RectTransform cursorPicRect, Vector3 position, float cameraNearZ, float cameraFarZ)
    {
        bool isOffscreen = false;

        bool flippedRotation = false;
        bool isBehind = false;

        // Clamp the position in z
        if (position.z < cameraNearZ)
        {
            isOffscreen = true;
            position.z = cameraNearZ;
            isBehind = true;
        }
        if (position.z > cameraFarZ)
        {
        	flippedRotation = true;
            isOffscreen = true;
            position.z = cameraFarZ;
        }
        
        // Transform to viewport
        Vector3 viewport = Camera.main.WorldToViewportPoint(position + new Vector3(0, 1, 0));

        // Check for x out of bounds
        if (viewport.x < 0 || viewport.x > 1)
        {
            isOffscreen = true;
        }
        if (isOffscreen)
        {
            if (flippedRotation)
            {
                cursorRect.localEulerAngles = new Vector3(0, 0, 180);
                // The picture's world rotation is reset after its parent is rotated, so it stays
                // upright while the arrow turns.
                cursorPicRect.eulerAngles = Vector3.zero;
            }
            else 
            {
                // Points the arrow from the screen centre toward the target. For a viewport point
                // of (1.5, 0.5), alpha = atan2(1, 0) = 90 degrees, giving a z rotation of -90 +
                // 180 = 90.
                float alpha = Mathf.Atan2(viewport.x - 0.5f, viewport.y - 0.5f);
                cursorRect.localEulerAngles = new Vector3(0, 0, -alpha * Mathf.Rad2Deg + 180);
                cursorPicRect.eulerAngles = Vector3.zero;
            }

        } else {
         	cursorRect.localEulerAngles = Vector3.zero;
         	cursorPicRect.eulerAngles = Vector3.zero;
        }

        // Clamp the viewport value to allow the arrow to go off the screen
        viewport.x = Mathf.Clamp01(viewport.x);

        // Set the anchor
        cursorRect.anchorMin = viewport;
        cursorRect.anchorMax = viewport;

        // viewport.z is the distance from the camera: at 30 units the scale is 1; at 60 units
        // 30/60 = 0.5 is raised to the 0.6 minimum; closer than 30 it is capped at 1.
        cursorRect.localScale = Mathf.Clamp(30.0f / viewport.z, 0.6f, 1.0f) * Vector3.one;
        
        // When the car is behind, the arrow is pushed up by sin(angle) * 45, where angle is how
        // far its rotation goes past 45 degrees. At a 180-degree rotation, angle = 135 and the
        // offset is about 31.8.
        if (isBehind)
        {
            // Calculate the current angle we are at relative to "behind" (180 degrees)
            float angle = Mathf.Max(Mathf.Abs(Mathf.DeltaAngle(cursorRect.localEulerAngles.z, 0)) - 45, 0);
            // Use it to calculate the anchored position of the arrow - this can be shown visually in the form of a circle with a 45 degree cut out
            cursorRect.anchoredPosition = new Vector2(0, Mathf.Sin(angle * Mathf.Deg2Rad) * 45);
        }
    }

    private void UpdateAvatars()
    {
        // Finds the world z where the lower edge of the view (pitch plus half the field of view)
        // meets the plane y = 1, measured along +z from the camera. With pitch 30, FOV 60 and
        // height 11, tan(30 deg) * 10 gives about 5.77 units ahead of the camera.
        var cameraZNear = Mathf.Tan((90 - cameraTransform.eulerAngles.x - (Camera.main.fieldOfView / 2)) * Mathf.Deg2Rad) * (cameraTransform.position.y - 1) + cameraTransform.position.z;
        var cameraZFar = float.PositiveInfinity;

        // The upper edge of the view meets y = 1 only when it points downward (pitch minus half
        // the FOV above 0); otherwise the far limit stays infinite and no car is treated as past
        // it.
        if (cameraTransform.eulerAngles.x - (Camera.main.fieldOfView / 2) > 0)
        {
            cameraZFar = Mathf.Tan((90 - cameraTransform.eulerAngles.x + (Camera.main.fieldOfView / 2)) * Mathf.Deg2Rad) * (cameraTransform.position.y - 1) + cameraTransform.position.z;
        }

        //Use local player data for position
        if (selfCursorVisible)
        {
            // Once past the remove time, the flag turns off and the cursor is hidden; it is
            // updated one last time this frame and never again.
            if(Time.timeSinceLevelLoad > selfCursorRemoveTime){
                selfCursorVisible = false;
                selfCursorRect.gameObject.SetActive(false);
            }

            UpdateAvatar(selfCursorRect, selfCursorPicRect, GameController.carController.getPosition(), cameraZNear, cameraZFar);            
        }                
        
        UpdateAvatar(opponentCursorRect, opponentCursorPicRect, GameController.opponentController.getPosition(), cameraZNear, cameraZFar);            
        
    }

    /// <summary>
    /// Fills both result panels before the animation plays. Textures are set only when present;
    /// times, countries, car pictures and the win markers are set for each side from didWin.
    /// </summary>
    private void UpdateEndingScreenContents(bool didWin)
    {
        if(ApplicationController.playerImageTexture != null)
        {
            endingUserPicture.texture = ApplicationController.playerImageTexture;
            endingSelfImage.texture = ApplicationController.playerImageTexture;
        }

        if (MultiplayerConnection.GameData.Opponent.PictureTexture != null)
        {
            endingOpponentImage.texture = MultiplayerConnection.GameData.Opponent.PictureTexture;
        }

        endingSafeCoin.text = (MultiplayerConnection.SelectedRoomType.Bet*2).ToString("N0");

        endingUserName.text = DataController.instance.username;
        endingCoinCount.text = DataController.instance.coins.ToString("N0");

        endingSelfName.text = DataController.instance.username;
        endingOpponentName.text = MultiplayerConnection.GameData.Opponent.Name;

        endingSelfWins.text = DataController.instance.wins.ToString();
        endingOpponentWins.text = MultiplayerConnection.GameData.Opponent.Wins.ToString("N0");

        //See if user completed a new high score for the current map and display it
		if (DataController.instance.setHighScoreForDistance (MultiplayerConnection.SelectedRoomType.TargetDistance, GameController.multiplayerSelfFinishTime)) 
        {
            endingSelfNewHighScore.SetActive(true);
        }
        
        // Finish times are in seconds, shown as minutes:seconds:hundredths; 83.456 s becomes
        // 01:23:45.
        TimeSpan t = TimeSpan.FromMilliseconds(GameController.multiplayerSelfFinishTime * 1000);
        endingSelfTime.text = string.Format("{0:00}:{1:00}:{2:00}", t.Minutes, t.Seconds, t.Milliseconds / 10);

        TimeSpan ot = TimeSpan.FromMilliseconds(GameController.multiplayerOpponentFinishTime * 1000);
        endingOpponentTime.text = string.Format("{0:00}:{1:00}:{2:00}", ot.Minutes, ot.Seconds, ot.Milliseconds / 10);

        endingSelfCountry.text = ApplicationController.instance.syncedData.countryName;
        endingOpponentCountry.text = MultiplayerConnection.GameData.Opponent.Country;

        endingSelfCarPicture.texture = MultiplayerConnection.SelfCarPicture;
        endingOpponentCarPicture.texture = MultiplayerConnection.OpponentCarPicture;

        endingSelfWin.SetActive(didWin);
        endingSelfWinBorder.SetActive(didWin);
        endingSelfFlag.SetActive(didWin);

        endingOpponentWin.SetActive(!didWin);
        endingOpponentWinBorder.SetActive(!didWin);
        endingOpponentFlag.SetActive(!didWin);

        // The FG bars show the base stats of the car model and the UG bars show the upgraded
        // values from the race's car data. Each is divided by a per-stat maximum to give a fill
        // between 0 and 1.
        var carData = ApplicationController.getCarWithModel(MultiplayerConnection.CarData.CarModel);

        //Update car stats
        //Self stats
        //Current car
        endingSelfStats.maxSpeedFG.fillAmount = carData.maxSpeed / 260f;
        endingSelfStats.accelerationFG.fillAmount = carData.acceleration / 100f;
        endingSelfStats.handlingFG.fillAmount = carData.handling / 250;
        endingSelfStats.brakingFG.fillAmount = carData.braking / 250;
        endingSelfStats.nitroFG.fillAmount = carData.nitro / 8;
        //Upgrades
        endingSelfStats.maxSpeedUG.fillAmount = MultiplayerConnection.CarData.MaxSpeed / 260f;
        endingSelfStats.accelerationUG.fillAmount = MultiplayerConnection.CarData.Acceleration / 100f;
        endingSelfStats.handlingUG.fillAmount = MultiplayerConnection.CarData.Handling / 250;
        endingSelfStats.brakingUG.fillAmount = MultiplayerConnection.CarData.Braking / 250;
        endingSelfStats.nitroUG.fillAmount = MultiplayerConnection.CarData.Nitro / 8;

        var opponentCarData = ApplicationController.getCarWithModel(MultiplayerConnection.OpponentCarData.CarModel);

        endingOpponentStats.maxSpeedFG.fillAmount = opponentCarData.maxSpeed / 260f;
        endingOpponentStats.accelerationFG.fillAmount = opponentCarData.acceleration / 100f;
        endingOpponentStats.handlingFG.fillAmount = opponentCarData.handling / 250;
        endingOpponentStats.brakingFG.fillAmount = opponentCarData.braking / 250;
        endingOpponentStats.nitroFG.fillAmount = opponentCarData.nitro / 8;

        endingOpponentStats.maxSpeedUG.fillAmount = MultiplayerConnection.OpponentCarData.MaxSpeed / 260f;
        endingOpponentStats.accelerationUG.fillAmount = MultiplayerConnection.OpponentCarData.Acceleration / 100f;
        endingOpponentStats.handlingUG.fillAmount = MultiplayerConnection.OpponentCarData.Handling / 250;
        endingOpponentStats.brakingUG.fillAmount = MultiplayerConnection.OpponentCarData.Braking / 250;
        endingOpponentStats.nitroUG.fillAmount = MultiplayerConnection.OpponentCarData.Nitro / 8;
    }

    /// <summary>
    /// Each side's multiplier widget turns on when its multiplier goes above 1 and off when it
    /// drops below 2. While it is on, its fill follows the remaining time and its label reads, for
    /// example, "x2".
    /// </summary>
    private void UpdateMultipliers()
    {
        //Self multiplier
        if(!selfScoreMultiplierIsActive && GameController.selfScoreMultiplier > 1)
        {
            ToggleMultiplier(true, true);
        }else if(selfScoreMultiplierIsActive && GameController.selfScoreMultiplier < 2)
        {
            ToggleMultiplier(true, false);
        }

        if(selfScoreMultiplierIsActive)
        {
            selfMultiplierFG.fillAmount = GameController.getSelfScoreMultiplierTimeLeftPercent();
            selfMultiplierText.text = "x" + GameController.selfScoreMultiplier;
        }

        //Opponent multiplier
        if (!opponentScoreMultiplierIsActive && GameController.opponentScoreMultiplier > 1)
        {
            ToggleMultiplier(false, true);
        }else if(opponentScoreMultiplierIsActive && GameController.opponentScoreMultiplier < 2)
        {
            ToggleMultiplier(false, false);
        }

        if (opponentScoreMultiplierIsActive)
        {
            opponentMultiplierFG.fillAmount = GameController.getOpponentScoreMultiplierTimeLeftPercent();
            opponentMultiplierText.text = "x" + GameController.opponentScoreMultiplier;
        }
    }

    /// <summary>
    /// Rewrites only the opponent's time on the ending screen, using the same
    /// minutes:seconds:hundredths format as UpdateEndingScreenContents, for a finish time that
    /// arrives after the screen was filled.
    /// </summary>
    public void UpdateOpponentFinishTime(){
        TimeSpan ot = TimeSpan.FromMilliseconds(GameController.multiplayerOpponentFinishTime * 1000);
        endingOpponentTime.text = string.Format("{0:00}:{1:00}:{2:00}", ot.Minutes, ot.Seconds, ot.Milliseconds / 10);
    }

    /// <summary>
    /// Each side's progress is its distance over the target distance, or its score over the target
    /// points in score mode. It is used directly as the vertical anchor, so 500 of 1000 puts the
    /// marker halfway up its column. Self sits at x 0.25 and the opponent at 0.75.
    /// </summary>
    private void UpdateProgress()
    {
        float selfPerc = 0.0f;
        float opponentPerc = 0.0f;

        if (MultiplayerConnection.SelectedRoomType.TargetDistance > 0)
        {
            //Distance mode
            selfPerc = GameController.carController.getDistance() / MultiplayerConnection.SelectedRoomType.TargetDistance;
            opponentPerc = GameController.opponentController.getDistance() / MultiplayerConnection.SelectedRoomType.TargetDistance;
        }else{
            //Score mode
            selfPerc = GameController.selfScore / MultiplayerConnection.SelectedRoomType.TargetPoint;
            opponentPerc = GameController.opponentScore / MultiplayerConnection.SelectedRoomType.TargetPoint;
        }

        var anchorPosition = new Vector2(0.25f, selfPerc);
        progressSelf.anchorMax = anchorPosition;
        progressSelf.anchorMin = anchorPosition;

        anchorPosition = new Vector2(0.75f, opponentPerc);
        progressOpponent.anchorMax = anchorPosition;
        progressOpponent.anchorMin = anchorPosition;
    }

    private void UpdateScores()
    {
        

        //Determine win condition and sets scores    
        bool distanceMulti = (MultiplayerConnection.SelectedRoomType.TargetDistance > 0);

        if(distanceMulti)
        {
            var selfDist = GameController.carController.getDistance();
            var opponentDist = GameController.opponentController.getDistance();

            Debug.Log ("Target Distance: " + MultiplayerConnection.SelectedRoomType.TargetDistance);
            Debug.Log ("Opponent Distance: " + opponentDist);

			// Distances are capped at the target and shown with two decimals, so a car past the
			// line still reads the target value.
			selfDistance.text = string.Format ("{0:0.00}", Mathf.Min (selfDist, MultiplayerConnection.SelectedRoomType.TargetDistance));
			opponentDistance.text = string.Format ("{0:0.00}", Mathf.Min (opponentDist, MultiplayerConnection.SelectedRoomType.TargetDistance)); 

            if(opponentDist > selfDist)
            {
                selfMainContainer.anchoredPosition = new Vector2(0.0f, -79.0f);
                opponentMainContainer.anchoredPosition = new Vector2(0.0f, -15.0f);
            }else{
                selfMainContainer.anchoredPosition = new Vector2(0.0f, -15.0f);
                opponentMainContainer.anchoredPosition = new Vector2(0.0f, -79.0f);
            }
        }
        else
        {
            var selfSc = GameController.selfScore;
            var opponentSc = GameController.opponentScore;

            selfScore.text = string.Format("{0:0}", selfSc);
            opponentScore.text = string.Format("{0:0}", opponentSc);

            if(opponentSc > selfSc)
            {
                selfMainContainer.anchoredPosition = new Vector2(0.0f, -79.0f);
                opponentMainContainer.anchoredPosition = new Vector2(0.0f, -15.0f);
            }else{
                selfMainContainer.anchoredPosition = new Vector2(0.0f, -15.0f);
                opponentMainContainer.anchoredPosition = new Vector2(0.0f, -79.0f);
            }

            // Multipliers are refreshed only in score races; distance races hide those widgets in
            // SetGameType.
            UpdateMultipliers();
        }
    }
}
