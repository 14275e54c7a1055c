using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SyncTests : GameTest
{
	[Fact]
	public void FirstSyncGivesNewUserAndRooms()
	{
		Program.Start();
		Host.Run(3f);
		Assert.True(DataController.instance.user_id > 0);
		Assert.NotEmpty(DataController.instance.pass);
		Assert.Equal(4, ApplicationController.instance.syncedData.gameTypes.Count);
		Assert.Contains("gameTypes", ObscuredPrefs.GetString("settings"));
	}

	[Fact]
	public void OfflineStartReadsCachedSettings()
	{
		Program.Start();
		Host.Run(3f);
		int user = DataController.instance.user_id;
		GameServer.GameServerHost.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal(user, DataController.instance.user_id);
		Assert.Equal(4, ApplicationController.instance.syncedData.gameTypes.Count);
	}

	static GameData found;
	static bool notFound;

	static void Find(int room)
	{
		found = null;
		notFound = false;
		MultiplayerConnection.GameReady += data => found = data;
		MultiplayerConnection.GameNotFound += () => notFound = true;
		MultiplayerConnection.SelectedRoomType = ApplicationController.instance.syncedData.gameTypes[room];
		MultiplayerConnection.CarData = new MultiPlayerCarData("golf_r4", 0, 0, 0, 150f, 100f, 100f, 40f, 3f);
		MultiplayerConnection.Instance.FindRandomOpponent();
		Host.Run(2f);
	}

	[Fact]
	public void AnotherUsersSavedGameIsFound()
	{
		Program.Start();
		Host.Run(3f);
		Find(1);
		Assert.True(notFound);
		MultiplayerConnection.GameData = new GameData { RoomID = 1, Seed = 7, IsPlayer1 = true };
		MultiplayerConnection.Instance.SaveGame(new byte[20], new byte[11], true, true);
		Host.Run(2f);
		Find(1);
		Assert.True(notFound, "a user does not meet his own game");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Program.StartGame();
		Host.Run(3f);
		Find(1);
		Assert.Equal((1, 7, 20), (found.RoomID, found.Seed, found.MultiplayerData.OpponentPositions.Length));
	}
}
