/*
 * Exercises the game's camera, lighting, globe marker, icon studio, particle helper and colour
 * code, driving frames with Engine.Step and Host.Run and then checking positions, colours and
 * written files. Race starts the game, installs a scene builder for the race scene, and makes the
 * player's golf_r4 car from prefabs registered under Resources paths. Rig adds a camera rig whose
 * settings come from camera.json. Tests that need a car call Race before Rig. The tests set static
 * state such as GameController flags, the selected level, Screen size, Camera.current and the
 * working directory directly.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : GameTest
{
	// The loader's persistent objects, a race scene with what a car needs, and the player's car.
	static CarController Race()
	{
		Program.StartGame();
		// Engine builds scenes through this callback; the Race node gets a SoundController and a
		// LevelController added disabled, plus a PlateRenderer.
		Engine.sceneBuilder = scene =>
		{
			GameObject race = Host.Node("Race");
			Host.Add<SoundController>(race).enabled = false;
			Host.Add<LevelController>(race).enabled = false;
			Host.Add<PlateRenderer>(race);
			Host.Wire(race);
		};
		Host.Run(1.5f);
		// Quality level 2 and the car-select, in-game, no-slow-motion state are set after the
		// startup run, so they replace whatever those frames left before the car is made.
		DataController.instance.qualityLevel = 2;
		(MenuController.menuState, GameController.gameStatus, GameController.isSlowMotionActive) = (MenuState.CARSELECT, GameStatus.INGAME, false);
		GameObject car = Engine.Prefab("golf_r4"), exhaust = Engine.Prefab("exhaust");
		car.AddComponent<MeshRenderer>();
		car.AddComponent<BoxCollider>();
		car.AddComponent<GameFlareController>();
		car.AddComponent<CarController>().model = "golf_r4";
		exhaust.AddComponent<ExhaustController>();
		Host.Wire(car);
		Host.Wire(exhaust);
		// Registered under these paths so Resources.Load can find them; the icon test loads
		// Cars/golf_r4 this way.
		Resources.Register("Cars/golf_r4", car);
		Resources.Register("Effects/exhaust", exhaust);
		return GameController.carController = CarController.InstantiatePlayer("golf_r4");
	}

	static CameraController Rig()
	{
		// The rig's objects are made inside an Engine.Build scope, which the using statement
		// closes when the rig is returned.
		using (Engine.Build())
		{
			CameraController rig = new GameObject("CameraRig").AddComponent<CameraController>();
			rig.cam = Host.Add<Camera>(rig.gameObject);
			rig.cam.tag = "MainCamera";
			// Positions and fields of view asserted in the camera tests depend on the values in
			// camera.json.
			rig.cameraSettings = Host.Data<CameraSettings[]>("camera.json");
			// A linear curve from (0, 0) to (1, 1).
			rig.starterAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			rig.skyboxGO = Host.Add<MeshRenderer>(rig.gameObject).gameObject;
			rig.snowPrefab = Engine.Prefab("snow");
			rig.snowPrefab.AddComponent<SnowController>();
			Host.Wire(rig.gameObject);
			return rig;
		}
	}

	/// <summary>
	/// Passes when the points are less than 0.01 apart; otherwise the message shows both.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void CameraFollowsTheCarInEachModeWithSnowOnWinter()
	{
		CarController car = Race();
		// The winter level is chosen before Rig builds the camera; the snow looked up below is
		// expected because of it.
		ApplicationController.selectedLevel = "winter";
		car.transform.position = new Vector3(1.7f, 0f, 50f);
		CameraController rig = Rig();
		Host.Run(0.5f);
		// Default mode after 0.5 s: the car's x, 9.6 up and 12 behind (50 - 12 = 38), with a 55
		// degree view and no fog.
		Near(new Vector3(1.7f, 9.6f, 38f), rig.transform.position);
		Assert.Equal((55f, false), (rig.cam.fieldOfView, RenderSettings.fog));
		DataController.instance.cameraMode = CameraMode.HOOD;
		Host.Run(1f);
		// Hood mode: 1.2 up and 0.3 ahead of the car (50.3), 70 degree view, with fog and the
		// skybox on.
		Near(new Vector3(1.7f, 1.2f, 50.3f), rig.transform.position);
		Assert.Equal((70f, true, true), (rig.cam.fieldOfView, RenderSettings.fog, rig.skyboxGO.activeSelf));
		Transform snow = rig.GetComponentInChildren<SnowController>().transform;
		// The snow keeps the car's x at height 0 and faces +z; its z is taken as found.
		Near(new Vector3(1.7f, 0f, snow.position.z), snow.position);
		Near(Vector3.forward, snow.forward);
		// Slow motion overrides the chosen mode, centred on the road.
		GameController.isSlowMotionActive = true;
		Host.Run(1f);
		// With slow motion the rig goes to x 0, 18 up and z 33.8, with a 40 degree view and the
		// skybox off.
		Near(new Vector3(0f, 18f, 33.8f), rig.transform.position);
		Assert.Equal((40f, false), (rig.cam.fieldOfView, rig.skyboxGO.activeSelf));
	}

	[Fact]
	public void ShakeOffsetsTheCameraBrieflyAndCrashedCarsLeaveItCoasting()
	{
		CarController car = Race();
		CameraController rig = Rig();
		Host.Run(0.5f);
		rig.shakeCamera(80f);
		Host.Run(0.2f);
		// The rest point (0, 9.6, -12) is the default offset from a car at the origin; 0.2 s into
		// the shake the offset must be nonzero, at most 0.1 on x and y, and zero on z.
		Vector3 offset = rig.transform.position - new Vector3(0f, 9.6f, -12f);
		Assert.True(offset.magnitude > 0f && Mathf.Max(Mathf.Abs(offset.x), Mathf.Abs(offset.y)) <= 0.1f && offset.z == 0f);
		Host.Run(0.5f);
		// 0.7 s after the shake the camera is back at rest.
		Near(new Vector3(0f, 9.6f, -12f), rig.transform.position);
		// At 100 units/s the camera loses 50 units/s each second after the crash: 100 units further.
		for (int i = 0; i < 10; i++)
		{
			// Ten 0.1 s steps of 10 units move the car at 100 units/s to z 100.
			car.transform.position += Vector3.forward * 10f;
			Engine.Step(0.1f);
		}
		car.carStatus = CarStatus.CRASHED;
		Host.Run(3f, 0.01f);
		// The rig starts 12 behind the car at z 88 and coasts 100 further, so 88 + 100 = 188, with
		// 1 either way allowed for the 0.01 s steps.
		Assert.InRange(rig.transform.position.z, 187f, 189f);
	}

	[Fact]
	public void DarkZoneDimsCarsAndExhaustsFollowTheRace()
	{
		CarController car = Race();
		// The dark zone is moved to (0, -5, 0), and that point is kept to compare the light probe
		// anchors with.
		Vector3 dark = LevelController.instance.darkZoneTransform.position = new Vector3(0f, -5f, 0f);
		lightProbeTrigger zone = Host.Add<lightProbeTrigger>();
		AIController ai = Host.Add<AIController>();
		Host.Wire(ai.gameObject);
		GameObject front = Host.Node("front", ai.gameObject), back = Host.Node("back", ai.gameObject);
		(car.gameObject.layer, front.layer, back.layer) = (LayerMask.NameToLayer("PLAYER"), LayerMask.NameToLayer("AI_FRONT"), LayerMask.NameToLayer("AI_BACK"));
		// The car and both AI parts now sit on the PLAYER, AI_FRONT and AI_BACK layers; one frame
		// runs before the trigger messages are sent.
		Engine.Step(0.1f);
		Engine.Call(zone, "OnTriggerEnter", car.GetComponent<Collider>());
		Engine.Call(zone, "OnTriggerEnter", front.AddComponent<BoxCollider>());
		Host.Run(0.3f);
		// 0.3 s after entering, both the player's and the AI car's anchors are at the dark zone.
		Near(dark, car.lightProbeAnchor.position);
		Near(dark, ai.lightProbeAnchor.position);
		Engine.Call(zone, "OnTriggerExit", back.AddComponent<BoxCollider>());
		Host.Run(0.3f);
		// An exit through the AI's back collider returns its anchor to the light zone.
		Near(LevelController.instance.lightZoneTransform.position, ai.lightProbeAnchor.position);
		ExhaustController exhaust = car.exhaustControllers[0];
		// Turning the exhausts off must stop both the fire and the sparkle systems; turning them
		// on must play both again.
		car.turnExhaustOff();
		Assert.False(exhaust.fire.isPlaying || exhaust.sparkle.isPlaying);
		car.turnExhaustOn();
		Assert.True(exhaust.fire.isPlaying && exhaust.sparkle.isPlaying);
	}

	[Fact]
	public void GlobeMarkersFadeInOnTheFrontAndOutPastIt()
	{
		// The point's image is made first; the World is then built with this one point, whose
		// transform sits at (0, 0.3, -0.4) under it.
		World.WorldPointData p = new World.WorldPointData { image = Host.Add<Image>() };
		using (Engine.Build())
		{
			World world = new GameObject("World").AddComponent<World>();
			(p.tranform = Host.Node("point", world.gameObject).transform).localPosition = new Vector3(0f, 0.3f, -0.4f);
			world.points = new[] { p };
		}
		// At 2 s the marker is fully transparent, at 4 s opaque at scale 0.7, and at 6.5 s
		// transparent again at scale 0.3.
		Host.Run(2f);
		Assert.Equal(0f, p.image.color.a);
		Host.Run(2f);
		Assert.Equal((1f, 0.7f), (p.image.color.a, p.image.rectTransform.localScale.x));
		// The marker keeps the point's x and y, with z 1.
		Near(new Vector3(p.tranform.position.x, p.tranform.position.y, 1f), p.image.rectTransform.position);
		Host.Run(2.5f);
		Assert.Equal((0f, 0.3f), (p.image.color.a, p.image.rectTransform.localScale.x));
	}

	[Fact]
	public void IconStudiosWriteThePicturesAtTwiceTheScreenSize()
	{
		Race();
		// audi_a1 is registered as the same golf_r4 prefab so the studio has two cars to show.
		Resources.Register("Cars/audi_a1", Resources.Load("Cars/golf_r4"));
		// Pictures are written relative to the working directory, so it is moved to
		// persistentDataPath; the tire studio's output folder is created first.
		Directory.SetCurrentDirectory(Application.persistentDataPath);
		Directory.CreateDirectory("Assets/Resources/Tires/rim_sport");
		(Screen.width, Screen.height) = (320, 180);
		// The screen is 320x180 inside this block and is restored to 1280x720 in finally, so both
		// pictures must be 640x360.
		try
		{
			using (Engine.Build())
			{
				Host.Node("carPos");
				GameObject cam = Host.Node("StudioCamera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				cam.AddComponent<Studio>().cars = new[] { "golf_r4", "audi_a1" };
				cam.AddComponent<TireStudio>().cars = new[] { "rim_sport" };
			}
			Press(KeyCode.Space);
			foreach (string file in new[] { "golf_r4.png", "Assets/Resources/Tires/rim_sport/icon.png" })
			{
				byte[] png = File.ReadAllBytes(file);
				// A PNG's width and height are big-endian ints at bytes 16 and 20, after the
				// 8-byte signature and the IHDR chunk's 4-byte length and 4-byte type.
				Assert.Equal((640, 360), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
			}
			// After RightArrow, a second Space must write audi_a1.png, and carPos then holds two
			// children.
			Press(KeyCode.RightArrow);
			Press(KeyCode.Space);
			Assert.True(File.Exists("audi_a1.png"));
			Assert.Equal(2, GameObject.Find("carPos").transform.childCount);
		}
		finally
		{
			(Screen.width, Screen.height) = (1280, 720);
		}
	}

	/// <summary>
	/// The key goes down and up between two 0.1 s frames.
	/// </summary>
	static void Press(KeyCode key)
	{
		Engine.Step(0.1f);
		Input.SetKey(key, true);
		Input.SetKey(key, false);
		Engine.Step(0.1f);
	}

	[Fact]
	public void SpentEffectsRemoveThemselves()
	{
		// A non-looping one-second particle burst whose CFX_AutoDestructShuriken either destroys
		// its object or only deactivates it.
		GameObject Burst(bool onlyDeactivate)
		{
			GameObject go = new GameObject("burst");
			ParticleSystem particles = go.AddComponent<ParticleSystem>();
			(particles.loop, particles.duration) = (false, 1f);
			go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
			return go;
		}
		GameObject gone = Burst(false), hidden = Burst(true), demo = new GameObject("demo");
		demo.AddComponent<WFX_Demo_DeleteAfterDelay>().delay = 1.2f;
		Host.Run(0.9f);
		// At 0.9 s the bursts are still playing and the 1.2 s delay has not passed; a Unity object
		// tests false once it is destroyed.
		Assert.True(gone && hidden.activeSelf && demo);
		Host.Run(1f);
		// At 1.9 s the destroying burst and the demo object are gone, and the deactivating burst
		// still exists but is inactive.
		Assert.True(!gone && hidden && !hidden.activeSelf && !demo);
	}

	[Fact]
	public void WarFxHelpersFlickerFaceTheCameraAndSpawnOnTheClickedWall()
	{
		Light light = new GameObject("light").AddComponent<Light>();
		light.gameObject.AddComponent<WFX_LightFlicker>().time = 0.1f;
		int toggles = 0;
		// Counts changes of light.enabled between consecutive 0.02 s frames until Time.time
		// reaches 1; a 0.1 s flicker time gives about ten, and 9 to 11 covers where the first and
		// last toggles fall.
		for (bool was = light.enabled; Time.time < 1f; was = light.enabled)
		{
			Engine.Step(0.02f);
			toggles += was != light.enabled ? 1 : 0;
		}
		Assert.InRange(toggles, 9, 11);
		// A mesh particle draws its own copy turned to the rendering camera.
		Mesh quad = new Mesh();
		// quad itself must stay unchanged (its second vertex stays up); only the renderer's mesh
		// is turned.
		quad.vertices = new[] { Vector3.right, Vector3.up };
		GameObject spark = new GameObject("spark");
		spark.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		spark.AddComponent<ParticleSystemRenderer>().mesh = quad;
		Camera cam = Camera.current = new GameObject("cam").AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// Called directly with Camera.current set, in place of a render.
		Engine.Call(spark.AddComponent<WFX_ParticleMeshBillboard>(), "OnWillRenderObject", null);
		Vector3[] drawn = spark.GetComponent<ParticleSystemRenderer>().mesh.vertices;
		Assert.Equal(Vector3.up, quad.vertices[1]);
		// The spark's rotation applied to the drawn second vertex must give the camera's up.
		Near(cam.transform.up, spark.transform.rotation * drawn[1]);
		// A click on the wall spawns the effect where the ray meets it, pointing out of it.
		cam.transform.rotation = Quaternion.identity;
		cam.tag = "MainCamera";
		GameObject wall = new GameObject("wall");
		(wall.transform.position, wall.transform.localScale) = (new Vector3(0f, 0f, 10f), new Vector3(20f, 20f, 1f));
		wall.AddComponent<BoxCollider>();
		WFX_Demo_Wall clicks = wall.AddComponent<WFX_Demo_Wall>();
		clicks.demo = wall.AddComponent<WFX_Demo>();
		// The screen centre from a camera at the origin facing +z hits the wall's near face: the
		// wall is at z 10 and 1 thick, so the face is at 9.5.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
		Engine.Call(clicks, "OnMouseDown", null);
		Transform particle = GameObject.Find("particle").transform;
		Near(new Vector3(0f, 0f, 9.5f), particle.position);
		// The spawned particle points back out of the wall, toward the camera.
		Near(-Vector3.forward, particle.forward);
	}

	[Fact]
	public void LevelColoursKeepTheirHueAndTakeTheThemesBrightnessAndSaturation()
	{
		LevelController level = new GameObject("theme").AddComponent<LevelController>();
		level.hsvSettings = new HSVSettings();
		Color orange = new Color(1f, 0.5f, 0.2f, 1f);
		// Default HSV settings return (1, 0.5, 0.2) unchanged to three decimals.
		Color same = level.adjustedColor(orange);
		Assert.Equal((1f, 0.5f, 0.2f), (same.r, (float)Math.Round(same.g, 3), (float)Math.Round(same.b, 3)));
		level.hsvSettings.bFactor = 0.5f;
		level.hsvSettings.sFactor = 0f;
		// The colour's brightness is 1, so a factor of 0.5 gives 0.5, and saturation 0 makes all
		// three channels equal at 0.5.
		Color grey = level.adjustedColor(orange);
		Assert.Equal((0.5f, 0.5f, 0.5f), (grey.r, grey.g, grey.b));
	}
}
