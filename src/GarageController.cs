/*
 * Runs the garage screen, where the player views one car at a time from ApplicationController's
 * car list. From there the player can buy cars, colours, decals, tires and stat upgrades with
 * coins, edit the licence plate, and continue to the level menu or a multiplayer room. Clicking an
 * option previews it on the car at once. An item that is not owned opens the purchase bar, and
 * then either buyButtonGO commits it or disablePurchaseBar puts back the last owned choice. The
 * shared state is currentCar, currentGarageItem (the pending preview, null when none) and the
 * lastSelectedUsable* fields. Start must call displaySelectedCar before anything that reads
 * currentCar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyraRex;
using Newtonsoft.Json.Linq;

using I2.Loc;

public class GarageController : MonoBehaviour {
	
	/// <summary>
	/// Cached by the instance property on first lookup.
	/// </summary>
	private static GarageController _instance;

	public GameObject containerGO;
	public Cubemap garageReflection;
	public GameObject pickerBGGO;
	public GameObject nextCarGO;
	public GameObject previousCarGO;
	public GameObject currentCarGO;
	public GameObject purchasePriceContainerGO;
	public Text purchasePrice;

	public Image extraLifeSprite;

	public GameObject testDriveGO;
	public Text testDriveText;

	public GameObject nextButtonGO;
	public GameObject backButtonGO;
	public GameObject buyButtonGO;
	public GameObject cancelButtonGO;

	public GameObject upgradesButtonGO;
	public GameObject rimsButtonGO;

	public CarController currentCar;

	public Transform carContainer;
	IEnumerator lastUpgradeAnimationEnumerator;

	public RectTransform highlightMaxSpeed;
	public RectTransform highlightAcceleration;
	public RectTransform highlightHandling;
	public RectTransform highlightBraking;
	public RectTransform highlightNitro;

	public RectTransform barMaxSpeed;
	public RectTransform barAcceleration;
	public RectTransform barHandling;
	public RectTransform barBraking;
	public RectTransform barNitro;

	public RectTransform barMaxSpeedUpgrade;
	public RectTransform barAccelerationUpgrade;
	public RectTransform barHandlingUpgrade;
	public RectTransform barBrakingUpgrade;
	public RectTransform barNitroUpgrade;

	/// <summary>
	/// Position of the shown car in ApplicationController.instance.cars; the next/previous buttons
	/// wrap it around the list.
	/// </summary>
	public int currentCarIndex;

	public delegate void bottomMenuExpandedHandler(bool isExpanded);
	public static event bottomMenuExpandedHandler bottomMenuExpanded;

	public delegate void carChangedHandler(string carModel);
	public static event carChangedHandler carChanged;

	public GameObject carColorPrefab;
	public GameObject carDecalPrefab;
	public GameObject carTirePrefab;

	/// <summary>
	/// Item being previewed while the purchase bar waits for buy or cancel; null when no item
	/// purchase is pending, including while an unbought car is shown.
	/// </summary>
	GarageItem currentGarageItem;

	/// <summary>
	/// Last colour/decal/tire that is free or owned; previews of paid items are reverted to these.
	/// </summary>
	CarColor lastSelectedUsableColor;
	CarDecal lastSelectedUsableDecal;
	CarTire lastSelectedUsableTires;

	/// <summary>
	/// Index of the last purchased car shown; cancelling an unbought car returns here.
	/// </summary>
	int lastSelectedUsableCarIndex;

	/// <summary>
	/// Holds the carData method that raises one stat's upgrade level, chosen in
	/// buttonUpgradeClicked and called only after the coins are taken.
	/// </summary>
	private delegate void IncreaseUpgradeLevelDelegate();

	public Color selectedTabColor;
	public Color normalTabColor;

	public ScrollRect decalDragScrollView;
	public ScrollRect tireDragScrollView;

	public GarageTab colorsTab;
	public GarageTab tiresTab;
	public GarageTab decalsTab;

	/* Colors Tab */
	public static bool isScrollerDragging;

	public Sprite itemUnselectedSprite;
	public	Sprite itemSelectedSprite;

	/// <summary>
	/// Accepts either a GarageItem, which becomes the pending preview, or a CarController, whose
	/// car price is shown without touching currentGarageItem. "N0" formats with group separators
	/// and no decimals, e.g. 12500 becomes "12,500" in an English culture. Tabs and navigation are
	/// hidden so that only buy or cancel can end the purchase state.
	/// </summary>
	private void activatePurchaseBar(System.Object item) {
		purchasePriceContainerGO.SetActive(true);

		if (item is GarageItem){
			purchasePrice.text = ((GarageItem)item).price.ToString("N0");
			currentGarageItem = (GarageItem)item;
		}
		else if(item is CarController)
			purchasePrice.text = ((CarController)item).carData.price.ToString("N0");

		colorsTab.button.SetActive(false);
		decalsTab.button.SetActive(false);
		tiresTab.button.SetActive(false);
		upgradesTab.button.SetActive(false);

		backButtonGO.SetActive(false);
		nextButtonGO.SetActive(false);
		buyButtonGO.SetActive(true);
		cancelButtonGO.SetActive(true);
	}

	/// <summary>
	/// Coroutine that hides all five stat highlights, then slides the chosen one across its bar.
	/// Anchor x equals elapsed/0.4 for 0.5 seconds, so it moves from 0 to about 1.25, then the
	/// widget is hidden and the field cleared.
	/// </summary>
	IEnumerator animateUpgradeHighlight(RectTransform sectionWidget) {
		float start = Time.time;

		highlightAcceleration.gameObject.SetActive(false);
		highlightBraking.gameObject.SetActive(false);
		highlightHandling.gameObject.SetActive(false);
		highlightMaxSpeed.gameObject.SetActive(false);
		highlightNitro.gameObject.SetActive(false);

		sectionWidget.gameObject.SetActive(true);

		while (Time.time < start+0.5f) {
			sectionWidget.anchorMin = new Vector2((Time.time-start)/0.4f, 0.5f);
			sectionWidget.anchorMax = new Vector2((Time.time-start)/0.4f, 0.5f);
			yield return new WaitForEndOfFrame();
		}

		// Cleared so that startUpgradeAnimation does not stop a finished coroutine.
		lastUpgradeAnimationEnumerator = null;
		sectionWidget.gameObject.SetActive(false);
	}

	/// <summary>
	/// Registers the reward first, so that when the interstitial ends the callback grants 1000
	/// coins and restarts the free-coins countdown.
	/// </summary>
	public void buttonFreeCoinsClicked(){
		AdunionEntry.Instance.setAction (delegate() {
			DataController.instance.addCoins(1000, DataController.CoinTransactionType.ADPURCHASE);
			freeCoinsCountDownController.StartCountDown(freeCoinsCountDownController.CountDownDuration);
		});
		Adunion4Unity.Instance.showInterstitial("5");
	}

	public void buttonBuyClicked() {
		// First branch buys the shown car itself; the second buys the pending garage item on an
		// owned car; anything else is a coin shortfall.
		if (!currentCar.carData.isPurchased && DataController.instance.coins >= currentCar.carData.price) {
			currentCar.carData.isPurchased = true;

			// Recording the bought car as the usable one means cancel or later unowned cars fall
			// back to it.
			lastSelectedUsableCarIndex = currentCarIndex;
			DataController.instance.lastSelectedCarModel = currentCar.carData.model;

			DataController.instance.removeCoins(currentCar.carData.price, DataController.CoinTransactionType.CARPURCHASE);
			disablePurchaseBar();

			MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);

			Analytics.LogEvent("Garage", "Car Purchased", currentCar.model);
		}
		else if (currentCar.carData.isPurchased && DataController.instance.coins >= currentGarageItem.price) {
			DataController.instance.setGarageItemPurchased(currentCar.model, currentGarageItem);
			DataController.instance.removeCoins(currentGarageItem.price, DataController.CoinTransactionType.GARAGEITEM);

			currentGarageItem.relatedGameObject.transform.FindChild("purchase").gameObject.SetActive(false);

			if (currentGarageItem is CarColor) {
				Analytics.LogEvent("Garage", "Color Purchased", currentGarageItem.index.ToString());
				if (PGS.IsSignedIn) PGS.IncrementEvent("YOUR_PGS_EVENT_ID_COLOR_PURCHASED", 1);

				// Must be set before disablePurchaseBar, which reapplies lastSelectedUsable*;
				// otherwise the just-bought item would be swapped back to the old one.
				lastSelectedUsableColor = (CarColor)currentGarageItem;
				currentCar.carData.lastSelectedColor = (CarColor)currentGarageItem;
			}
			else if (currentGarageItem is CarDecal) {
				Analytics.LogEvent("Garage", "Decal Purchased", currentGarageItem.index.ToString());
				if (PGS.IsSignedIn) PGS.IncrementEvent("YOUR_PGS_EVENT_ID_DECAL_PURCHASED", 1);

				lastSelectedUsableDecal = (CarDecal)currentGarageItem;
				currentCar.carData.lastSelectedDecal = (CarDecal)currentGarageItem;
			}
			else if (currentGarageItem is CarTire) {
				Analytics.LogEvent("Garage", "Tire Purchased", currentGarageItem.index.ToString());
				if (PGS.IsSignedIn) PGS.IncrementEvent("YOUR_PGS_EVENT_ID_TIRE_PURCHASED", 1);

				lastSelectedUsableTires = (CarTire)currentGarageItem;
				currentCar.carData.lastSelectedTire = (CarTire)currentGarageItem;
			}

			disablePurchaseBar();

			MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
		}
		else {
			// Shortfall is the price of whichever thing was being bought minus current coins, e.g.
			// price 25000 with 3000 coins gives 22000.
			int coinNeeded;

			if (currentCar.carData.isPurchased)
				coinNeeded = currentGarageItem.price-DataController.instance.coins;
			else
				coinNeeded = currentCar.carData.price-DataController.instance.coins;

			PopupController.display(ScriptLocalization.error,ScriptLocalization.notenoughcoinsforitem);
			PopupController.addButton(ScriptLocalization.ok, delegate() {
				StoreController.instance.display();

				// A shortfall of 20000 or more also switches the store to its paid tab.
				if (coinNeeded>=20000)
					StoreController.instance.tabPaidClicked();
			}, PopupButtonColor.GRAY);
		}
	}

	/// <summary>
	/// An unbought car is abandoned by reloading the last usable car; an item preview is undone by
	/// reapplying the usable item of the same kind.
	/// </summary>
	public void buttonCancelClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		if (!currentCar.carData.isPurchased) {
			currentCarIndex = lastSelectedUsableCarIndex;
			displaySelectedCar();
		}
		else {
			if (currentGarageItem is CarColor)
				setCarColor(currentCar, lastSelectedUsableColor);
			else if (currentGarageItem is CarTire)
				setCarTire(currentCar, lastSelectedUsableTires);
			else if (currentGarageItem is CarDecal) 
				setCarDecal(currentCar, lastSelectedUsableDecal);
		}

		disablePurchaseBar();
	}

	/// <summary>
	/// Proceeds only when the colour is not already the pending preview, and either differs from
	/// the saved colour or a preview is pending. So clicking the saved colour while previewing a
	/// paid one reverts to it, while clicking it with nothing pending does nothing.
	/// </summary>
	public void buttonColorClicked(CarColor color) {
		if (currentGarageItem != color && (currentCar.carData.lastSelectedColor != color || currentGarageItem != null)) {
			MenuSoundController.instance.playFromPool(AudioType.UI_SPRAY);

			// A price of 0 counts as owned. Unowned colours are only previewed, leaving
			// lastSelectedUsableColor and carData unchanged.
			if (color.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, color)) {
				activatePurchaseBar(color);
			}
			else {
				lastSelectedUsableColor = color;
				currentCar.carData.lastSelectedColor = color;

				disablePurchaseBar();
			}

			// Applied in both cases, so the car shows the colour even while it is only a preview.
			setCarColor(currentCar, color);
		}
	}

	/// <summary>
	/// Same selection rules as buttonColorClicked, applied to decals.
	/// </summary>
	public void buttonDecalClicked(CarDecal decal) {
		if (currentGarageItem != decal && (currentCar.carData.lastSelectedDecal != decal || currentGarageItem != null)) {
			MenuSoundController.instance.playFromPool(AudioType.UI_STICKER);

			if (decal.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, decal)) {
				activatePurchaseBar(decal);
			}
			else {
				lastSelectedUsableDecal = decal;
				currentCar.carData.lastSelectedDecal = decal;

				disablePurchaseBar();
			}

			setCarDecal(currentCar, decal);
		}
	}

	public void buttonNextCarClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		// Wraps forward, e.g. with 5 cars index 4 becomes 0.
		currentCarIndex = (currentCarIndex + 1) % ApplicationController.instance.cars.Count;

		displaySelectedCar();
	}

	public void buttonNextClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		ApplicationController.selectedCar = currentCar.model;

		// Built from the saved selections in carData, which never hold an unpurchased preview.
		MultiplayerConnection.CarData = new MultiPlayerCarData (
			currentCar.model, 
			currentCar.carData.lastSelectedColor.index, 
			currentCar.carData.lastSelectedDecal.index, 
			currentCar.carData.lastSelectedTire.index,
			currentCar.carData.upgradedMaxSpeed, 
			currentCar.carData.upgradedBraking, 
			currentCar.carData.upgradedHandling,
			currentCar.carData.upgradedAcceleration, 
			currentCar.carData.upgradedNitro
		);
		
		instance.hide();

		// Continues to the room list in multiplayer and to the level menu otherwise.
		if (ApplicationController.gameType == GameType.MULTIPLAYER)
			MultiPlayerRoomsController.instance.Display();
		else
			LevelMenuController.instance.display();
	}

	public void buttonPreviousCarClicked() {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		// Adding the count before the modulo keeps the result non-negative, e.g. with 5 cars index
		// 0 becomes (0-1+5)%5 = 4.
		currentCarIndex = (currentCarIndex - 1 + ApplicationController.instance.cars.Count) % ApplicationController.instance.cars.Count;

		displaySelectedCar();
	}

	/// <summary>
	/// Same selection rules as buttonColorClicked, applied to tires.
	/// </summary>
	public void buttonTireClicked(CarTire tire) {
		if (currentGarageItem != tire && (currentCar.carData.lastSelectedTire != tire || currentGarageItem != null)) {
			MenuSoundController.instance.playFromPool(AudioType.UI_WRENCH);

			if (tire.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, tire)) {
				activatePurchaseBar(tire);
			}
			else {
				lastSelectedUsableTires = tire;
				currentCar.carData.lastSelectedTire = tire;

				disablePurchaseBar();
			}

			setCarTire(currentCar, tire);
		}
	}

	/// <summary>
	/// Recognised keys are "maxSpeed", "acceleration", "handling" and "braking"; any other string,
	/// including "nitro", falls to the nitro case. A stat already at its maximum level returns
	/// before any coins or animation.
	/// </summary>
	public void buttonUpgradeClicked(string upgradeType) {
		int upgradePrice;
		IncreaseUpgradeLevelDelegate upgradeLevelDelegate;

		switch (upgradeType) {
			case "maxSpeed":
				if (currentCar.carData.maxSpeedUpgradeLevel >= currentCar.carData.maxSpeedMaxUpgrades)
					return;

				upgradePrice = currentCar.carData.upgradeMaxSpeedPrice;
				upgradeLevelDelegate = currentCar.carData.increaseMaxSpeedUpgradeLevel;

				startUpgradeAnimation(highlightMaxSpeed);
				break;
			case "acceleration":
				if (currentCar.carData.accelerationUpgradeLevel >= currentCar.carData.accelerationMaxUpgrades)
					return;

				upgradePrice = currentCar.carData.upgradeAccelerationPrice;
				upgradeLevelDelegate = currentCar.carData.increaseAccelerationUpgradeLevel;

				startUpgradeAnimation(highlightAcceleration);
				break;
			case "handling":
				if (currentCar.carData.handlingUpgradeLevel >= currentCar.carData.handlingMaxUpgrades)
					return;

				upgradePrice = currentCar.carData.upgradeHandlingPrice;
				upgradeLevelDelegate = currentCar.carData.increaseHandlingUpgradeLevel;

				startUpgradeAnimation(highlightHandling);
				break;
			case "braking":
				if (currentCar.carData.brakingUpgradeLevel >= currentCar.carData.brakingMaxUpgrades)
					return;

				upgradePrice = currentCar.carData.upgradeBrakingPrice;
				upgradeLevelDelegate = currentCar.carData.increaseBrakingUpgradeLevel;

				startUpgradeAnimation(highlightBraking);
				break;
			default:
			if (currentCar.carData.nitroUpgradeLevel >= currentCar.carData.nitroMaxUpgrades)
					return;

				upgradePrice = currentCar.carData.upgradeNitroPrice;
				upgradeLevelDelegate = currentCar.carData.increaseNitroUpgradeLevel;

				startUpgradeAnimation(highlightNitro);
			break;
		}

		// Coins are removed before the level rises, then the bars and price labels are redrawn
		// from the new carData values.
		if (DataController.instance.coins >= upgradePrice) {
			DataController.instance.removeCoins(upgradePrice, DataController.CoinTransactionType.CARUPGRADE);

			upgradeLevelDelegate();

			updateCarStats();
			updateCarUpgrades();

			MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
		} 
		else {
			displayInsufficentCreditsForUpgradeMessage(upgradePrice - DataController.instance.coins);
		}
	}

	void checkHighlights() {
		// The share-car hint shows only after the first launch and when the last showing is older
		// than 2*30*24*60*60 = 5,184,000, sixty days if the timestamp counts seconds. The stamp is
		// updated first, so the hint appears once per window.
		if ((DataController.instance.launchCount > 1) && DataController.instance.featureUsageShareCar < (Utilities.currentTimestamp - 2 * 30 * 24 * 60 * 60)) {
			DataController.instance.featureUsageShareCar = Utilities.currentTimestamp;
			HighlightController.show (shareIcon, 50, ScriptLocalization.featureCarShareTitle, ScriptLocalization.featureCarShareDescription);
		}
	}

	/// <summary>
	/// Decal and tire buttons sit under the first child of their tab container, and colour buttons
	/// sit directly under it. Unity's Destroy takes effect at the end of the frame, and the update*
	/// methods build only into an empty holder, so the lists are rebuilt for the new car when a tab
	/// is opened later.
	/// </summary>
	void cleanDecalsTiresColors() {
		/* Clean Decals */
		Transform tempHolder = decalsTab.container.transform.GetChild(0);

		for (int i=tempHolder.childCount-1; i>=0; i--)
			Destroy (tempHolder.GetChild(i).gameObject);

		/* Clean Colors */
		for (int i=colorsTab.container.transform.childCount-1; i>=0; i--)
			Destroy (colorsTab.container.transform.GetChild(i).gameObject);

		/* Clean Tires */
		tempHolder = tiresTab.container.transform.GetChild(0);

		for (int i=tempHolder.childCount-1; i>=0; i--)
			Destroy (tempHolder.GetChild(i).gameObject);
	}

	/// <summary>
	/// Does nothing for a tab that is already closed. The collapse event fires only while the
	/// garage container is visible.
	/// </summary>
	public void closeTab(GarageTab tab) {
		if (tab.container.activeSelf) {
			tab.container.SetActive(false);
			tab.highlight.SetActive(false);

			pickerBGGO.SetActive(false);

			tab.icon.color = normalTabColor;

			if (containerGO.activeSelf && bottomMenuExpanded != null)
				bottomMenuExpanded(false);
		}
	}

	public void deactivateAllTabs() {
		closeTab(colorsTab);
		closeTab(decalsTab);
		closeTab(upgradesTab);
		closeTab(tiresTab);
	}

	/// <summary>
	/// Ends purchase mode: restores tabs and navigation, then reapplies the usable item of the
	/// pending kind, which undoes an unbought preview. Clearing currentGarageItem last matters,
	/// because the type checks above read it.
	/// </summary>
	void disablePurchaseBar() {
		purchasePriceContainerGO.SetActive(false);

		colorsTab.button.SetActive(true);
		decalsTab.button.SetActive(true);
		tiresTab.button.SetActive(true);
		upgradesTab.button.SetActive(true);

		backButtonGO.SetActive(true);
		nextButtonGO.SetActive(true);
		buyButtonGO.SetActive(false);
		cancelButtonGO.SetActive(false);

		if (currentGarageItem is CarColor)
			setCarColor(currentCar, lastSelectedUsableColor);
		if (currentGarageItem is CarDecal)
			setCarDecal(currentCar, lastSelectedUsableDecal);
		if (currentGarageItem is CarTire)
			setCarTire(currentCar, lastSelectedUsableTires);

		currentGarageItem = null;
	}

	/// <summary>
	/// Shows the screen for the car already loaded by displaySelectedCar. An unbought car reopens
	/// its purchase bar straight away.
	/// </summary>
	public void display() {

		freeCoinsGarageGO.SetActive (true);
		MenuController.menuState = MenuState.CARSELECT;
		SharedMenusController.instance.signInActive = false;
        containerGO.SetActive(true);

		nextCarGO.SetActive(true);
		previousCarGO.SetActive(true);

		if (!currentCar.carData.isPurchased)
			activatePurchaseBar(currentCar);
		
		shareIconGO.SetActive(true);

		checkHighlights ();

		Analytics.LogScreen("Car Selection");
	}

	/// <summary>
	/// Uses the last car whose model matches; an unknown model falls back to index 0.
	/// </summary>
	public void displayCarModel(string model) {
		currentCarIndex = 0;

		for (int i=0; i<ApplicationController.instance.cars.Count; i++) {
			if (ApplicationController.instance.cars[i].model == model)
				currentCarIndex = i;
		}

		displaySelectedCar();
	}

	/// <summary>
	/// Same popup flow as the shortfall branch of buttonBuyClicked, with the upgrade message; 20000
	/// or more opens the paid store tab.
	/// </summary>
	void displayInsufficentCreditsForUpgradeMessage(int coinsNeeded) {
		PopupController.display(ScriptLocalization.error,ScriptLocalization.notenoughcoinsforupgrade);
		PopupController.addButton(ScriptLocalization.ok, delegate() {
			StoreController.instance.display();

			if (coinsNeeded>=20000)
				StoreController.instance.tabPaidClicked();
		}, PopupButtonColor.GRAY);
	}

	/// <summary>
	/// Replaces the showroom car with a fresh instance of the prefab at "Cars/&lt;model&gt;" under
	/// Resources, then resets everything that depends on it. The purchase-bar state is decided
	/// last, from whether the car is owned.
	/// </summary>
	void displaySelectedCar() {
		
		if (currentCarGO != null)
			Destroy(currentCarGO);

		currentCarGO = (GameObject)Instantiate(Resources.Load("Cars/" + ApplicationController.instance.cars[currentCarIndex].model) as GameObject);
		currentCar = currentCarGO.GetComponent<CarController>();

		// Collider and rigidbody are removed so the showroom copy takes no part in physics, and
		// the in-game shadow is hidden.
		Destroy(currentCarGO.GetComponent<BoxCollider>());
		Destroy(currentCarGO.GetComponent<Rigidbody>());
		currentCar.shadowGameTransform.gameObject.SetActive(false);

		currentCarGO.transform.parent = carContainer;

		currentCarGO.transform.localPosition = Vector3.zero;
		currentCarGO.transform.localEulerAngles = Vector3.zero;

		// The saved choices become the usable fallbacks for any preview on this car.
		lastSelectedUsableColor = currentCar.carData.lastSelectedColor;
		lastSelectedUsableDecal = currentCar.carData.lastSelectedDecal;
		lastSelectedUsableTires = currentCar.carData.lastSelectedTire;

		currentCar.turnStopsOn();
		currentCar.setPlate(currentCar.plate);

		updateCarStats();
		cleanDecalsTiresColors();
		updateCarUpgrades();

		setCarDecal(currentCar, lastSelectedUsableDecal);
		setCarTire(currentCar, lastSelectedUsableTires);
		setCarColor(currentCar, lastSelectedUsableColor);

		// Cars without an extra life show the icon at 0.2 alpha instead of full white.
		if (ApplicationController.getCarWithModel(currentCar.model).hasExtraLife)
			extraLifeSprite.color = Color.white;
		else
			extraLifeSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);

		shareIcon.gameObject.SetActive (ApplicationController.getCarWithModel (currentCar.model).isPurchased);

		// Test-drive text replaces "%1" with the remaining hours, e.g. 5 hours gives the
		// description with "5" inserted.
		if (DataController.instance.hoursLeftForFreeCar(currentCar.model)>0) {
			testDriveGO.SetActive(true);
			testDriveText.text = ScriptLocalization.freecardescription.Replace("%1", DataController.instance.hoursLeftForFreeCar(currentCar.model).ToString());
		}
		else
			testDriveGO.SetActive(false);

		if (currentCar.carData.isPurchased) {
			lastSelectedUsableCarIndex = currentCarIndex;
			DataController.instance.lastSelectedCarModel = currentCar.carData.model;

			disablePurchaseBar();
		}
		else {
			// Tabs are closed so no option can be previewed while an unbought car is on show.
			deactivateAllTabs();
			activatePurchaseBar(currentCar);
		}

		if (carChanged != null)
			carChanged(currentCar.model); 
	}

	/// <summary>
	/// Linear searches mapping a UI button back to its option on the current car; they return null
	/// when no option owns that object.
	/// </summary>
	CarColor getCarColorByGameObject(GameObject go) {
		for(int i=0; i<currentCar.carData.availableColors.Length; i++) {
			if (currentCar.carData.availableColors[i].relatedGameObject == go)
				return currentCar.carData.availableColors[i];
		}

		return null;
	}

	CarDecal getCarDecalByGameObject(GameObject go) {
		for(int i=0; i<currentCar.carData.availableDecals.Length; i++) {
			if (currentCar.carData.availableDecals[i].relatedGameObject == go)
				return currentCar.carData.availableDecals[i];
		}

		return null;
	}

	CarTire getCarTireByGameObject(GameObject go) {
		for(int i=0; i<currentCar.carData.availableTires.Length; i++) {
			if (currentCar.carData.availableTires[i].relatedGameObject == go)
				return currentCar.carData.availableTires[i];
		}

		return null;
	}

	/// <summary>
	/// Returns null when the object is none of the four tab buttons.
	/// </summary>
	public GarageTab getTabByGameobject(GameObject go) {
		if (colorsTab.button == go) return colorsTab;
		if (decalsTab.button == go) return decalsTab;
		if (upgradesTab.button == go) return upgradesTab;
		if (tiresTab.button == go) return tiresTab;

		return null;
	}

	/// <summary>
	/// Leaves the purchase bar cleared, so any unbought preview is reverted when leaving the
	/// garage.
	/// </summary>
	public void hide() {
		freeCoinsGarageGO.SetActive (false);
		containerGO.SetActive(false);

		deactivateAllTabs();
		disablePurchaseBar();

		nextCarGO.SetActive(false);
		previousCarGO.SetActive(false);
	}

	/// <summary>
	/// The plate handler is attached only while this component is enabled, and is detached in the
	/// matching OnDisable.
	/// </summary>
	void OnDisable() {
		PlateCollider.plateClicked -= new PlateCollider.plateClickedDelegate(plateClicked);
	}

	void OnEnable() {
		PlateCollider.plateClicked += new PlateCollider.plateClickedDelegate(plateClicked);
	}

	/// <summary>
	/// All of the work runs before the first yield, so StartCoroutine finishes opening the tab in
	/// the same call. Each list is built for the current car only when its container is empty. The
	/// tires tab also moves the camera to the tire view.
	/// </summary>
	public IEnumerator openTab(GarageTab tab) {
		if (bottomMenuExpanded != null)
			bottomMenuExpanded(true);

		switch (tab.type) {
			case GarageTabType.Color:
				updateCarColors();
				break;
			case GarageTabType.Decal:
				updateCarDecals();
				decalDragScrollView.content.anchoredPosition = new Vector2(1500, -51);
				break;
			case GarageTabType.Tires:
				updateCarTires();
				GarageCameraController.instance.setCameraType(CameraType.TIRE);
				tireDragScrollView.content.anchoredPosition = new Vector2(1500, -51);
				break;
			case GarageTabType.Upgrades:
			break;
		}

		tab.container.SetActive(true);
		tab.highlight.SetActive(true);

		pickerBGGO.SetActive(true);

		tab.icon.color = selectedTabColor;

		yield return false;
	}

	/// <summary>
	/// Static, and non-null only while the plate keyboard is open; Update polls it each frame.
	/// </summary>
	static public TouchScreenKeyboard keyboard;

	/// <summary>
	/// Ignores clicks while a keyboard is already open. Otherwise it moves the camera to the plate
	/// and opens the keyboard prefilled with the current plate.
	/// </summary>
	void plateClicked() {
		if (keyboard == null) {
			GarageCameraController.instance.setCameraType(CameraType.PLATE);
			TouchScreenKeyboard.hideInput = false;
			keyboard = TouchScreenKeyboard.Open(currentCar.plate);
		}
	}

	public void scrollerDragFinished() {
		isScrollerDragging = false;
	}

	public void scrollerDragStarted() {
		isScrollerDragging = true;
	}

	/// <summary>
	/// Applies the colour to the car, then marks it as the only selected entry. Entries whose
	/// isselected is null, because their buttons were never built, are skipped.
	/// </summary>
	void setCarColor(CarController car, CarColor col) {
		car.setColor(col);
		
		foreach(CarColor color in car.carData.availableColors) {
			if (color.isselected != null)
				color.isselected.sprite = itemUnselectedSprite;
		}

		if (col.isselected != null)
			col.isselected.sprite = itemSelectedSprite;
	}

	/// <summary>
	/// Same selection marking as setCarColor, applied to decals.
	/// </summary>
	void setCarDecal(CarController car, CarDecal decal) {
		car.setDecal(decal);

		foreach(CarDecal iDecal in car.carData.availableDecals) {
			if (iDecal.isselected != null)
				iDecal.isselected.sprite = itemUnselectedSprite;
		}
		
		if (decal.isselected != null)
			decal.isselected.sprite = itemSelectedSprite;
	}

	/// <summary>
	/// Same selection marking as setCarColor, applied to tires.
	/// </summary>
	void setCarTire(CarController car, CarTire tire) {
		car.setTires(tire);
		
		foreach(CarTire iTire in car.carData.availableTires) {
			if (iTire.isselected != null)
				iTire.isselected.sprite = itemUnselectedSprite;
		}

		if (tire.isselected != null)
			tire.isselected.sprite = itemSelectedSprite;
	}

	/// <summary>
	/// Restores the last saved car model and sets the reflection cubemap as the global
	/// "_ReflectionTex" used by shaders.
	/// </summary>
	void Start() {
		currentCarIndex = ApplicationController.getCarWithModel(DataController.instance.lastSelectedCarModel).index;

		Shader.SetGlobalTexture("_ReflectionTex", garageReflection);

		displaySelectedCar();
	}

	/// <summary>
	/// Stops any running highlight first, so only one stat highlight animates at a time.
	/// </summary>
	void startUpgradeAnimation(RectTransform rect) {
		if (lastUpgradeAnimationEnumerator != null)
			StopCoroutine(lastUpgradeAnimationEnumerator);

		lastUpgradeAnimationEnumerator = animateUpgradeHighlight(rect);
		StartCoroutine(lastUpgradeAnimationEnumerator);
	}

	/// <summary>
	/// Clicking an open tab closes it. Clicking a closed tab first closes all four, so at most one
	/// is open.
	/// </summary>
	public void tabClicked(GameObject go) {
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);

		GarageTab tab = getTabByGameobject(go);

		if (tab.container.activeSelf)
			closeTab(tab);
		else {
			deactivateAllTabs();
			StartCoroutine(openTab(tab));
		}
	}

	public void tireDragFinished() {
		isScrollerDragging = false;
	}

	public void tireDragStarted() {
		isScrollerDragging = true;
	}

	void Update() {
		if (keyboard != null) {
			// Mirrors the typed text onto the plate each frame, cut to 11 characters, e.g. a
			// 14-character entry shows only its first 11.
			currentCar.setPlate(keyboard.text.Substring(0, keyboard.text.Length <= 11 ? keyboard.text.Length : 11));

			// Once the keyboard closes, the reference is dropped, the camera returns to the garage
			// view and the final plate is logged.
			if (!keyboard.active) {
				keyboard = null;
				GarageCameraController.instance.setCameraType(CameraType.GARAGE);

				Analytics.LogEvent("Garage", "Plate Changed", currentCar.plate);
			}
		}
	}

	/// <summary>
	/// Each button's lambda captures col declared inside the loop, so every listener refers to its
	/// own colour, not the last one. The "purchase" badge shows for priced items not yet bought for
	/// this model.
	/// </summary>
	void updateCarColors() {
		if (colorsTab.container.transform.childCount <= 0) {
			for (int i=0; i<currentCar.carData.availableColors.Length; i++) {
				CarColor col = currentCar.carData.availableColors[i];
				col.index = i;
			}
			
			for (int i=0; i<currentCar.carData.availableColors.Length; i++) {
				CarColor col = currentCar.carData.availableColors[i];
				col.index = i;

				GameObject newColorGO = Utilities.AddChild(colorsTab.container, carColorPrefab);

				newColorGO.GetComponent<Button>().onClick.AddListener(
					() => { buttonColorClicked(col); }
				);

				col.relatedGameObject = newColorGO;
				newColorGO.GetComponent<Image>().color = col.color;

				if (col.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, col)) {
					newColorGO.transform.FindChild("purchase").gameObject.SetActive(true);
				}
				else {
					newColorGO.transform.FindChild("purchase").gameObject.SetActive(false);
				}

				col.isselected = newColorGO.transform.FindChild("isselected").GetComponent<Image>();
			}
		}
	}

	/// <summary>
	/// Decal buttons go under the first child of the decals container and take their icon from
	/// "Decals/&lt;folder&gt;/icon".
	/// </summary>
	void updateCarDecals() {
		Transform tempHolder = decalsTab.container.transform.GetChild(0);

		int decalCount = tempHolder.childCount;

		if (decalCount <= 0) {
			for (int i=decalCount-1; i>=0; i--)
				Destroy (tempHolder.GetChild(i).gameObject);

			for (int i=0; i<currentCar.carData.availableDecals.Length; i++) {
				CarDecal decal = currentCar.carData.availableDecals[i];
				decal.index = i;
			}

			for (int i=0; i<currentCar.carData.availableDecals.Length; i++) {
				CarDecal decal = currentCar.carData.availableDecals[i];
				decal.index = i;

				GameObject tempButtonGO = Utilities.AddChild(tempHolder.gameObject, carDecalPrefab);

				tempButtonGO.GetComponent<Button>().onClick.AddListener(
					() => { buttonDecalClicked(decal); }
				);


				decal.relatedGameObject = tempButtonGO;
				tempButtonGO.GetComponent<RawImage>().texture = Resources.Load("Decals/" + decal.folder + "/icon") as Texture2D;

				if (decal.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, decal))
					tempButtonGO.transform.FindChild("purchase").gameObject.SetActive(true);
				else
					tempButtonGO.transform.FindChild("purchase").gameObject.SetActive(false);

				decal.isselected = tempButtonGO.transform.FindChild("isselected").GetComponent<Image>();
			}
		}
	}

	/// <summary>
	/// Each bar's width is the stat over a fixed full-scale value (260, 100, 250, 250, 8), so, for
	/// example, a maxSpeed of 260 fills the bar. The second set draws the upgraded values, so the
	/// gap shows what upgrades add.
	/// </summary>
	void updateCarStats() {
		barMaxSpeed.anchorMax = new Vector2(currentCar.carData.maxSpeed/260, 1);
		barAcceleration.anchorMax = new Vector2(currentCar.carData.acceleration/100, 1);
		barHandling.anchorMax = new Vector2(currentCar.carData.handling/250, 1);
		barBraking.anchorMax = new Vector2(currentCar.carData.braking/250, 1);
		barNitro.anchorMax = new Vector2(currentCar.carData.nitro/8, 1);

		barMaxSpeedUpgrade.anchorMax = new Vector2(currentCar.carData.upgradedMaxSpeed/260, 1);
		barAccelerationUpgrade.anchorMax = new Vector2(currentCar.carData.upgradedAcceleration/100, 1);
		barHandlingUpgrade.anchorMax = new Vector2(currentCar.carData.upgradedHandling/250, 1);
		barBrakingUpgrade.anchorMax = new Vector2(currentCar.carData.upgradedBraking/250, 1);
		barNitroUpgrade.anchorMax = new Vector2(currentCar.carData.upgradedNitro/8, 1);
	}

	/// <summary>
	/// Tire buttons go under the first child of the tires container and take their icon from
	/// "Tires/&lt;folder&gt;/icon". Their listeners capture a per-iteration variable, as with
	/// colours.
	/// </summary>
	void updateCarTires() {
		Transform tempHolder = tiresTab.container.transform.GetChild(0);

		if (tempHolder.childCount <= 0) {
			for (int i=0; i<currentCar.carData.availableTires.Length; i++) {
				CarTire tire = currentCar.carData.availableTires[i];
				tire.index = i;
			}

			for (int i=0; i<currentCar.carData.availableTires.Length; i++) {
				CarTire tire = currentCar.carData.availableTires[i];
				tire.index = i;

				GameObject tempButtonGO = Utilities.AddChild(tempHolder.gameObject, carTirePrefab);

				tempButtonGO.GetComponent<Button>().onClick.AddListener(
					() => { buttonTireClicked(tire); }
				);

				tire.relatedGameObject = tempButtonGO;
				tempButtonGO.GetComponent<RawImage>().texture = Resources.Load("Tires/" + tire.folder + "/icon") as Texture2D;

				if (tire.price > 0 && !DataController.instance.isGarageItemPurchased(currentCar.model, tire))
					tempButtonGO.transform.FindChild("purchase").gameObject.SetActive(true);
				else
					tempButtonGO.transform.FindChild("purchase").gameObject.SetActive(false);

				tire.isselected = tempButtonGO.transform.FindChild("isselected").GetComponent<Image>();
			}
		}
	}

	/// <summary>
	/// For each of the five stats, a maxed stat hides its coin and percent widgets and shows the
	/// grey "max reached" text. Otherwise it shows the next upgrade price in amber.
	/// </summary>
	void updateCarUpgrades() {
		if (currentCar.carData.maxSpeedUpgradeLevel >= currentCar.carData.maxSpeedMaxUpgrades) {
			upgradeMaxSpeedCoinSprite.SetActive(false);
			upgradeMaxSpeedPercent.SetActive(false);
			upgradeMaxSpeedCoinLabel.text = ScriptLocalization.maxreached;
			upgradeMaxSpeedCoinLabel.color = new Color(0.54f,0.54f,0.54f);
		}
		else {
			upgradeMaxSpeedCoinSprite.SetActive(true);
			upgradeMaxSpeedPercent.SetActive(true);
			upgradeMaxSpeedCoinLabel.text = currentCar.carData.upgradeMaxSpeedPrice.ToString("N0");
			upgradeMaxSpeedCoinLabel.color = new Color(1,0.76f,0);
		}

		if (currentCar.carData.accelerationUpgradeLevel >= currentCar.carData.accelerationMaxUpgrades) {
			upgradeAccelerationCoinSprite.SetActive(false);
			upgradeAccelerationPercent.SetActive(false);
			upgradeAccelerationCoinLabel.text = ScriptLocalization.maxreached;
			upgradeAccelerationCoinLabel.color = new Color(0.54f,0.54f,0.54f);
		}
		else {
			upgradeAccelerationCoinSprite.SetActive(true);
			upgradeAccelerationPercent.SetActive(true);
			upgradeAccelerationCoinLabel.text = currentCar.carData.upgradeAccelerationPrice.ToString("N0");
			upgradeAccelerationCoinLabel.color = new Color(1,0.76f,0);
		}

		if (currentCar.carData.handlingUpgradeLevel >= currentCar.carData.handlingMaxUpgrades) {
			upgradeHandlingCoinSprite.SetActive(false);
			upgradeHandlingPercent.SetActive(false);
			upgradeHandlingCoinLabel.text = ScriptLocalization.maxreached;
			upgradeHandlingCoinLabel.color = new Color(0.54f,0.54f,0.54f);
		}
		else {
			upgradeHandlingCoinSprite.SetActive(true);
			upgradeHandlingPercent.SetActive(true);
			upgradeHandlingCoinLabel.text = currentCar.carData.upgradeHandlingPrice.ToString("N0");
			upgradeHandlingCoinLabel.color = new Color(1,0.76f,0);
		}

		if (currentCar.carData.brakingUpgradeLevel >= currentCar.carData.brakingMaxUpgrades) {
			upgradeBrakingCoinSprite.SetActive(false);
			upgradeBrakingPercent.SetActive(false);
			upgradeBrakingCoinLabel.text = ScriptLocalization.maxreached;
			upgradeBrakingCoinLabel.color = new Color(0.54f,0.54f,0.54f);
		}
		else {
			upgradeBrakingCoinSprite.SetActive(true);
			upgradeBrakingPercent.SetActive(true);
			upgradeBrakingCoinLabel.text = currentCar.carData.upgradeBrakingPrice.ToString("N0");
			upgradeBrakingCoinLabel.color = new Color(1,0.76f,0);
		}

		if (currentCar.carData.nitroUpgradeLevel >= currentCar.carData.nitroMaxUpgrades) {
			upgradeNitroCoinSprite.SetActive(false);
			upgradeNitroPercent.SetActive(false);
			upgradeNitroCoinLabel.text = ScriptLocalization.maxreached;
			upgradeNitroCoinLabel.color = new Color(0.54f,0.54f,0.54f);
		}
		else {
			upgradeNitroCoinSprite.SetActive(true);
			upgradeNitroPercent.SetActive(true);
			upgradeNitroCoinLabel.text = currentCar.carData.upgradeNitroPrice.ToString("N0");
			upgradeNitroCoinLabel.color = new Color(1,0.76f,0);
		}
	}

	/// <summary>
	/// Looks the controller up in the scene on first use or after the cached one is destroyed, then
	/// returns the cached reference.
	/// </summary>
	public static GarageController instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<GarageController>();

			return _instance;
		}
	}

	/* Upgrades */
	public GarageTab upgradesTab;

	public Text upgradeMaxSpeedCoinLabel;
	public Text upgradeAccelerationCoinLabel;
	public Text upgradeHandlingCoinLabel;
	public Text upgradeBrakingCoinLabel;
	public Text upgradeNitroCoinLabel;

	public GameObject upgradeMaxSpeedCoinSprite;
	public GameObject upgradeAccelerationCoinSprite;
	public GameObject upgradeHandlingCoinSprite;
	public GameObject upgradeBrakingCoinSprite;
	public GameObject upgradeNitroCoinSprite;

	public GameObject upgradeMaxSpeedPercent;
	public GameObject upgradeAccelerationPercent;
	public GameObject upgradeHandlingPercent;
	public GameObject upgradeBrakingPercent;
	public GameObject upgradeNitroPercent;

	public GameObject shareIconGO;

	/// <summary>
	/// The free-coins widgets are shown by display and hidden by hide. The countdown controller is
	/// restarted each time the ad reward is granted.
	/// </summary>
	public GameObject freeCoinsGarageGO;
	public GameObject freeCoinsCountDownTextGO;
	public TimeCountDownController freeCoinsCountDownController;

	public Image shareIcon;
}
