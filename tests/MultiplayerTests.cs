/*
 * Drives the multiplayer flow through the menus as a player would. ToRooms starts the game and
 * taps through to the room list with a set coin balance, ToRace waits out matching and the scene
 * load, and Until steps frames until the multiplayer clock reaches a time. Tests chain these in
 * order (rooms, a room button, Random, then the race) and read coins, wins and UI state from the
 * game's singletons and statics. The opponent is a recording: RecordedZ interpolates its
 * positions, and its 11-byte events are replayed by game time. A finished race is stored on the
 * server, and a later random match from a fresh data directory can meet it.
 */
using System;
using System.IO;
using CyraRex;
using I2.Loc;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MultiplayerTests : GameTest
{
	// A new player with these coins taps Multiplayer, then Next in the garage: the rooms.
	static void ToRooms(int coins)
	{
		Program.Start();
		Host.Run(3f);
		Tap.Greetings();
		Tap.Button("Multiplayer");
		DataController.instance.coins = coins;
		Tap.Button("Next");
	}

	/// <summary>
	/// Five seconds cover matching and the scene load; FindObjectOfType returns null if no
	/// InputController is in the loaded scene.
	/// </summary>
	static InputController ToRace()
	{
		Host.Run(5f);
		return Object.FindObjectOfType<InputController>();
	}

	/// <summary>
	/// Steps 1/30 s frames until the synced clock reaches gameTime, so each check lands just after
	/// an event's time rather than on it.
	/// </summary>
	static void Until(float gameTime)
	{
		while (GameController.multiplayerGameTime < gameTime)
		{
			Host.Run(1f / 30f);
		}
	}

	// Where the recording puts the opponent at time t: between the 20-byte samples around t.
	static float RecordedZ(byte[] samples, float t)
	{
		// Each 20-byte sample holds its time at offset 0 and z at offset 8. The loop stops at the
		// first sample whose successor's time is at least t, so t must not pass the last sample's
		// time. Example: samples (1 s, z 10) and (2 s, z 30) with t = 1.5 give 10 + 0.5 × 20 = 20.
		int i = 0;
		while (BitConverter.ToSingle(samples, i + 20) < t)
		{
			i += 20;
		}
		float t0 = BitConverter.ToSingle(samples, i);
		return Mathf.Lerp(BitConverter.ToSingle(samples, i + 8), BitConverter.ToSingle(samples, i + 28), (t - t0) / (BitConverter.ToSingle(samples, i + 20) - t0));
	}

	[Fact]
	public void RoomsComeFromTheSyncedGameTypesAndAskForCoins()
	{
		// 5400 coins: unlocking Desert leaves 400, so the unlock costs 5000. That is too few for
		// Village until the balance is raised to 500.
		ToRooms(5400);
		Assert.Equal(4, MultiPlayerRoomsController.instance.RoomsContainer.transform.childCount);
		Tap.Button("Desert");
		Tap.Popup(ScriptLocalization.yes);
		Room desert = Array.Find(Object.FindObjectsOfType<Room>(), r => r.GameType.Name == "Desert");
		Assert.Equal((400, true), (DataController.instance.coins, desert.UnlockedGroup.activeSelf));
		Tap.Button("Village");
		Assert.Equal((ScriptLocalization.notenoughcoinsforroom, MenuState.ROOMSELECT), (PopupController.instance.messageLabel.text, MenuController.menuState));
		Tap.Popup(ScriptLocalization.ok);
		DataController.instance.coins = 500;
		Tap.Button("Village");
		Assert.Equal((MenuState.MATCHING, "Village"), (MenuController.menuState, MultiPlayerMatchingController.instance.RoomText.text));
	}

	[Fact]
	public void MatchingTakesTheBetAndRacesARecordedOpponent()
	{
		// The sent list outlives a test, so it is cleared to make index 0 this test's message.
		Sharing.sent.Clear();
		ToRooms(10000);
		Tap.Button("Village");
		// Nobody else has raced here yet: the server's matchmaking finds no one.
		MultiplayerConnection.Instance.FindRandomOpponent();
		Host.Run(1f);
		Assert.Equal(ScriptLocalization.multiplayer_servererror, PopupController.instance.messageLabel.text);
		Tap.Popup(ScriptLocalization.ok);
		Tap.Button("FindFriend");
		Tap.Popup(ScriptLocalization.ok);
		Assert.StartsWith("Email: ", Sharing.sent[0]);
		Tap.Button("Random");
		Host.Run(2.7f);
		// The 500 bet is taken from 10000, and the pot shows twice the bet, formatted with N0 the
		// way the game formats it.
		Assert.Equal((9500, 1000.ToString("N0")), (DataController.instance.coins, MultiPlayerMatchingController.instance.SafeCoinText.text));
		ToRace();
		Assert.Equal(("game", 0), (Application.loadedLevelName, MultiplayerConnection.GameData.RoomID));
		Assert.Equal((CarType.OPPONENT, MultiplayerConnection.OpponentCarData.CarModel), (GameController.opponentController.carType, GameController.opponentController.model));
		Assert.NotEmpty(MultiplayerConnection.GameData.MultiplayerData.OpponentPositions);
	}

	[Fact]
	public void RandomMatchingFindsAnOpponentForTheLastCar()
	{
		// 1,000,000 coins pay for the purchase; PrevCar from the garage's car reaches the last
		// car, which then races.
		ToRooms(1000000);
		Tap.Button("Back");
		Tap.Button("PrevCar");
		Tap.Button("Buy");
		Tap.Button("Next");
		Tap.Button("Village");
		Tap.Button("Random");
		ToRace();
		Assert.Equal(("game", "viper_gts"), (Application.loadedLevelName, ApplicationController.selectedCar));
	}

	[Fact]
	public void FirstToTheTargetWinsTwiceTheBetAndTheRaceIsSaved()
	{
		ToRooms(10000);
		Tap.Button("Village");
		Tap.Button("Random");
		InputController input = ToRace();
		input.gasPressed();
		input.nitroPointerDown();
		Host.Run(3f);
		Assert.Equal(RecordedZ(MultiplayerConnection.GameData.MultiplayerData.OpponentPositions, GameController.multiplayerGameTime), GameController.opponentController.getPosition().z, 3);
		Recorder.Drive();
		Host.Run(5f);
		MultiplayerUIController ui = Object.FindObjectOfType<MultiplayerUIController>();
		// The win returns twice the bet: 9500 + 1000 = 10500, and counts one win.
		Assert.Equal((10500, 1, true), (DataController.instance.coins, DataController.instance.wins, ui.endingSelfWin.activeSelf));
		Assert.Equal(10500.ToString("N0"), ui.endingCoinCount.text);
		// Another player then meets this race on the server, as it was recorded.
		int bytes = GameController.multiplayerDataCar.Count * 4;
		GameData found = null;
		MultiplayerConnection.GameReady += game => found = game;
		// A fresh data directory makes the restarted game a different player, whose random match
		// returns this race in room 0.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Program.StartGame();
		Host.Run(3f);
		MultiplayerConnection.Instance.FindRandomOpponent();
		Host.Run(1f);
		Assert.Equal((0, bytes), (found.RoomID, found.MultiplayerData.OpponentPositions.Length));
		// Events are 11 bytes each, so the byte 11 from the end opens the last one: the stored
		// recording ends with the finish.
		Assert.Equal(IngameData.FINISH, found.MultiplayerData.IngameData[found.MultiplayerData.IngameData.Length - 11]);
	}

	[Fact]
	public void TheLoserGetsNothingAndMayAskForARematch()
	{
		ToRooms(10000);
		Tap.Button("Village");
		Tap.Button("Random");
		// Straight on with the gas held: the traffic holds this player up.
		ToRace().gasPressed();
		while (GameController.gameStatus == GameStatus.INGAME)
		{
			Host.Run(0.5f);
		}
		Host.Run(3f);
		// The loss keeps the bet taken: 10000 − 500 = 9500, and no win.
		Assert.Equal((9500, 0, true), (DataController.instance.coins, DataController.instance.wins, Object.FindObjectOfType<MultiplayerUIController>().endingOpponentWin.activeSelf));
		Host.Click("Rematch");
		Host.Run(0.2f);
		Assert.True(GameController.instance.waitingOpponentGO.activeSelf);
		Host.Run(6f);
		ToRace().gasPressed();
		Host.Run(2f);
		// The rematch takes another bet: 9500 − 500 = 9000.
		Assert.Equal((9000, GameStatus.INGAME), (DataController.instance.coins, GameController.gameStatus));
		Assert.True(GameController.carController.getPosition().z > 50f, "the rematch is raced anew");
		// Lost again, within the synced reach of the opponent's finish: the opponent offers a rematch.
		ApplicationController.instance.syncedData.rematchMaxDiff = 1000f;
		ApplicationController.instance.syncedData.rematchPercent = 100f;
		while (GameController.gameStatus == GameStatus.INGAME)
		{
			Host.Run(0.5f);
		}
		Host.Run(4f);
		Assert.Equal(ScriptLocalization.rematch, PopupController.instance.titleLabel.text);
	}

	[Fact]
	public void TheOpponentsRecordedEventsAreReplayed()
	{
		ToRooms(10000);
		Tap.Button("Village");
		Tap.Button("Random");
		IngameData[] events = { new IngameDataCrash(3f, 0, CollisionType.FRONT, true), new IngameDataMultiplierChanged(3.5f, 3), new IngameDataNitroChanged(3.8f, false), new IngameDataNitroChanged(4f, true), new IngameDataFinished(4.5f), new IngameDataMultiplierChanged(6f, 5) };
		// Each event serializes to 11 bytes, laid end to end in time order.
		byte[] bytes = new byte[events.Length * 11];
		for (int i = 0; i < events.Length; i++)
		{
			events[i].Serialize().CopyTo(bytes, i * 11);
		}
		MultiplayerData data = MultiplayerConnection.GameData.MultiplayerData;
		// Swapped in before ToRace, so the race replays these events while the recorded positions
		// are kept.
		MultiplayerConnection.GameData.MultiplayerData = new MultiplayerData(data.OpponentPositions, bytes);
		ToRace();
		CarController opponent = GameController.opponentController;
		Until(3.1f);
		Assert.Equal(CarStatus.CRASHED, opponent.carStatus);
		Until(3.6f);
		Assert.Equal(3, GameController.opponentScoreMultiplier);
		Until(3.9f);
		Assert.False(opponent.exhaustControllers[0].fire.isPlaying);
		Until(4.1f);
		Assert.True(opponent.exhaustControllers[0].fire.isPlaying);
		// The finish time reads 0 until the finish event at 4.5 s has played.
		Assert.Equal(0f, GameController.multiplayerOpponentFinishTime);
		Until(4.6f);
		Assert.InRange(GameController.multiplayerOpponentFinishTime, 4.5f, 4.6f);
		Assert.Equal(CarStatus.BLINKING, opponent.carStatus);
		// An event still due when the player leaves is not replayed in the next race.
		Host.Click("Exit");
		Host.Run(0.2f);
		Host.Click("Exit");
		Host.Run(1f);
		Tap.Button("Village");
		Tap.Button("Random");
		ToRace();
		Until(6.1f);
		Assert.Equal(1, GameController.opponentScoreMultiplier);
	}
}
