/*
 * Drives the garage through the player's own taps and checks what it charges, shows and keeps:
 * cars, colors, decals, tires, upgrades, the plate, the free-car window and the free-coins ad.
 * Each test begins in a fresh process state from GameTest and enters through Garage, which returns
 * the live GarageController once Play has been tapped. Item presses a tab's item button by
 * invoking its onClick directly. Persistence is checked by calling Program.StartGame and running
 * three seconds, then reading the reloaded data.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// The balance is written after the three seconds of startup and before Play, so the garage
	/// opens with exactly this many coins.
	/// </summary>
	static GarageController Garage(int coins)
	{
		Program.Start();
		Host.Run(3f);
		DataController.instance.coins = coins;
		Tap.Button("Play");
		return GarageController.instance;
	}

	// The i-th item button the game made in a tab (decals and tires sit in the tab's holder).
	static void Item(GarageTab tab, int i)
	{
		// Color buttons are direct children of the container, while every other tab nests them
		// under the container's first child. The index i counts from 0.
		Transform items = tab.type == GarageTabType.Color ? tab.container.transform : tab.container.transform.GetChild(0);
		items.GetChild(i).GetComponent<Button>().onClick.Invoke();
		Host.Run(0.1f);
	}

	[Fact]
	public void BoughtCarIsPaidForAndOwnedAfterARestart()
	{
		// The car order around the starting golf_r4 is viper_gts before it and audi_a1 after it.
		// Buying with 20000 leaves 5000, so audi_a1 costs 15000.
		GarageController g = Garage(20000);
		Tap.Button("PrevCar");
		Assert.Equal("viper_gts", g.currentCar.model);
		Tap.Button("NextCar");
		Tap.Button("NextCar");
		Assert.Equal(("audi_a1", false, true), (g.currentCar.model, g.currentCar.carData.isPurchased, g.buyButtonGO.activeSelf));
		Tap.Button("Buy");
		Assert.Equal((5000, true, true), (DataController.instance.coins, g.currentCar.carData.isPurchased, g.nextButtonGO.activeSelf));
		// After a restart, Play opens on audi_a1, owned: the purchase and the last car shown are
		// both kept.
		Program.StartGame();
		Host.Run(3f);
		Tap.Button("Play");
		Assert.Equal(("audi_a1", true), (GarageController.instance.currentCar.model, GarageController.instance.currentCar.carData.isPurchased));
	}

	[Fact]
	public void TooFewCoinsChangeNothingAndLeadToTheStore()
	{
		// audi_a1 at 15000 is 14000 short of 1000 coins, and the store opens on its free tab.
		GarageController g = Garage(1000);
		Tap.Button("NextCar");
		Tap.Button("Buy");
		Assert.Equal((1000, false, true), (DataController.instance.coins, g.currentCar.carData.isPurchased, PopupController.isOpen));
		Tap.Popup(ScriptLocalization.ok);
		Assert.True(StoreController.isOpen && StoreController.instance.freeTabGO.activeSelf);
		Tap.Button("StoreClose");
		// 20000 coins or more short: the store opens on its paid packs.
		Tap.Button("PrevCar");
		// Two PrevCar taps from audi_a1 show viper_gts.
		Tap.Button("PrevCar");
		Tap.Button("Buy");
		Tap.Popup(ScriptLocalization.ok);
		Assert.True(StoreController.isOpen && StoreController.instance.paidTabGO.activeSelf);
		Tap.Button("StoreClose");
		// Cancel on a car not owned goes back to the last owned one.
		Tap.Button("Cancel");
		Assert.Equal(("golf_r4", false), (g.currentCar.model, g.buyButtonGO.activeSelf));
	}

	[Fact]
	public void FreeCarShowsItsTestDriveHoursAndIsUsable()
	{
		// now is read before startup, so now + 5400 leaves just under 1.5 hours when the car is
		// shown, and the label reads "2 hours".
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		GarageController g = Garage(0);
		DataController.instance.setCarFreeUntil("mini_cooper", now + 5400);
		Tap.Button("NextCar");
		Tap.Button("NextCar");
		Assert.Equal(("mini_cooper", true, false), (g.currentCar.model, g.testDriveGO.activeSelf, g.buyButtonGO.activeSelf));
		Assert.Equal("Test drive this car for free for 2 hours.", g.testDriveText.text);
		// Once the window has passed, leaving the car and coming back makes the garage check it
		// again: the test-drive panel hides and Buy returns.
		DataController.instance.setCarFreeUntil("mini_cooper", now - 1);
		Tap.Button("PrevCar");
		Tap.Button("NextCar");
		Assert.Equal((false, true), (g.testDriveGO.activeSelf, g.buyButtonGO.activeSelf));
	}

	[Fact]
	public void LooksArePreviewedBoughtAndRememberedPerCar()
	{
		// Trace of the costs: color 2 costs 1500 (10000 to 8500), then decal 1 and tire 1 cost
		// 1000 and 1500 together, leaving 6000.
		GarageController g = Garage(10000);
		CarData car = g.currentCar.carData;
		Tap.Button("Colors");
		Item(g.colorsTab, 2);
		Assert.Equal((car.availableColors[2].color, true), (g.currentCar.GetComponent<Renderer>().material.color, g.buyButtonGO.activeSelf));
		// Cancel ends a preview: the color goes back to index 0 and nothing is charged.
		Tap.Button("Cancel");
		Assert.Equal((car.availableColors[0].color, 10000), (g.currentCar.GetComponent<Renderer>().material.color, DataController.instance.coins));
		Item(g.colorsTab, 2);
		Tap.Button("Buy");
		Assert.Equal((8500, 2, false), (DataController.instance.coins, car.lastSelectedColor.index, car.availableColors[2].relatedGameObject.transform.Find("purchase").gameObject.activeSelf));
		Item(g.colorsTab, 0);
		// Choosing a bought color again charges nothing and shows no Buy button.
		Item(g.colorsTab, 2);
		Assert.Equal((8500, 2, false), (DataController.instance.coins, car.lastSelectedColor.index, g.buyButtonGO.activeSelf));
		Tap.Button("Decals");
		Item(g.decalsTab, 1);
		Tap.Button("Buy");
		Tap.Button("Tires");
		Item(g.tiresTab, 1);
		Tap.Button("Buy");
		Assert.Equal(8500 - 1000 - 1500, DataController.instance.coins);
		Program.StartGame();
		Host.Run(3f);
		car = ApplicationController.getCarWithModel("golf_r4");
		Assert.Equal((2, 1, 1), (car.lastSelectedColor.index, car.lastSelectedDecal.index, car.lastSelectedTire.index));
		// Looks are bought per car: owning color 2 on golf_r4 does not make it owned on audi_a1.
		Assert.False(DataController.instance.isGarageItemPurchased("audi_a1", ApplicationController.getCarWithModel("audi_a1").availableColors[2]));
	}

	[Fact]
	public void PlateIsTypedOnTheOnScreenKeyboardAndHoldsTheGarageBack()
	{
		GarageController g = Garage(0);
		PlateCollider plate = g.currentCar.GetComponentInChildren<PlateCollider>();
		// Mouse down, a 0.1 s step and mouse up together make one tap on the plate, which opens
		// the on-screen keyboard.
		Engine.Mouse(plate.gameObject, "OnMouseDown");
		Engine.Step(0.1f);
		Engine.Mouse(plate.gameObject, "OnMouseUp");
		// While the keyboard is open, Back keeps the garage in CARSELECT.
		Tap.Button("Back");
		Assert.Equal((MenuState.CARSELECT, true), (MenuController.menuState, GarageController.keyboard != null));
		TouchScreenKeyboard.HostType("RACER 123456789");
		Host.Run(0.2f);
		// Fifteen typed characters are stored as the first eleven, and the keyboard reference is
		// cleared once the input ends.
		Assert.Equal(("RACER 12345", null), (DataController.instance.getPlateForCar("golf_r4"), GarageController.keyboard));
		Tap.Button("Back");
		Assert.Equal(MenuState.PLAYNOWSCREEN, MenuController.menuState);
	}

	[Fact]
	public void UpgradeRaisesItsStatPersistsAndStopsAtTheCap()
	{
		GarageController g = Garage(10000);
		CarData car = g.currentCar.carData;
		Tap.Button("Upgrades");
		// Six taps with 10000 coins stop at level 5 and charge 5 × 600 = 3000. The sixth tap is
		// refused, and its label reads maxreached.
		for (int i = 0; i < 6; i++)
		{
			Tap.Button("UpgradeNitro");
		}
		Assert.Equal((5, 10000 - 5 * 600), (car.nitroUpgradeLevel, DataController.instance.coins));
		Assert.True(car.upgradedNitro > car.nitro);
		Assert.Equal(ScriptLocalization.maxreached, g.upgradeNitroCoinLabel.text);
		DataController.instance.coins = 100;
		Tap.Button("UpgradeMaxSpeed");
		// A max-speed upgrade with 100 coins leaves the level at 0 and the coins at 100, and opens
		// a popup.
		Assert.Equal((0, 100, true), (car.maxSpeedUpgradeLevel, DataController.instance.coins, PopupController.isOpen));
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal(5, ApplicationController.getCarWithModel("golf_r4").nitroUpgradeLevel);
	}

	[Fact]
	public void FreeCoinsAdGivesAThousandAndStartsTheCountdown()
	{
		// Cleared first, so the last interstitial entry is the one this tap records.
		Adunion4Unity.interstitials.Clear();
		GarageController g = Garage(0);
		Tap.Button("FreeCoins");
		Assert.Equal((1000, "5"), (DataController.instance.coins, Adunion4Unity.interstitials[Adunion4Unity.interstitials.Count - 1]));
		// The button no longer takes a click, and the countdown starts just under thirty minutes.
		Assert.False(Host.Click("FreeCoins"));
		Assert.StartsWith("00:29:5", g.freeCoinsCountDownController.TimeText.text);
	}
}
