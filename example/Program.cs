// Starts the game as Unity would: the game-server stand-in, the loader scene, then frames and the
// player's input from standard input, one command a line:
//   click NAME | tap NAME | slide NAME VALUE | drag DX DY | key NAME | hold NAME[+NAME...] SECONDS
//   | type TEXT | wait SECONDS | background | show | quit
// click taps a button or other control by its label or name (`show` lists them), tap an object in the
// world (the plate), drag moves one finger and the mouse over the screen (the garage camera, the mini
// game's strip); hold takes gas, brake, left, right (in the control mode that the settings chose) or
// nitro, or a key name, several at once joined by +; background sends the app away and back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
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
			Command(line);
		}
		Show();
		GameServer.GameServerHost.Stop();
	}

	// One line of the player's input.
	public static void Command(string line)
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
			case "tap":
				Collider collider = Array.Find(Object.FindObjectsOfType<Collider>(), c => c.name == arg);
				if (collider == null)
				{
					Console.WriteLine("nothing to tap: " + arg);
					break;
				}
				Engine.Mouse(collider.gameObject, "OnMouseDown");
				Engine.Step(1f / 30f);
				Engine.Mouse(collider.gameObject, "OnMouseUp");
				Host.Run(0.5f);
				break;
			case "slide":
				string[] slide = arg.Split(' ');
				Slider slider = Array.Find(Object.FindObjectsOfType<Slider>(), c => c.name == slide[0]);
				if (slider == null)
				{
					Console.WriteLine("no slider " + slide[0]);
					break;
				}
				slider.value = Seconds(slide[1]);
				Host.Run(0.5f);
				break;
			case "drag":
				string[] drag = arg.Split(' ');
				Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
				Vector3 move = new Vector3(Seconds(drag[0]), Seconds(drag[1]), 0f);
				Input.touches = new[] { new Touch { deltaPosition = move } };
				Input.mousePosition = middle;
				Input.SetMouseButton(0, true);
				Engine.Step(1f / 30f);
				Input.touches = new Touch[0];
				for (int i = 1; i <= 5; i++)
				{
					Input.mousePosition = middle + move * (i / 5f);
					Engine.Step(1f / 30f);
				}
				Input.SetMouseButton(0, false);
				Host.Run(0.5f);
				break;
			case "key":
				if (!Press(arg, true))
				{
					Console.WriteLine("no key " + arg);
					break;
				}
				Engine.Step(1f / 30f);
				Press(arg, false);
				Host.Run(0.5f);
				break;
			case "hold":
				string[] hold = arg.Split(' ');
				string[] names = hold[0].Split('+');
				foreach (string name in names)
				{
					if (!Press(name, true))
					{
						Console.WriteLine("no control " + name);
					}
				}
				Host.Run(Seconds(hold[1]));
				foreach (string name in names)
				{
					Press(name, false);
				}
				Engine.Step(1f / 30f);
				break;
			case "background":
				Background(true);
				Engine.Step(1f / 30f);
				Background(false);
				Host.Run(0.5f);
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
				Console.WriteLine("commands: click NAME, tap NAME, slide NAME VALUE, drag DX DY, key NAME, hold NAME[+NAME...] SECONDS, type TEXT, wait SECONDS, background, show, quit");
				break;
		}
	}

	static float Seconds(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// The app goes to the background (true) or comes back (false): Unity tells every script.
	static void Background(bool paused)
	{
		foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>())
		{
			Engine.Call(m, "OnApplicationPause", paused);
		}
	}

	// The pedals and buttons of the race are pointer handlers on InputController; the rest are keys. Each
	// control mode steers its own way: tilt, the wheel dragged to full lock, the joystick's axes, buttons.
	// False when there is no such key, or no race for a control.
	public static bool Press(string name, bool down)
	{
		InputController input = Object.FindObjectOfType<InputController>();
		float side = name == "left" || name == "brake" ? -1f : 1f;
		bool pedal = name == "gas" || name == "brake";
		bool steer = name == "left" || name == "right";
		if (!pedal && !steer && name != "nitro")
		{
			if (!Enum.TryParse(name, true, out KeyCode key))
			{
				return false;
			}
			Input.SetKey(key, down);
			return true;
		}
		if (input == null)
		{
			return false;
		}
		ControlMode mode = input.controlMode;
		if (mode == ControlMode.JOYSTICK && (pedal || steer))
		{
			Input.axes[pedal ? "Vertical" : "Horizontal"] = down ? side : 0f;
			return true;
		}
		switch (name)
		{
			case "gas":
				if (down) input.gasPressed(); else input.gasReleased();
				break;
			case "brake":
				if (down) input.brakePressed(); else input.brakeReleased();
				break;
			case "left":
			case "right":
				if (mode == ControlMode.GYRO)
				{
					Input.acceleration = new Vector3(down ? side : 0f, 0f, 0f);
				}
				else if (mode == ControlMode.STEERING_WHEEL)
				{
					input.steerPressed(down);
					input.steerDragged(new PointerEventData { delta = new Vector2(down ? side * Screen.width / 20f : 0f, 0f) });
				}
				else if (name == "left")
				{
					input.steerLeftPressed(down);
				}
				else
				{
					input.steerRightPressed(down);
				}
				break;
			case "nitro":
				if (down) input.nitroPointerDown(); else input.nitroPointerUp();
				break;
		}
		return true;
	}

	// What the player sees: the scene's state and values, and the active texts.
	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		if (Application.loadedLevelName == "game" && GameController.carController != null)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "race {0} speed {1:0} score {2:0} distance {3:0.00} km x {4:0.0}",
				GameController.gameStatus, GameController.carController.currentSpeed, GameController.selfScore, GameController.carController.getDistance(), GameController.carController.transform.position.x));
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
		foreach (TextMesh text in Object.FindObjectsOfType<TextMesh>())
		{
			if (!string.IsNullOrEmpty(text.text))
			{
				texts.Add(text.name + ": " + text.text);
			}
		}
		Console.WriteLine("texts " + string.Join(" | ", texts));
		Console.WriteLine("buttons " + string.Join(" | ", Host.Tappable().ConvertAll(t => t.Key)));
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
