using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts as a new install: no objects, a fresh data folder, no network unless asked.
public abstract class GameTest
{
	protected GameTest()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		PlayerPrefs.Reload();
		Engine.Reset();
	}
}
