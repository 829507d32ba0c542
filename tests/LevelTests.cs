/*
 * Drives level 1 of the first island by the player's clicks and game time, then checks the shown
 * texts against GameManager and RecordsManager values. It covers building, upgrading and refunding
 * towers, spending chest items, pausing, restarting, wave timing, losing and winning. Each test
 * boots afresh through GameTest and reaches the level with PlayLevel. Until polls wherever the
 * timing depends on enemy movement. A few tests call into the game directly, through
 * EnemiesFactory.CreateWave, Spawner.Spawn and LevelData lookups, to pin down group queueing, pool
 * reuse and failing lookups.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Checks done before each half-second wait of game time and gives up after seconds, so seconds
	/// = 2 allows at most four waits. The final done() call lets a condition that turns true on the
	/// last wait still count.
	/// </summary>
	static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.5f)
			Player.Wait(0.5f);
		return done();
	}

	/// <summary>
	/// Reads the name through CurrentSprite, which in the tk2d stub is the name last passed to
	/// SetSprite.
	/// </summary>
	static string SpriteOf(tk2dUIItem item)
	{
		return item.GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	/// <summary>
	/// Searches inactive children too, so a hidden price label under a spot is still found; First
	/// throws when no such child exists.
	/// </summary>
	static GameObject Under(string parent, string name)
	{
		return Named(parent).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	/// <summary>
	/// Only the x of the sprite's scale is read, and the tests compare it with the tower's attack
	/// range.
	/// </summary>
	static float Scale(string name)
	{
		return Named(name).GetComponent<tk2dSprite>().scale.x;
	}

	/// <summary>
	/// Reopens the menu of the built tower by its object name and waits half a second before its
	/// buttons are clicked.
	/// </summary>
	static void OpenTower()
	{
		Assert.True(Player.Click("CrossbowTower"));
		Player.Wait(0.5f);
	}

	/// <summary>
	/// A wave with a single subwave, for feeding EnemiesFactory.CreateWave directly.
	/// </summary>
	static WaveData Wave(string type, int quantity, int groups)
	{
		WaveData wave = new WaveData();
		wave.subwaveData.Add(new WaveData.SubWaveData { type = type, quantity = quantity, groups = groups });
		return wave;
	}

	/// <summary>
	/// Easy starts level 1 at 250 coins and 20 lives, and three crossbows at 70 each leave 40.
	/// Coins above 40 at the win therefore means kills paid coins, and the label must match
	/// Game.Coins. The 50 stars on the win screen are checked again in the records after two
	/// seconds, along with level 2 of the first island being unlocked.
	/// </summary>
	[Fact]
	public void A_level_is_played_to_a_win_that_pays_stars_once_and_unlocks_the_next()
	{
		PlayLevel(1);
		Assert.Equal(new[] { "250", "20", "0/4", "2", "2" }, new[] { "Coins", "Lives", "Waves", "Sunburns", "NeighborsCount" }.Select(Text));
		Build("Spot1", "Crossbow");
		Build("Spot2", "Crossbow");
		Build("Spot3", "Crossbow");
		Assert.True(Player.Click("Start"));
		Assert.True(Until(() => Find<Enemy>() != null, 2f));
		Assert.True(Until(() => Text("Waves") == "4/4", 40f));
		Assert.False(Named("WinScreen").activeSelf);
		Assert.True(Until(() => Named("WinScreen").activeSelf, 60f));
		Assert.Equal("50", Text("WinStars"));
		Assert.True(Game.Coins > 40 && Text("Coins") == Game.Coins.ToString());
		Player.Wait(2f);
		Assert.Equal(50, Records.StarsAmount);
		Assert.True(Records.Get_FirstIsland_LevelUnlocked(2));
		Assert.True(Player.Click("WinClose"));
		Player.Wait(0.5f);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	/// <summary>
	/// The protector gun (90) plus two crossbows (70 each) spend 230 of 250 coins. A Soldier is
	/// still alive when the win screen shows, so the level is left with soldiers in play. Level 2
	/// must then still pause, resume and reach its own win.
	/// </summary>
	[Fact]
	public void A_level_left_by_its_win_screen_takes_its_handlers_along()
	{
		PlayLevel(1);
		Build("Spot1", "ProtectorGun");
		Build("Spot2", "Crossbow");
		Build("Spot3", "Crossbow");
		Assert.True(Player.Click("Start"));
		Assert.True(Until(() => Named("WinScreen").activeSelf, 100f));
		Assert.NotNull(Find<Soldier>());
		Assert.True(Player.Click("WinClose"));
		Player.Wait(1f);
		Assert.True(Player.Click("Level2"));
		Assert.True(Player.Click("Easy"));
		Player.Wait(1f);
		Build("Spot1", "Crossbow");
		Build("Spot2", "Crossbow");
		Build("Spot3", "Crossbow");
		Assert.True(Player.Click("Start"));
		Player.Wait(5f);
		Assert.True(Player.Click("Pause"));
		Assert.True(Named("PauseGUI").activeSelf);
		Assert.True(Player.Click("Resume"));
		Assert.True(Until(() => Named("WinScreen").activeSelf, 100f));
	}

	/// <summary>
	/// Level 1 offers only the crossbow (70) and the protector gun (90); the other two towers are
	/// disabled, drawn as TowerUnavailable and show no price. The first click shows the range
	/// preview at scale 2 and builds nothing. The second click builds, pays 250 - 70 = 180 and
	/// hides the spot. After three crossbows 40 coins remain, below both prices, so Spot4 shows the
	/// locked sprites and its clicks, whose results go unchecked, build nothing.
	/// </summary>
	[Fact]
	public void A_spot_menu_offers_the_level_towers_it_can_pay_and_builds_on_the_second_click()
	{
		PlayLevel(1);
		Assert.True(Player.Click("Spot1"));
		Player.Wait(0.6f);
		Assert.Equal("70", Text("CrossbowPrice"));
		Assert.Equal("90", Text("ProtectorGunPrice"));
		foreach (string tower in new[] { "FireBoltGun", "SilverPulseGun" })
		{
			tk2dUIItem item = Under("Spot1", tower).GetComponent<tk2dUIItem>();
			Assert.False(item.enabled);
			Assert.Equal("TowerUnavailable", SpriteOf(item));
			Assert.False(Under("Spot1", tower + "Price").activeSelf);
		}
		Assert.True(Player.Click("Spot1/Crossbow"));
		Assert.True(Named("Range").activeSelf);
		Assert.Equal(2f, Scale("Range"));
		Assert.Null(Find<Crossbow>());
		Assert.True(Player.Click("Spot1/Crossbow"));
		Assert.NotNull(Find<Crossbow>());
		Assert.Equal(180, Game.Coins);
		Assert.False(Named("Spot1").activeSelf);

		Build("Spot2", "Crossbow");
		Build("Spot3", "Crossbow");
		Assert.True(Player.Click("Spot4"));
		Player.Wait(0.6f);
		Assert.Equal("Cbow_locked", SpriteOf(Player.Find("Spot4/Crossbow")));
		Assert.Equal("ProtectLocked", SpriteOf(Player.Find("Spot4/ProtectorGun")));
		Player.Click("Spot4/Crossbow");
		Player.Click("Spot4/Crossbow");
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Crossbow>().Length);
		Assert.Equal(40, Game.Coins);
	}

	/// <summary>
	/// The tower starts from 180 coins after the build. The first Update click only previews the
	/// 2.5 range; the second pays 60 (120 left) and sets areaOfAttack to 2.5. The next upgrade
	/// costs 90 (30 left) and gives 3. With coins set to 500 the Update button is gone. Refund then
	/// adds 35 (535), removes the tower and brings Spot1 back.
	/// </summary>
	[Fact]
	public void A_tower_upgrades_after_a_preview_up_to_the_level_maximum_and_refunds()
	{
		PlayLevel(1);
		Build("Spot1", "Crossbow");
		Crossbow tower = Find<Crossbow>();
		Player.Wait(2f);
		OpenTower();
		Assert.Equal("60$", Text("UpgradePrice"));
		Assert.True(Player.Click("CrossbowTower/Update"));
		Assert.True(Named("Upgrade area sprite").activeSelf);
		Assert.Equal(2.5f, Scale("Upgrade area sprite"));
		Assert.Equal(180, Game.Coins);
		Assert.True(Player.Click("CrossbowTower/Update"));
		Assert.Equal(120, Game.Coins);
		Assert.Equal(2.5f, tower.areaOfAttack);
		OpenTower();
		Assert.True(Player.Click("CrossbowTower/Update"));
		Assert.True(Player.Click("CrossbowTower/Update"));
		Assert.Equal(30, Game.Coins);
		Assert.Equal(3f, tower.areaOfAttack);
		Game.Coins = 500;
		OpenTower();
		Assert.Null(Player.Find("CrossbowTower/Update"));
		Assert.True(Player.Click("CrossbowTower/Refund"));
		Player.Wait(0.1f);
		Assert.Equal(535, Game.Coins);
		Assert.Null(Find<Crossbow>());
		Assert.NotNull(Player.Find("Spot1"));
	}

	/// <summary>
	/// One of each shop item is stored before the level. UseLives is clicked twice with only one
	/// stored, so lives rise once, from 20 to 25. Silver coins add 100 (350), and sunburns and
	/// neighbors go from 2 to 3. All four stored counts end at 0, and the chest then offers no
	/// UseLives button.
	/// </summary>
	[Fact]
	public void The_chest_spends_stored_items_for_hearts_coins_and_powers()
	{
		foreach (Constants.ShopItems item in Enum.GetValues(typeof(Constants.ShopItems)))
			Records.AddOneToShopItem(item);
		PlayLevel(1);
		Assert.Null(Player.Find("UseLives"));
		Assert.True(Player.Click("Chest"));
		Player.Wait(0.3f);
		Assert.Equal("1", Text("LivesStored"));
		foreach (string use in new[] { "UseLives", "UseSilverCoins", "UseSunburn", "UseNeighbors", "UseLives" })
			Assert.True(Player.Click(use));
		Assert.Equal(new[] { "350", "25", "3", "3", "0" }, new[] { "Coins", "Lives", "Sunburns", "NeighborsCount", "LivesStored" }.Select(Text));
		Assert.Equal(new[] { 0, 0, 0, 0 }, Records.GetShopItems);
		Assert.True(Player.Click("Chest"));
		Player.Wait(0.3f);
		Assert.Null(Player.Find("UseLives"));
	}

	/// <summary>
	/// Medium starts level 1 at 230 coins, the value Restart restores along with 0/4 waves and no
	/// enemies. A paused enemy keeps its exact position for two seconds and moves again half a
	/// second after Resume. FastForward switches Time.timeScale between 2 and 1.
	/// </summary>
	[Fact]
	public void Pause_stops_the_enemies_and_restart_and_home_leave_the_level()
	{
		PlayLevel(1, "Medium");
		Assert.True(Player.Click("Start"));
		Player.Wait(3f);
		Enemy enemy = Find<Enemy>();
		Vector3 at = enemy.transform.position;
		Assert.True(Player.Click("Pause"));
		Player.Wait(2f);
		Assert.Equal(at, enemy.transform.position);
		Assert.True(Player.Click("Resume"));
		Player.Wait(0.5f);
		Assert.NotEqual(at, enemy.transform.position);
		Assert.True(Player.Click("FastForward"));
		Assert.Equal(2f, Time.timeScale);
		Assert.True(Player.Click("FastForward"));
		Assert.Equal(1f, Time.timeScale);

		Assert.True(Player.Click("Pause"));
		Assert.True(Player.Click("Restart"));
		Player.Wait(0.5f);
		Assert.Null(Find<Enemy>());
		Assert.Equal("0/4", Text("Waves"));
		Assert.Equal("230", Text("Coins"));
		Assert.True(Player.Click("Start"));
		Assert.True(Player.Click("Pause"));
		Assert.True(Player.Click("Home"));
		Player.Wait(0.5f);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	/// <summary>
	/// The first two waves are given delays of 4 and 20 seconds. Wave 1 arrives between 0.8 and 1.2
	/// s after Start. Wave 2 is absent at 4.8 s and present at 5.2 s, about 4 s after wave 1. Wave
	/// 3 is absent at 24.8 s and present at 25.2 s, about 20 s after wave 2.
	/// </summary>
	[Fact]
	public void Waves_come_after_the_first_delay_then_each_after_the_previous_wave_delay()
	{
		PlayLevel(1);
		LevelManager.instance.WavesDataList[0].timeToNextWave = 4;
		LevelManager.instance.WavesDataList[1].timeToNextWave = 20;
		Assert.True(Player.Click("Start"));
		Player.Wait(0.8f);
		Assert.Equal("0/4", Text("Waves"));
		Player.Wait(0.4f);
		Assert.Equal("1/4", Text("Waves"));
		Player.Wait(3.6f);
		Assert.Equal("1/4", Text("Waves"));
		Player.Wait(0.4f);
		Assert.Equal("2/4", Text("Waves"));
		Player.Wait(19.6f);
		Assert.Equal("2/4", Text("Waves"));
		Player.Wait(0.4f);
		Assert.Equal("3/4", Text("Waves"));
	}

	// Slip 8: leaks at the castle cost hearts and pay no coins.
	[Fact]
	public void Leaks_cost_hearts_without_pay_until_a_single_loss()
	{
		// Hard starts level 1 at 210 coins and 10 lives; with no towers built the enemies reach
		// the castle. The lose screen pauses the game. TryAgain restores the start values without
		// stars and without unlocking level 2. VisitShop leads to the level map with the shop
		// panel open.
		PlayLevel(1, "Hard");
		Assert.True(Player.Click("Start"));
		Assert.True(Until(() => Game.Hearts < 10, 30f));
		Assert.Equal(210, Game.Coins);
		Assert.True(Until(() => Named("LoseScreen").activeSelf, 60f));
		Assert.True(Game.Paused);
		Assert.NotNull(Player.Find("LoseClose"));
		Assert.True(Player.Click("TryAgain"));
		Player.Wait(0.5f);
		Assert.Equal(new[] { "210", "10", "0/4" }, new[] { "Coins", "Lives", "Waves" }.Select(Text));
		Assert.Equal(0, Records.StarsAmount);
		Assert.False(Records.Get_FirstIsland_LevelUnlocked(2));
		Assert.True(Player.Click("Start"));
		Assert.True(Until(() => Named("LoseScreen").activeSelf, 60f));
		Assert.True(Player.Click("VisitShop"));
		Player.Wait(0.5f);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
		Assert.True(Named("ShopPanel").activeSelf);
	}

	/// <summary>
	/// The last argument acts as a group size: 7 goblins in groups of 3 queue as 3, 3 and 1. 2
	/// skeletons in groups of 2 queue as one group of 2, after the goblins. One step later the
	/// first group is out, leaving 3 enemies alive and 3 groups still queued.
	/// </summary>
	[Fact]
	public void A_wave_splits_into_groups_queued_behind_the_pending_ones()
	{
		PlayLevel(1);
		EnemiesFactory factory = Find<EnemiesFactory>();
		factory.CreateWave(Wave("Goblin", 7, 3));
		factory.CreateWave(Wave("Skeleton", 2, 2));
		Assert.Equal(new[] { "Goblin 3", "Goblin 3", "Goblin 1", "Skeleton 2" }, factory.waveList.Select(g => g.type + " " + g.quantity));
		Player.Wait(Player.Step);
		Assert.Equal(3, factory.enemiesAlives.Count);
		Assert.Equal(3, factory.waveList.Count);
	}

	/// <summary>
	/// Twelve spawns fill the goblin pool. The thirteenth takes back the first object, active again
	/// and moved to the new position, and logs that the cache size of 12 is exceeded. An unknown
	/// prefab gives null and a log line.
	/// </summary>
	[Fact]
	public void An_exhausted_pool_takes_back_its_oldest_object_with_a_warning()
	{
		PlayLevel(1);
		GameObject first = Spawner.Spawn("Goblin", Vector3.zero, Quaternion.identity);
		for (int i = 1; i < 12; i++)
			Spawner.Spawn("Goblin", Vector3.zero, Quaternion.identity);
		// The log lines are read from the console, so its output is captured in a StringWriter.
		// The finally block puts the console back even if a spawn throws.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		GameObject again, missing;
		try
		{
			again = Spawner.Spawn("Goblin", Vector3.one, Quaternion.identity);
			missing = Spawner.Spawn("Dragon", Vector3.one, Quaternion.identity);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Same(first, again);
		Assert.True(again.activeSelf);
		Assert.Equal(Vector3.one, again.transform.position);
		Assert.Contains("exceeds cache size of 12", log.ToString());
		Assert.Null(missing);
		Assert.Contains("Prefab not found", log.ToString());
	}

	/// <summary>
	/// A tower name missing from level 1's data makes both lookups throw NullReferenceException.
	/// </summary>
	[Fact]
	public void The_level_data_lookups_throw_for_an_unknown_tower()
	{
		PlayLevel(1);
		LevelData data = LevelManager.instance._LevelData;
		Assert.Throws<NullReferenceException>(() => data.GetTowerAvailable("Cannon"));
		Assert.Throws<NullReferenceException>(() => data.GetTowerMaxUpdateLevel("Cannon"));
	}
}
