// Starts the game as Unity would: the game-server stand-in, the loader scene, then frames and the
// player's input from standard input, one command a line:
//   click NAME | key NAME | hold NAME SECONDS | type TEXT | wait SECONDS | show | quit
// hold takes gas, brake, left, right or nitro (the race's pedals and buttons) or a key name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "record")
		{
			Recorder.Run();
			return;
		}
		Start();
		Host.Run(3f);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "click":
					if (!Host.Click(arg))
					{
						Console.WriteLine("no button " + arg);
					}
					Host.Run(0.5f);
					break;
				case "key":
					Press(arg, true);
					Engine.Step(1f / 30f);
					Press(arg, false);
					Host.Run(0.5f);
					break;
				case "hold":
					string[] hold = arg.Split(' ');
					Press(hold[0], true);
					Host.Run(Seconds(hold[1]));
					Press(hold[0], false);
					Engine.Step(1f / 30f);
					break;
				case "type":
					TouchScreenKeyboard.HostType(arg);
					Host.Run(0.5f);
					break;
				case "wait":
					Host.Run(Seconds(arg));
					break;
				case "show":
					Show();
					break;
				default:
					Console.WriteLine("commands: click NAME, key NAME, hold NAME SECONDS, type TEXT, wait SECONDS, show, quit");
					break;
			}
		}
		Show();
		GameServer.GameServerHost.Stop();
	}

	static float Seconds(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// The pedals and buttons of the race are pointer handlers on InputController; the rest are keys.
	static void Press(string name, bool down)
	{
		InputController input = Object.FindObjectOfType<InputController>();
		switch (name)
		{
			case "gas":
				if (down) input.gasPressed(); else input.gasReleased();
				break;
			case "brake":
				if (down) input.brakePressed(); else input.brakeReleased();
				break;
			case "left":
				input.steerLeftPressed(down);
				break;
			case "right":
				input.steerRightPressed(down);
				break;
			case "nitro":
				if (down) input.nitroPointerDown(); else input.nitroPointerUp();
				break;
			default:
				Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true), down);
				break;
		}
	}

	// What the player sees: the scene's state and values, and the active texts.
	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		if (Application.loadedLevelName == "game" && GameController.carController != null)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "race {0} speed {1:0} score {2:0} distance {3:0.00} km",
				GameController.gameStatus, GameController.carController.currentSpeed, GameController.selfScore, GameController.carController.getDistance()));
		}
		else if (Application.loadedLevelName == "mainmenu")
		{
			Console.WriteLine("menu " + MenuController.menuState + " car " + DataController.instance.lastSelectedCarModel);
		}
		if (DataController.instance != null)
		{
			Console.WriteLine("coins " + DataController.instance.coins + " tickets " + DataController.instance.tickets);
		}
		List<string> texts = new List<string>();
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			if (text.enabled && !string.IsNullOrEmpty(text.text))
			{
				texts.Add(text.name + ": " + text.text.Replace("\n", " "));
			}
		}
		Console.WriteLine("texts " + string.Join(" | ", texts));
	}

	public static void Start()
	{
		StartServer();
		StartGame();
	}

	// The game-server stand-in on a free port of this machine, and WWW pointed at it.
	public static void StartServer()
	{
		GameServer.GameServerHost.Stop();
		int port = GameServer.GameServerHost.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
	}

	// A new start of the app on this device: the data folder, then the first scene.
	public static void StartGame()
	{
		if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "userdata"));
		}
		PlayerPrefs.Reload();
		Engine.Reset();
		Engine.sceneBuilder = Scenes.Build;
		Application.LoadLevel("loader");
		Engine.Step(0f);
	}
}
