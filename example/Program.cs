// Starts the game as Unity would: the game-server stand-in, the loader scene, then frames and input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Start();
		Host.Run(3f);
		Console.WriteLine("scene " + Application.loadedLevelName);
	}

	// The persistent data folder, the servers and the first scene.
	public static void Start()
	{
		if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "userdata"));
		}
		int port = GameServer.GameServerHost.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		Engine.Reset();
		Engine.sceneBuilder = Scenes.Build;
		Application.LoadLevel("loader");
		Engine.Step(0f);
	}
}
