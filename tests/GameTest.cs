using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts as a new install in a new process: no objects, a fresh data folder, no network
// unless asked, and the game's static fields as a process start has them.
public abstract class GameTest
{
	static Dictionary<FieldInfo, object> initial;

	protected GameTest()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		PlayerPrefs.Reload();
		Engine.Reset();
		ResetStatics();
		// One seed for every test, as for a new process of the game: the same traffic and prizes on every run.
		UnityEngine.Random.seed = 1;
	}

	// One line of the player's input through the host's own command handling, and what it printed.
	protected static string Command(string line)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Program.Command(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	static void ResetStatics()
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameController).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(null);
					if (!f.IsInitOnly && !f.IsLiteral && (value == null || value is string || f.FieldType.IsValueType || value is IList || value is IDictionary))
					{
						initial[f] = value;
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in initial)
		{
			object value = field.Value is IList || field.Value is IDictionary ? Activator.CreateInstance(field.Value.GetType()) : field.Value;
			field.Key.SetValue(null, value);
		}
	}
}
