// The prefabs the code loads or instantiates, under the paths it loads them from; a root is named after its path's last part.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Register binds each load path to a builder; Level and the Spawner caches ask for these exact
/// strings, so a path renamed here must be renamed there too.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// These eight clips are used by walkers: four walk directions, then attack and die to the left
	/// and right.
	/// </summary>
	static readonly string[] walkClips = { "Left", "Right", "Front", "Back", "Attack Left", "Attack Right", "Die Left", "Die Right" };
	/// <summary>
	/// These seven clips are used by tower crews: idle, then front and back aims, each also turned
	/// left and right.
	/// </summary>
	static readonly string[] aimClips = { "Idle", "Front", "Front Left", "Front Right", "Back", "Back Left", "Back Right" };

	public static void Register()
	{
		Engine.AddPrefab("Prefabs/Enemies/Goblin", () => Enemy("Goblin", false));
		Engine.AddPrefab("Prefabs/Enemies/Skeleton", () => Enemy("Skeleton", false));
		Engine.AddPrefab("Prefabs/Enemies/Ogre", () => Enemy("Ogre", false));
		Engine.AddPrefab("Prefabs/Enemies/Bat", () => Enemy("Bat", true));
		Engine.AddPrefab("Prefabs/Soldier", Soldier);
		Engine.AddPrefab("Prefabs/Neighbors", Neighbors);
		Engine.AddPrefab("Prefabs/SunBurn", SunBurn);
		Engine.AddPrefab("Prefabs/WoodenDagger", () => Projectile<WoodenDagger>("WoodenDagger"));
		Engine.AddPrefab("Prefabs/FireBall", () => Projectile<FireBall>("FireBall"));
		Engine.AddPrefab("Prefabs/Lightning", Lightning);
		Engine.AddPrefab("Prefabs/Towers/CrossbowTower", Crossbow);
		Engine.AddPrefab("Prefabs/Towers/ProtectorTower", Protector);
		Engine.AddPrefab("Prefabs/Towers/FireBoltTower", FireBolt);
		Engine.AddPrefab("Prefabs/Towers/SilverPulseTower", SilverPulse);
	}

	/// <summary>
	/// flying decides both the layer and the component: only the Bat is built flying, with
	/// FlyingEnemies on FLYING_ENEMIES; the rest get Enemy on ENEMIES.
	/// </summary>
	static GameObject Enemy(string type, bool flying)
	{
		GameObject root = Make.Obj(type);
		root.layer = flying ? Constants.Layers.FLYING_ENEMIES : Constants.Layers.ENEMIES;
		// The conditional compiles only because FlyingEnemies is an Enemy, so every field set
		// below applies to both kinds.
		Enemy enemy = flying ? root.AddComponent<FlyingEnemies>() : root.AddComponent<Enemy>();
		root.AddComponent<SphereCollider>().radius = 0.2f;
		root.AddComponent<AudioSource>().playOnAwake = false;
		// Each walk clip has 8 frames, on a child "Sprite", so the root's collider and audio stay
		// separate from the animation.
		enemy.tkAnimation = Make.Animator(Make.Obj("Sprite", root), 8, walkClips);
		enemy.attackToPoint = Make.Obj("AttackPoint", root, 0f, 0.2f).transform;
		enemy.lifeBar = Make.Bar("LifeBar", root, 0f, 0.5f, false);
		// Clip names follow the type, for example "Goblin attack" and "Goblin dead".
		enemy.attackClip = Make.Clip(type + " attack");
		enemy.deadClip = Make.Clip(type + " dead");
		return root;
	}

	// What a soldier and a neighbor share: sound, an animator, a life bar and the attack sounds.
	static T Fighter<T>(GameObject g, string[] clips) where T : Soldier
	{
		g.layer = Constants.Layers.SOLDIERS;
		T fighter = g.AddComponent<T>();
		g.AddComponent<AudioSource>().playOnAwake = false;
		fighter.tkAnimation = Make.Animator(Make.Obj("Sprite", g), 8, clips);
		fighter.lifeBar = Make.Bar("LifeBar", g, 0f, 0.5f, false);
		fighter.attacksClip = new[] { Make.Clip("Sword hit 1"), Make.Clip("Sword hit 2") };
		return fighter;
	}

	static GameObject Soldier()
	{
		GameObject root = Make.Obj("Soldier");
		// A soldier gets 32 clips, the eight walk clips under each level prefix 0 to 3 ("0Left" to
		// "3Die Right"), while a neighbor gets the eight plain ones.
		Fighter<Soldier>(root, Make.Levels(walkClips));
		return root;
	}

	static GameObject Neighbors()
	{
		GameObject root = Make.Obj("Neighbors");
		Neighbor left = Fighter<Neighbor>(Make.Obj("Neighbor1", root, -0.3f, 0f), walkClips);
		Neighbor right = Fighter<Neighbor>(Make.Obj("Neighbor2", root, 0.3f, 0f), walkClips);
		// The two neighbors stand 0.6 apart, each holds the other, and the parent lists them left
		// first.
		left.otherNeighbor = right;
		right.otherNeighbor = left;
		root.AddComponent<NeighborsParent>().neighbors = new[] { left, right };
		return root;
	}

	static GameObject SunBurn()
	{
		GameObject root = Make.Obj("SunBurn");
		root.AddComponent<Sunburn>();
		Make.Animator(Make.Obj("Sprite", root), 16, "Sunburn");
		return root;
	}

	/// <summary>
	/// The projectile root takes the prefab's name and a sprite of the same name, so "FireBall"
	/// shows the sprite "FireBall".
	/// </summary>
	static GameObject Projectile<T>(string name) where T : Component
	{
		GameObject root = Make.Obj(name);
		root.AddComponent<T>();
		Make.Sprite(root, name);
		return root;
	}

	static GameObject Lightning()
	{
		GameObject root = Make.Obj("Lightning");
		root.AddComponent<Lightning>().baseSprite = Make.Sprite("Beam", root, 0f, 0f, "Lightning beam");
		return root;
	}

	// What every tower shares: a click on it opens its menu (Update, Refund) over the range circles.
	static T Tower<T>(string name, out GameObject root) where T : Tower
	{
		// The out parameter returns the GameObject while the return value is the typed component,
		// so callers can add crew and children to both.
		root = Make.Obj(name);
		T tower = root.AddComponent<T>();
		root.AddComponent<AudioSource>().playOnAwake = false;
		tk2dUIItem click = root.AddComponent<tk2dUIItem>();
		click.sendMessageTarget = root;
		click.SendMessageOnClickMethodName = "Click";
		root.AddComponent<BoxCollider2D>();
		// The base sprite is named after the tower, such as "CrossbowTower", and starts hidden.
		tower.baseSprite = Make.Sprite("Base", root, 0f, 0.3f, name, false);
		tower.constructingBar = Make.Bar("ConstructingBar", root, 0f, 1f);
		tower.attackAreaSprite = Make.Sprite("Attack area sprite", root, 0f, 0f, "Attack area", false);
		tower.upgradeAreaSprite = Make.Sprite("Upgrade area sprite", root, 0f, 0f, "Upgrade area", false);
		tower.attackPoint1 = Make.Obj("AttackPoint1", root, 0f, 0.5f).transform;
		// There are four heights, one per upgrade level, matching the four level prefixes
		// Make.Levels gives.
		tower.yLocalPositionUpgrades = new[] { 0.5f, 0.6f, 0.7f, 0.8f };
		tower.availableSpriteName = "Upgrade available";
		tower.blockedSpriteName = "Upgrade blocked";
		tower.weakAttackClip = Make.Clip(name + " weak attack");
		tower.strongAttackClip = Make.Clip(name + " strong attack");
		// The build clip lasts 2 s, while the attack clips keep the 1 s default.
		tower.buildClip = Make.Clip(name + " build", 2f);

		GameObject menu = tower.menuGO = Make.Obj("Menu", root, 0f, 0f, -0.2f, false);
		menu.transform.localScale = Vector3.one * 0.5f;
		tower.updateUIItem = Make.Button("Update", menu, 0f, 0.9f, null, null, "Upgrade available");
		tower.upgradePrice = Make.Text("UpgradePrice", tower.updateUIItem.gameObject, 0f, -0.5f, "");
		tower.confirmTick = Make.Sprite("ConfirmTick", tower.updateUIItem.gameObject, 0f, 0f, "Tick", false).gameObject;
		tower.updateCloud = Make.Obj("Cloud", menu, 0f, 1.4f);
		tower.cloudSpriteAnimator = new[] { Make.Animator(tower.updateCloud, 96, "Cloud") };
		tower.refundUIItem = Make.Button("Refund", menu, 0f, -0.9f, null, null, "Refund");
		// The order matters: index 0 is Update and index 1 is Refund; Protector rebuilds the array
		// in the same order and appends the rally flag's wiggle.
		tower.iconsAnimations = new[] { Make.Wiggle(tower.updateUIItem.gameObject), Make.Wiggle(tower.refundUIItem.gameObject) };
		return tower;
	}

	static GameObject Crossbow()
	{
		GameObject root;
		Crossbow tower = Tower<Crossbow>("CrossbowTower", out root);
		tower.archer1 = Make.Animator(Make.Obj("Archer1", root, -0.2f, 0.5f), 8, aimClips);
		tower.archer2 = Make.Animator(Make.Obj("Archer2", root, 0.2f, 0.5f), 8, aimClips);
		tower.attackPoint2 = Make.Obj("AttackPoint2", root, 0.2f, 0.5f).transform;
		return root;
	}

	static GameObject FireBolt()
	{
		GameObject root;
		FireBoltGun tower = Tower<FireBoltGun>("FireBoltTower", out root);
		// The wizard gets 28 clips, the seven aim clips under each level prefix.
		tower.wizartk2DSA = Make.Animator(Make.Obj("Wizard", root, 0f, 0.5f), 8, Make.Levels(aimClips));
		return root;
	}

	static GameObject SilverPulse()
	{
		GameObject root;
		SilverPulse tower = Tower<SilverPulse>("SilverPulseTower", out root);
		// The animator sits on the base sprite's own object, with one clip per level, "0Level" to
		// "3Level".
		tower.baseAnimator = Make.Animator(tower.baseSprite.gameObject, 8, Make.Levels("Level"));
		return root;
	}

	// The rally flag lies where the soldiers gather; its area sprite is what a tap must hit to move it.
	static GameObject Protector()
	{
		GameObject root;
		ProtectorGun tower = Tower<ProtectorGun>("ProtectorTower", out root);
		tower.soldierList = new List<Soldier>();
		tower.attackFlag = Make.Sprite("Flag", root, 0f, 0f, "Rally flag", false).gameObject;
		// The circle collider on the area sprite gives taps a target.
		tower.attackAreaSprite.gameObject.AddComponent<CircleCollider2D>();
		tower.rallyPointUIItem = Make.Button("RallyFlag", tower.menuGO, 0.9f, 0f, null, null, "Rally flag icon");
		// The array is rebuilt rather than grown, because C# arrays have a fixed length; the first
		// two entries are the ones Tower made.
		tower.iconsAnimations = new[] { tower.iconsAnimations[0], tower.iconsAnimations[1], Make.Wiggle(tower.rallyPointUIItem.gameObject) };
		return root;
	}
}
