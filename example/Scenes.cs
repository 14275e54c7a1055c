// The host's part of Unity's scenes and prefabs: the objects each scene holds, with the inspector
// values the game's code reads. Art is missing and stays blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Turns a scene name into its objects: Build creates the loader, game or main menu content, then
/// wires every top-level object. The loader also registers all prefabs and builds the UserData
/// object that LoaderController receives.
/// </summary>
public static class Scenes
{
	public static void Build(string scene)
	{
		switch (scene)
		{
			case "loader":
				Loader();
				break;
			case "game": GameScene.Build(); break;
			case "mainmenu": MainMenu.Build(); break;
		}
		// Roots are copied into a list before wiring, so wiring runs over the set as it stood
		// after building; an unknown scene name builds nothing but still wires the existing roots.
		foreach (GameObject root in new List<GameObject>(Roots()))
		{
			Host.Wire(root);
		}
	}

	static IEnumerable<GameObject> Roots()
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null)
			{
				yield return t.gameObject;
			}
		}
	}

	static void Loader()
	{
		// Prefabs are registered before anything here loads by path.
		Prefabs.Register();
		GameObject userData = Engine.Prefab("UserData");
		ApplicationController app = userData.AddComponent<ApplicationController>();
		app.cars = Host.Data<List<CarData>>("cars.json");
		app.storedata.ticketPacks = Host.Data<List<TicketPackData>>("tickets.json");
		userData.AddComponent<DataController>();
		userData.AddComponent<MultiplayerConnection>();
		MenuSoundController sounds = userData.AddComponent<MenuSoundController>();
		List<AudioPool> pools = new List<AudioPool>();
		foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
		{
			// One pool per AudioType value, each with a single clip loaded from "Sounds/" plus
			// that value's name.
			pools.Add(new AudioPool { type = type, clips = new[] { Resources.Load<AudioClip>("Sounds/" + type) } });
		}
		sounds.pool = pools.ToArray();
		Host.Wire(userData);
		Host.Add<LoaderController>().UserDataPrefab = userData;
	}
}
