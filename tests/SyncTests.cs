/*
 * Checks syncing with the test game server: the first start gets a new user id and password, four
 * game types and a settings cache in ObscuredPrefs; a later start with the server stopped keeps
 * the same user and reads the four game types from that cache.
 */
using System;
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
		// Stopping the server and clearing its address leaves the next start with only the cached
		// settings.
		GameServer.GameServerHost.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Program.StartGame();
		Host.Run(3f);
		Assert.Equal(user, DataController.instance.user_id);
		Assert.Equal(4, ApplicationController.instance.syncedData.gameTypes.Count);
	}
}
