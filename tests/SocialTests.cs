/*
 * Checks the social features against fake platform hooks: invites and email batches, a
 * server-synced campaign car, screenshot sharing, the exit dialog and billboard, Play Games
 * sign-in with achievements and events, the plate keyboard, and car picture rendering. Each test
 * instance reads settings.json when it is built and writes it back in Dispose, so a change made
 * through Server stays within one test. Start clears what the fakes recorded and signs the player
 * out before loading, so assertions count only the current test's calls. Calling Program.StartGame
 * after Server acts as a fresh launch that reads the changed settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CyraRex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest, IDisposable
{
	/// <summary>
	/// The game server's settings sit beside the test binaries; the field below keeps the text as
	/// it was before this test.
	/// </summary>
	static readonly string serverFile = Path.Combine(AppContext.BaseDirectory, "settings.json");
	readonly string serverSettings = File.ReadAllText(serverFile);

	/// <summary>
	/// xUnit calls this after each test, putting the original settings back.
	/// </summary>
	public void Dispose()
	{
		File.WriteAllText(serverFile, serverSettings);
	}

	// The game server's settings change (as friends install, or the promoted apps change).
	void Server(Action<JObject> change)
	{
		// Parses the saved original rather than the current file, so each change starts from the
		// original settings instead of stacking on an earlier one.
		JObject settings = JObject.Parse(serverSettings);
		change(settings);
		File.WriteAllText(serverFile, settings.ToString());
	}

	static void Start()
	{
		Sharing.sent.Clear();
		Application.openedURLs.Clear();
		PGS.SignOut();
		PGS.shown.Clear();
		PGS.achievements.Clear();
		PGS.events.Clear();
		Achievements.pendingAchievements = null;
		ApplicationController.isLoggedIn = false;
		Application.quitRequested = false;
		Program.Start();
		Host.Run(3f);
	}

	// Taps the popup's button with that label.
	static void Popup(string label)
	{
		// First throws when no active button carries the label, which fails the test.
		PopupController.instance.activeButtons.First(b => b.buttonLabel.text == label).buttonSprite.GetComponent<Button>().onClick.Invoke();
		Host.Run(0.2f);
	}

	static void Tap(string button)
	{
		// The button name is the assertion message, so a failed tap says which button was missing.
		Assert.True(Host.Click(button), button);
		Host.Run(0.2f);
	}

	[Fact]
	public void InvitesShareTheLinkAndEmailBatchesStopAtFiveADay()
	{
		Start();
		DataController.instance.coins = 0;
		Tap("FreeCar");
		Assert.True(InviteController.isOpen);
		Tap("Facebook");
		Tap("GooglePlus");
		Tap("Other");
		// Six email taps: five batches are shared and each pays 1000 coins, reaching 5000; the
		// sixth hits the daily limit. With Facebook, GooglePlus and Other, eight shares in all.
		for (int i = 0; i < 6; i++)
		{
			Tap("Email");
		}
		Host.Run(2f);
		string link = ApplicationController.instance.syncedData.campaignAudiR8Link;
		Assert.Equal(8, Sharing.sent.Count);
		Assert.StartsWith("Facebook: https://fb.me/", Sharing.sent[0]);
		Assert.Equal(("GooglePlus: " + ScriptLocalization.invitetext + " " + link, "Others: " + ScriptLocalization.invitetext + " " + link), (Sharing.sent[1], Sharing.sent[2]));
		Assert.Equal(5, Sharing.sent.Count(s => s.StartsWith("Email: ") && s.EndsWith(link)));
		// Each batch pays the mail offer; the sixth meets the daily limit.
		Assert.Equal(5000, DataController.instance.coins);
		Assert.Equal(ScriptLocalization.nofreeofferleft, PopupController.instance.messageLabel.text);
		Assert.False(LoadingController.instance.container.activeSelf);
		// A day later the batches have left the window.
		List<DataController.StoredBatchEmail> batches = JsonConvert.DeserializeObject<List<DataController.StoredBatchEmail>>(ObscuredPrefs.GetString("batchemails"));
		// Moving every stored batch back a day takes all of them out of the daily window, so the
		// next tap shares a sixth email.
		batches.ForEach(b => b.date = b.date.AddDays(-1));
		ObscuredPrefs.SetString("batchemails", JsonConvert.SerializeObject(batches));
		Popup(ScriptLocalization.ok);
		Tap("Email");
		Assert.Equal(6, Sharing.sent.Count(s => s.StartsWith("Email: ")));
	}

	[Fact]
	public void CampaignCarUnlocksOnceWhenTheSyncedCountPassesTwo()
	{
		// A count of 2 does not unlock the car; 3 unlocks it and opens the garage on it; 4 on a
		// later start shows no congratulations again.
		Server(s => s["campaignAudiR8Count"] = 2);
		Start();
		Assert.False(ApplicationController.getCarWithModel("audi_r8").isPurchased);
		Server(s => s["campaignAudiR8Count"] = 3);
		Program.StartGame();
		Host.Run(3f);
		Assert.True(ApplicationController.getCarWithModel("audi_r8").isPurchased);
		Popup(ScriptLocalization.ok);
		Assert.Equal((MenuState.CARSELECT, "audi_r8"), (MenuController.menuState, GarageController.instance.currentCar.model));
		Server(s => s["campaignAudiR8Count"] = 4);
		Program.StartGame();
		Host.Run(3f);
		Assert.NotEqual(ScriptLocalization.congratulations, PopupController.instance.titleLabel.text);
	}

	[Fact]
	public void ShareScreenshotWritesAPngOfTheScreen()
	{
		Start();
		Tap("Play");
		Tap("Share");
		Assert.False(GarageController.instance.containerGO.activeSelf || SharedMenusController.instance.containerGO.activeSelf);
		Tap("SharePhoto");
		string png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
		byte[] data = File.ReadAllBytes(png);
		// A PNG opens with these four signature bytes; its width is a big-endian value in bytes 16
		// to 19, and the low two bytes are enough for screen widths under 65536.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, data.Take(4));
		Assert.Equal(Screen.width, data[18] << 8 | data[19]);
		Assert.False(ShareController.instance.isProcessingScreenshot || ShareController.instance.androidBadge.activeSelf);
		Tap("ShareClose");
		Assert.True(GarageController.instance.containerGO.activeSelf && SharedMenusController.instance.containerGO.activeSelf);
	}

	static void Escape()
	{
		// The key is held for one 1/30 s frame, so a single press is seen.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step(1f / 30f);
		Input.SetKey(KeyCode.Escape, false);
		Host.Run(0.2f);
	}

	[Fact]
	public void ExitDialogAndBillboardFollowTheSyncedApps()
	{
		Start();
		// The daily bonus, then the mail invite, then the exit dialog.
		Escape();
		Escape();
		Escape();
		ExitController exit = ExitController.instance;
		Assert.True(ExitController.isOpen);
		Assert.Equal("3", Adunion4Unity.interstitials.Last());
		Assert.Equal(("Puzzle Blocks", "Tower Builder"), (exit.exitAppsUI[0].name.text, exit.exitAppsUI[1].name.text));
		Assert.Equal((true, false), (exit.exitAppsUI[1].container.activeSelf, exit.exitAppsUI[2].container.activeSelf));
		Tap("App1");
		Tap("MoreGames");
		Assert.EndsWith("towerbuilder", Application.openedURLs.Single());
		Assert.Equal("moregame", Adunion4Unity.links.Last());
		BillboardController billboard = UnityEngine.Object.FindObjectOfType<BillboardController>();
		Assert.Equal("Puzzle Blocks", billboard.textMesh.text);
		// The billboard shows, can be clicked and has a texture on its second material.
		Assert.Equal((true, true, true), (billboard.billboard.activeSelf, billboard.boxCollider.enabled, billboard.meshRenderer.materials[1].mainTexture != null));
		Tap("Exit");
		Assert.True(Application.quitRequested);

		// With no exit apps, the billboard is hidden and the exit dialog drops its app list.
		Server(s => s["exitApps"] = new JArray());
		Program.StartGame();
		Host.Run(3f);
		billboard = UnityEngine.Object.FindObjectOfType<BillboardController>();
		Assert.False(billboard.billboard.activeSelf || billboard.boxCollider.enabled);
		Escape();
		Assert.False(ExitController.instance.exitAppsContainer.activeSelf);
	}

	[Fact]
	public void SignInRunsTheWaitingTaskAndUnlocksAchievements()
	{
		Start();
		DataController.instance.coins = 0;
		Tap("HighScores");
		// Tapped while signed out, HighScores signs in and then runs the waiting task of showing
		// the leaderboards; the first sign-in also pays 500 coins, as coins go from 0 to 500.
		Assert.Equal(new[] { "Leaderboards" }, PGS.shown);
		Assert.False(SharedMenusController.instance.signinButtonGO.activeSelf);
		Assert.Equal(500, DataController.instance.coins);
		Tap("Achievements");
		Tap("Quests");
		Assert.Equal(new[] { "Leaderboards", "Achievements", "QuestList" }, PGS.shown);
		DataController.instance.coins = 100000;
		Tap("Play");
		Tap("NextCar");
		Tap("Buy");
		Tap("NextCar");
		Tap("Buy");
		// Buying two cars earns the three-cars achievement, and the garage-cars event is counted
		// once for each purchase.
		Assert.Equal(new[] { "YOUR_GPGS_ACHIEVEMENT_3CARS_ID" }, PGS.achievements.Distinct());
		Assert.Equal(2, PGS.events["YOUR_GPGS_EVENT_GARAGE_CARS_ID"]);
	}

	[Fact]
	public void APlainSignInRunsNoTaskAndASignedOutPlayerReportsNothing()
	{
		Start();
		Tap("SignIn");
		Assert.True(ApplicationController.isLoggedIn);
		Assert.Empty(PGS.shown);
		Tap("Settings");
		Tap("SignOut");
		Assert.False(PGS.IsSignedIn || ApplicationController.isLoggedIn);
		Assert.True(SharedMenusController.instance.signinButtonGO.activeSelf);
		Tap("Play");
		Tap("NextCar");
		Tap("Buy");
		Assert.True(ApplicationController.getCarWithModel("audi_a1").isPurchased);
		// A signed-out purchase still goes through but reports no event.
		Assert.Empty(PGS.events);
	}

	/// <summary>
	/// Simulates a press on the plate: mouse down, a hold of the given length, release, and one
	/// frame so the release is handled.
	/// </summary>
	static void Press(PlateCollider plate, float hold)
	{
		Engine.Call(plate, "OnMouseDown", null);
		Host.Run(hold);
		Engine.Call(plate, "OnMouseUp", null);
		Engine.Step(1f / 30f);
	}

	[Fact]
	public void PlateTapOpensTheKeyboardAndTheRendererShowsTheTypedPlate()
	{
		GarageController.keyboard = null;
		Start();
		PlateCollider plate = UnityEngine.Object.FindObjectOfType<PlateCollider>();
		// In the main menu a tap opens no keyboard; in the garage a 0.4 s hold opens none and only
		// the short 0.1 s tap does.
		Press(plate, 0.1f);
		Assert.Null(GarageController.keyboard);
		Tap("Play");
		plate = GarageController.instance.currentCar.GetComponentInChildren<PlateCollider>();
		Press(plate, 0.4f);
		Assert.Null(GarageController.keyboard);
		Press(plate, 0.1f);
		TouchScreenKeyboard.HostType("AB 123456789XYZ");
		Host.Run(0.2f);
		PlateRenderer renderer = PlateRenderer.instance;
		Assert.Null(GarageController.keyboard);
		// The 15 typed characters are cut to the 11 of "AB 12345678"; the keyboard is closed once
		// typing ends.
		Assert.Equal("AB 12345678", DataController.instance.getPlateForCar("golf_r4"));
		Assert.Equal(("AB 12345678", "US", false), (renderer.textMesh.text, renderer.countryTextMesh.text, renderer.euGO.activeSelf));
	}

	[Fact]
	public void CarPicturesAreRenderedFromTheCarPrefabs()
	{
		Start();
		MultiPlayerRenderCamera camera = MultiPlayerRenderCamera.instance;
		MultiPlayerCarData car = new MultiPlayerCarData("audi_a1", 99, 0, 99, 150f, 100f, 100f, 40f, 3f);
		RenderCamTextureSet set = camera.getCarTexture(car);
		Texture2D side = camera.getCarTexture("golf_r4");
		CarData data = ApplicationController.getCarWithModel("audi_a1");
		// Out of range parts are replaced by valid ones and kept for the next render.
		Assert.True(car.ColorID < data.availableColors.Length && car.TireID < data.availableTires.Length);
		// The angled and side pictures are 600 by 340; the top picture is 20 by 40.
		Assert.Equal((600, 340, 20, 40, 600, 340), (set.orthoTexture.width, set.orthoTexture.height, set.topTexture.width, set.topTexture.height, side.width, side.height));
		// The top camera's orthographic size is half the car's length plus one percent.
		Assert.Equal(data.size.y * 0.505f, camera.camTop.orthographicSize);
		// Each car is gone before the next render of the same frame.
		Assert.Equal(0, camera.carPosTransform.childCount);
		Engine.Step(1f / 30f);
		GPUCacher cacher;
		using (Engine.Build())
		{
			// GPUCacher is assembled with its own camera inside Engine.Build.
			cacher = Host.Add<GPUCacher>();
			cacher._camera = Host.Add<Camera>(cacher.gameObject);
		}
		GameObject go = new GameObject("cached");
		go.transform.position = new Vector3(0f, 0f, 500f);
		GPUCacher.cache(go);
		Engine.Step(1f / 30f);
		Transform eye = cacher._camera.transform;
		// For an object at z 500, the camera moves to 50 above it and 50 further along z after one
		// frame, facing the object.
		Assert.Equal((50f, 550f), (eye.position.y, eye.position.z));
		Assert.True(Vector3.Dot(eye.forward, (go.transform.position - eye.position).normalized) > 0.999f);
	}
}
