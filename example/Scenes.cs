// The scenes the game loads, in build order, each built as a scene file would hold it; menus here, the level map in Level.cs.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The order matters: the names are turned into clips in this order at Splash, so a name's
	/// index here is its index in the sound manager's musics.
	/// </summary>
	public static readonly string[] Musics = {
		"Welcome Music", "Credits Roll", "Map Screen", "Building Towers 1", "Building Towers 2",
		"Gameplay 1", "Gameplay 2", "Gameplay 3", "Gameplay 4", "Gameplay 5",
		"Gameplay 6", "Gameplay 7", "Gameplay 8", "Gameplay 9", "Gameplay 10" };

	/// <summary>
	/// Built the same way as the musics but with 0.5f instead of 120f, so indices here match the
	/// sound manager's sounds.
	/// </summary>
	public static readonly string[] Sounds = {
		"Button Click 1", "Button Click 2", "Creature Passing gate", "Sunbeam (Strong)", "Swords 11", "Swords 12" };

	public static void Register()
	{
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("Loading", Loading);
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("RuleBook", RuleBook);
		Engine.AddScene("LevelSelector", LevelSelector);
		// Registers twenty level scenes, named "Island1_Level1" through "Island2_Level10".
		for (int island = 1; island <= 2; island++)
			for (int level = 1; level <= 10; level++)
			{
				// The loop variables are copied into locals declared in the body because a for
				// loop's variable is shared by every iteration; captured directly, every lambda
				// would see the values left after the loops, island 3 and level 11.
				int i = island, n = level;
				Engine.AddScene("Island" + i + "_Level" + n, () => Level.Build(i, n, false));
			}
		// Reuses island 1 level 1, with the third argument set to true.
		Engine.AddScene("Waves", () => Level.Build(1, 1, true));
		// The prefabs are registered after all the scenes.
		Prefabs.Register();
	}

	/// <summary>
	/// Builds a named object with a text child named after it plus "Text", e.g. "StudioSplash" and
	/// "StudioSplashText".
	/// </summary>
	static GameObject Panel(string name, GameObject parent, string text)
	{
		GameObject g = Make.Obj(name, parent, 0f, 0f, 0f, false);
		Make.Text(name + "Text", g, 0f, 0f, text);
		return g;
	}

	/// <summary>
	/// Splash is the only scene that builds the managers object, so later scenes reach the managers
	/// through their instance fields.
	/// </summary>
	static void Splash()
	{
		GameObject root = Make.Obj("Splash");
		// The three panels go into the SplashScreens fields, which hold the studio, publisher and
		// loading screens in that order.
		SplashScreens splash = root.AddComponent<SplashScreens>();
		splash.lanteZaScreen = Panel("StudioSplash", root, "A studio production");
		splash.rebelScreen = Panel("PublisherSplash", root, "Brought to you by the publisher");
		splash.loadingScreen = Panel("SplashLoading", root, "Loading...");

		GameObject managers = Make.Obj("Managers");
		// The DontDestroyOnLoad component goes on before the managers, which all share this one
		// object.
		managers.AddComponent<DontDestroyOnLoad>();
		SoundManager sound = managers.AddComponent<SoundManager>();
		// Select keeps the order of the name arrays, so the clip at musics[3] is "Building Towers
		// 1".
		sound.musics = Musics.Select(m => Make.Clip(m, 120f)).ToArray();
		sound.sounds = Sounds.Select(s => Make.Clip(s, 0.5f)).ToArray();
		managers.AddComponent<RecordsManager>();
		// JsonDataManager parses the game data in its Awake; a second copy of this object gets
		// destroyed there as a whole, with all the managers on it.
		managers.AddComponent<JsonDataManager>();
		managers.AddComponent<SceneManager>();
		managers.AddComponent<PurchasesManager>();
		managers.AddComponent<SocialNetworking>();
	}

	// The loading screen's own layer; nothing shows it in these scenes.
	static void Loading()
	{
		// A null parent leaves the panel at the top of the scene.
		GameObject screen = Panel("LoadingScreen", null, "Loading...");
		Make.Layer(screen, Constants.Layers.LOADING_SCREEN);
	}

	static void MainMenu()
	{
		Make.MainCamera();
		GameObject root = Make.Obj("MainMenu");
		MainMenuGUIManager menu = root.AddComponent<MainMenuGUIManager>();
		// Every button and toggle below is given root, which carries the MainMenuGUIManager, plus
		// a handler name.
		GameObject pivot = menu.mainMenuPivot = Make.Obj("MainMenuPivot", root);
		menu.gameTitleAnimator = Make.Once(Make.Obj("Title", pivot, 0f, 3f), 12, "Title Shine");
		menu.skullAnimator = Make.Once(Make.Obj("Skull", pivot, 4f, 3f), 12, "Skull Laugh");
		Make.Button("Play", pivot, 0f, 0.5f, root, "Button_MainMenu_Play");
		Make.Button("Credits", pivot, 0f, -1f, root, "Button_OpenCredits");
		Make.Button("OpenRuleBook", pivot, 0f, -2.5f, root, "Button_OpenRuleBook");
		Make.Button("Facebook", pivot, -5.5f, -4f, root, "Button_MainMenu_Facebook");
		Make.Button("Twitter", pivot, -4.5f, -4f, root, "Button_MainMenu_Twitter");
		menu.soundToggleButton = Make.Toggle("Sound", pivot, 4.5f, -4f, root, "Toggle_MainMenu_Sound");
		menu.musicToggleButton = Make.Toggle("Music", pivot, 5.5f, -4f, root, "Toggle_MainMenu_Music");

		GameObject credits = menu.creditsPivot = Make.Obj("CreditsPivot", root, 0f, 0f, 0f, false);
		Make.Button("CloseCredits", credits, 5.5f, 4f, root, "Button_CloseCredits");
		GameObject scroll = Make.Obj("CreditsScroll", credits, 0f, 2f);
		tk2dUIScrollableArea area = scroll.AddComponent<tk2dUIScrollableArea>();
		scroll.AddComponent<tk2dUIItem>();
		scroll.AddComponent<AutoScroll>();
		area.contentContainer = Make.Obj("CreditsContent", scroll);
		area.VisibleAreaLength = 4f;
		string[] lines = { "Game design", "Programming", "Art", "Music and sound", "Thanks for playing" };
		for (int i = 0; i < lines.Length; i++)
			Make.Text("Credits" + (i + 1), area.contentContainer, 0f, -2f * i, lines[i]);
	}

	static void RuleBook()
	{
		GameObject root = Make.Obj("RuleBook");
		RuleBookManager book = root.AddComponent<RuleBookManager>();
		// The panel and its text fields are handed to RuleBookManager, which fills the name,
		// description, stats and fly mark for the chosen entry; the large icon starts on
		// "rulebook_large none".
		GameObject panel = book.ruleBookParent = Make.Obj("RuleBookPanel", root, 0f, 0f, -1f, false);
		Make.Button("CloseRuleBook", panel, 6f, 4.5f, root, "Button_CloseRuleBook");
		book.largeIcon = Make.Sprite("LargeIcon", panel, 3f, 2.5f, "rulebook_large none");
		book.nameText = Make.Text("EntryName", panel, 3f, 1f, "");
		book.descriptionText = Make.Text("EntryDescription", panel, 3f, 0.3f, "");
		book.heartText = Make.Text("Heart", panel, 2f, -1f, "");
		book.attackText = Make.Text("Attack", panel, 3f, -1f, "");
		book.speedText = Make.Text("Speed", panel, 4f, -1f, "");
		book.flyMark = Make.Text("FlyMark", panel, 5f, 2.5f, "Flies", false).gameObject;

		GameObject scroll = Make.Obj("RuleBookScroll", panel, -4f, 4f);
		tk2dUIScrollableArea area = scroll.AddComponent<tk2dUIScrollableArea>();
		scroll.AddComponent<ResetScroll>();
		// The bottom marker sits at y -8, one step below the last of the eight entries, which take
		// y 0 to -7.
		scroll.AddComponent<CalculateScrollVisibleArea>().downerPoint = Make.Obj("ScrollBottom", scroll, 0f, -8f).transform;
		GameObject content = area.contentContainer = Make.Obj("RuleBookEntries", scroll);
		// Enemies take indices 0 to 3 and towers 4 to 7; each entry is placed at y equal to minus
		// its index.
		EnemyEntry(content, 0, "Goblin", "A quick little raider.", 1, false);
		EnemyEntry(content, 1, "Skeleton", "Bones that do not stay down.", 1, false);
		EnemyEntry(content, 2, "Bat", "Flies over the soldiers.", 2, true);
		EnemyEntry(content, 3, "Ogre", "Slow, strong and hungry.", 4, false);
		TowerEntry(content, 4, "Crossbow", "Crossbow", "Two archers throw daggers.", 1);
		TowerEntry(content, 5, "ProtectorGun", "Protector", "Three soldiers guard the path.", 1);
		TowerEntry(content, 6, "FireBoltGun", "Fire Bolt", "A wizard casts fireballs.", 2);
		TowerEntry(content, 7, "SilverPulseGun", "Silver Pulse", "Strikes with lightning.", 3);
		// The content length is measured only after all eight entries exist; measured earlier, it
		// would leave out the later ones.
		area.ContentLength = area.MeasureContentLength();
	}

	// An entry's object is named after the enemy type: its stats are looked up by that name.
	static void EnemyEntry(GameObject content, int index, string type, string description, int level, bool fly)
	{
		// The sprite names come from the type in lower case, so "Goblin" gives "rulebook_icon
		// goblin" and "rulebook_large goblin".
		GameObject g = Make.Button(type, content, 0f, -index).gameObject;
		Make.Sprite(g, "rulebook_icon " + type.ToLower());
		RuleBookEnemyItem item = g.AddComponent<RuleBookEnemyItem>();
		item._name = type;
		item.description = description;
		item.largeIconName = "rulebook_large " + type.ToLower();
		// The level number passed in is stored as the level the entry unlocks on, e.g. 4 for the
		// Ogre.
		item.unlockOnLevel = level;
		item.fly = fly;
		item.newLabel = Make.Text(type + "New", g, 1f, 0f, "New!").gameObject;
	}

	static void TowerEntry(GameObject content, int index, string key, string title, string description, int level)
	{
		// The key is stored as realName and names the object and sprites, e.g. "FireBoltGun" gives
		// "rulebook_icon fireboltgun"; title is the name shown.
		GameObject g = Make.Button(key, content, 0f, -index).gameObject;
		Make.Sprite(g, "rulebook_icon " + key.ToLower());
		RuleBookTowerItem item = g.AddComponent<RuleBookTowerItem>();
		item.realName = key;
		item._name = title;
		item.description = description;
		item.largeIconName = "rulebook_large " + key.ToLower();
		item.unlockOnLevel = level;
		item.newLabel = Make.Text(key + "New", g, 1f, 0f, "New!").gameObject;
	}

	static void LevelSelector()
	{
		Make.MainCamera();
		GameObject root = Make.Obj("Level Selector Managers");
		// All the level selector managers share one root object, which is also the message target
		// of the map's buttons.
		LevelSelectorManager selector = root.AddComponent<LevelSelectorManager>();
		FirstIsland_LevelSelectorManager first = root.AddComponent<FirstIsland_LevelSelectorManager>();
		SecondIsland_LevelSelectorManager second = root.AddComponent<SecondIsland_LevelSelectorManager>();
		ShopMenuManager shop = selector.shopMenu = root.AddComponent<ShopMenuManager>();
		PopUpManager popUp = selector.popUpMenu = root.AddComponent<PopUpManager>();
		NewIslandPopUp newIsland = selector.newIslandPopUp = root.AddComponent<NewIslandPopUp>();
		selector.secondIslandManager = second;

		GameObject map = Make.Obj("Map");
		// The out arguments hand each island's buttons and icons straight to its own island
		// manager, while the selector keeps the island objects.
		selector.firstIslandGO = Island("Island1", map, "Level", out first.levels, out first.iconsLevels);
		selector.secondIslandGO = Island("Island2", map, "Island2Level", out second.levels, out second.iconsLevels);
		// The second island sits 13 units right and 2 units down from the first.
		selector.secondIslandGO.transform.localPosition = new Vector3(13f, -2f, 0f);
		selector.moonGO = Make.Sprite("Moon", map, -4f, 2.84f, "Moon").gameObject;
		selector.newLevelsText = Make.Text("NewLevels", map, 3f, 3.5f, "New levels on the other island!").gameObject;
		// The boat starts at x 5, where the right pivot is; its sprite is read back from the
		// button for the selector.
		tk2dUIItem boat = Make.Button("Boat", map, 5f, -3.5f, root, "Button_Boat", "Boat");
		selector.boatGO = boat.gameObject;
		selector.boatSprite = boat.GetComponent<tk2dSprite>();
		selector.boatLeftPivot = Make.Obj("BoatLeftPivot", map, -5f, -3.5f).transform;
		selector.boatRightPivot = Make.Obj("BoatRightPivot", map, 5f, -3.5f).transform;
		Make.Button("BackToMenu", map, -6f, 4.5f, root, "Button_GoToMainMenu");
		// The shop and pop-up panels are built by the helpers below; the new island offer is built
		// last.
		Make.Button("Shop", map, 6f, 4.5f, root, "LevelSelector_OpenShop_Button");

		Shop(shop, root);
		PopUp(popUp, root);
		// The offer's buttons send their messages to root, where NewIslandPopUp is.
		GameObject offer = newIsland.newIslandPopUpGO = Make.Obj("NewIslandPopUp", root, 0f, 0f, -2f, false);
		Make.Text("NewIslandText", offer, 0f, 1f, "Buy the second island: ten new levels!");
		Make.Button("BuyIsland", offer, -1f, -1f, root, "Button_NewIslandPopUp_Buy");
		Make.Button("Restore", offer, 1f, -1f, root, "Button_NewIslandPopUp_Restore");
		Make.Button("CloseNewIsland", offer, 3f, 2f, root, "HideNewIslandPopUp");
	}

	// Ten level buttons (a renderer: the locked look) with their icons, hidden until unlocked.
	static GameObject Island(string name, GameObject map, string prefix, out tk2dUIItem[] levels, out GameObject[] icons)
	{
		GameObject island = Make.Obj(name, map);
		levels = new tk2dUIItem[10];
		icons = new GameObject[10];
		for (int n = 0; n < 10; n++)
		{
			// Button n sits at x -4.5 + n and alternates height: n = 0 (level 1) goes to (-4.5,
			// -1), n = 9 (level 10) to (4.5, 1); with no target or handler the buttons send
			// nothing themselves.
			levels[n] = Make.Button(prefix + (n + 1), island, -4.5f + n, n % 2 == 0 ? -1f : 1f, null, null, "Level locked");
			levels[n].gameObject.AddComponent<MeshRenderer>();
			// Each icon is a child of its button with the sprite "Level " plus its number, e.g.
			// "Level 7".
			icons[n] = Make.Sprite(prefix + (n + 1) + "Icon", levels[n].gameObject, 0f, 0f, "Level " + (n + 1), false).gameObject;
		}
		return island;
	}

	static void Shop(ShopMenuManager shop, GameObject root)
	{
		// The layers stack by depth: dark screen at z -0.5, shop panel at -1, star menu at -3.
		shop.shopDarkScreen = Make.Obj("ShopDarkScreen", root, 0f, 0f, -0.5f);
		Make.Box(shop.shopDarkScreen, 14f, 10f);
		GameObject panel = shop.shopParent = Make.Obj("ShopPanel", root, 0f, 0f, -1f, false);
		shop.starsQuantity = Make.Text("Stars", panel, 4f, 3.5f, "0");
		shop.shopWelcomeParent = Make.Obj("ShopWelcome", panel);
		Make.Text("ShopWelcomeText", shop.shopWelcomeParent, 2f, 1f, "Pick an item to see what it does");
		GameObject description = shop.itemDescriptionParent = Make.Obj("ItemDescription", panel, 0f, 0f, 0f, false);
		shop.title_itemDescription = Make.Text("ItemTitle", description, 2f, 2f, "");
		shop.description_itemDescription = Make.Text("ItemText", description, 2f, 1f, "");
		shop.cost_itemDescription = Make.Text("ItemCost", description, 2f, 0f, "");
		shop.quantity_itemDescription = Make.Text("ItemQuantity", description, 2f, -1f, "");

		// The array order fixes which tk2dUIItem the shop gets: index 0 health, 1 sunburn, 2
		// silver coins, 3 neighbors.
		tk2dUIToggleButtonGroup group = shop.shopToggleGroup = Make.Obj("ShopItems", panel).AddComponent<tk2dUIToggleButtonGroup>();
		tk2dUIToggleButton[] items = {
			Make.Toggle("Health", group.gameObject, -4f, 2f), Make.Toggle("Sunburn", group.gameObject, -2f, 2f),
			Make.Toggle("SilverCoins", group.gameObject, -4f, 0f), Make.Toggle("Neighbors", group.gameObject, -2f, 0f) };
		group.toggleBtns = items;
		shop.healthUIItem = items[0].GetComponent<tk2dUIItem>();
		shop.sunBurnUIItem = items[1].GetComponent<tk2dUIItem>();
		shop.silverCoinsUIItem = items[2].GetComponent<tk2dUIItem>();
		shop.neighborsUIItem = items[3].GetComponent<tk2dUIItem>();
		// No target or handler name is passed; the shop reaches this button through
		// buyButtonUIItem.
		shop.buyButtonUIItem = Make.Button("Buy", description, 2f, -2.5f);
		Make.Button("ShopBack", panel, -6f, 4f, root, "Shop_Back_Button");
		Make.Button("BuyStars", panel, 5.5f, 3.5f, root, "Shop_BuyStars_Button");

		GameObject notEnough = shop.enoughStarsScreen = Make.Obj("NotEnoughStars", panel, 0f, 0f, -0.5f, false);
		Make.Text("NotEnoughStarsText", notEnough, 0f, 1f, "Not enough stars");
		// Sends the same message as the panel's BuyStars button, so both open the star packs.
		Make.Button("GetStars", notEnough, -1f, -1f, root, "Shop_BuyStars_Button");
		Make.Button("CloseNotEnoughStars", notEnough, 1f, -1f, root, "CloseEnoughStars");

		GameObject stars = shop.starsParent = Make.Obj("StarsMenu", root, 0f, 0f, -3f, false);
		StarPack("LuckyStars", stars, -3f, Constants.PurchasableItem.LuckyStars);
		StarPack("BoxOfStars", stars, 0f, Constants.PurchasableItem.BoxOfStars);
		StarPack("GalaxyOfStars", stars, 3f, Constants.PurchasableItem.GalaxyOfStars);
		Make.Button("CloseStars", stars, 5.5f, 3.5f, root, "HideStarsMenu");
	}

	static void StarPack(string name, GameObject stars, float x, Constants.PurchasableItem pack)
	{
		// Each pack is a button showing a sprite with its own name and tagged with its purchase
		// through StoreItemID; the three sit at x -3, 0 and 3.
		Make.Button(name, stars, x, 0f, null, null, name).gameObject.AddComponent<StoreItemID>().purchase = pack;
	}

	static void PopUp(PopUpManager popUp, GameObject root)
	{
		popUp.popUpDarkScreen = Make.Obj("PopUpDarkScreen", root, 0f, 0f, -0.5f);
		// Unlike the shop's dark screen, this one's box starts disabled.
		Make.Box(popUp.popUpDarkScreen, 14f, 10f).enabled = false;
		GameObject panel = popUp.popUpParent = Make.Obj("PopUp", root, 0f, 0f, -1f, false);
		popUp.popUpTitle = Make.Text("PopUpTitle", panel, 0f, 3.5f, "");
		popUp.popUpLevel = Make.Text("PopUpLevel", panel, 0f, 2.8f, "");
		GameObject scroll = Make.Obj("PopUpScroll", panel, 0f, 2f);
		tk2dUIScrollableArea area = popUp.popupScrollableArea = scroll.AddComponent<tk2dUIScrollableArea>();
		area.contentContainer = Make.Obj("PopUpContent", scroll);
		// The empty end marker at y -3 stretches the content below the description, past the
		// visible length of 2.
		area.VisibleAreaLength = 2f;
		popUp.popUpDescription = Make.Text("PopUpDescription", area.contentContainer, 0f, 0f, "");
		Make.Obj("PopUpContentEnd", area.contentContainer, 0f, -3f);

		tk2dUIToggleButtonGroup group = popUp.toggleButtonGroup = Make.Obj("Difficulty", panel, 0f, -2f).AddComponent<tk2dUIToggleButtonGroup>();
		// The order makes Easy, Medium and Hard the group's toggles 0, 1 and 2; on a change the
		// group sends PopUp_ToggleGroup_OnChange to root.
		group.toggleBtns = new[] {
			Make.Toggle("Easy", group.gameObject, -2f, 0f), Make.Toggle("Medium", group.gameObject, 0f, 0f), Make.Toggle("Hard", group.gameObject, 2f, 0f) };
		group.sendMessageTarget = root;
		group.SendMessageOnChangeMethodName = "PopUp_ToggleGroup_OnChange";
		Make.Button("PlayLevel", panel, 0f, -3.5f, root, "PopUp_Start_Button");
		Make.Button("ClosePopUp", panel, 5f, 3.5f, root, "HidePopUp");
	}
}
