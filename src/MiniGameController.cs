/*
 * Runs a prize wheel screen: a horizontal strip of pieces that the player drags left, or starts
 * with a button, to spin. Each spin costs one ticket. startMovement picks the prize before the
 * motion starts. Update moves the strip along an animation curve toward the winning piece, plays
 * tick sounds and mirrors the top pin onto the bottom pin. When the spin time ends, displayResult
 * grants the prize. isBusy stays set until fadeOutBG's fade-out finishes, and the static instance
 * accessor lets static button handlers reach the scene object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CyraRex;
using UnityEngine.UI;
using ArabicSupport;
using I2.Loc;

public class MiniGameController : MonoBehaviour {
	public Color[] colors;
	public float totalLength;
	public MiniGamePieceData[] pieceDatas;
	public Transform container;
	public float topSpeed;
	/// <summary>
	/// Update does nothing unless this is true; display and hide set it.
	/// </summary>
	public static bool isOpen;
	public Text freeTicketLabel;
	public RectTransform pieces;
	public Transform topPin;
	public Transform bottomPin;
	public Vector3 bottomPinOffset;
	public float bottomPinRotationOffset;
	public bool topPinShouldSound;
	public float nextPinSoundTime;
	public static MiniGamePiece activePiece;
	public Image fadeSprite;
	public Image buyTicketSprite;
	public HorizontalLayoutGroup buyTicketLG;
	public Sprite buyTicketsDisabledTexture;
	public GameObject coinRain7Seconds;
	public GameObject coinRain3Seconds;
	public GameObject confettiRain2Seconds;
	/// <summary>
	/// Blocks the back button, swipes and new spins; it is set in startMovement and cleared only at
	/// the end of fadeOutBGAnimation.
	/// </summary>
	public bool isBusy;
	/// <summary>
	/// Time.time at which the current spin began; 0 means no spin is running.
	/// </summary>
	public float hasStartedSpinning;
	public float totalSpinDuration;
	public float spinEndTime;
	public MiniGamePiece winningPiece;
	public float currentWheelVelocity;
	public float finalPos;
	public float startPos;
	public float originalFixedDeltaTime;
	public Text ticketCountLabel;
	public static CarData unlockedCarModel;
	public static CarTire unlockedTireModel;
	public AnimationCurve wheelAnimation;
	public TimeCountDownController freeTicketCountDown;
	
	/// <summary>
	/// Unsubscribing here and subscribing in OnEnable keeps the ticket label updated only while the
	/// object is enabled.
	/// </summary>
	void OnDisable () { DataController.ticketsChanged -= ticketsChanged; }

    void OnEnable () { DataController.ticketsChanged += ticketsChanged; }

	void Start () {
		ticketCountLabel.text = DataController.instance.tickets.ToString();
		piecesRB = pieces.gameObject.GetComponent<Rigidbody2D>();
		originalFixedDeltaTime = Time.fixedDeltaTime;
		lastSpeeds = new List<float>();
	}

	public void buttonBackClicked () {
		if (!isBusy) {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
			hide();
			MenuController.instance.displayActiveScreen();
			MenuSoundController.startMenuMusic();
			// The starter pack icon is shown unless the stored flag says the pack was already
			// received.
			MenuController.instance.starterPackIconGO.SetActive(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsStarterPackReceived", false));
		}
	}

	public void buttonFreeTicketsClicked () {
		// The reward action is registered before the interstitial is requested; it grants one
		// ticket and restarts the free-ticket countdown.
		AdunionEntry.Instance.setAction(() => {
			DataController.instance.tickets++;
			freeTicketCountDown.StartCountDown(freeTicketCountDown.CountDownDuration);
		});
		Adunion4Unity.Instance.showInterstitial("5");
	}

	public void buttonBuyTicketsClicked () {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		TicketStoreController.display();
	}

	public void buttonSwipeClicked () {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		startMovement();
	}

	/// <summary>
	/// This is static, so it reaches the scene object through instance; unlockedCarModel must
	/// already be set by a prize result.
	/// </summary>
	public static void buttonViewCarClicked () {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		instance.hide();
		MenuController.instance.displaySelectedCarModelInGarage(unlockedCarModel.model);
	}

	public static void buttonViewTireClicked () {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		instance.hide();
		ApplicationController.getCarWithModel(unlockedCarModel.model).lastSelectedTire = unlockedTireModel;
		MenuController.instance.displaySelectedCarModelInGarage(unlockedCarModel.model);
	}

    MiniGamePiece chooseWinningPiece () {
		MiniGamePieceData winningPieceData;
		List<MiniGamePieceData> tempPieceDatas = new List<MiniGamePieceData>();
		// Adds each piece's data realCount times, so the draw is weighted; with realCount 3 and 1
		// the odds are 3/4 and 1/4, and realCount 0 excludes a piece.
		for (int i = 0; i < pieceDatas.Length; i++)
			for (int i2 = 0; i2 < pieceDatas[i].realCount; i2++)
				tempPieceDatas.Add(pieceDatas[i]);
		// While guaranteedCarWon is false, the second spin (count 1 before startMovement
		// increments it) is forced to a single car.
		if (!DataController.instance.guaranteedCarWon && DataController.instance.miniGameSpinCount + 1 == 2)
			winningPieceData = new MiniGamePieceData(){type = MiniGamePieceType.CAR, amount = 1};
		else
			winningPieceData = tempPieceDatas[UnityEngine.Random.Range(0, tempPieceDatas.Count)];
		MiniGamePiece[] pieces = gameObject.GetComponentsInChildren<MiniGamePiece>();
		for (int i = 0; i < pieces.Length; i++) {
			// Shuffles the pieces in place so that, when several pieces share the winning type and
			// amount, a random one is returned. The method returns null when none match.
			int i2 = UnityEngine.Random.Range(i, pieces.Length);
			MiniGamePiece pieceTemp = pieces[i];
			pieces[i] = pieces[i2];
			pieces[i2] = pieceTemp;
		}
		for (int i = 0; i < pieces.Length; i++)
			if (pieces[i].data.type == winningPieceData.type && pieces[i].data.amount == winningPieceData.amount)
				return pieces[i];
		return null;
    }

	public void display () {
		Adunion4Unity.Instance.showBannerAd(1);
		GarageCameraController.instance.camera.enabled = false;
		isOpen = true;
		container.gameObject.SetActive(true);
		SharedMenusController.instance.displayMiniGameBG();
		MenuSoundController.stopMenuMusic();
		MenuSoundController.startMiniGameMusic();
		CyraRex.Analytics.LogScreen("Daily Bonus");
	}

	IEnumerator displayResult () {
	    MenuSoundController.stopMiniGameMusic(true);
	    hasStartedSpinning = 0f;
		yield return new WaitForSeconds(1);
	    fadeSprite.enabled = true;
	    fadeSprite.color = new Color(1, 1, 1, 0);
		// activePiece, not winningPiece, decides which prize is awarded below.
		activePiece.scaleAndDisplay();
	    if (activePiece.data.particleGO != null)
		    activePiece.data.particleGO.SetActive(true);
	    if (activePiece.data.type == MiniGamePieceType.COIN) {
		    SharedMenusController.coinChangeAnimationDuration = activePiece.data.waitDuration;
		    DataController.instance.addCoins(activePiece.data.amount, DataController.CoinTransactionType.MINIGAME);
	    }
	    else if (activePiece.data.type == MiniGamePieceType.TICKET)
		    DataController.instance.tickets += activePiece.data.amount;
	    else if (activePiece.data.type == MiniGamePieceType.CAR) {
			// A car prize unlocks the first unpurchased car in list order, or the last car if all
			// are owned.
			unlockedCarModel = getNextLockedCar();
			DataController.instance.setCarPurchased(unlockedCarModel.model, true);
			DataController.instance.lastSelectedCarModel = unlockedCarModel.model;
		}
	    else if (activePiece.data.type == MiniGamePieceType.TIRE) {
			// A tire prize picks a random owned car, then a random tire that car lacks, and
			// selects and purchases it.
			unlockedCarModel = getRandomUnlockedCar();
			unlockedTireModel = getRandomLockedTireForCar(unlockedCarModel);
		    DataController.instance.lastSelectedCarModel = unlockedCarModel.model;
		    DataController.instance.setLastSelectedTiresForCar(unlockedCarModel.model,
			    unlockedTireModel.index);
		    DataController.instance.setGarageItemPurchased(unlockedCarModel.model,
			    unlockedTireModel);
	    }
	    float startTime = Time.time;
	    // Fades to black: alpha equals elapsed time, so it climbs from 0 to about 0.5 over half a
	    // second.
	    while (startTime + .5f > Time.time) {
		    fadeSprite.color = new Color(0, 0, 0, Time.time - startTime);
		    yield return new WaitForEndOfFrame();
	    }
	}

    public static void fadeOutBG (bool startMusic) { instance.StartCoroutine(instance.fadeOutBGAnimation(startMusic)); }

    IEnumerator fadeOutBGAnimation (bool startMusic) {
	    float startTime = Time.time;
	    while (startTime + .5f > Time.time) {
		    // Reverses the fade, with alpha falling from 0.5 to 0 over half a second.
		    fadeSprite.color = new Color(0, 0, 0, startTime + .5f - Time.time);
		    yield return new WaitForEndOfFrame();
	    }
	    fadeSprite.enabled = false;
		// Tweens the strip back to anchored origin, then waits the same 0.5 s before clearing the
		// rain effects and isBusy.
		Go.to(pieces, .5f, new GoTweenConfig().anchoredPosition(new Vector2(0, 0)).setEaseType(GoEaseType.CircInOut));
	    yield return new WaitForSeconds(0.5f);
	    coinRain3Seconds.SetActive(false);
	    coinRain7Seconds.SetActive(false);
	    confettiRain2Seconds.SetActive(false);
	    isBusy = false;
	    if (startMusic)
		    MenuSoundController.startMiniGameMusic();
    }

	public static CarData getNextLockedCar () {
		foreach (CarData car in ApplicationController.instance.cars)
			if (!car.isPurchased)
				return car;
		// Falls back to the last car when every car is purchased.
		return ApplicationController.instance.cars[ApplicationController.instance.cars.Count - 1];
	}

	public static CarTire getRandomLockedTireForCar (CarData car) {
		List<CarTire> lockedTires = new List<CarTire>();
		foreach (CarTire tire in car.availableTires)
			if (!DataController.instance.isGarageItemPurchased(car.model, tire))
				lockedTires.Add(tire);
		if (lockedTires.Count == 0)
			return car.availableTires[car.availableTires.Length - 1];
		return lockedTires[UnityEngine.Random.Range(0, lockedTires.Count)];
	}

	public static CarData getRandomUnlockedCar () {
		List<CarData> unlockedCars = new List<CarData>();
		foreach (CarData car in ApplicationController.instance.cars) {
			// A car is added once per purchased tire, so cars with more owned tires are more
			// likely to be picked; if there are none, cars[0] is returned.
			if (car.isPurchased)
				foreach (CarTire tire in car.availableTires)
					if (DataController.instance.isGarageItemPurchased(car.model, tire))
						unlockedCars.Add(car);
		}
		if (unlockedCars.Count == 0)
			return ApplicationController.instance.cars[0];
		return unlockedCars[UnityEngine.Random.Range(0, unlockedCars.Count)];
	}

	public void hide () {
		Adunion4Unity.Instance.closeBannerAd();
		MenuSoundController.stopMiniGameMusic(false);
		GarageCameraController.instance.camera.enabled = true;
		isOpen = false;
		SharedMenusController.instance.hideMiniGameBG();
		container.gameObject.SetActive(false);
	}

	public void startMovement () {
		if (!isBusy) {
			// Without a ticket, the swipe ends, a popup is shown and the strip snaps back to zero.
			if (DataController.instance.tickets < 1) {
				isSwipeStarted = false;
				PopupController.display(ScriptLocalization.error, ScriptLocalization.noticketsleft);
				PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.GRAY);
				pieces.GetComponent<RectTransform>().localPosition = Vector3.zero;
				return;
			}
			isBusy = true;
			DataController.instance.tickets--;
			float totalSpeeds = 0;
			foreach (float speed in lastSpeeds)
				totalSpeeds += speed;
			float averageSpeed = 0;
			if (lastSpeeds.Count > 0) {
				averageSpeed = totalSpeeds / lastSpeeds.Count;
				averageSpeed = Mathf.Clamp(averageSpeed, -12, -1);
			}
			// Picks a random value between -12 and -8 for topSpeed.
			topSpeed = UnityEngine.Random.Range(-12f, -8f);
			hasStartedSpinning = Time.time;
			// Each spin lasts a random 11 to 14 seconds.
			totalSpinDuration = UnityEngine.Random.Range(11f, 14f);
			spinEndTime = hasStartedSpinning + totalSpinDuration;
			winningPiece = chooseWinningPiece();
			startPos = pieces.anchoredPosition.x;
			// Adds whole laps of the strip plus a random offset; with totalLength 2000 that is
			// floor(10000/2000)=5 laps, so a winning x of 300 with offset 0 gives 10300.
			finalPos = winningPiece.transform.localPosition.x + totalLength * Mathf.FloorToInt(10000f / totalLength) + UnityEngine.Random.Range(-94f, 120f);
			DataController.instance.miniGameSpinCount++;
			CyraRex.Analytics.LogEvent("Minigame", "Won", winningPiece.data.type + " " + winningPiece.data.amount);
		}
	}

	private Rigidbody2D piecesRB;

	private bool isSwipeStarted;
	private float swipeStartWorldPosX;
	private float swipeStartTransformPosX;
	private List<float> lastSpeeds;

	/// <summary>
	/// Handles the drag before the spin so a swipe can start the spin in the same frame.
	/// </summary>
	void Update () {
		if (isOpen) {
			if (!isBusy) {
				if (Input.GetMouseButtonDown(0)) {
					isSwipeStarted = true;
					swipeStartTransformPosX = pieces.position.x;
					swipeStartWorldPosX = MenuController.instance.menuCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.247f)).x;
				}
				else if (isSwipeStarted && Input.GetMouseButton(0)) {
					// Horizontal world-space drag distance since the press; the last 10 samples
					// are kept in lastSpeeds.
					float touchPos = MenuController.instance.menuCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.247f)).x - swipeStartWorldPosX;
					lastSpeeds.Add(touchPos);
					if (lastSpeeds.Count > 10)
						lastSpeeds.RemoveAt(0);
					// Only leftward drags move the strip.
					if (touchPos < 0)
						pieces.position = new Vector3(touchPos + swipeStartTransformPosX, pieces.position.y, pieces.position.z);
				}
				else if (Input.GetMouseButtonUp(0))
					isSwipeStarted = false;
				// Dragging the strip past -100 on the anchored x axis starts the spin
				// automatically.
				if (isSwipeStarted)
					if (pieces.anchoredPosition.x < -100)
						startMovement();
			}
			if (hasStartedSpinning > 0f) {
				if (Time.time < spinEndTime) {
					float lastFrameWheelPos = pieces.anchoredPosition.x;
					// Maps curve progress to position. At curve value 0 the result is startPos; at
					// 1 it is -finalPos whatever startPos was. The modulo wraps it into one lap,
					// and C# keeps the sign, so 10300 ends at -300 with totalLength 2000.
					pieces.anchoredPosition = new Vector2((wheelAnimation.Evaluate((Time.time - hasStartedSpinning) / totalSpinDuration) * -1f * (finalPos + startPos) + startPos) % totalLength, pieces.anchoredPosition.y);
					// Positive while the strip moves left, in anchored units per second.
					currentWheelVelocity = (lastFrameWheelPos - pieces.anchoredPosition.x) / Time.deltaTime;
				}
				else
					StartCoroutine(displayResult());
				if (currentWheelVelocity < 500) {
					// Below 500, a tick plays once per pin swing: the pin must reach 200–350
					// degrees to arm, then pass above 350 or below 20 to sound.
					if (!topPinShouldSound && topPin.localEulerAngles.z > 200f && topPin.localEulerAngles.z < 350)
						topPinShouldSound = true;
					else if (topPinShouldSound && (topPin.localEulerAngles.z < 20 || topPin.localEulerAngles.z > 350)) {
						topPinShouldSound = false;
						MenuSoundController.instance.playFromPool(AudioType.UI_MINIGAMETICK);
					}
				}
				else if (nextPinSoundTime < Time.time) {
					MenuSoundController.instance.playFromPool(AudioType.UI_MINIGAMETICK);
					// At faster speeds, ticks are timed from velocity instead; at 1000 units/s
					// they come every 0.2343 s.
					nextPinSoundTime = Time.time + 234.3f / currentWheelVelocity;
				}
			}
			// Mirrors the top pin vertically by negating its y, rotation and scale, then shifting
			// by bottomPinOffset.
			bottomPin.localPosition = new Vector3(topPin.localPosition.x, -topPin.localPosition.y, topPin.localPosition.z) + bottomPinOffset;
			bottomPin.localEulerAngles = -topPin.localEulerAngles;
			bottomPin.localScale = -topPin.localScale;
		}
	}

	void ticketsChanged () {
		ticketCountLabel.text = DataController.instance.tickets.ToString();
	}


    static MiniGameController _instance;

    /// <summary>
    /// Looked up with FindObjectOfType on first use and cached; it stays null if no controller is
    /// found.
    /// </summary>
    public static MiniGameController instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType(typeof(MiniGameController)) as MiniGameController;
			return _instance;
		}
	}

}
