// The "mainmenu" scene: start screen, garage, level and mode select, rooms, matching and the menus' popups.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene the same way GameScene does, and reuses GameScene's settings, popup and
/// plate builders.
/// </summary>
public static class MainMenu
{
	/// <summary>
	/// The shape of data/minigame.json. The field names must match the JSON keys for Newtonsoft to
	/// fill them.
	/// </summary>
	class MiniGameData
	{
		public float pieceWidth;
		public MiniGamePieceData[] pieceDatas;
		public MiniGamePieceData[] pieces;
	}

	/// <summary>
	/// The shape of data/opponents.json. Its two lists go to GameDataHolder and CarDataHolder.
	/// </summary>
	class Opponents
	{
		public List<GameData> games;
		public List<CarDataWithModelAndRoom> cars;
	}

	/// <summary>
	/// The garage camera is made in Garage and then handed to the start screen and the mini game.
	/// The settings panel is created first, so it is the canvas's first child.
	/// </summary>
	public static void Build()
	{
		GameObject canvas = Host.Node("Canvas");
		canvas.AddComponent<Canvas>();
		GameScene.Settings(canvas);
		Store(canvas);
		Camera camera = Garage(canvas);
		Start(canvas, camera);
		Levels(canvas);
		Modes(canvas);
		Rooms(canvas);
		Matching(canvas);
		Popups(canvas);
		MiniGame(canvas, camera);
		GameScene.Plate();
		Host.Add<MultiPlayerRenderCamera>();
		// Host.Data throws on a missing file, so opponents.json is optional only because of this
		// check. Without the file, neither holder object is created.
		if (File.Exists(Path.Combine(Host.dataFolder, "opponents.json")))
		{
			Opponents opponents = Host.Data<Opponents>("opponents.json");
			Host.Add<GameDataHolder>().Data = opponents.games;
			Host.Add<CarDataHolder>().CarDataList = opponents.cars;
		}
	}

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject go = Host.Node(name, parent);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The Image goes onto the button's own object; callers take its gameObject as the icon object.
	/// </summary>
	static Image Icon(string name, GameObject parent, UnityAction onClick)
	{
		return Host.Button(name, parent, onClick).gameObject.AddComponent<Image>();
	}

	static TimeCountDownController Timer(GameObject parent, string tag, int seconds, Button handle)
	{
		// The object is named from the tag, for example "FreeCoinsTimer", and is placed under
		// parent.
		TimeCountDownController timer = Host.Node(tag + "Timer", parent).AddComponent<TimeCountDownController>();
		timer.PrefTag = tag;
		timer.CountDownDuration = seconds;
		timer.HandleButton = handle;
		return timer;
	}

	// Start screen and the top bar.
	static void Start(GameObject canvas, Camera camera)
	{
		MenuController m = Host.Add<MenuController>(canvas);
		m.menuCamera = camera;
		// Made with Host.Node rather than Panel, so the start screen is active from the start
		// while the other menus start hidden.
		GameObject ui = m.containerGO = Host.Node("StartScreen", m.gameObject);
		// Both buttons call the same handler; the bool tells the multiplayer button apart from the
		// single-player one.
		Host.Button("Play", ui, () => m.buttonPlaynowClicked(false));
		Host.Button("Multiplayer", ui, () => m.buttonPlaynowClicked(true));
		Host.Button("BonusGame", ui, m.buttonBonusGameClicked);
		Host.Button("Settings", ui, m.buttonSettingsClicked);
		Host.Button("HighScores", ui, m.buttonHighScoresClicked);
		Host.Button("Achievements", ui, m.buttonAchievementsClicked);
		Host.Button("FreeLottery", ui, m.buttonFreeLotteryClicked);
		// The inner assignment stores the Image in questsIcon, and its object goes to
		// questsIconGO.
		m.questsIconGO = (m.questsIcon = Icon("Quests", ui, m.buttonQuestsClicked)).gameObject;
		m.likeIconGO = Host.Button("Like", ui, m.buttonLikeClicked).gameObject;
		m.plusOneIconGO = Host.Button("PlusOne", ui, m.buttonPlusOneClicked).gameObject;
		m.rateIconGO = Host.Button("Rate", ui, m.buttonRateUsClicked).gameObject;
		m.gameOfferIconGO = Host.Button("GameOffer", ui, m.buttonGameOfferClicked).gameObject;
		// These three icons hang on the controller's object, not on the start screen, so hiding
		// the start screen does not hide them.
		m.freeCarIconGO = (m.freeCarIcon = Icon("FreeCar", m.gameObject, m.buttonFreeCarClicked)).gameObject;
		m.dailyBonusIconGO = (m.dailyBonusIcon = Icon("DailyBonus", m.gameObject, m.buttonDailyBonusClicked)).gameObject;
		m.starterPackIconGO = (m.starterPackIcon = Icon("StarterPack", m.gameObject, m.buttonStarterPackClicked)).gameObject;
		SharedMenusController s = Host.Add<SharedMenusController>(canvas);
		s.containerGO = Host.Node("TopBar", s.gameObject);
		s.storeOpenIcon = Host.Button("Store", s.containerGO, s.buttonStoreClicked).gameObject;
		s.storeCloseIcon = Panel("StoreCloseIcon", s.containerGO);
		s.signInContainer = Host.Node("SignInBox", s.containerGO);
		s.signinButtonGO = Host.Button("SignIn", s.signInContainer, s.buttonSigninClicked).gameObject;
	}

	// Garage: the car on its stand, the orbiting camera (Camera.main), tabs, items, upgrades, free coins.
	static Camera Garage(GameObject canvas)
	{
		// The garage world is built with plain GameObjects, so these objects have Transforms
		// rather than RectTransforms and sit outside the canvas.
		GameObject world = new GameObject("GarageWorld");
		GameObject stand = new GameObject("CarContainer");
		stand.transform.SetParent(world.transform, false);
		GameObject target = new GameObject("CameraTarget");
		target.transform.SetParent(world.transform, false);
		target.transform.localPosition = new Vector3(0f, 0.4f, 0f);
		GameObject eye = new GameObject("GarageCamera");
		eye.tag = "MainCamera";
		Camera camera = eye.AddComponent<Camera>();
		GarageCameraController orbit = eye.AddComponent<GarageCameraController>();
		orbit.target = target.transform;
		// The orbit starts 5 units out, inside its range of 3.6 to 6.
		orbit.distance = orbit.targetDistance = 5f;
		orbit.minDistance = 3.6f;
		orbit.maxDistance = 6f;
		orbit.dampening = new Vector2(5f, 5f);
		orbit.cursorSpeed = new Vector3(10f, 10f, 1f);
		BillboardController billboard = Host.Add<BillboardController>(world);
		billboard.boxCollider = billboard.gameObject.AddComponent<BoxCollider>();
		billboard.meshRenderer = billboard.gameObject.AddComponent<MeshRenderer>();
		// Shader.Find returns null for a shader that is not available, and the Material
		// constructor does not accept null.
		billboard.meshRenderer.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };

		GarageController g = Host.Add<GarageController>(canvas);
		GameObject ui = g.containerGO = Panel("GarageUI", g.gameObject);
		g.carContainer = stand.transform;
		g.nextButtonGO = Host.Button("Next", ui, g.buttonNextClicked).gameObject;
		// MenuController is made later, in Start, so the lambda reads MenuController.instance at
		// click time rather than during the build.
		g.backButtonGO = Host.Button("Back", ui, () => MenuController.instance.buttonGarageBackClicked()).gameObject;
		g.buyButtonGO = Host.Button("Buy", ui, g.buttonBuyClicked).gameObject;
		g.cancelButtonGO = Host.Button("Cancel", ui, g.buttonCancelClicked).gameObject;
		g.nextCarGO = Host.Button("NextCar", ui, g.buttonNextCarClicked).gameObject;
		g.previousCarGO = Host.Button("PrevCar", ui, g.buttonPreviousCarClicked).gameObject;
		Button freeCoins = Host.Button("FreeCoins", ui, g.buttonFreeCoinsClicked);
		g.freeCoinsGarageGO = freeCoins.gameObject;
		g.freeCoinsCountDownController = Timer(canvas, "FreeCoins", 1800, freeCoins);
		// ShareController is likewise made only at the end of this method, so instance is also
		// read at click time.
		g.shareIconGO = (g.shareIcon = Icon("Share", ui, () => ShareController.instance.buttonPictureClicked())).gameObject;
		g.colorsTab = Tab("Colors", GarageTabType.Color, ui, g, false);
		g.decalsTab = Tab("Decals", GarageTabType.Decal, ui, g, true);
		g.tiresTab = Tab("Tires", GarageTabType.Tires, ui, g, true);
		g.upgradesTab = Tab("Upgrades", GarageTabType.Upgrades, ui, g, false);
		// Each stat name is capitalized, for example "maxSpeed" becomes "MaxSpeed". That gives a
		// button UpgradeMaxSpeed that passes "maxSpeed" to the handler, and a label stored by
		// reflection in the field upgradeMaxSpeedCoinLabel. Each such field must exist as a public
		// field, or GetField returns null and SetValue throws.
		foreach (string stat in new[] { "maxSpeed", "acceleration", "handling", "braking", "nitro" })
		{
			string title = char.ToUpper(stat[0]) + stat.Substring(1);
			// Since C# 5 each foreach iteration has its own stat variable, so each button passes
			// its own stat.
			Host.Button("Upgrade" + title, g.upgradesTab.container, () => g.buttonUpgradeClicked(stat));
			typeof(GarageController).GetField("upgrade" + title + "CoinLabel").SetValue(g, Host.Node("Upgrade" + title + "Price", g.upgradesTab.container).AddComponent<Text>());
		}
		// Colors use an Image while decals and tires use a RawImage; see Item.
		g.carColorPrefab = Item("CarColor", false);
		g.carDecalPrefab = Item("CarDecal", true);
		g.carTirePrefab = Item("CarTire", true);
		(g.decalDragScrollView = Host.Add<ScrollRect>(ui)).content = (RectTransform)Host.Node("content", g.decalDragScrollView.gameObject).transform;
		(g.tireDragScrollView = Host.Add<ScrollRect>(ui)).content = (RectTransform)Host.Node("content", g.tireDragScrollView.gameObject).transform;

		ShareController share = Host.Add<ShareController>(canvas);
		share.containerGO = Panel("ShareUI", share.gameObject);
		Host.Button("SharePhoto", share.containerGO, share.buttonPictureShareClicked);
		Host.Button("ShareClose", share.containerGO, share.buttonPictureCloseClicked);
		return camera;
	}

	/// <summary>
	/// The decals and tires tabs get an empty "holder" child inside their hidden container.
	/// </summary>
	static GarageTab Tab(string name, GarageTabType type, GameObject ui, GarageController g, bool holder)
	{
		GarageTab tab = new GarageTab { type = type, container = Panel(name + "Tab", ui), highlight = Panel(name + "Highlight", ui) };
		// The lambda reads tab.button when clicked, after this line has assigned it, so the
		// handler gets the tab's own icon object.
		tab.button = (tab.icon = Icon(name, ui, () => g.tabClicked(tab.button))).gameObject;
		if (holder)
		{
			Host.Node("holder", tab.container);
		}
		return tab;
	}

	// A garage item button: the game fills its image and listener.
	static GameObject Item(string name, bool raw)
	{
		GameObject item = Engine.Prefab(name);
		item.AddComponent<Button>();
		if (raw)
		{
			item.AddComponent<RawImage>();
		}
		else
		{
			item.AddComponent<Image>();
		}
		Host.Node("purchase", item);
		// Each item gets an empty "purchase" child and an "isselected" child with an Image.
		Host.Node("isselected", item).AddComponent<Image>();
		return item;
	}

	// Level select: one button per data/levels.json entry, with the children LevelMenuController looks up.
	static void Levels(GameObject canvas)
	{
		LevelMenuController l = Host.Add<LevelMenuController>(canvas);
		GameObject ui = l.containerGO = Panel("LevelsUI", l.gameObject);
		l.levels = Host.Data<LevelData[]>("levels.json");
		foreach (LevelData level in l.levels)
		{
			// The id is copied into a local before the lambda captures it, so each button passes
			// its own level id.
			string id = level.id;
			GameObject go = level.containerGO = Host.Button(id, ui, () => l.buttonLevelClicked(id)).gameObject;
			Host.Node("lockIcon", go);
			Host.Node("downloadIcon", go);
			Host.Node("development", go);
			Host.Node("downloadProgress", go).AddComponent<Image>();
			Host.Node("downloadLabel", go).AddComponent<Text>();
			Host.Node("img", go).AddComponent<RawImage>();
			// The price text sits one level down, under "lockInfo".
			Host.Node("price", Host.Node("lockInfo", go)).AddComponent<Text>();
		}
		l.nextButton = Host.Button("Next", ui, l.buttonNextClicked);
		Host.Button("Back", ui, l.buttonBackClicked);
	}

	// Mode select, in the order the high scores are indexed: one way, two way, free ride, time attack.
	static void Modes(GameObject canvas)
	{
		ModeSelectController s = Host.Add<ModeSelectController>(canvas);
		GameObject ui = s.containerGO = Panel("ModesUI", s.gameObject);
		// The index into this array must match the names array below, since both are walked with
		// the same i.
		s.gameModes = new[]
		{
			new GameModeData { id = "oneway", gameType = GameType.ENDLESS, laneType = LaneType.FOURLANES },
			new GameModeData { id = "twoway", gameType = GameType.ENDLESS, laneType = LaneType.TWOLANES },
			new GameModeData { id = "freeride", gameType = GameType.FREE_RIDE, laneType = LaneType.FOURLANES },
			new GameModeData { id = "timeattack", gameType = GameType.TIME_ATTACK, laneType = LaneType.TWOLANES }
		};
		string[] names = { "OneWay", "TwoWay", "FreeRide", "TimeAttack" };
		for (int i = 0; i < names.Length; i++)
		{
			GameModeData mode = s.gameModes[i];
			// mode.go is read when the button is clicked, so the handler receives the button's own
			// object.
			mode.go = Host.Button(names[i], ui, () => s.buttonModeClicked(mode.go)).gameObject;
		}
		s.nextButton = Host.Button("Next", ui, s.buttonNextClicked);
		Host.Button("Back", ui, s.buttonBackClicked);
	}

	// Multiplayer rooms (built by the game from the synced game types).
	static void Rooms(GameObject canvas)
	{
		MultiPlayerRoomsController r = Host.Add<MultiPlayerRoomsController>(canvas);
		r.Container = Panel("RoomsUI", r.gameObject);
		r.RoomsContainer = Host.Node("RoomsContainer", r.Container);
		Host.Button("Back", r.Container, r.ButtonBackClicked);
		GameObject room = Engine.Prefab("Room");
		Room prefab = room.AddComponent<Room>();
		room.AddComponent<Button>();
		// Host.Wire fills the Room component's empty engine fields first, so the locked
		// description, locked group and info button exist before the next two lines reparent and
		// hook them up. SetParent with false keeps the description's local position.
		Host.Wire(room);
		prefab.RoomLockedDescription.transform.SetParent(prefab.LockedGroup.transform, false);
		prefab.InfoClickable.onClick.AddListener(prefab.InfoClickableClicked);
		r.RoomPrefab = room;
	}

	static void Matching(GameObject canvas)
	{
		MultiPlayerMatchingController m = Host.Add<MultiPlayerMatchingController>(canvas);
		m.Container = Panel("MatchingUI", m.gameObject);
		m.SelfStats = new CarStatBars();
		m.OpponenentStats = new CarStatBars();
		// The opponent-type row is active, while the searching and opponent panels start hidden.
		m.OpponentTypeGO = Host.Node("OpponentType", m.Container);
		Host.Button("Random", m.OpponentTypeGO, m.ButtonRandomOpponentClicked);
		Host.Button("FindFriend", m.OpponentTypeGO, m.ButtonFindFriendClicked);
		m.SearchingGO = Panel("Searching", m.Container);
		Host.Button("CancelSearch", m.SearchingGO, m.ButtonCancelSearchClicked);
		m.OpponentGO = Panel("Opponent", m.Container);
		Host.Button("Back", m.Container, m.ButtonBackClicked);
	}

	// The popup, daily bonus, promotion, exit, invite, highlight, starter pack, free car and loading panels.
	static void Popups(GameObject canvas)
	{
		GameScene.Popup(canvas);

		DailyBonusController d = Host.Add<DailyBonusController>(canvas);
		d.container = Panel("DailyBonusUI", d.gameObject);
		d.dailyBonuses = new List<DailyBonus>();
		// Makes four days, each with a button named "Claim". When several are reachable at once,
		// Host.Tappable labels them "Claim", "Claim 2", and so on, in the order Unity returns
		// them.
		for (int i = 1; i <= 4; i++)
		{
			d.dailyBonuses.Add(new DailyBonus { claimButtonGO = Host.Button("Claim", Host.Node("Day" + i, d.container), d.buttonClaimNowClicked).gameObject });
		}
		Host.Button("BonusClose", d.container, d.buttonCloseClicked);

		PromotionController promotion = Host.Add<PromotionController>(canvas);
		promotion.enabled = false;
		promotion.container = Panel("PromotionUI", promotion.gameObject);
		Host.Button("PromoBuy", promotion.container, promotion.buttonBuyClicked);
		Host.Button("PromoClose", promotion.container, promotion.hide);

		ExitController exit = Host.Add<ExitController>(canvas);
		exit.container = Panel("ExitUI", exit.gameObject);
		exit.exitAppsContainer = Host.Node("ExitApps", exit.container);
		exit.exitAppsUI = new ExitAppUI[3];
		for (int i = 0; i < 3; i++)
		{
			// No handler is attached here, so these app buttons do nothing until one is added.
			Button app = Host.Button("App" + i, exit.exitAppsContainer, null);
			exit.exitAppsUI[i] = new ExitAppUI { container = app.gameObject, button = app };
		}
		Host.Button("Exit", exit.container, exit.buttonExitClicked);
		Host.Button("ExitCancel", exit.container, exit.buttonCancelClicked);
		Host.Button("MoreGames", exit.container, exit.buttonMoreGameClicked);

		InviteController invite = Host.Add<InviteController>(canvas);
		GameObject ui = invite.container = Panel("InviteUI", invite.gameObject);
		// Three key images, each directly under the hidden invite panel.
		invite.keyOn = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			invite.keyOn[i] = Host.Node("key" + i, ui).AddComponent<Image>();
		}
		Host.Button("Email", ui, invite.buttonEmailClicked);
		Host.Button("Facebook", ui, invite.buttonFacebookClicked);
		Host.Button("GooglePlus", ui, invite.buttonGooglePlusClicked);
		Host.Button("Twitter", ui, invite.buttonTwitterClicked);
		Host.Button("Whatsapp", ui, invite.buttonWhatsappClicked);
		Host.Button("Other", ui, invite.buttonOtherClicked);
		Host.Button("Copy", ui, invite.buttonCopyClicked);
		Host.Button("InviteClose", ui, invite.buttonCloseClicked);

		HighlightController highlight = Host.Add<HighlightController>(canvas);
		highlight.container = Panel("HighlightUI", highlight.gameObject);
		Host.Button("HighlightClose", highlight.container, highlight.hide);

		StarterPackController pack = Host.Add<StarterPackController>(canvas);
		pack.container = Panel("StarterPackUI", pack.gameObject);
		Host.Button("StarterPackBuy", pack.container, pack.buttonBuyClicked);
		Host.Button("StarterPackClose", pack.container, pack.hide);

		FreeCarPopupController freeCar = Host.Add<FreeCarPopupController>(canvas);
		freeCar.container = Panel("FreeCarUI", freeCar.gameObject);
		Host.Button("FreeCarClose", freeCar.container, freeCar.buttonCloseClicked);

		// The loading panel is built last, so it draws over every other menu panel.
		LoadingController loading = Host.Add<LoadingController>(canvas);
		loading.container = Panel("LoadingUI", loading.gameObject);
	}

	// The mini game board: a strip of pieces (data/minigame.json) sliding past a trigger at x 0, on a
	// canvas in front of the menu camera at the swipe's distance, scaled so that its units are pixels.
	static void MiniGame(GameObject canvas, Camera camera)
	{
		MiniGameData data = Host.Data<MiniGameData>("minigame.json");
		MiniGameController m = Host.Add<MiniGameController>(canvas);
		GameObject ui = Panel("MiniGameUI", m.gameObject);
		// This scale is the view height at distance 1.247, which is 2·d·tan(fov/2), divided by the
		// screen's pixel height. With a field of view of 60 and a height of 720 it gives
		// 2·1.247·0.577/720 ≈ 0.002 per unit, so one canvas unit covers one screen pixel at that
		// distance.
		ui.transform.localScale = Vector3.one * (2f * 1.247f * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height);
		m.container = ui.transform;
		m.pieces = (RectTransform)Host.Node("Pieces", ui).transform;
		m.pieces.gameObject.AddComponent<Rigidbody2D>();
		for (int i = 0; i < data.pieces.Length; i++)
		{
			MiniGamePiece piece = Host.Node("Piece" + i, m.pieces.gameObject).AddComponent<MiniGamePiece>();
			// Piece i sits at i times pieceWidth. With a width of 200, piece 3 is at x 600, and
			// each collider is 190 wide, which leaves a 10-unit gap between neighbours.
			piece.transform.localPosition = new Vector3(i * data.pieceWidth, 0f, 0f);
			piece.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(data.pieceWidth - 10f, 100f);
			piece.data = data.pieces[i];
			piece.button = Icon("ViewPrize", piece.gameObject, piece.buttonViewITEMClicked);
			piece.iconClose = Icon("PrizeClose", piece.gameObject, piece.closeClicked);
			piece.button.gameObject.SetActive(false);
			piece.iconClose.gameObject.SetActive(false);
			// prepare runs only after Host.Wire has filled the piece's empty fields and after its
			// data is set.
			Host.Wire(piece.gameObject);
			piece.prepare();
		}
		BoxCollider2D selector = Host.Node("Selector", ui).AddComponent<BoxCollider2D>();
		selector.isTrigger = true;
		// The 10 by 10 trigger sits at the board's local origin, x 0, which the pieces slide past.
		selector.size = new Vector2(10f, 10f);
		m.topPin = Host.Node("TopPin", ui).transform;
		m.bottomPin = Host.Node("BottomPin", ui).transform;
		m.pieceDatas = data.pieceDatas;
		// The total length is the piece count times pieceWidth, for example 12 pieces of 200 give
		// 2400.
		m.totalLength = data.pieces.Length * data.pieceWidth;
		// The first key has an out-tangent of 2 and the last a tangent of 0, so the curve starts
		// steep and flattens as it reaches 1.
		m.wheelAnimation = new AnimationCurve(new Keyframe(0f, 0f, 0f, 2f), new Keyframe(1f, 1f, 0f, 0f));
		m.coinRain3Seconds = Panel("CoinRain3", ui);
		m.coinRain7Seconds = Panel("CoinRain7", ui);
		m.confettiRain2Seconds = Panel("Confetti2", ui);
		Host.Button("Spin", ui, m.buttonSwipeClicked);
		Host.Button("BuyTickets", ui, m.buttonBuyTicketsClicked);
		Host.Button("Back", ui, m.buttonBackClicked);
		// The FreeTicket button is created inline and handed to a 3600 timer placed under the
		// canvas.
		m.freeTicketCountDown = Timer(canvas, "FreeTicket", 3600, Host.Button("FreeTicket", ui, m.buttonFreeTicketsClicked));

		TicketStoreController t = Host.Add<TicketStoreController>(canvas);
		t.container = Panel("TicketStoreUI", t.gameObject);
		List<TicketPackData> packs = Host.Data<List<TicketPackData>>("tickets.json");
		t.ticketPacks = new TicketPack[packs.Count];
		for (int i = 0; i < packs.Count; i++)
		{
			TicketPack pack = t.ticketPacks[i] = new TicketPack { id = packs[i].id };
			// pack.container is read at click time, so each button passes its own object.
			pack.container = Host.Button("Pack" + i, t.container, () => t.buttonTicketPackClicked(pack.container)).gameObject;
		}
		Host.Button("TicketsClose", t.container, t.hide);
	}

	// The store, before the start screen (its Start makes the offer rows MenuController.Start reads);
	// the game makes the free offer and paid pack rows from the synced settings.
	static void Store(GameObject canvas)
	{
		StoreController s = Host.Add<StoreController>(canvas);
		s.container = Panel("StoreUI", s.gameObject);
		// Both tabs are active children of the hidden store panel.
		s.freeTabGO = Host.Node("FreeOffers", s.container);
		s.freeOffersContainer = s.freeTabGO.transform;
		s.paidTabGO = Host.Node("PaidPacks", s.container);
		s.paidPacksContainer = s.paidTabGO.transform;
		Host.Button("FreeTab", s.container, s.tabFreeClicked);
		Host.Button("PaidTab", s.container, s.tabPaidClicked);
		Host.Button("StoreClose", s.container, () => s.hide(false));
		GameObject offer = Engine.Prefab("FreeOffer");
		FreeOffer row = offer.AddComponent<FreeOffer>();
		Button rowButton = Host.Button("OfferButton", offer, row.buttonClicked);
		row.buttonImage = rowButton.gameObject.AddComponent<Image>();
		row.buttonText = Host.Node("label", rowButton.gameObject).AddComponent<Text>();
		// Wire runs after the button, image and label are set by hand, and Host.Fill leaves fields
		// that already hold an object untouched, so these three are kept.
		Host.Wire(offer);
		s.freeOfferPrefab = offer;
		GameObject pack = Engine.Prefab("PaidPack");
		pack.AddComponent<Button>();
		// The paid pack row gets a button and name and price texts, and no Wire pass.
		Host.Node("name", pack).AddComponent<Text>();
		Host.Node("price", pack).AddComponent<Text>();
		s.paidPackPrefab = pack;
	}
}
