// The host's part of Unity's Resources folder: the prefabs the game loads by path (cars, themes,
// traffic, effects, the tutorial overlay, tires). Art is missing and stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// Builds the game's loadable prefabs in code and registers them under the Resources paths the game
/// asks for. Register is the one entry point: it reads the car list from cars.json, assembles each
/// object through the small builders below, and passes every finished object through Add, which
/// wires it once and registers it under one or more paths. The builders only attach components and
/// named child objects with the inspector values the game reads. Every renderer they make gets a
/// fresh Diffuse material.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Lane centres along x, from left to right, given to both traffic controllers; the middle
	/// lanes sit 1.7 either side of the road's centre and the outer ones 5.03.
	/// </summary>
	static readonly float[] lanes = { -5.03f, -1.7f, 1.7f, 5.03f };

	public static void Register()
	{
		// The set starts with the low-poly folder and drops duplicates, so a tire folder listed by
		// several cars is built and registered once.
		HashSet<string> tires = new HashSet<string> { "lowpoly" };
		foreach (CarData car in Host.Data<List<CarData>>("cars.json"))
		{
			// Each car model gets one prefab that answers both its full path and its "_low" path.
			Add(Car(car.model), "Cars/" + car.model, "Cars/" + car.model + "_low");
			foreach (CarTire tire in car.availableTires)
			{
				tires.Add(tire.folder);
			}
		}
		foreach (string folder in tires)
		{
			Add(Model(), "Tires/" + folder + "/model");
			// Each tire folder also gets an empty 64 by 64 icon texture.
			Resources.Register("Tires/" + folder + "/icon", new Texture2D(64, 64));
		}
		// A second model path in the low-poly folder, registered apart from the collected set.
		Add(Model(), "Tires/lowpoly/model1");
		foreach (string level in new[] { "village", "desert", "city", "winter" })
		{
			// Like the cars, each level's theme serves both its normal path and its "Low" path.
			Add(Theme(), "Theme/" + level, "Theme/" + level + "Low");
		}
		GameObject traffic = Engine.Prefab("TrafficControllerLow");
		TrafficController tc = traffic.AddComponent<TrafficController>();
		// Both traffic controllers are registered with their component disabled.
		tc.enabled = false;
		tc.lanePositions = lanes;
		AICars(traffic);
		Add(traffic, "General/TrafficControllerLow");
		GameObject multi = Engine.Prefab("MultiPlayerTrafficController");
		MultiPlayerTrafficController mtc = multi.AddComponent<MultiPlayerTrafficController>();
		mtc.enabled = false;
		mtc.lanePositions = lanes;
		// Only the multiplayer controller is handed the returned list, which becomes its
		// aiControllers.
		mtc.aiControllers = AICars(multi);
		Add(multi, "General/MultiPlayerTrafficController");
		foreach (string effect in new[] { "Effects/muzzle", "Effects/skidSmoke", "Particles/crashParticle" })
		{
			GameObject particle = Engine.Prefab(effect);
			// Each effect is an object carrying a ParticleSystem, registered under the same path
			// string it was named by.
			particle.AddComponent<ParticleSystem>();
			Add(particle, effect);
		}
		GameObject exhaust = Engine.Prefab("exhaust");
		exhaust.AddComponent<ExhaustController>();
		Add(exhaust, "Effects/exhaust");
		GameObject trail = Engine.Prefab("skidTrail");
		trail.AddComponent<Trail>();
		Add(trail, "Effects/skidTrail");
		Add(Tutorial(), "UI/Tutorial");
	}

	/// <summary>
	/// Wires the prefab once, then registers that same object under every path given.
	/// </summary>
	static void Add(GameObject prefab, params string[] paths)
	{
		Host.Wire(prefab);
		foreach (string path in paths)
		{
			Resources.Register(path, prefab);
		}
	}

	/// <summary>
	/// Returns a new material on each call, so no two renderers built here share one.
	/// </summary>
	static Material Material()
	{
		return new Material(Shader.Find("Diffuse"));
	}

	static GameObject Model()
	{
		GameObject model = Engine.Prefab("model");
		model.AddComponent<MeshRenderer>().sharedMaterial = Material();
		return model;
	}

	// A player car: body, four tire containers at the height that gives tire scale 1, stop lights, plate.
	static GameObject Car(string model)
	{
		GameObject car = Engine.Prefab(model);
		car.layer = LayerMask.NameToLayer("PLAYER");
		CarController cc = car.AddComponent<CarController>();
		cc.model = model;
		car.AddComponent<MeshRenderer>().sharedMaterial = Material();
		car.AddComponent<GameFlareController>();
		car.AddComponent<GarageFlareController>();
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>();
		cc.tireContainers = new Transform[4];
		string[] names = { "front_left", "front_right", "back_left", "back_right" };
		for (int i = 0; i < 4; i++)
		{
			cc.tireContainers[i] = Host.Node("tire_" + names[i], car).transform;
			// Even indexes sit on the left and indexes below 2 in front, all at height 0.313; for
			// example, index 0 (front_left) is at x -0.8, z 1.3, and index 3 (back_right) is at x
			// 0.8, z -1.3.
			cc.tireContainers[i].localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.313f, i < 2 ? 1.3f : -1.3f);
		}
		MeshRenderer stops = Host.Node("stop_middle", car).AddComponent<MeshRenderer>();
		stops.sharedMaterial = Material();
		cc.stopsRenderer = stops;
		GameObject plate = Host.Node("plate", car);
		plate.AddComponent<MeshCollider>();
		plate.AddComponent<PlateCollider>();
		cc.plateTransform = plate.transform;
		return car;
	}

	// A level: the controller and one road tile 50 long, repeated by the controller.
	static GameObject Theme()
	{
		GameObject theme = Engine.Prefab("theme");
		theme.AddComponent<LightProbeGroup>();
		theme.AddComponent<LevelController>();
		GameObject tileGO = Host.Node("tile", theme);
		LevelTile tile = tileGO.AddComponent<LevelTile>();
		tile.tileGround = tileGO.AddComponent<MeshFilter>();
		// A flat quad 14 wide (x from -7 to 7) and 50 long (z from 0 to 50).
		tile.tileGround.sharedMesh = new Mesh { vertices = new[] { new Vector3(-7f, 0f, 0f), new Vector3(7f, 0f, 0f), new Vector3(-7f, 0f, 50f), new Vector3(7f, 0f, 50f) } };
		// The tile's only follower type is 0, and it repeats between 1 and 3 times.
		tile.nextTileTypes = new[] { 0 };
		tile.minRepeat = 1;
		tile.maxRepeat = 3;
		// A box collider on a child named "darkZone", which also carries lightProbeTrigger.
		Host.Node("darkZone", tileGO).AddComponent<BoxCollider>().gameObject.AddComponent<lightProbeTrigger>();
		return theme;
	}

	// The traffic pool: 14 cars, every fifth a truck.
	static List<AIController> AICars(GameObject parent)
	{
		List<AIController> cars = new List<AIController>();
		for (int i = 0; i < 14; i++)
		{
			// With 14 cars, indexes 4 and 9 are trucks and the other 12 are cars.
			bool truck = i % 5 == 4;
			GameObject go = Host.Node("ai" + i, parent);
			// Every car starts at z -200.
			go.transform.position = new Vector3(0f, 0f, -200f);
			AIController ai = go.AddComponent<AIController>();
			MeshRenderer body = go.AddComponent<MeshRenderer>();
			body.sharedMaterial = Material();
			ai.aiTransform = go.transform;
			ai.renderers = new[] { body };
			// A truck is 9 long and 2.4 wide (twice its half sizes), and a car is 4.4 by 1.8.
			ai.halfLength = truck ? 4.5f : 2.2f;
			ai.halfWidth = truck ? 1.2f : 0.9f;
			ai.type = truck ? AIType.LONG : AIType.SHORT;
			// Trucks get the big horn; the rest alternate by index, even small and odd medium, so
			// car 0 gets the small horn and car 1 the medium one.
			ai.hornType = truck ? AudioType.BIG_HORN : i % 2 == 0 ? AudioType.SMALL_HORN : AudioType.MEDIUM_HORN;
			ai.canSwitchLane = !truck;
			ai.tireTransforms = new Transform[4];
			for (int t = 0; t < 4; t++)
			{
				ai.tireTransforms[t] = Host.Node("tire" + t, go).transform;
			}
			// Each end of the car gets its own box collider, and the two are on different layers.
			Host.Node("front", go).AddComponent<BoxCollider>().gameObject.layer = LayerMask.NameToLayer("AI_FRONT");
			Host.Node("back", go).AddComponent<BoxCollider>().gameObject.layer = LayerMask.NameToLayer("AI_BACK");
			ai.stopsLeft = Host.Node("stop_left", go).AddComponent<MeshRenderer>();
			ai.stopsRight = Host.Node("stop_right", go).AddComponent<MeshRenderer>();
			ai.blinkerLeft = Host.Node("blinker_left", go).AddComponent<MeshRenderer>();
			ai.blinkerRight = Host.Node("blinker_right", go).AddComponent<MeshRenderer>();
			cars.Add(ai);
		}
		return cars;
	}

	// The tutorial overlay: four panels, each with its OK button (the controls one is buttonGO).
	static GameObject Tutorial()
	{
		GameObject root = Engine.Prefab("Tutorial");
		TutorialController tutorial = root.AddComponent<TutorialController>();
		// The first panel built is the controls panel; the other three carry only their OK button.
		tutorial.controlsGO = Panel(root);
		tutorial.highSpeedGO = Panel(root);
		tutorial.slowMotionGO = Panel(root);
		tutorial.nitroGO = Panel(root);
		GameObject controls = tutorial.controlsGO;
		tutorial.bgGO = Host.Node("bg", controls);
		tutorial.gasBGGO = Host.Node("gasBG", controls);
		tutorial.gasLabelGO = Host.Node("gasLabel", controls);
		tutorial.brakeBGGO = Host.Node("brakeBG", controls);
		tutorial.brakeLabelGO = Host.Node("brakeLabel", controls);
		tutorial.carIconGO = Host.Node("carIcon", controls);
		tutorial.descriptionLabel = Host.Node("description", controls).AddComponent<Text>();
		// Both label texts are children named "label", each under its own parent object.
		tutorial.gasLabel = Host.Node("label", tutorial.gasLabelGO).AddComponent<Text>();
		tutorial.brakeLabel = Host.Node("label", tutorial.brakeLabelGO).AddComponent<Text>();
		tutorial.phoneTransform = Host.Node("phone", controls).transform;
		// Relies on Panel having created a child named "TutorialOK" on the controls panel through
		// Host.Button.
		tutorial.buttonGO = controls.transform.Find("TutorialOK").gameObject;
		return root;
	}

	static GameObject Panel(GameObject root)
	{
		GameObject panel = Host.Node("panel", root);
		Host.Button("TutorialOK", panel, TutorialController.closeActiveTutorial);
		// Every panel starts hidden.
		panel.SetActive(false);
		return panel;
	}
}
