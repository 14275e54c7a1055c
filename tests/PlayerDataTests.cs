/*
 * Checks how player data is stored and reset. Values set on DataController and on a car are read
 * back after Program.StartGame restarts the game, the coin transaction log keeps only the latest
 * entries, and Reset in settings restores defaults while the account and some flags survive.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;

public class PlayerDataTests : GameTest
{
	[Fact]
	public void PlayerDataIsReadBackAfterARestart()
	{
		Program.Start();
		Host.Run(3f);
		DataController data = DataController.instance;
		data.coins = 1234;
		data.tickets = 5;
		CarData car = ApplicationController.getCarWithModel("audi_a1");
		car.isPurchased = true;
		// One upgrade is read back as level 1, and the colour taken from index 2 comes back with
		// index 2.
		car.increaseNitroUpgradeLevel();
		car.lastSelectedColor = car.availableColors[2];
		data.setPlateForCar("audi_a1", "AB 123");
		data.unlockLevel("desert");
		// After the restart the car is looked up again, so every value below comes from what was
		// stored.
		Program.StartGame();
		Host.Run(3f);
		car = ApplicationController.getCarWithModel("audi_a1");
		Assert.Equal((1234, 5), (DataController.instance.coins, DataController.instance.tickets));
		Assert.True(car.isPurchased);
		Assert.Equal((1, 2), (car.nitroUpgradeLevel, car.lastSelectedColor.index));
		Assert.Equal("AB 123", DataController.instance.getPlateForCar("audi_a1"));
		Assert.True(DataController.instance.isLevelUnlocked("desert"));
	}

	[Fact]
	public void CoinLogKeepsTheLatestThirty()
	{
		Program.Start();
		Host.Run(2f);
		DataController data = DataController.instance;
		data.coins = 0;
		// Coins 1 to 35 add up to 630, less the 7 removed: 623. Of the 36 transactions the log
		// keeps the last 30, oldest first: the adds of 7 to 35, then the removal, stored as −7.
		for (int i = 1; i <= 35; i++)
		{
			data.addCoins(i, DataController.CoinTransactionType.DAILYBONUS);
		}
		data.removeCoins(7, DataController.CoinTransactionType.UPGRADE);
		List<DataController.StoredTransaction> log = JsonConvert.DeserializeObject<List<DataController.StoredTransaction>>(data.latestCointransactions);
		Assert.Equal(30, log.Count);
		Assert.Equal((7, -7), (log[0].coins, log[29].coins));
		Assert.Equal(630 - 7, data.coins);
		// An UPGRADE transaction happened and a QUEST one never did, which reads as 0.
		Assert.True(data.lastCoinTransaction(DataController.CoinTransactionType.UPGRADE) > 0);
		Assert.Equal(0, data.lastCoinTransaction(DataController.CoinTransactionType.QUEST));
	}

	[Fact]
	public void ResetGameKeepsWhatClearAllKeepsAndStartsOver()
	{
		Program.Start();
		Host.Run(3f);
		Tap.Greetings();
		DataController data = DataController.instance;
		(int user, string pass) = (data.user_id, data.pass);
		data.coins = 1234;
		data.tickets = 5;
		data.offerRateCompleted = true;
		data.sfxVolume = 0f;
		data.shouldDisplayTutorialForControls = false;
		ApplicationController.getCarWithModel("audi_a1").isPurchased = true;
		MenuController menu = MenuController.instance;
		Tap.Button("Settings");
		Tap.Button("Reset");
		Tap.Popup(I2.Loc.ScriptLocalization.reset);
		Host.Run(1f);
		// A new MenuController shows the menu was rebuilt. Coins and tickets come back as
		// 999999999, volume as 1 and the car as unbought, while the rate offer, user id and
		// password survive.
		Assert.True(MenuController.instance != menu && MenuController.menuState == MenuState.PLAYNOWSCREEN);
		Assert.Equal((999999999, 999999999, 1f), (data.coins, data.tickets, data.sfxVolume));
		Assert.False(ApplicationController.getCarWithModel("audi_a1").isPurchased);
		Assert.Equal((true, user, pass), (data.offerRateCompleted, data.user_id, data.pass));
		// After a restart the controls tutorial stays off and the reset balance holds, so both
		// were stored.
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal((false, 999999999), (DataController.instance.shouldDisplayTutorialForControls, DataController.instance.coins));
	}
}
