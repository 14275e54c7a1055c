/*
 * Checks store flows against IAPManager's test billing: free offers, unpaid packs and a timed
 * promotion. Menu sets billing to decline and clears the log of asked SKUs before starting, then
 * zeroes coins and tickets, so every grant shows as an exact balance.
 */
using System;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
	static DataController Menu()
	{
		// Every purchase is declined until a test sets testAnswersPaid.
		IAPManager.testAnswersPaid = false;
		IAPManager.asked.Clear();
		Program.Start();
		Host.Run(3f);
		DataController data = DataController.instance;
		data.coins = data.tickets = 0;
		return data;
	}

	[Fact]
	public void FreeOfferGrantsItsCoinsOnce()
	{
		DataController data = Menu();
		Host.Click("Store");
		FreeOffer twitter = StoreController.instance.getOfferWithType(FreeOfferType.TWITTER);
		Tap.Button("FOLLOW");
		// Following pays 500 coins once, hides the offer and removes it from the store's list.
		twitter.buttonClicked();
		Assert.Equal(500, data.coins);
		Assert.False(twitter.gameObject.activeSelf);
		Assert.Null(StoreController.instance.getOfferWithType(FreeOfferType.TWITTER));
		// An app offer pays when the player comes back to check, not on the first tap.
		FreeOffer app = StoreController.instance.getOfferWithType(FreeOfferType.APP);
		// The first tap pays nothing and the second pays 2000, taking coins from 500 to 2500.
		app.buttonClicked();
		Assert.Equal(500, data.coins);
		app.buttonClicked();
		Assert.Equal(2500, data.coins);
	}

	[Fact]
	public void UnpaidPacksGrantNothing()
	{
		DataController data = Menu();
		Host.Click("Store");
		Host.Click("PaidTab");
		StoreController.instance.paidPacksContainer.GetChild(0).GetComponent<Button>().onClick.Invoke();
		Host.Run(0.5f);
		Assert.True(PopupController.isOpen);
		Host.Click("PopupClose");
		Host.Click("StoreClose");
		Host.Click("BonusGame");
		Host.Click("BuyTickets");
		Assert.True(Host.Click("Pack0"));
		Host.Run(0.5f);
		Host.Click("PopupClose");
		Host.Click("Back");
		Assert.True(Host.Click("StarterPack"));
		Host.Click("StarterPackBuy");
		Host.Run(0.5f);
		// All three purchases reach billing in this order, yet nothing is granted because each is
		// declined.
		Assert.Equal(new[] { "coded_coin_10000", "coded_ticket_5", ApplicationController.instance.syncedData.starterPack.SKU }, IAPManager.asked);
		Assert.Equal((0, 0, false, false), (data.coins, data.tickets, data.adFree, ApplicationController.getCarWithModel("audi_a1").isPurchased));
		Assert.False(LoadingController.instance.container.activeSelf);
	}

	[Fact]
	public void PromotionIsPickedItsTimerRunsAndItIsBoughtThroughBilling()
	{
		Menu();
		// The second start has the synced promotions; its timer's static starts anew, as in a new process.
		PromotionController.lastTimerUpdate = -5f;
		Program.StartGame();
		Host.Run(3f);
		DataController data = DataController.instance;
		Assert.True(PromotionController.isOpen);
		Assert.Equal("promo1", PromotionController.currentPromotion.id);
		float left = PromotionController.timeLeft;
		Host.Run(3f);
		// Three simulated seconds take between 2 and 3 seconds off the timer, and the label shows
		// what is left as minutes and seconds.
		Assert.InRange(left - PromotionController.timeLeft, 2f, 3f);
		Assert.Equal(TimeSpan.FromSeconds(PromotionController.timeLeft).ToString(@"mm\:ss"), PromotionController.instance.timeLeftLabel.text);
		Host.Click("PromoBuy");
		Host.Run(0.5f);
		Assert.Equal((0, 0, true, true), (data.coins, data.tickets, PromotionController.isOpen, PopupController.isOpen));
		Tap.Popup(I2.Loc.ScriptLocalization.ok);
		// Only the second attempt is paid; it grants 50000 coins, 10 tickets and no ads and closes
		// the promotion, while billing is asked for the same SKU twice.
		IAPManager.testAnswersPaid = true;
		Host.Click("PromoBuy");
		Host.Run(0.5f);
		IAPManager.testAnswersPaid = false;
		Assert.Equal((50000, 10, true, false), (data.coins, data.tickets, data.adFree, PromotionController.isOpen));
		Assert.Equal(new[] { "coded_noad_coin_50000_ticket_10", "coded_noad_coin_50000_ticket_10" }, IAPManager.asked);
	}
}
