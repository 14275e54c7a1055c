// The host's recorder of opponents (`dotnet run --project example -- record`, run in the project folder):
// for each car the matching can pick (every model but the last), one multiplayer race per room through the
// scenes against an empty recording, saved by the game to the game-server stand-in; a second user then
// finds those games there and they go to data/opponents.json.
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
		string racer = NewUser();
		Program.Start();
		Host.Run(3f);
		List<string> models = ApplicationController.instance.cars.ConvertAll(c => c.model);
		models.RemoveAt(models.Count - 1);
		List<GameData> games = new List<GameData>();
		foreach (string model in models)
		{
			Tap("BonusClose");
			Tap(I2.Loc.ScriptLocalization.no);
			Tap("Multiplayer");
			while (GarageController.instance.currentCar.model != model)
			{
				Tap("NextCar");
			}
			Tap("Buy");
			Tap("Next");
			foreach (MultiPlayerGameType room in ApplicationController.instance.syncedData.gameTypes)
			{
				Race(room, models);
			}
			// Another user finds these games on the server, as the matching would; then the racer goes on.
			NewUser();
			Program.StartGame();
			Host.Run(3f);
			MultiplayerConnection.GameReady += games.Add;
			foreach (MultiPlayerGameType room in ApplicationController.instance.syncedData.gameTypes)
			{
				MultiplayerConnection.SelectedRoomType = room;
				MultiplayerConnection.Instance.FindRandomOpponent();
				Host.Run(0.1f);
			}
			MultiplayerConnection.GameReady -= games.Add;
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", racer);
			Program.StartGame();
			Host.Run(3f);
		}
		// Room 0 replays the first model's games as they are; the rest are looked up by "<model>_<room>".
		List<CarDataWithModelAndRoom> cars = games.FindAll(g => g.RoomID > 0 || g.Opponent.CarData.CarModel != models[0]).ConvertAll(g => new CarDataWithModelAndRoom { Name = g.Opponent.CarData.CarModel + "_" + g.RoomID, Data = g.MultiplayerData });
		string json = JsonConvert.SerializeObject(new { games = games.FindAll(g => g.RoomID == 0 && g.Opponent.CarData.CarModel == models[0]), cars }, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
		File.WriteAllText(Path.Combine("data", "opponents.json"), json);
		Console.WriteLine("wrote data/opponents.json: " + games.Count + " recordings");
		GameServer.GameServerHost.Stop();
	}

	// One race in the room, unlocked first if it is locked, back to the rooms after the finish.
	static void Race(MultiPlayerGameType room, List<string> models)
	{
		if (!DataController.instance.isLevelUnlocked(room.Level))
		{
			Tap(room.Name);
			Tap(I2.Loc.ScriptLocalization.yes);
		}
		Tap(room.Name);
		using (Engine.Build())
		{
			Blank(room.RoomID, models);
		}
		Host.Click("Random");
		while (Application.loadedLevelName != "game")
		{
			Host.Run(0.1f);
		}
		// The race counts down from its start; the status the last scene left is no sign of it.
		Host.Run(0.5f);
		while (GameController.gameStatus != GameStatus.INGAME)
		{
			Host.Run(0.1f);
		}
		Drive();
		Host.Run(3f);
		Console.WriteLine("raced " + ApplicationController.selectedCar + " in " + room.Name + ": " + GameController.multiplayerSelfFinishTime.ToString("0.0") + " s");
		Tap("Exit");
		Tap("Exit");
	}

	static void Tap(string name)
	{
		Host.Click(name);
		Host.Run(0.5f);
	}

	static string NewUser()
	{
		string folder = Path.Combine(Path.GetTempPath(), "recorder-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
		return folder;
	}

	// The opponent the game would replay, with nothing recorded: the matching picks it as it picks a recorded
	// one. One seed for all: the other rooms replay their recording with the traffic of the game picked in room 0.
	static void Blank(int room, List<string> models)
	{
		GameData game = new GameData { Seed = 7, IsPlayer1 = true, MultiplayerData = new MultiplayerData(new byte[0], null) };
		game.Opponent = new GameUserData { Name = "", Country = "", PictureURL = "", CarData = new MultiPlayerCarData("golf_r4", 0, 0, 0, 0f, 0f, 0f, 0f, 0f) };
		Host.Add<GameDataHolder>().Data = new List<GameData> { game };
		Host.Add<CarDataHolder>().CarDataList = models.ConvertAll(model => new CarDataWithModelAndRoom { Name = model + "_" + room, Data = game.MultiplayerData });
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
