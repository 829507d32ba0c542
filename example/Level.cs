// The level map every level scene shares (island and level are its parameters), and the stand-alone wave runner's scene.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build assembles a whole level scene from code in a fixed order: managers, the node path with its
/// placement strips, the cameras, the background, the enemy factory, the object caches, the level
/// manager with its GUI and build spots, an optional wave runner, and the scenery props.
/// </summary>
public static class Level
{
	// The path graph: node i has id i + 1; two entry lanes meet, fork around the middle, join again and end at the castle.
	static readonly Vector2[] nodes = {
		new Vector2(-8.5f, 3.5f), new Vector2(-8.5f, -3.5f), new Vector2(-5f, 0f), new Vector2(-1.5f, 2.5f),
		new Vector2(-1.5f, -2.5f), new Vector2(2f, 0f), new Vector2(5.5f, 0f), new Vector2(8.5f, 0f) };
	/// <summary>
	/// links[i] holds the array indexes (not ids) of the nodes that node i leads to, and it is read
	/// in step with nodes, so both arrays must have the same length; for example, index 2 (id 3, at
	/// -5,0) forks to indexes 3 and 4, and the last node's empty list ends the path.
	/// </summary>
	static readonly int[][] links = { new[] { 2 }, new[] { 2 }, new[] { 3, 4 }, new[] { 5 }, new[] { 5 }, new[] { 6 }, new[] { 7 }, new int[0] };
	/// <summary>
	/// Build makes one build spot per entry, named from 1 upward, so spots[0] becomes "Spot1" and
	/// spots[4] becomes "Spot5".
	/// </summary>
	static readonly Vector2[] spots = {
		new Vector2(-5f, 1.5f), new Vector2(0f, 0f), new Vector2(4f, 1.2f), new Vector2(4f, -1.2f), new Vector2(-4.5f, -2f) };

	// The GUI camera looks at its own part of the world, away from the map.
	const float GuiY = 50f;

	/// <summary>
	/// island picks the background sprite and the level file, and level picks the level file. When
	/// waves is true, a WavesManager is added and the game GUI starts shown instead of the start
	/// GUI.
	/// </summary>
	public static void Build(int island, int level, bool waves)
	{
		Make.Obj("GameManager").AddComponent<GameManager>();
		Make.Obj("ParallaxSystem").AddComponent<ParallaxSystem>().zFactor = 0.1f;
		Make.Obj("SpecialPowers").AddComponent<SpecialPowers>();
		Make.Obj("CameraSettings").AddComponent<tkCameraSettingsLoader>();
		// The path is built before the factory so that its first two nodes, the two entry lanes,
		// can be handed to the factory below.
		SpatialNode[] path = Path();

		// At z 1, the background lies behind the map objects at z 0, as seen from the cameras at z
		// -10.
		GameObject background = Make.Obj("Background", null, 0f, 0f, 1f);
		Make.Sprite(background, "Background island " + island);
		Make.Box(background, 24f, 16f);
		background.layer = Constants.Layers.BACKGROUND;
		// Cameras must run before Gui, because Gui looks up "GUICamera" by name for its HUD
		// anchor; if the order is swapped, that lookup returns null.
		Cameras();

		EnemiesFactory factory = Make.Obj("EnemiesFactory").AddComponent<EnemiesFactory>();
		// Enemies enter at either lane start: index 0 (id 1, upper left) or index 1 (id 2, lower
		// left).
		factory.firstNodes = new[] { path[0], path[1] };
		factory.startRadio = 0.4f;

		Spawner spawner = Make.Obj("Spawner").AddComponent<Spawner>();
		// Each cache loads "Prefabs/" plus its name, so these names must match paths registered in
		// Prefabs.Register.
		spawner.caches = new List<Spawner.ObjectCache> { Cache("WoodenDagger", 20), Cache("FireBall", 20), Cache("Lightning", 10), Cache("Soldier", 20) };

		LevelManager manager = Make.Obj("LevelManager").AddComponent<LevelManager>();
		manager.factory = factory;
		manager.islandPlayingNumber = island;
		manager.levelPlayingNumber = level;
		// The tutorial flag is true only for island 1, level 1 without waves: Build(1, 1, false)
		// shows the tutorial, while Build(1, 1, true) and Build(2, 1, false) do not.
		manager.guiManager = Gui(island == 1 && level == 1 && !waves, waves);
		for (int i = 0; i < spots.Length; i++)
			Spot(i + 1, spots[i], manager);

		if (waves)
		{
			WavesManager runner = Make.Obj("WavesManager").AddComponent<WavesManager>();
			// For island 2, level 3, the path is "Levels/Island2/Level3"; the as cast leaves level
			// null when nothing loads or the asset is not a TextAsset.
			runner.level = Resources.Load("Levels/Island" + island + "/Level" + level) as TextAsset;
			runner.factory = factory;
			runner.difficult = WavesManager.Difficult.easy;
		}
		Scenery();
	}

	/// <summary>
	/// Path creates one SpatialNode per entry of nodes under "Nodes", then wires their relations
	/// from links and lays a collider strip over each link under "Path".
	/// </summary>
	static SpatialNode[] Path()
	{
		GameObject parent = Make.Obj("Nodes");
		parent.AddComponent<NodesParent>();
		GameObject colliders = Make.Obj("Path");
		SpatialNode[] path = new SpatialNode[nodes.Length];
		// All nodes are created before any are linked, because links point forward (index 0 to 2)
		// to nodes a single pass would not have made yet.
		for (int i = 0; i < nodes.Length; i++)
		{
			// Ids start at 1 to match the names "Node1" to "Node8".
			path[i] = Make.Obj("Node" + (i + 1), parent, nodes[i].x, nodes[i].y).AddComponent<SpatialNode>();
			path[i].id = i + 1;
		}
		for (int i = 0; i < nodes.Length; i++)
			foreach (int j in links[i])
			{
				path[i].relations.Add(path[j]);
				Vector2 d = nodes[j] - nodes[i];
				// Only the first link turns the node, so at the fork at index 2 the node faces
				// index 3; the last node, which has no links, keeps its default rotation.
				if (path[i].relations.Count == 1)
					path[i].transform.up = new Vector3(d.x, d.y, 0f);
				// A layer-11 strip over the link: where powers and the rally flag may be placed.
				Vector2 middle = (nodes[i] + nodes[j]) * 0.5f;
				// For the link from index 0 (-8.5, 3.5) to index 2 (-5, 0), the strip is centred
				// at (-6.75, 1.75) and named "Path1-3".
				GameObject strip = Make.Obj("Path" + (i + 1) + "-" + (j + 1), colliders, middle.x, middle.y);
				// Aligning the strip's right axis with the link lays the box's width along it.
				strip.transform.right = new Vector3(d.x, d.y, 0f);
				// The strip reaches half a unit past each node and is one unit wide; the link from
				// index 6 (5.5, 0) to index 7 (8.5, 0) gives a 4 by 1 box centred at (7, 0).
				Make.Box(strip, d.magnitude + 1f, 1f);
				strip.layer = Constants.Layers.PATH;
			}
		return path;
	}

	static void Cameras()
	{
		// Placed at GuiY, the GUI camera sees the GUI root that Gui puts at the same height, not
		// the map around the origin.
		GameObject gui = Make.Obj("GUICamera", null, 0f, GuiY, -10f);
		gui.AddComponent<tk2dCamera>();
		gui.AddComponent<Camera>();
		gui.AddComponent<tk2DGUICameraReference>();
		gui.layer = Constants.Layers.GUI_LAYER;

		GameObject game = Make.Obj("GameCamera", null, 0f, 0f, -10f);
		// The MainCamera tag makes Camera.main return this camera, which is what the map and its
		// input use.
		game.tag = "MainCamera";
		game.AddComponent<tk2dCamera>();
		game.AddComponent<Camera>();
		game.AddComponent<tk2DGameCameraReference>();
		// CameraMovement gets four markers, one at each edge midpoint of the game camera's view.
		CameraMovement movement = game.AddComponent<CameraMovement>();
		movement.lowerCenter = Edge(game, tk2dCameraAnchor.Anchor.LowerCenter);
		movement.upperCenter = Edge(game, tk2dCameraAnchor.Anchor.UpperCenter);
		movement.middleRight = Edge(game, tk2dCameraAnchor.Anchor.MiddleRight);
		movement.middleLeft = Edge(game, tk2dCameraAnchor.Anchor.MiddleLeft);
	}

	// A marker the anchor keeps on the game camera's view edge, on the map's plane.
	static Transform Edge(GameObject camera, tk2dCameraAnchor.Anchor point)
	{
		// The marker is named after its anchor point, such as "LowerCenter"; local z 10 under a
		// camera at z -10 puts it at world z 0.
		tk2dCameraAnchor anchor = Make.Obj(point.ToString(), camera, 0f, 0f, 10f).AddComponent<tk2dCameraAnchor>();
		anchor.AnchorPoint = point;
		anchor.AnchorCamera = camera.GetComponent<Camera>();
		return anchor.transform;
	}

	/// <summary>
	/// Cache("Soldier", 20) loads "Prefabs/Soldier", and the cache takes the bare name "Soldier"
	/// with room for 20.
	/// </summary>
	static Spawner.ObjectCache Cache(string name, int size)
	{
		Spawner.ObjectCache cache = new Spawner.ObjectCache();
		cache.prefab = Engine.Prefab("Prefabs/" + name);
		cache.name = name;
		cache.cacheSize = size;
		return cache;
	}

	/// <summary>
	/// Gui builds the GUI tree under one root and fills the GUIManager's fields as it goes.
	/// tutorial decides whether the tutorial panel starts active; waves decides whether the game
	/// GUI or the start GUI starts active.
	/// </summary>
	static GUIManager Gui(bool tutorial, bool waves)
	{
		// The root at (0, GuiY, 0) sits centred in front of the GUI camera at (0, GuiY, -10).
		GameObject root = Make.Obj("GUI", null, 0f, GuiY, 0f);
		GUIManager gui = root.AddComponent<GUIManager>();

		GameObject info = gui.infoGUI = Make.Obj("InfoGUI", root);
		gui.coinsTextMesh = Make.Text("Coins", info, -6f, 4.5f, "0");
		gui.livesTextMesh = Make.Text("Lives", info, -4.5f, 4.5f, "0");
		gui.wavesTextMesh = Make.Text("Waves", info, -3f, 4.5f, "0/0");
		gui.livesContainer = Make.Bar("LivesBar", info, -4.5f, 4f);
		gui.wavesContainer = Make.Bar("WavesBar", info, -3f, 4f);
		gui.shopItemChest = Make.Button("Chest", info, 6f, -4.5f, null, null, "Chest closed");
		// The item panel slides up from below the screen when the chest opens (local y 0 -> 3.8).
		GameObject panel = gui.shopItemsGUI = Make.Obj("ItemPanel", Make.Obj("ItemPanelHolder", info, 0f, -8.3f));
		// Buttons given root as their target send their message there, to the object carrying
		// GUIManager; items with no target, such as the chest, only report clicks.
		Make.Button("UseLives", panel, 1.5f, 0f, root, "Button_Lives", "Item lives");
		gui.shopItemLivesTextMesh = Make.Text("LivesStored", panel, 1.5f, -0.5f, "0");
		Make.Button("UseSilverCoins", panel, 2.5f, 0f, root, "Button_SilverCoins", "Item coins");
		gui.shopItemCoinsTextMesh = Make.Text("CoinsStored", panel, 2.5f, -0.5f, "0");
		Make.Button("UseSunburn", panel, 3.5f, 0f, root, "Button_SunBurn", "Item sunburn");
		gui.shopItemSunburnTextMesh = Make.Text("SunburnStored", panel, 3.5f, -0.5f, "0");
		Make.Button("UseNeighbors", panel, 4.5f, 0f, root, "Button_Neighbors", "Item neighbors");
		gui.shopItemNeighborsTextMesh = Make.Text("NeighborsStored", panel, 4.5f, -0.5f, "0");

		// GameGUI starts active only with waves, and StartGUI below starts active only without
		// them, so exactly one of the two shows at start.
		GameObject game = gui.gameGUI = Make.Obj("GameGUI", root, 0f, 0f, 0f, waves);
		Make.Button("Pause", game, 6f, 4.5f, root, "Button_Pause");
		Make.Toggle("FastForward", game, 4.8f, 4.5f, root, "Toggle_FastForward");
		gui.sunburnUIItem = Make.Button("SunburnPower", game, -6f, -4.5f, null, null, "Sunburn_game_icon_off");
		gui.sunBurnQuantityTextMesh = Make.Text("Sunburns", game, -6f, -3.8f, "0");
		gui.neighborsUIItem = Make.Button("NeighborsPower", game, -4.8f, -4.5f, null, null, "icons_neighbour game icon off");
		gui.neighborsQuantityTextMesh = Make.Text("NeighborsCount", game, -4.8f, -3.8f, "0");

		gui.startGameGUI = Make.Obj("StartGUI", root, 0f, 0f, 0f, !waves);
		Make.Button("Start", gui.startGameGUI, 0f, -4f, root, "Button_StartGame");

		// The overlay screens use negative z (pause and tutorial -1, dark screen -0.5, win and
		// lose -2), nearer the GUI camera than the HUD at 0; pause, win and lose start hidden.
		GameObject pause = gui.pauseGUI = Make.Obj("PauseGUI", root, 0f, 0f, -1f, false);
		Make.Text("Paused", pause, 0f, 2f, "Paused");
		Make.Button("Resume", pause, 0f, 0.5f, root, "Button_Resume");
		Make.Button("Restart", pause, 0f, -0.5f, root, "Button_Puase_Restart");
		Make.Button("Home", pause, 0f, -1.5f, root, "Button_Puase_Home");
		gui.soundToggleButton = Make.Toggle("Sound", pause, -1f, -3f, root, "Toggle_MainMenu_Sound");
		gui.musicToggleButton = Make.Toggle("Music", pause, 1f, -3f, root, "Toggle_MainMenu_Music");

		GameObject help = gui.tutorialGameObject = Make.Obj("Tutorial", root, 0f, 0f, -1f, tutorial);
		Make.Text("TutorialText", help, 0f, 1f, "Tap a flag to build a tower, then press Start");
		Make.Button("CloseTutorial", help, 3f, 1f, root, "Tutorial_HideTutorial");
		gui.darkScreen = Make.Obj("DarkScreen", root, 0f, 0f, -0.5f);

		GameObject win = gui.winScreenGameObject = Make.Obj("WinScreen", root, 0f, 0f, -2f, false);
		Make.Text("WinTitle", win, 0f, 2f, "Victory!");
		gui.winStarsQuantityTextMesh = Make.Text("WinStars", win, 0f, 1f, "0");
		Make.Button("WinClose", win, 0f, -1f, root, "Button_WinScreen_Close");
		Make.Button("ShareFacebook", win, -1f, -2.5f, root, "Button_ShareOnFacebook");
		Make.Button("ShareTwitter", win, 1f, -2.5f, root, "Button_ShareTweet");

		GameObject lose = gui.loseScreenGameObject = Make.Obj("LoseScreen", root, 0f, 0f, -2f, false);
		Make.Text("LoseTitle", lose, 0f, 2f, "Defeat");
		Make.Button("LoseClose", lose, -2f, -1f, root, "Button_LoseScreen_Close");
		Make.Button("TryAgain", lose, 0f, -1f, root, "Button_LoseScreen_TryAgain");
		Make.Button("VisitShop", lose, 2f, -1f, root, "Button_LoseScreen_VisitShop");

		GameObject anchor = Make.Obj("HudAnchor", root, -6.5f, 5f);
		// This lookup finds the camera by its name, so the object made in Cameras must keep the
		// name "GUICamera".
		anchor.AddComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		anchor.AddComponent<DisableAnchorOnEnable>();
		// Make.Layer runs last because it only reaches children that exist at that moment;
		// anything added under root afterwards keeps the default layer 0.
		Make.Layer(root, Constants.Layers.GUI_LAYER);
		return gui;
	}

	// A build spot: a click on it opens its menu of the four towers, each item named as its tower's data key.
	static void Spot(int index, Vector2 p, LevelManager manager)
	{
		// The spot is made with no click target; the next two lines point it at itself with
		// "OnClick", so the click reaches the TowerSpot on the same object.
		GameObject g = Make.Button("Spot" + index, null, p.x, p.y, null, null, "Tower spot").gameObject;
		g.GetComponent<tk2dUIItem>().sendMessageTarget = g;
		g.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "OnClick";
		TowerSpot spot = g.AddComponent<TowerSpot>();
		spot.levelManager = manager;
		spot.attackAreaSprite = Make.Sprite("Range", g, 0f, 0f, "Attack area", false);
		spot.confirmTick = Make.Sprite("ConfirmTick", g, 0f, 0f, "Tick").transform;
		// The menu starts hidden at half scale, 0.2 in front of the spot, with its four items at
		// the corners ±0.8.
		GameObject menu = spot.menuGO = Make.Obj("Menu", g, 0f, 0f, -0.2f, false);
		menu.transform.localScale = Vector3.one * 0.5f;
		spot.crossbowTowerGUI = MenuItem(menu, "Crossbow", "Cbow", -0.8f, 0.8f, out spot.crossbowPrice);
		spot.protectorGunTowerGUI = MenuItem(menu, "ProtectorGun", "Protect", 0.8f, 0.8f, out spot.protectorGunPrice);
		spot.fireBoltGunTowerGUI = MenuItem(menu, "FireBoltGun", "Fire", -0.8f, -0.8f, out spot.fireBoltGunPrice);
		spot.silverPulseGunTowerGUI = MenuItem(menu, "SilverPulseGun", "Pulse", 0.8f, -0.8f, out spot.silverPulseGunPrice);
		// These paths must match the ones Prefabs.Register binds, or the prefab loads fail.
		spot.crossbowTowerPrefab = Engine.Prefab("Prefabs/Towers/CrossbowTower");
		spot.protectorGunTowerPrefab = Engine.Prefab("Prefabs/Towers/ProtectorTower");
		spot.fireBoltGunTowerPrefab = Engine.Prefab("Prefabs/Towers/FireBoltTower");
		spot.silverPulseGunTowerPrefab = Engine.Prefab("Prefabs/Towers/SilverPulseTower");
	}

	/// <summary>
	/// The sprite names the button's image, and the tower name names the item and its price text;
	/// the price starts empty and is written through the out parameter's owner.
	/// </summary>
	static tk2dUIItem MenuItem(GameObject menu, string tower, string sprite, float x, float y, out tk2dTextMesh price)
	{
		tk2dUIItem item = Make.Button(tower, menu, x, y, null, null, sprite);
		Make.Wiggle(item.gameObject);
		// A 96-frame "Idle" clip is added as the item's only clip, so it is the one Play() starts.
		Make.Animator(item.gameObject, 96, "Idle");
		price = Make.Text(tower + "Price", item.gameObject, 0f, -0.6f, "");
		return item;
	}

	static void Scenery()
	{
		GameObject windmill = Make.Obj("Windmill", null, -6.5f, 4.5f);
		BackgroundAssetController prop = windmill.AddComponent<BackgroundAssetController>();
		// The windmill's clip plays once per Play(), and the controller starts it at random times
		// and from a random frame.
		prop.tkAnimation = Make.Once(windmill, 32, "Windmill Turn");
		prop.useRandomPlayTime = true;
		prop.startWithRandomFrame = true;
		// The tree and the castle get ParallaxsSetter; the windmill does not.
		Make.Sprite("Tree", null, 6.5f, 3f, "Tree").gameObject.AddComponent<ParallaxsSetter>();
		Make.Sprite("Castle", null, 8.5f, 0.5f, "Castle").gameObject.AddComponent<ParallaxsSetter>();
	}
}
