/*
 * Drives the menus from a fresh boot. It covers main menu music and click sounds, credits
 * scrolling, sound and music toggles kept across scenes, idle title animations, share links, the
 * rule book, the island map with its boat, and the level popups. Music reads the "Music:" line of
 * Player.Screen(), so the sound state is compared exactly as it is printed. Several tests set
 * records directly before clicking, by unlocking levels, setting the last island or paying for the
 * second island, so the menus read that state when they open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// First throws when the screen has no line starting with "Music:", and Trim drops whitespace
	/// at the line's ends.
	/// </summary>
	static string Music()
	{
		return Player.Screen().Split('\n').First(l => l.StartsWith("Music:")).Trim();
	}

	/// <summary>
	/// Uses activeInHierarchy, so an object under a hidden parent counts as hidden.
	/// </summary>
	static bool Shown(string name)
	{
		return Named(name).activeInHierarchy;
	}

	[Fact]
	public void Main_menu_credits_toggles_and_idle_animations()
	{
		ToMainMenu();
		Assert.Equal("Music: Welcome Music", Music());
		// Each button click adds its sound to the Music line, as seen after Credits and
		// CloseCredits.
		Assert.True(Player.Click("Credits"));
		Assert.Equal("Music: Credits Roll; sounds: Button Click 1", Music());
		tk2dUIScrollableArea credits = Named("CreditsScroll").GetComponent<tk2dUIScrollableArea>();
		Player.Wait(0.5f);
		// The credits scroll by themselves, so Value grows over the next two seconds.
		float start = credits.Value;
		Player.Wait(2);
		Assert.True(credits.Value > start);
		Assert.True(Player.Click("CloseCredits"));
		Assert.Equal("Music: Welcome Music; sounds: Button Click 1", Music());
		Assert.NotNull(Player.Find("Play"));

		// Muting both Sound and Music survives the trip to the level map and back. The Sound
		// toggle then reads off, and clicking Music brings the music back with the sound still
		// muted.
		Assert.True(Player.Click("Sound"));
		Assert.True(Player.Click("Music"));
		Assert.Equal("Music: none (music muted) (sound muted)", Music());
		Assert.True(Player.Click("Play"));
		Player.Wait(1);
		Assert.True(Player.Click("BackToMenu"));
		Player.Wait(1);
		Assert.True(SoundManager.instance.SoundMuted && SoundManager.instance.MusicMuted);
		Assert.False(Named("Sound").GetComponent<tk2dUIToggleButton>().IsOn);
		Assert.True(Player.Click("Music"));
		Assert.Equal("Music: Welcome Music (sound muted)", Music());

		tk2dSpriteAnimator title = Named("Title").GetComponent<tk2dSpriteAnimator>(), skull = Named("Skull").GetComponent<tk2dSpriteAnimator>();
		// Each plays once and waits for its timer's next Play.
		int titleReplays = 0, skullReplays = 0;
		float end = Time.time + 11f;
		// Steps the engine frame by frame over 11 seconds of game time and counts frames where
		// Playing turns from false to true. The loop's iterator refreshes the Was flags after each
		// frame.
		for (bool titleWas = title.Playing, skullWas = skull.Playing; Time.time < end; titleWas = title.Playing, skullWas = skull.Playing)
		{
			Engine.Frame(Player.Step);
			titleReplays += title.Playing && !titleWas ? 1 : 0;
			skullReplays += skull.Playing && !skullWas ? 1 : 0;
		}
		Assert.True(titleReplays >= 2 && skullReplays >= 1);
	}

	/// <summary>
	/// The two main-menu shares invite to the game, and the two win-screen shares name Level 1, the
	/// Facebook one with its level picture. The texts are percent-encoded, %27 for the apostrophe
	/// and %20 for a space, and OpenedUrls keeps the links in click order.
	/// </summary>
	[Fact]
	public void Share_buttons_open_the_share_pages_with_the_message()
	{
		ToMainMenu();
		Assert.True(Player.Click("Facebook"));
		Assert.True(Player.Click("Twitter"));
		PlayLevel(1);
		Find<GUIManager>().ShowWinScreen();
		Assert.True(Player.Click("ShareFacebook"));
		Assert.True(Player.Click("ShareTwitter"));
		string[] urls = Engine.OpenedUrls.ToArray();
		Assert.Equal(4, urls.Length);
		Assert.StartsWith("https://www.facebook.com/dialog/feed?link=", urls[0]);
		Assert.Contains("description=I%27m%20playing%20", urls[0]);
		Assert.StartsWith("https://twitter.com/intent/tweet?text=I%27m%20playing%20", urls[1]);
		Assert.Contains("share-facebook_Level-1.png", urls[2]);
		Assert.EndsWith("description=I%20just%20conquered%20Level%201", urls[2]);
		Assert.StartsWith("https://twitter.com/intent/tweet?text=I%20just%20conquered%20Level%201%20in%20", urls[3]);
	}

	// Slip 13: island 2's level 10 is level 20, not "110".
	[Fact]
	public void Island_two_levels_are_shared_as_levels_11_to_20()
	{
		ToMainMenu();
		// The second island is paid for before its level 10 is loaded directly, and the win screen
		// is forced without playing. Single then also proves only one link was opened so far.
		Pay("SecondIsland");
		SceneManager.instance.LoadLevel(10, Constants.Difficult.easy, 2);
		Player.Wait(1);
		Find<GUIManager>().ShowWinScreen();
		Assert.True(Player.Click("ShareFacebook"));
		Assert.Contains("share-facebook_Level-20.png", Engine.OpenedUrls.Single());
		Assert.EndsWith("description=I%20just%20conquered%20Level%2020", Engine.OpenedUrls.Single());
		Assert.True(Player.Click("ShareTwitter"));
		Assert.StartsWith("https://twitter.com/intent/tweet?text=I%20just%20conquered%20Level%2020%20in%20", Engine.OpenedUrls.Last());
	}

	[Fact]
	public void Rule_book_entries_unlock_with_their_level()
	{
		ToMainMenu();
		// Only level 1 is unlocked, so the bat entry is blocked: it shows the blocked icon and no
		// New mark, and clicking it leaves the entry name empty. Goblin shows 24 hearts, 2 attack
		// and 5 speed.
		Assert.True(Player.Click("OpenRuleBook"));
		Assert.Equal("rulebook_icon blocked", Named("Bat").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.True(Shown("GoblinNew"));
		Assert.False(Shown("BatNew"));
		Assert.True(Player.Click("Bat"));
		Assert.Equal("", Text("EntryName"));
		Assert.True(Player.Click("Goblin"));
		Assert.Equal(new[] { "Goblin", "24", "2", "5" }, new[] { Text("EntryName"), Text("Heart"), Text("Attack"), Text("Speed") });
		Assert.True(Player.Click("CloseRuleBook"));
		Assert.Null(Player.Find("Goblin"));

		// Unlocking level 2 changes the rule book on its next opening: the bat icon appears, the
		// New mark moves from goblin to bat, and the bat shows its fly mark.
		Records.Set_FirstIsland_LevelUnlocked(2);
		Assert.True(Player.Click("OpenRuleBook"));
		Assert.Equal("rulebook_icon bat", Named("Bat").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.False(Shown("GoblinNew"));
		Assert.True(Shown("BatNew"));
		Assert.True(Player.Click("Bat"));
		Assert.Equal("Bat", Text("EntryName"));
		Assert.True(Shown("FlyMark"));
	}

	// Slip 7: the protector's heart is soldier health x upgrade modifier; other towers show 0.
	[Fact]
	public void Rule_book_tower_stats_use_the_upgrade_modifier()
	{
		ToMainMenu();
		// updateLevel is set on the rule book item before the book opens, so its stats are read at
		// that level.
		Named("ProtectorGun").GetComponent<RuleBookTowerItem>().updateLevel = 2;
		Assert.True(Player.Click("OpenRuleBook"));
		Assert.True(Player.Click("ProtectorGun"));
		Assert.Equal(new[] { "75", "7.5", "6" }, new[] { Text("Heart"), Text("Attack"), Text("Speed") });
		Assert.True(Player.Click("Crossbow"));
		Assert.Equal(new[] { "0", "8", "1" }, new[] { Text("Heart"), Text("Attack"), Text("Speed") });
	}

	[Fact]
	public void Level_map_shows_the_last_island_and_the_boat_sails()
	{
		ToMainMenu();
		// LastPlayedIsland 2 makes the map open on island 2. A Boat click sails to island 1: after
		// 1 s the boat is between x -5 and 5, and after 2.1 s island 1's levels are there with
		// NewLevels shown. The next Boat click hides NewLevels and sails back, showing
		// NewIslandText.
		Records.LastPlayedIsland = 2;
		Assert.True(Player.Click("Play"));
		Player.Wait(1);
		Assert.NotNull(Player.Find("Island2Level1"));
		Assert.Null(Player.Find("Level1"));
		Assert.True(Player.Click("Boat"));
		Player.Wait(1);
		float x = Named("Boat").transform.position.x;
		Assert.True(x > -5f && x < 5f);
		Player.Wait(1.1f);
		Assert.NotNull(Player.Find("Level1"));
		Assert.True(Shown("NewLevels"));
		Assert.False(Shown("NewIslandPopUp"));
		Assert.True(Player.Click("Boat"));
		Assert.False(Shown("NewLevels"));
		Player.Wait(2.1f);
		Assert.NotNull(Player.Find("Island2Level1"));
		Assert.True(Shown("NewIslandText"));
		Assert.True(Player.Click("BackToMenu"));
		Player.Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1, "Level", "Evil Forest", "Hard", "220")]
	[InlineData(2, "Island2Level", "Terrible Temple", "Medium", "340")]
	public void Level_popups_start_the_chosen_level(int island, string prefix, string title, string difficulty, string coins)
	{
		// Each row unlocks level 2 on both islands, so level 3 stays locked and opens no popup.
		// Island 2's levels open no popup until the second island is paid for. The chosen
		// difficulty starts scene Island{n}_Level2 with the row's coins and records the island as
		// last played.
		ToMainMenu();
		Records.Set_FirstIsland_LevelUnlocked(2);
		Records.Set_SecondIsland_LevelUnlocked(2);
		Assert.True(Player.Click("Play"));
		Player.Wait(1);
		if (island == 2)
		{
			Assert.True(Player.Click("Boat"));
			Player.Wait(2.1f);
			Assert.True(Player.Click(prefix + 2));
			Assert.False(Shown("PopUp"));
			Pay("SecondIsland");
		}
		Assert.True(Player.Click(prefix + 3));
		Assert.False(Shown("PopUp"));
		Assert.True(Player.Click(prefix + 2));
		Assert.Equal(title, Text("PopUpTitle"));
		Assert.Equal("Level 2", Text("PopUpLevel"));
		Assert.NotEmpty(Text("PopUpDescription"));
		Assert.True(Player.Click(difficulty));
		Player.Wait(1);
		Assert.Equal("Island" + island + "_Level2", Application.loadedLevelName);
		Assert.Equal(coins, Text("Coins"));
		Assert.Equal(island, Records.LastPlayedIsland);
	}
}
