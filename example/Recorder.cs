// The host's recorder of opponents (`dotnet run --project example -- record`, run in the project folder):
// one multiplayer race per room through the scenes against an empty recording, saved by the game to
// the game-server stand-in; a second user then finds those games there and they go to data/opponents.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Recorder
{
	static readonly float[] lanes = { -5.03f, -1.7f, 1.7f, 5.03f };

	public static void Run()
	{
		NewUser();
		Program.Start();
		Host.Run(3f);
		Tap("BonusClose");
		Tap("Multiplayer");
		Tap("Next");
		foreach (MultiPlayerGameType room in ApplicationController.instance.syncedData.gameTypes)
		{
			if (!DataController.instance.isLevelUnlocked(room.Level))
			{
				Tap(room.Name);
				Tap(I2.Loc.ScriptLocalization.yes);
			}
			Tap(room.Name);
			using (Engine.Build())
			{
				Blank(room.RoomID);
			}
			Host.Click("Random");
			while (Application.loadedLevelName != "game" || GameController.gameStatus != GameStatus.INGAME)
			{
				Host.Run(0.1f);
			}
			Drive();
			Host.Run(3f);
			Console.WriteLine("raced " + room.Name + ": " + GameController.multiplayerSelfFinishTime.ToString("0.0") + " s");
			Tap("Exit");
			Tap("Exit");
		}
		NewUser();
		Program.StartGame();
		Host.Run(3f);
		List<GameData> games = new List<GameData>();
		MultiplayerConnection.GameReady += games.Add;
		foreach (MultiPlayerGameType room in ApplicationController.instance.syncedData.gameTypes)
		{
			MultiplayerConnection.SelectedRoomType = room;
			MultiplayerConnection.Instance.FindRandomOpponent();
			Host.Run(0.1f);
		}
		// Room 0 replays the games as they are; the other rooms look their recording up by "<model>_<room>".
		List<CarDataWithModelAndRoom> cars = games.FindAll(g => g.RoomID > 0).ConvertAll(g => new CarDataWithModelAndRoom { Name = g.Opponent.CarData.CarModel + "_" + g.RoomID, Data = g.MultiplayerData });
		string json = JsonConvert.SerializeObject(new { games = games.FindAll(g => g.RoomID == 0), cars }, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
		File.WriteAllText(Path.Combine("data", "opponents.json"), json);
		Console.WriteLine("wrote data/opponents.json: " + games.Count + " recordings");
		GameServer.GameServerHost.Stop();
	}

	static void Tap(string name)
	{
		Host.Click(name);
		Host.Run(0.5f);
	}

	static void NewUser()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "recorder-" + Guid.NewGuid().ToString("N")));
	}

	// The opponent the game would replay, with nothing recorded: the matching picks it as it picks a recorded
	// one. One seed for all: the other rooms replay their recording with the traffic of the game picked in room 0.
	static void Blank(int room)
	{
		GameData game = new GameData { Seed = 7, IsPlayer1 = true, MultiplayerData = new MultiplayerData(new byte[0], null) };
		game.Opponent = new GameUserData { Name = "", Country = "", PictureURL = "", CarData = new MultiPlayerCarData("golf_r4", 0, 0, 0, 0f, 0f, 0f, 0f, 0f) };
		Host.Add<GameDataHolder>().Data = new List<GameData> { game };
		Host.Add<CarDataHolder>().CarDataList = new List<CarDataWithModelAndRoom> { new CarDataWithModelAndRoom { Name = "golf_r4_" + room, Data = game.MultiplayerData } };
	}

	// Holds the gas and steers into the lane with the most room ahead, frame by frame, until the finish.
	public static void Drive()
	{
		InputController input = Object.FindObjectOfType<InputController>();
		input.gasPressed();
		int target = GameController.carController.getPosition().x > 0f ? 2 : 1;
		while (GameController.gameStatus == GameStatus.INGAME)
		{
			Vector3 car = GameController.carController.getPosition();
			if (Free(target, car.z) < 60f)
			{
				int best = target;
				for (int lane = Math.Max(0, target - 1); lane <= Math.Min(3, target + 1); lane++)
				{
					best = Free(lane, car.z) > Free(best, car.z) ? lane : best;
				}
				target = best;
			}
			input.steerRightPressed(lanes[target] - car.x > 0.3f);
			input.steerLeftPressed(lanes[target] - car.x < -0.3f);
			Host.Run(1f / 30f);
		}
		input.gasReleased();
		input.steerRightPressed(false);
		input.steerLeftPressed(false);
	}

	static float Free(int lane, float z)
	{
		float free = 1000f;
		foreach (AIController ai in GameController.instance.multiplayerTrafficController.aiControllers)
		{
			Vector3 p = ai.aiTransform.position;
			if (Mathf.Abs(p.x - lanes[lane]) < 1.5f && p.z > z - 6f)
			{
				free = Mathf.Min(free, p.z - z);
			}
		}
		return free;
	}
}
