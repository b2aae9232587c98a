// The game's scenes, built as Unity's scene files would hold them: 0 MainMenu, 1 GameLevel,
// 2 LevelEditorScene. Art is blank: meshes are plain quads, materials and clips are named only.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The two level scenes share LevelScene and differ only in its editor flag.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("MainMenu", MainMenuScene);
		Host.RegisterScene("GameLevel", () => LevelScene(false));
		Host.RegisterScene("LevelEditorScene", () => LevelScene(true));
	}

	/// <summary>
	/// The position is set as localPosition after parenting. So x, y and z are relative to the
	/// parent when one is given, and are world coordinates otherwise.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// Names are numbered from 1, so Clips("scream", 4) gives scream1 to scream4.
	/// </summary>
	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip(name + (i + 1));
		return clips;
	}

	/// <summary>A quad with a renderer, one unit a side unless given.</summary>
	static GameObject Quad(string name, Transform parent, float x = 0, float y = 0, float z = 0, float height = 1)
	{
		GameObject go = Make(name, parent, x, y, z);
		// The quad stands on its base, spanning x from -0.5 to 0.5 and y from 0 to height; a
		// height of 10 therefore reaches 10 units up. The triangles 0,1,2 and 0,2,3 split it along
		// one diagonal.
		Add<MeshFilter>(go).sharedMesh = new Mesh {
			vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0), new Vector3(0.5f, height, 0), new Vector3(-0.5f, height, 0) },
			triangles = new[] { 0, 1, 2, 0, 2, 3 }
		};
		Add<Renderer>(go);
		return go;
	}

	/// <summary>
	/// The BoxCollider gives the mouse something to hit. The global:: prefix keeps the component
	/// type apart from this method, which has the same name.
	/// </summary>
	static GameObject Button(string name, string action, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = Quad(name, parent, x, y);
		Add<BoxCollider>(go);
		Add<global::Button>(go).action = action;
		return go;
	}

	static TextMesh Text(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		return Add<TextMesh>(Make(name, parent, x, y, z));
	}

	static void FadePlane()
	{
		GameObject fade = Make("FadePlane");
		// This is the layer that LevelScene's HUD camera masks out.
		fade.layer = Layers.fadePlaneLayer;
		Add<FadePlane>(fade);
	}

	static void MainMenuScene()
	{
		Add<FirstLoad>(Make("FirstLoad"));
		FadePlane();
		Add<PersistentGameController>(Make("PersistentGameController"));
		Add<PrimaryController>(Make("PrimaryController"));
		Add<iPhoneUtilities>(Make("iPhoneUtilities"));
		Add<STGameCenterManager>(Make("STGameCenterManager"));
		// At x 40 and turned -90 degrees about y, the camera faces along negative x.
		GameObject cam = Make("MainCamera", null, 40, 5, 0);
		cam.tag = "MainCamera";
		cam.transform.localRotation = Quaternion.Euler(0, -90, 0);
		Add<Camera>(cam);

		GameObject gui = Make("GUI");
		GUIController guiCtrl = Add<GUIController>(gui);
		GameObject menu = Make("mainmenu", gui.transform);
		Button("PlayButton", "levelselect", menu.transform, 0, 1);
		Button("ResetButton", "resetGame", menu.transform, 0, -1);
		// The level select is built as a child of GUI next to mainmenu, so
		// GUIController.GoToScreen treats the two as screens and shows one while hiding the other.
		LevelSelect(Make("levelselect", gui.transform).transform);
		Add<MainMenu>(Make("MainMenu")).guiCtrl = guiCtrl;
		Add<GUIDialogs>(Make("GUIDialogs"));

		CreateMesh ground = Add<CreateMesh>(Make("Ground"));
		GameObject tile = Host.Prefab(Make("Tile"));
		Add<MeshFilter>(tile);
		Add<MeshCollider>(tile);
		Add<Renderer>(tile);
		ground.tilePrefab = tile;
		ground.rockPrefab = Host.Prefab(Quad("Rock", null));
		ground.flagPrefab = Host.Prefab(Quad("Flag", null));
		// Tile widths range from 4 to 12, depths from 35 to 45 and top heights from 2 to 6.
		ground.tileWidthRange = new Vector2(4, 12);
		ground.tileDepthRange = new Vector2(35, 45);
		ground.yTopRange = new Vector2(2, 6);
		ground.camHorizontalTolerance = 5;

		Immigrants(true, 0, 3, 0);

		// Two LegalTimer texts sit one unit apart, and only the lower one has elipses set.
		Text("LegalTimer", null, 0, 8, 10).gameObject.AddComponent<LegalTimer>();
		Text("LegalTimerDots", null, 0, 7, 10).gameObject.AddComponent<LegalTimer>().elipses = true;

		GameObject logo = Make("Logo");
		// The logo inset runs from -256 to 256 across, centred on x. The splash inset runs from
		// -512 to 512 and from -384 to 384, which matches the scaler's 1024 by 768 default
		// resolution.
		Add<GUITexture>(logo).pixelInset = new Rect(-256, 200, 512, 128);
		GameObject splash = Make("Splash");
		Add<GUITexture>(splash).pixelInset = new Rect(-512, -384, 1024, 768);
		// The splash starts inactive and is the only entry in the scaler's itemsToActivate.
		splash.active = false;
		ScaleAllGUIElements scaler = Add<ScaleAllGUIElements>(Make("GUIScaler"));
		scaler.defaultResolution = new Vector2(1024, 768);
		scaler.waitBeforeScale = true;
		scaler.waitTime = 0.5f;
		scaler.itemsToActivate = new[] { splash };
	}

	/// <summary>The level select, its overlay panels and the DLC menu, under parent.</summary>
	static void LevelSelect(Transform parent)
	{
		GameObject root = Make("LevelSelect", parent);
		LevelSelect levelSelect = Add<LevelSelect>(root);
		Transform t = root.transform;

		Transform top = Make("TopBanner", t, 0, 6).transform;
		string[] lists = { "GameLevels", "MyLevels", "SavedLevels", "LevelPortal", "NewestLevels", "TopRatedLevels", "SearchLevels", "NewLevel", "deleteLevel", "dlcMenu" };
		// The ten banner buttons sit at x = i * 2 - 9, from -9 to 9 in steps of 2. Each is named
		// after its action with "Button" added.
		for (int i = 0; i < lists.Length; i++) Button(lists[i] + "Button", lists[i], top, i * 2 - 9);
		Add<LevelSelectNewIcon>(Quad("NewIcon", top, 9, 1));
		Button("BackButton", "backtomenu", t, -12, 6);

		Transform center = Make("CenterArea", t).transform;
		levelSelect.levelNameText = Text("LevelName", center, 0, 3);
		levelSelect.medalText = Text("MedalData", center, 0, 2);
		levelSelect.bestScoresText = Text("BestScores", center, 0, 1);
		Add<SupporterBadge>(Quad("SupporterBadge", center, 6, 3));
		string[] actions = { "play", "edit", "medal:0", "medal:1", "medal:2", "selectNothing", "rate1", "rate2", "rate3", "rate4", "rate5", "leaderboards", "achievements" };
		// The colon is removed only from the object name, so "medal:0" gives the object
		// medal0Button while its action keeps "medal:0". The thirteen buttons run from x -10 to 8
		// in steps of 1.5.
		for (int i = 0; i < actions.Length; i++) Button(actions[i].Replace(":", "") + "Button", actions[i], center, i * 1.5f - 10, -2);

		LevelSelect_TrophyCase trophies = Add<LevelSelect_TrophyCase>(Make("TrophyCase", t, 8, 0));
		// The bronze, silver and gold quads sit at x -1, 0 and 1 under the trophy case.
		trophies.medals = new[] { Quad("bronze", trophies.transform, -1), Quad("silver", trophies.transform), Quad("gold", trophies.transform, 1) };
		Quad("Scroller", Make("BottomBanner", t, 0, -5).transform);
		Quad("BlackBars", t);
		// LevelList is built on top of a Button whose action is LevelListInput, and is scaled to 6
		// by 10.
		Add<LevelList>(Button("LevelList", "LevelListInput", t, -8)).transform.localScale = new Vector3(6, 10, 1);

		DLCMenu(t);
	}

	static void DLCMenu(Transform parent)
	{
		DLCMenu dlc = Add<DLCMenu>(Make("DLCMenu", parent, 0, 0, -2));
		Transform t = dlc.transform;
		dlc.curtains = new[] { Quad("curtainl", t, -6), Quad("curtainr", t, 6) };
		dlc.pedistal = Quad("pedistal", t, 0, -3);
		dlc.fadePlane = Quad("DLCFadePlane", t, 0, 0, 1);
		// Only the two curtains and the pedistal get an Animation here. The fade plane gets none.
		foreach (GameObject go in new[] { dlc.curtains[0], dlc.curtains[1], dlc.pedistal }) Add<Animation>(go);
		dlc.alphaFadePlaneMat = new Material("alphaFade");
		dlc.solidFadePlaneMat = new Material("solidFade");
		dlc.itemToggleOff = new Material("toggleOff");
		dlc.itemToggleOn = new Material("toggleOn");

		Transform hidden = Make("DLCHidden", t).transform;
		dlc.hiddenMenuTransform = hidden;
		dlc.selectedInfo = Make("selectedInfo", hidden, 0, 2);
		Add<Animation>(dlc.selectedInfo);
		dlc.nameText = Text("itemName", dlc.selectedInfo.transform);
		dlc.descText = Text("itemDescription", dlc.selectedInfo.transform, 0, -1);
		dlc.buyButton = Button("buyButton", "dlcBuy", hidden, 3, -2);
		Button("restoreButton", "dlcRestore", hidden, 5, -2);
		// For the item toggle, the menu keeps only its renderer.
		dlc.itemToggleRenderer = Button("itemToggle", "dlcItemToggle", hidden, 7, -2).renderer;
		// off until the menu opens
		foreach (BoxCollider b in hidden.GetComponentsInChildren<BoxCollider>()) b.isTrigger = true;
		dlc.itemListParent = Make("DLCItems", hidden).transform;
		Make("hangTagConnectedRB", hidden, 0, 4);
		dlc.itemTemplate = Host.Prefab(Quad("item", null));
		dlc.itemCheck = Host.Prefab(Quad("check", null));
		dlc.itemCheckGold = Host.Prefab(Quad("checkGold", null));
		GameObject hangTag = Quad("hangTag", null);
		Add<Rigidbody>(hangTag);
		Text("itemPriceText", hangTag.transform);
		Quad("glowBG", hangTag.transform);
		dlc.hangTagPrefab = Host.Prefab(hangTag);
		// The templates and the hang tag were made with no parent, so they are not children of the
		// menu and keep their renderers enabled.
		foreach (Renderer r in dlc.GetComponentsInChildren<Renderer>()) r.enabled = false;

		// Each dlcOrdering value matches the item's position in this list. The settings below pick
		// items by position, so reordering the list changes which items get the toggle pref and
		// the consumable values.
		dlc.dlcItemList = new List<DLCItem> {
			Item(0, "Zoo Truck", "A truck in zoo colours.", "FREE!", "zooTruck", PrefKeys.dlcZooTruckPurchased),
			Item(1, "Unlock All Levels", "Opens every bucket but the last.", "$1.99", "unlockAll", PrefKeys.dlcLevelsUnlockedPurchased),
			Item(2, "Level Pack 1", "Two new buckets of levels.", "$0.99", "levelPack1", PrefKeys.dlcLevPack1Purchased),
			Item(3, "Panda Pack", "Pandas ride in the truck.", "$0.99", "characterPack1", PrefKeys.dlcCharacters1Purchased),
			Item(4, "Freeze Time x10", "Ten freeze-time power-ups. You have {0}.", "$0.99", "powerups10", PrefKeys.dlcFreezeTime),
		};
		dlc.dlcItemList[3].togglePlayerPref = PrefKeys.enabledDlcCharacters1;
		// The Freeze Time item is consumable, with a quantity of 10.
		dlc.dlcItemList[4].dlcConsumable = true;
		dlc.dlcItemList[4].dlcConsumableQuantity = 10;
	}

	static DLCItem Item(int order, string name, string description, string price, string product, string pref)
	{
		// Each icon is a Texture named after the item's product identifier.
		return new DLCItem { dlcOrdering = order, dlcName = name, dlcDescription = description, dlcPrice = price, productIdentifier = product, dlcPlayerPref = pref, dlcIcon = new Texture(product) };
	}

	/// <summary>An ImmigrantManager with nine immigrants and three babies.</summary>
	static ImmigrantManager Immigrants(bool mainMenu, float x, float y, float z)
	{
		// Twelve children are made below. For i 0 to 8 they are Immigrant1 to Immigrant9, and for
		// i 9 to 11 they are Baby1 to Baby3, since i % 9 + 1 gives 1, 2 and 3. They sit at z = i -
		// 6, from -6 to 5.
		GameObject root = Make("Immigrants", null, x, y, z);
		ImmigrantManager manager = Add<ImmigrantManager>(root);
		manager.mainMenuImmigrants = mainMenu;
		manager.pandaMat = new Material("panda");
		ImmigrantSounds sounds = Add<ImmigrantSounds>(root);
		// There are four scream clips and two baby scream clips, plus nine animal scream clips and
		// one animal baby scream clip.
		sounds.screamClips = Clips("scream", 4);
		sounds.babyScreamClips = Clips("babyScream", 2);
		AnimalSounds animals = Add<AnimalSounds>(root);
		animals.screamClipsSnuggle = Clips("animalScream", 9);
		animals.babyScreamClipsSnuggle = Clips("animalBabyScream", 1);
		manager.immigrantSounds = sounds;
		manager.animalSounds = animals;
		for (int i = 0; i < 12; i++)
		{
			GameObject immigrant = Make((i < 9 ? "Immigrant" : "Baby") + (i % 9 + 1), root.transform, 0, 0, i - 6);
			if (i < 9) Add<Immigrant>(immigrant); else Add<Baby>(immigrant);
			Add<BoxCollider>(immigrant);
			Add<Rigidbody>(immigrant);
			Quad("body", immigrant.transform);
		}
		return manager;
	}

	/// <summary>GameLevel, or with the editor LevelEditorScene. The flag comes after the
	/// GameController, whose level puts it at the ground's end before the flag measures its pole.</summary>
	static void LevelScene(bool editor)
	{
		FadePlane();
		GameObject gui = Make("GUI");
		GameGUIController guiCtrl = Add<GameGUIController>(gui);
		guiCtrl.pauseMenu = Make("PauseMenu", gui.transform);
		foreach (string action in new[] { "resume", "restart", "backtomenu", "backtolevelselect" })
			Button(action + "Button", action, guiCtrl.pauseMenu.transform);
		guiCtrl.deathMenu = Make("DeathMenu", gui.transform);
		foreach (string action in new[] { "restart", "backtomenu", "backtolevelselect" })
			Button("Death" + action + "Button", action, guiCtrl.deathMenu.transform);
		Button("PauseButton", "pause", gui.transform, 10, 8);

		GameObject hud = Make("HUD");
		Camera hudCamera = Add<Camera>(Make("HUDCamera", hud.transform));
		// ~(1 << 9) clears only bit 9, so the HUD camera renders every layer except
		// fadePlaneLayer.
		hudCamera.cullingMask = ~(1 << Layers.fadePlaneLayer);
		Animation topHUD = Add<Animation>(Make("TopHUD", hud.transform, 0, 5));
		Animation bottomHUD = Add<Animation>(Make("BottomHUD", hud.transform, 0, -5));
		LevelTimer timer = Add<LevelTimer>(topHUD.gameObject);
		timer.timerText = Text("TimerText", topHUD.transform);
		TextMesh babyText = Text("BabyText", hud.transform);
		babyText.text = "Baby caught!";
		Add<Score>(hud).babyText = babyText.gameObject;
		Add<GUIDialogs>(Make("GUIDialogs"));
		GameObject audio = Make("AudioManager");
		Add<AudioManager>(audio);
		Add<AudioSource>(audio);
		Add<Achievement>(Make("Achievement"));
		Add<SlowAllAudio>(Make("SlowAllAudio"));
		Add<BoxColliderCreator>(Make("BoxColliderCreator"));

		GameObject truck = Make("Truck", null, 0, 2, 0);
		// The truck and its bed are both on carLayer. Only the bed's collider is a trigger, and
		// that combination is what Immigrant.IsTruckTrigger accepts.
		truck.layer = Layers.carLayer;
		Rigidbody carRb = Add<Rigidbody>(truck);
		Add<BoxCollider>(truck);
		AudioSource carAudio = Add<AudioSource>(truck);
		GameObject bed = Make("TruckBed", truck.transform, 0, 1, 0);
		bed.layer = Layers.carLayer;
		Add<BoxCollider>(bed).isTrigger = true;

		GameObject cam = Make("MainCamera", null, 30, 5, 0);
		cam.tag = "MainCamera";
		cam.transform.localRotation = Quaternion.Euler(0, -90, 0);
		Add<Camera>(cam);
		TruckCamera truckCam = Add<TruckCamera>(cam);
		truckCam.target = truck.transform;
		// The offset (30, 3, 0) equals the camera's start position (30, 5, 0) minus the truck's
		// (0, 2, 0).
		truckCam.offset = new Vector3(30, 3, 0);

		// With the flag false, these are the level's immigrants rather than the main menu's.
		Immigrants(false, 0, 3, 0);

		DirtDecoSpawner deco = Add<DirtDecoSpawner>(Make("DirtDeco"));
		deco.decoPrefab = Host.Prefab(Quad("Bone", null));
		LevelThemeManager theme = Add<LevelThemeManager>(Make("LevelTheme"));
		theme.groundMaterials = new[] { new Material("desertGround"), new Material("undergroundGround"), new Material("forestGround") };
		theme.skyColors = new[] { new Color(1f, 0.8f, 0.5f), new Color(0.2f, 0.15f, 0.1f), new Color(0.5f, 0.8f, 1f) };
		// The sky quad sits 50 units along negative x.
		theme.sky = Quad("Sky", null, -50).renderer;

		GameObject overlay = Make("LevelSelectOverlay");
		// The level scenes also hold a full level select, built under this overlay object.
		LevelSelect(overlay.transform);

		GameObject music = Make("Music");
		GameController game = Add<GameController>(Make("GameController"));
		game.guiCtrl = guiCtrl;
		game.carRb = carRb;
		game.carAudio = carAudio;
		game.musicAudio = Add<AudioSource>(music);
		game.victorySound = new AudioClip("victory");
		game.drumAnticipation = new AudioClip("drumAnticipation");
		game.babyCatchSound = new AudioClip("babyCatch");
		game.menuMusicClip = new AudioClip("menuMusic");
		game.clickClip = new AudioClip("click");
		game.desertMusicClips = Clips("desertMusic", 2);
		game.undergroundMusicClips = Clips("undergroundMusic", 2);
		game.forestMusicClips = Clips("forestMusic", 2);
		game.levelTimer = timer;
		game.gameCamScript = truckCam;
		game.topHUDAnimation = topHUD;
		game.bottomHUDAnimation = bottomHUD;
		game.uDecoSpawner = deco;
		game.levelThemeManager = theme;

		GameObject flagObj = Make("Flag");
		Add<BoxCollider>(flagObj).isTrigger = true;
		Flag flag = Add<Flag>(flagObj);
		// The pole is a quad 10 units tall. The cloth starts at y 1, the top marker is at y 9 and
		// the fireworks are at y 12, all relative to the flag.
		flag.flagPoleRenderer = Quad("Pole", flagObj.transform, 0, 0, 0, 10).renderer;
		flag.flagT = Quad("FlagCloth", flagObj.transform, 0, 1).transform;
		flag.maxFlagHeightTransform = Make("FlagTop", flagObj.transform, 0, 9).transform;
		flag.fireworkSpawner = Add<FireworkSpawner>(Make("Fireworks", flagObj.transform, 0, 12));
		flag.fireworkSpawner.fireworkPrefab = Host.Prefab(Quad("Firework", null));

		// Only LevelEditorScene gets a LevelEditor, and it is given the truck.
		if (editor) Add<LevelEditor>(Make("LevelEditor")).truck = truck.transform;
	}
}
