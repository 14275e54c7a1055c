/*
 * Checks the reward systems by driving the game from the main menu: the daily bonus, the
 * bonus-game strip with its ticket cost, the free-ticket cooldown, weighted prize picking, and car
 * and rim prizes. Each test begins with Menu, then sets fields on DataController.instance and
 * MiniGameController directly between simulated clicks and time steps. Balances are always forced
 * to known values first, so every coin and ticket assertion is an exact sum.
 */
using UnityEngine;
using Xunit;

public class RewardsTests : GameTest
{
	/// <summary>
	/// Runs the loader for three simulated seconds so the main menu and the DataController
	/// singleton exist, then overwrites the balances; tests must get data from here before touching
	/// DataController.instance.
	/// </summary>
	static DataController Menu(int coins, int tickets)
	{
		Program.Start();
		Host.Run(3f);
		DataController data = DataController.instance;
		data.coins = coins;
		data.tickets = tickets;
		return data;
	}

	[Fact]
	public void DailyBonusIsClaimedOnceADayAndASkippedDayRestartsTheStreak()
	{
		DataController data = Menu(0, 0);
		Tap.Greetings();
		// With day 1 marked claimed and the next date set to now, day 2 is due at once; claiming
		// it adds 2000 coins and one ticket.
		data.lastClaimedDailyBonusDayNumber = 1;
		data.nextBonusDate = UnbiasedTime.Instance.Now();
		Host.Click("DailyBonus");
		Host.Run(1f);
		Assert.True(Host.Click("Claim"));
		Assert.Equal((2000, 1, 2), (data.coins, data.tickets, data.lastClaimedDailyBonusDayNumber));
		Host.Click("DailyBonus");
		Host.Run(1f);
		// A second open on the same day finds nothing left to claim.
		Assert.False(Host.Click("Claim"));
		// Day 3 was due yesterday: the open window starts again at day 1.
		data.nextBonusDate = UnbiasedTime.Instance.Now().AddDays(-1);
		Host.Run(1.5f);
		Assert.True(Host.Click("Claim"));
		// Day 1 pays a ticket but no coins: coins stay at 2000 and tickets go from 1 to 2.
		Assert.Equal((2000, 2, 1), (data.coins, data.tickets, data.lastClaimedDailyBonusDayNumber));
	}

	[Fact]
	public void SwipingTheStripLeftSpinsAndRightwardDoesNot()
	{
		DataController data = Menu(0, 2);
		Tap.Greetings();
		Command("click BonusGame");
		// A rightward drag of 300 neither spends a ticket nor starts the spin; only the leftward
		// drag below takes one, 2 to 1.
		Command("drag 300 0");
		Assert.Equal((2, 0f), (data.tickets, MiniGameController.instance.hasStartedSpinning));
		Command("drag -300 0");
		Assert.Equal(1, data.tickets);
		// Sixteen seconds cover the spin and the prize; coins change only when the landed piece is
		// a coin.
		Command("wait 16");
		MiniGamePiece won = MiniGameController.activePiece;
		Assert.Same(MiniGameController.instance.winningPiece, won);
		Assert.Equal(won.data.type == MiniGamePieceType.COIN ? won.data.amount : 0, data.coins);
	}

	[Fact]
	public void SpinTakesATicketAndGrantsThePieceItLandsOn()
	{
		DataController data = Menu(0, 0);
		Host.Click("BonusGame");
		Host.Click("Spin");
		Host.Run(0.1f);
		// With no tickets, Spin opens the no-tickets popup instead of spinning.
		Assert.Equal((true, I2.Loc.ScriptLocalization.noticketsleft), (PopupController.isOpen, PopupController.instance.messageLabel.text));
		Host.Click("PopupClose");
		data.tickets = 3;
		Host.Click("Spin");
		Assert.Equal(2, data.tickets);
		// The prize is granted a second after the strip stops, before it slides back.
		Host.Run(MiniGameController.instance.totalSpinDuration + 1.5f);
		MiniGamePiece won = MiniGameController.activePiece;
		Assert.Same(MiniGameController.instance.winningPiece, won);
		Assert.Equal(won.data.type == MiniGamePieceType.COIN ? won.data.amount : 0, data.coins);
		// A ticket prize is added on top of the 2 left after the spin's cost.
		Assert.Equal(2 + (won.data.type == MiniGamePieceType.TICKET ? won.data.amount : 0), data.tickets);
		// A free ticket after the ad, then the button waits for its cooldown.
		Assert.True(Host.Click("FreeTicket"));
		// One hundredth of a second is far inside the cooldown, so the button refuses a second
		// tap.
		Engine.Step(0.01f);
		Assert.False(Host.Click("FreeTicket"));
		Assert.Equal(3 + (won.data.type == MiniGamePieceType.TICKET ? won.data.amount : 0), data.tickets);
	}

	[Fact]
	public void PrizesArePickedByTheirWeights()
	{
		DataController data = Menu(0, 1000);
		// A spin count past the second spin keeps the special car prize out of the draw, leaving
		// the pick to the weights.
		data.miniGameSpinCount = 5;
		Host.Click("BonusGame");
		MiniGameController m = MiniGameController.instance;
		// realCount acts as the weight: 3, 1 and 0, so about 150 of 200 picks land on the 500
		// coins and none on the 10000.
		m.pieceDatas = new[]
		{
			new MiniGamePieceData { type = MiniGamePieceType.COIN, amount = 500, realCount = 3 },
			new MiniGamePieceData { type = MiniGamePieceType.TICKET, amount = 1, realCount = 1 },
			new MiniGamePieceData { type = MiniGamePieceType.COIN, amount = 10000, realCount = 0 }
		};
		// A fixed seed makes the 200 draws repeat from run to run.
		Random.seed = 1;
		int small = 0;
		for (int i = 0; i < 200; i++)
		{
			// Clearing isBusy lets startMovement pick again without waiting for the previous spin
			// to finish.
			m.isBusy = false;
			m.startMovement();
			Assert.NotEqual(10000, m.winningPiece.data.amount);
			small += m.winningPiece.data.amount == 500 ? 1 : 0;
		}
		Assert.InRange(small, 130, 170);
	}

	[Fact]
	public void SecondSpinEverUnlocksTheNextLockedCarAndARimPrizeALockedRim()
	{
		DataController data = Menu(0, 5);
		// One earlier spin makes the next spin the second ever.
		data.miniGameSpinCount = 1;
		CarData locked = ApplicationController.instance.cars.Find(c => !c.isPurchased);
		Host.Click("BonusGame");
		Host.Click("Spin");
		Host.Run(20f);
		Assert.Equal(MiniGamePieceType.CAR, MiniGameController.activePiece.data.type);
		Assert.True(locked.isPurchased);
		Assert.Equal(locked.model, data.lastSelectedCarModel);
		Host.Click("PrizeClose");
		Host.Run(3f);
		// With a tire as the only piece, the next spin must land on a rim prize.
		MiniGameController.instance.pieceDatas = new[] { new MiniGamePieceData { type = MiniGamePieceType.TIRE, amount = 1, realCount = 1 } };
		Host.Click("Spin");
		Host.Run(20f);
		CarData car = MiniGameController.unlockedCarModel;
		CarTire rim = MiniGameController.unlockedTireModel;
		// Index 0 is owned from the start, so a locked rim has another index.
		Assert.NotEqual(0, rim.index);
		// The won rim is recorded as bought for the car it belongs to.
		Assert.True(data.isGarageItemPurchased(car.model, rim));
		Host.Click("ViewPrize");
		Host.Run(1f);
		Assert.Equal((car.model, rim.index), (GarageController.instance.currentCar.model, car.lastSelectedTire.index));
	}
}
