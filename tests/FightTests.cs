/*
 * Combat tests that play a level through clicks and taps, then put enemies straight onto the path
 * and step frames to check aiming, projectiles, coins, soldiers, powers and pausing. Play unlocks
 * a level and enters it, Built adds one tower and lets it finish building, Place spawns and
 * initialises an enemy, and Shots steps time while recording projectiles. The tests share the
 * engine's global objects and the GameManager and RecordsManager singletons, so they rely on the
 * GameTest constructor booting afresh before each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
	static void Play(int level)
	{
		// Marks the level unlocked in the records before PlayLevel clicks its button.
		Records.Set_FirstIsland_LevelUnlocked(level);
		PlayLevel(level);
	}

	static T Built<T>(int level, string spot, string tower) where T : Tower
	{
		Play(level);
		Build(spot, tower);
		// The wait lets the tower finish building before Find looks for it; each test that uses
		// Built builds one tower, so Find has a single T to return.
		Player.Wait(3f);
		return Find<T>();
	}

	// An enemy that came from path node n, put at (x, y) and held there as if a soldier were coming, unless it walks.
	static Enemy Place(string type, int node, float x, float y, bool walk = false)
	{
		// The depth comes from ParallaxSystem for the given y, so the enemy gets the z of its row
		// on screen.
		Enemy e = Spawner.Spawn(type, new Vector3(x, y, ParallaxSystem.instance.GetZ(y)), Quaternion.identity).GetComponent<Enemy>();
		e.Init(Named("Node" + node).GetComponent<SpatialNode>(), Find<EnemiesFactory>(), JsonDataManager.instance.GetEnemyData(type));
		if (!walk)
			e.WaitForOpponent();
		return e;
	}

	// Frames for the given seconds; each projectile as it leaves the pool, with its start point.
	static List<KeyValuePair<string, Vector3>> Shots(float seconds)
	{
		List<KeyValuePair<string, Vector3>> shots = new List<KeyValuePair<string, Vector3>>();
		HashSet<GameObject> flying = new HashSet<GameObject>();
		// The loop runs for whole Player.Step frames until the time is reached; the last frame may
		// end a little past seconds.
		for (float t = 0f; t < seconds; t += Player.Step)
		{
			Engine.Frame(Player.Step);
			// A projectile is recorded when it is active and not already in the set, and leaves
			// the set once inactive, so a pooled object fired again counts as a new shot. Its
			// position is the one it has at the end of the frame in which it is first seen.
			foreach (GameObject g in Engine.Objects.Where(g => g.GetComponent<WoodenDagger>() || g.GetComponent<FireBall>() || g.GetComponent<Lightning>()))
				if (!g.activeSelf)
					flying.Remove(g);
				else if (flying.Add(g))
					shots.Add(new KeyValuePair<string, Vector3>(g.name, g.transform.position));
		}
		return shots;
	}

	[Fact]
	public void Towers_shoot_kill_and_pay_and_soldiers_fight_die_respawn_and_guard_the_moved_flag()
	{
		Play(3);
		Game.Coins = 1000; // enough for all four towers
		Build("Spot4", "Crossbow");
		Build("Spot2", "FireBoltGun");
		Build("Spot3", "SilverPulseGun");
		Build("Spot5", "ProtectorGun");
		Player.Wait(3f);
		ProtectorGun protector = Find<ProtectorGun>();
		Assert.True(Player.Click("ProtectorTower"));
		Player.Wait(0.5f);
		Assert.True(Player.Click("RallyFlag"));
		// The pixel tap lands on the flag spot checked below, where the goblin from node 5 is
		// later placed so the soldiers meet it.
		Player.Tap(307, 305);
		Player.Wait(3f);
		Vector3 flag = protector.attackFlag.transform.position;
		Assert.True(Vector3.Distance(flag, new Vector3(-3.25f, -1.25f, flag.z)) < 0.05f);
		Assert.Equal(3, protector.soldierList.Count);
		Assert.All(protector.soldierList, s => Assert.True(Vector3.Distance(s.transform.position, flag) < 0.4f));

		int coins = Game.Coins;
		Enemy[] enemies = { Place("Goblin", 7, 4f, -2.7f), Place("Goblin", 6, 0f, 1.5f), Place("Goblin", 7, 4f, 2.5f), Place("Goblin", 5, -3.25f, -1.25f) };
		List<KeyValuePair<string, Vector3>> shots = Shots(10f);
		Crossbow crossbow = Find<Crossbow>();
		Assert.Contains(shots, s => s.Key == "WoodenDagger" && Vector3.Distance(s.Value, crossbow.attackPoint1.position) < 0.01f);
		Assert.Contains(shots, s => s.Key == "WoodenDagger" && Vector3.Distance(s.Value, crossbow.attackPoint2.position) < 0.01f);
		Assert.Contains(shots, s => s.Key == "FireBall");
		Assert.Contains(shots, s => s.Key == "Lightning");
		Assert.All(enemies, e => Assert.False(e.gameObject.activeSelf));
		// Each of the four goblins pays 6 coins: 4 × 6 = 24 above the count taken before they
		// came.
		Assert.Equal(coins + 4 * 6, Game.Coins);

		// Soldiers left with 1 health fall to a skeleton's blows; the tower fields new ones.
		foreach (Soldier s in protector.soldierList)
			s.health = 1f;
		Place("Skeleton", 5, -3.25f, -1.25f);
		Player.Wait(4f);
		// Fewer than three soldiers after 4 seconds means at least one fell; 8 more seconds give
		// the tower time to field its replacements.
		Assert.True(protector.soldierList.Count < 3);
		Player.Wait(8f);
		Assert.Equal(3, protector.soldierList.Count);
		// The skeleton adds 9, the same reward per skeleton as in the last test.
		Assert.Equal(coins + 4 * 6 + 9, Game.Coins);
	}

	[Fact]
	public void Sunburn_and_neighbors_are_placed_by_a_tap_and_fight_for_their_time()
	{
		Play(1);
		Assert.True(Player.Click("Start"));
		// On the 1024 × 768 screen, pixel row 384 is the middle row; the taps at 197 and 638 below
		// put the sunburn and the neighbors over these two goblins.
		Enemy burnt = Place("Goblin", 3, -5f, 0f), fought = Place("Goblin", 6, 2f, 0f);
		Assert.True(Player.Click("SunburnPower"));
		Player.Tap(197, 384);
		Assert.True(Player.Click("NeighborsPower"));
		Player.Tap(638, 384);
		Player.Wait(3f);
		Assert.Equal("1", Text("Sunburns"));
		Assert.Equal("1", Text("NeighborsCount"));
		Assert.True(burnt.Dead);
		Assert.True(fought.Dead);
		Neighbor[] neighbors = Find<NeighborsParent>().neighbors;
		// The neighbor left of its dead enemy turns right, the other left.
		Assert.Equal("Right", neighbors[0].tkAnimation.CurrentClip.name);
		Assert.Equal("Left", neighbors[1].tkAnimation.CurrentClip.name);
		Player.Wait(9f);
		Assert.False(Named("SunBurn").activeSelf);
		Assert.True(Named("Neighbors").activeSelf);
		Player.Wait(4f);
		Assert.False(Named("Neighbors").activeSelf);
		// Gone neighbors stay out of a later pause and resume.
		Assert.True(Player.Click("Pause"));
		Assert.True(Player.Click("Resume"));
		// Updates is a delegate, so every handler still subscribed shows up in its invocation
		// list.
		Assert.DoesNotContain(GameManager.Updates.GetInvocationList(), d => d.Target is NeighborsParent);
	}

	[Fact]
	public void Pause_after_a_sunburn_still_stops_the_enemies()
	{
		Play(1);
		Assert.True(Player.Click("Start"));
		Enemy walker = Place("Goblin", 6, 2f, 0f, true);
		Assert.True(Player.Click("SunburnPower"));
		Player.Tap(197, 384);
		Assert.True(Player.Click("Pause"));
		Vector3 at = walker.transform.position;
		Player.Wait(1f);
		// The position is compared exactly: a paused enemy must not move at all.
		Assert.Equal(at, walker.transform.position);
		Assert.True(Player.Click("Resume"));
		Player.Wait(1f);
		Assert.NotEqual(at, walker.transform.position);
	}

	[Theory]
	[InlineData(1.5f, "0Front Right")]
	[InlineData(-1.5f, "0Front Left")]
	[InlineData(0f, "0Front")]
	public void The_wizard_faces_the_side_of_its_target(float x, string clip)
	{
		// Each case builds the wizard tower afresh and places a skeleton left of, right of or
		// straight in line with it; the clip's side follows the sign of x.
		FireBoltGun tower = Built<FireBoltGun>(3, "Spot2", "FireBoltGun");
		Place("Skeleton", 6, x, -1f);
		Player.Wait(1.6f);
		Assert.Equal(clip, tower.wizartk2DSA.CurrentClip.name);
	}

	// The first enemy placed must win: the higher node id, or on equal ids the one nearer its next node.
	[Theory]
	[InlineData(6, 2f, 0.5f, 4, -1.6f, 0.8f)]
	[InlineData(6, 2f, 0.5f, 4, 0.5f, 1f)]
	[InlineData(6, 1.5f, -0.5f, 6, 1f, 0.8f)]
	public void A_tower_aims_at_the_enemy_furthest_along_the_path(int node, float x, float y, int otherNode, float otherX, float otherY)
	{
		FireBoltGun tower = Built<FireBoltGun>(3, "Spot2", "FireBoltGun");
		// In the first two cases node 6 beats node 4 wherever the other stands; in the third both
		// come from node 6 and the first is the nearer to its next node.
		Enemy first = Place("Goblin", node, x, y), other = Place("Goblin", otherNode, otherX, otherY);
		Player.Wait(0.1f);
		Assert.Contains(tower, first.towersAttacking);
		Assert.DoesNotContain(tower, other.towersAttacking);
	}

	// On the last stretch an enemy's node is the castle's, which leads nowhere; it still outranks one further back.
	[Fact]
	public void A_tower_aims_at_an_enemy_on_the_last_stretch_before_one_further_back()
	{
		Play(3);
		Enemy last = Place("Goblin", 6, 2f, 0f, true);
		// Up to 300 frames for the walking goblin to reach node 8; the tower is built only after
		// it is held there, so nothing shoots it on the way.
		for (int i = 0; i < 300 && last.node.id != 8; i++)
			Engine.Frame(Player.Step);
		Assert.Equal(8, last.node.id);
		last.WaitForOpponent();
		Build("Spot4", "FireBoltGun");
		Enemy back = Place("Goblin", 6, 3f, -0.5f);
		Player.Wait(3f);
		Assert.Contains(Find<FireBoltGun>(), last.towersAttacking);
		Assert.DoesNotContain(Find<FireBoltGun>(), back.towersAttacking);
	}

	// Each living soldier of the protector knows the others.
	static void AssertLinked(ProtectorGun tower)
	{
		// Read by reflection because the field is private.
		FieldInfo others = typeof(Soldier).GetField("othersSoldiers", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(3, tower.soldierList.Count);
		foreach (Soldier s in tower.soldierList)
			Assert.All(tower.soldierList.Where(c => c != s), c => Assert.Contains(c, (List<Soldier>)others.GetValue(s)));
	}

	// A soldier fielded anew, after a death or at an upgrade, knows the others and they know it.
	[Fact]
	public void A_protector_links_a_respawned_soldier_and_one_fielded_by_an_upgrade()
	{
		ProtectorGun tower = Built<ProtectorGun>(1, "Spot5", "ProtectorGun");
		// Zero health kills the soldier; 7 seconds give the tower time to field a new one.
		tower.soldierList[0].health = 0f;
		Player.Wait(7f);
		AssertLinked(tower);
		tower.soldierList[0].health = 0f;
		Player.Wait(0.5f);
		// The second death is checked before the upgrade, so the third soldier comes from the
		// upgrade clicks and not from a respawn.
		Assert.Equal(2, tower.soldierList.Count);
		Game.Coins = 1000;
		Assert.True(Player.Click("ProtectorTower"));
		Player.Wait(0.5f);
		// Clicked twice, as Build clicks a tower: select, then confirm.
		Assert.True(Player.Click("ProtectorTower/Update"));
		Assert.True(Player.Click("ProtectorTower/Update"));
		AssertLinked(tower);
	}

	[Fact]
	public void Soldiers_share_out_enemies_that_die_and_pay_with_a_death_sound_that_does_not_loop()
	{
		ProtectorGun tower = Built<ProtectorGun>(1, "Spot5", "ProtectorGun");
		int coins = Game.Coins;
		Enemy[] enemies = { Place("Skeleton", 3, -5.3f, 0f), Place("Skeleton", 3, -4.7f, 0.2f) };
		// For 60 frames, every soldier's AttackingSameEnemy must agree with a direct check of the
		// others' state and target.
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame(Player.Step);
			foreach (Soldier s in tower.soldierList)
				Assert.Equal(tower.soldierList.Any(c => c != s && c.state == Soldier.State.Attack && c.enemyAttacking == s.enemyAttacking), s.AttackingSameEnemy());
		}
		Player.Wait(10f);
		// Both skeletons die and pay 9 each: 2 × 9 = 18.
		Assert.Equal(coins + 2 * 9, Game.Coins);
		foreach (Enemy e in enemies)
		{
			Assert.Equal(e.deadClip, e.audio.clip);
			Assert.False(e.audio.loop);
		}
		// A soldier only ever plays its attack sound; another clip must not loop either.
		Soldier soldier = tower.soldierList.First(s => s.audio.loop);
		typeof(Soldier).GetMethod("PlayClip", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(soldier, new object[] { enemies[0].deadClip });
		Assert.False(soldier.audio.loop);
	}
}
