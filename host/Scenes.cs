// The three scenes that the game loads by name, built in code as Unity's scene files would set
// them: objects, inspector references and the methods that the scene's buttons call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Survival;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each scene method builds its objects from scratch when Engine loads that name. Objects made with
/// a null parent are roots, and roots holding an enabled Canvas are what Program's show and click
/// commands see.
/// </summary>
public static class Scenes
{
	/// <summary>The banner server's address (BANNER_SERVER_URL), by default the stand-in on this machine.</summary>
	public static string BannerServerUrl = Environment.GetEnvironmentVariable("BANNER_SERVER_URL") ?? "http://127.0.0.1:8000/";

	/// <summary>
	/// These names must match the ones passed to Engine.LoadScene, such as "MainMenu" in
	/// Program.Start.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenuScene);
		Engine.RegisterScene("Loading", LoadingScene);
		Engine.RegisterScene("Game", GameScene);
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local values. A null parent
	/// makes a root, and components are added in the order given.
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// An inactive panel hides itself and everything under it from Program's Screen.
	/// </summary>
	static GameObject Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Make(name, parent);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Every button also gets an Image, so Describe can print its sprite and tint.
	/// </summary>
	static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button button = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>Gives each unset inspector reference of target (all, or the named ones) its own object under parent.</summary>
	static void Fill(object target, Transform parent, string names = null)
	{
		// Looks only at public instance fields. names is a space-separated list of field names,
		// and null takes every field.
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (names != null && !names.Split(' ').Contains(f.Name)) continue;
			object value = f.GetValue(target);
			// A Unity object counts as set only if Unity's == says it is not null, so a destroyed
			// reference is made again; any other field is kept whenever it is not null.
			if (value is UnityEngine.Object o ? o != null : value != null) continue;
			Type t = f.FieldType;
			// The new object is named after the field and placed under parent. Transform fields
			// get its transform and Component fields get a newly added component; fields of any
			// other type are left unset.
			if (t == typeof(GameObject)) f.SetValue(target, Make(f.Name, parent));
			else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(target, Make(f.Name, parent).transform);
			else if (typeof(Component).IsAssignableFrom(t))
			{
				GameObject go = Make(f.Name, parent);
				// Button fields get an Image first, as Button() gives one.
				if (t == typeof(Button)) go.AddComponent<Image>();
				f.SetValue(target, go.AddComponent(t));
			}
		}
	}

	/// <summary>The three slot buttons, each showing its date.</summary>
	static Text[] Slots(Transform parent, Action<int> onClick)
	{
		// Three slots, indices 0 to 2.
		Text[] dates = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// The loop variable is copied so each lambda keeps its own index; capturing i directly
			// would hand every button the final value 3.
			int slot = i;
			Button button = Button("Slot" + i, parent, () => onClick(slot));
			// The date Text is a child of its button, so show prints the date indented under the
			// slot.
			dates[i] = Make("saveDate" + i, button.transform, typeof(Text)).GetComponent<Text>();
		}
		return dates;
	}

	/// <summary>
	/// A canvas is always a root, so Screen considers it.
	/// </summary>
	static Canvas Canvas(string name = "Canvas") => Make(name, null, typeof(Canvas)).GetComponent<Canvas>();

	static void MainMenuScene()
	{
		Transform canvas = Canvas().transform;
		// The menu's references are set one by one here rather than with Fill.
		MainMenu menu = Make("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
		menu.mainLayer = Panel("mainLayer", canvas);
		// The saves layer starts inactive, so its slots and Back are hidden from show and click
		// until it is activated.
		menu.savesLayer = Panel("savesLayer", canvas, false);
		Transform main = menu.mainLayer.transform;
		menu.newGameButton = Button("NewGame", main, menu.OnNewGameButton).gameObject;
		menu.continueButton = Button("Continue", main, menu.OnContinueButton).gameObject;
		menu.soundButtonOn = Button("SoundOn", main, menu.OnSoundOnButton).gameObject;
		menu.soundButtonOff = Button("SoundOff", main, menu.OnSoundOffButton).gameObject;
		menu.musicButtonOn = Button("MusicOn", main, menu.OnMusicOnButton).gameObject;
		menu.musicButtonOff = Button("MusicOff", main, menu.OnMusicOffButton).gameObject;
		// MoreApps and Review go into no field and are reached only through their click handlers.
		Button("MoreApps", main, menu.OnMoreAppsButton);
		Button("Review", main, menu.OnReviewAppButton);
		// A slot click calls OnLoadGame with the slot's index.
		menu.saveDates = Slots(menu.savesLayer.transform, menu.OnLoadGame);
		Button("Back", menu.savesLayer.transform, menu.OnEscapeButton);

		gBanner banner = Make("gBanner", null, typeof(gBanner)).GetComponent<gBanner>();
		banner.bannerServerURL = BannerServerUrl;
		banner.gamePackageName = "com.example.survivalgame";
		banner.canvasBanner = Canvas("BannerCanvas");
		// The banner canvas starts disabled, so Screen skips it and its Banner button cannot be
		// clicked until the canvas is enabled.
		banner.canvasBanner.enabled = false;
		banner.uiBannerImg = Button("Banner", banner.canvasBanner.transform, banner.BtnBanner).GetComponent<Image>();
	}

	static void LoadingScene()
	{
		Transform canvas = Canvas().transform;
		Loading loading = Make("Loading", null, typeof(Loading)).GetComponent<Loading>();
		// Fills every unset public reference of Loading under the canvas; loadingBar must come
		// from this call before the next line sets it.
		Fill(loading, canvas);
		// An empty bar prints as "fill 0.00".
		loading.loadingBar.fillAmount = 0;
	}

	static void GameScene()
	{
		Transform canvas = Canvas().transform;
		Game game = Make("Game", null, typeof(Game)).GetComponent<Game>();
		// gameGUI is made here and left out of the Fill list; it starts hidden.
		game.gameGUI = Panel("gameGUI", canvas, false);
		// The six named panels are made here under the canvas.
		Fill(game, canvas, "pauseGUI loseGUI actionGUI mapGUI bagGUI savesGUI");
		// Hidden only after Fill has made all six, since each must exist to be deactivated.
		foreach (GameObject panel in new[] { game.pauseGUI, game.loseGUI, game.actionGUI, game.mapGUI, game.bagGUI, game.savesGUI }) panel.SetActive(false);

		// One GameUI object is kept both in game.gameUI and in ui.
		GameUI ui = game.gameUI = new GameUI();
		Transform hud = game.gameGUI.transform;
		ui.joystick = Make("joystick", hud, typeof(EasyJoystick)).GetComponent<EasyJoystick>();
		ui.processUI = Panel("processUI", hud, false);
		// The process widgets are filled under processUI first, so the general Fill(ui, hud) below
		// finds them set and does not make them again under hud.
		Fill(ui, ui.processUI.transform, "processProgressBar processImage processText");
		ui.objectLabel = new ObjectsLabel { parentGO = Panel("objectLabel", hud, false) };
		// Every unset field of the label goes under its own parent.
		Fill(ui.objectLabel, ui.objectLabel.parentGO.transform);
		// Every remaining unset field of ui goes under hud; this must come after the named fills
		// above.
		Fill(ui, hud);
		// The health and satiety tweeners rely on the bars made by the Fill above.
		ui.healthBarTweener = ui.healthBar.gameObject.AddComponent<UITween>();
		ui.healthBarTweener.sprites = new[] { ui.healthBar };
		ui.healthBarTweener.speed = 1;
		ui.satietyBarTweener = ui.satietyBar.gameObject.AddComponent<UITween>();
		ui.satietyBarTweener.sprites = new[] { ui.satietyBar };
		ui.satietyBarTweener.speed = 1;
		// Only the map button's tween is switched on here.
		UITween mapTween = ui.mapButton.gameObject.AddComponent<UITween>();
		mapTween.sprites = new[] { ui.mapButton.GetComponent<Image>() };
		mapTween.speed = 1;
		mapTween.Enabled = true;
		// Fill made oxygenBar and oxygenBarGO as siblings under hud; moving the bar under
		// oxygenBarGO means hiding that object hides the bar too.
		ui.oxygenBar.transform.SetParent(ui.oxygenBarGO.transform, false);
		// Transparent white: Tint gives nothing, so show prints "alpha 0.00".
		ui.redRect.color = new Color(1, 1, 1, 0);
		ui.mapButton.onClick.AddListener(game.OnShowMapButton);
		// The cancel and build buttons start hidden.
		ui.сancelButton.gameObject.SetActive(false);
		ui.buildButton.gameObject.SetActive(false);
		// Pause goes into no field.
		Button("Pause", hud, game.Pause);

		Transform pause = game.pauseGUI.transform;
		Button("Resume", pause, game.Play);
		Button("Save", pause, game.OnOpenSavesButton);
		Button("Restart", pause, game.Restart);
		Button("Menu", pause, game.LoadMenu);
		// An in-game slot click calls OnSaveButton with its index.
		game.saveDates = Slots(game.savesGUI.transform, game.OnSaveButton);
		Button("Back", game.savesGUI.transform, game.OnCloseSavesButton);
		Button("CloseMap", game.mapGUI.transform, game.OnCloseMapButton);
		Make("map", game.mapGUI.transform, typeof(Image));
		Button("LoseMenu", game.loseGUI.transform, game.LoadMenu);
		Button("LoseRestart", game.loseGUI.transform, game.Restart);

		// Fills and wires the bag panel and its dialogs.
		InventoryBag(game);

		Level level = Make("Level", null, typeof(Level)).GetComponent<Level>();
		level.underWaterEffect = Panel("underWater", canvas, false);
		// With r 0 and g and b both nonzero, Tint finds neither red nor green, and with alpha 0.5
		// show prints "alpha 0.50" and no sprite.
		Make("underWaterTint", level.underWaterEffect.transform, typeof(Image)).GetComponent<Image>().color = new Color(0, 0.3f, 0.6f, 0.5f);
		// Building's Awake makes this object Building.Instance.
		Make("Building", null, typeof(Building));

		// The island and its world objects are built before the player.
		Island();
		Player(game);
	}

	static void InventoryBag(Game game)
	{
		InventoryUI ui = game.inventoryUI = new InventoryUI();
		Transform bag = game.bagGUI.transform;
		Button("CloseBag", bag, game.OnCloseBagButton);
		// The four areas are made first, because the calls below place children under their
		// transforms.
		Fill(ui, bag, "commonUI containerUI bonfireUI bagUI");
		Transform common = ui.commonUI.transform;
		Fill(ui, common, "playerButton commonButton weaponButton buildingsButton farmingButton");
		// The player tab starts active and the four craft tabs start inactive.
		Transform player = Panel("playerTab", common).transform;
		Fill(ui, player, "playerField hpText satietyText damageText rightHandField leftHandField arrowsField undressRightHandButton undressLeftHandButton undressArrowsButton");
		Fill(ui, Panel("commonTab", common, false).transform, "craftFieldCommon");
		Fill(ui, Panel("weaponTab", common, false).transform, "craftFieldWeapon");
		Fill(ui, Panel("buildingsTab", common, false).transform, "craftFieldBuildings");
		Fill(ui, Panel("farmingTab", common, false).transform, "craftFieldFarming");
		Fill(ui, ui.containerUI.transform, "containerField containerNameLabel containerTakeAllButton");
		Fill(ui, ui.bonfireUI.transform, "bonfireField");
		Transform items = ui.bagUI.transform;
		// Each Fill names exactly the fields that belong under its parent; the menus come before
		// the calls that fill them.
		Fill(ui, items, "invenoryContainer invenoryContainerScrollBar selectedItemImage dropButton foodMenu buildingsMenu weaponsMenu");
		Fill(ui, ui.foodMenu.transform, "eatingButton foodHPValue foodSatietyValue");
		Fill(ui, ui.buildingsMenu.transform, "buildButton");
		Fill(ui, ui.weaponsMenu.transform, "dressButton damaguUI defendUI");
		Fill(ui, ui.damaguUI.transform, "damageValue");
		Fill(ui, ui.defendUI.transform, "defendValue");

		// The dialog's own fields are filled under itself before its buttons are added.
		DialogBox dialog = ui.dialogBox = Make("dialogBox", bag, typeof(DialogBox)).GetComponent<DialogBox>();
		Fill(dialog, dialog.transform);
		Button("DialogOk", dialog.transform, dialog.OnOkButton);
		Button("DialogCancel", dialog.transform, dialog.OnCancelButton);
		// Deactivated last, so all its children are hidden with it.
		dialog.gameObject.SetActive(false);
		CraftingDialogBox craft = ui.craftingDialogBox = Make("craftingDialogBox", bag, typeof(CraftingDialogBox)).GetComponent<CraftingDialogBox>();
		// Only three fields are filled; okButton is taken from the CraftOk button.
		Fill(craft, craft.transform, "itemImage countText ingredientsField");
		craft.okButton = Button("CraftOk", craft.transform, craft.OnOkButton).gameObject;
		Button("CraftCancel", craft.transform, craft.OnCancelButton);
		Button("CraftMore", craft.transform, craft.OnIncButton);
		Button("CraftLess", craft.transform, craft.OnDecButton);
		craft.gameObject.SetActive(false);
	}

	/// <summary>A small island: 2 by 2 chunk groups of 40 m, land at y 36 for x below 60, the sea floor at y 30.</summary>
	static void Island()
	{
		// The island box is centred at (30,35,40) with size (60,2,80), so it spans x 0 to 60 and z
		// 0 to 80 with its top at y 36. The sea floor is 400 m square with its top at y 30.
		Ground("Island", new Vector3(30, 35, 40), new Vector3(60, 2, 80));
		Ground("SeaFloor", new Vector3(40, 29, 40), new Vector3(400, 2, 400));

		LocationController location = Make("LocationController", null, typeof(LocationController)).GetComponent<LocationController>();
		// 4 by 4 chunks of 20 m cover the same 80 m square as 2 by 2 groups of 40 m.
		location.xCount = 4;
		location.zCount = 4;
		location.chunkSize = 20;
		// The float lists are x,z pairs: kind 1 at (30,31.5) and (50,50) gets ids 0 and 2, and
		// kind 2 at (12,12) and (50,70) gets ids 1 and 3, so the two kinds interleave their ids.
		location.treesInput = new[] { Trees(1, "Palm", 0, 30, 31.5f, 50, 50), Trees(2, "Tree", 1, 12, 12, 50, 70) };
		location.stonePrefab = Resources.Load<GameObject>("World/Stone");
		// Two stone points, Stone_0 and Stone_1.
		location.stonesParent = Points("Stones", "Stone_", new Vector3(31.5f, 36, 30), new Vector3(15, 36, 60));
		location.bushesInput = new[] {
			new ParentPrefabPair { parent = Points("Bushes1", "Bush_", new Vector3(25, 36, 25)), prefab = Resources.Load<GameObject>("World/Bush1") },
			new ParentPrefabPair { parent = Points("Bushes2", "Bush_", new Vector3(45, 36, 45)), prefab = Resources.Load<GameObject>("World/Bush2") } };

		Animals animals = location.animalsScript = Make("Animals", null, typeof(Animals)).GetComponent<Animals>();
		// The kangaroo has two points and the other kinds have one each.
		animals.kangaroo = new Animals.AnimalPoints { type = Animals.AnimalType.Kangaroo, parentOfPoints = Points("KangarooPoints", "Animal_", new Vector3(28.2f, 36, 30), new Vector3(10, 36, 10)) };
		animals.crocodile = new Animals.AnimalPoints { type = Animals.AnimalType.Crocodile, parentOfPoints = Points("CrocodilePoints", "Animal_", new Vector3(45, 36, 30)) };
		animals.aborigine = new Animals.AnimalPoints { type = Animals.AnimalType.Aborigine, parentOfPoints = Points("AboriginePoints", "Animal_", new Vector3(50, 36, 64)) };
		AnimalController animalController = location.animalController = Make("AnimalController", null, typeof(AnimalController)).GetComponent<AnimalController>();
		animalController.kangarooData = new AnimalController.AnimalData { prefab = Resources.Load<GameObject>("Animals/Kangaroo") };
		animalController.crocodileData = new AnimalController.AnimalData { prefab = Resources.Load<GameObject>("Animals/Crocodile") };
		animalController.aborigineData = new AnimalController.AnimalData { prefab = Resources.Load<GameObject>("Animals/Aborigine") };

		// Renamed so the world listing and handles show "Chest" instead of the clone name; the
		// prefab's item dictionary is replaced with one Map.
		GameObject chest = GameObject.Instantiate(Resources.Load<GameObject>("World/Chest"), new Vector3(30, 36, 28), Quaternion.identity);
		chest.name = "Chest";
		chest.GetComponent<Container>().dictionary = new Dictionary<Items.ItemKey, int> { { Items.ItemKey.Map, 1 } };
	}

	/// <summary>
	/// A ground has only a BoxCollider, which is enough for World to list it.
	/// </summary>
	static void Ground(string name, Vector3 center, Vector3 size)
	{
		GameObject ground = Make(name, null, typeof(BoxCollider));
		ground.layer = 10;
		ground.transform.position = center;
		ground.GetComponent<BoxCollider>().size = size;
	}

	/// <summary>An empty parent whose children mark places, named prefix + index.</summary>
	static Transform Points(string name, string prefix, params Vector3[] places)
	{
		Transform parent = Make(name, null).transform;
		// Positions are set as world positions after parenting; the markers carry only transforms,
		// so World does not list them.
		for (int i = 0; i < places.Length; i++) Make(prefix + i, parent).transform.position = places[i];
		return parent;
	}

	/// <summary>Trees of one kind, ids counted on from first, at the x and z pairs given.</summary>
	static TreesParentPrefabPair Trees(int kind, string tag, int first, params float[] xz)
	{
		// Values are read in pairs; a trailing odd value is dropped by the integer division.
		Vector3[] places = new Vector3[xz.Length / 2];
		for (int i = 0; i < places.Length; i++) places[i] = new Vector3(xz[2 * i], 36, xz[2 * i + 1]);
		Transform parent = Make("Trees" + kind, null).transform;
		// Ids step by two from first: first, first+2, and so on.
		for (int i = 0; i < places.Length; i++) Make("Tree_" + (first + 2 * i), parent).transform.position = places[i];
		// The prefab names come from kind, e.g. "World/Tree1" and "World/Tree1Far".
		return new TreesParentPrefabPair { parent = parent, prefab = Resources.Load<GameObject>("World/Tree" + kind), farPrefab = Resources.Load<GameObject>("World/Tree" + kind + "Far") };
	}

	/// <summary>The player on the island's ground, facing a tree, with a stone to the right and a kangaroo to the left.</summary>
	static void Player(Game game)
	{
		GameObject go = Make("Player", null, typeof(PlayerController), typeof(FirstPersonController));
		go.tag = "Player";
		// One metre above the island top at y 36.
		go.transform.position = new Vector3(30, 37, 30);
		PlayerController player = go.GetComponent<PlayerController>();
		player.fps = go.GetComponent<FirstPersonController>();
		player.maxHealth = 100;
		player.arrowVelocity = 30;
		player.boltVelocity = 40;
		player.boomerangVelocity = 15;
		player.treesLayer = 11;
		player.stonesLayer = 12;
		player.containerLayer = 13;
		player.buildingsLayer = 14;
		player.enemiesLayer = 15;

		// The camera is a child of the player, 0.4 up, and carries the MainCamera tag.
		GameObject camera = Make("Camera", go.transform, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0, 0.4f, 0);
		player.fps.cameraTransform = camera.transform;
		// The cast sphere follows the camera.
		player.sphereForCast = Make("sphereForCast", camera.transform, typeof(SphereCollider)).GetComponent<SphereCollider>();
		player.sphereForCast.radius = 0.3f;
		player.torch = Make("torch", camera.transform, typeof(Torch));
		player.torchScript = player.torch.GetComponent<Torch>();
		// The torch starts hidden.
		player.torch.SetActive(false);
		player.inventory = Make("Inventory", go.transform, typeof(Inventory)).GetComponent<Inventory>();

		GameObject hands = Make("Hands", camera.transform, typeof(Animator));
		hands.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("PlayerHands");
		Weapons weapons = player.weapons = hands.AddComponent<Weapons>();
		weapons.animator = hands.GetComponent<Animator>();
		// Every weapon position is made as an empty child of Hands.
		Fill(weapons, hands.transform, "daggerPos oneHandPos spearPos hammerPos bowPos bowArrowPos crossbowPos crossbowBoltModelPos crossbowBoltShotPos boomerangPos");
		// The bolt shot point sits 0.5 ahead along the hands' local z.
		weapons.crossbowBoltShotPos.localPosition = new Vector3(0, 0, 0.5f);
	}
}
