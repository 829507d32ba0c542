/*
 * Drives the shop screens through simulated clicks and checks the star balance, the shop item
 * counts and the store requests kept by the records manager. Each test reaches the map through
 * ToMap, opens the shop and reads the HUD star line through Stars. Real-money goods are only
 * requested when clicked; stars or the second island are credited when Pay completes them.
 * Progress is checked by destroying and re-creating the records manager.
 */
using System.Linq;
using Soomla;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	static void ToMap()
	{
		// Play on the main menu leads to the map, and the one-second wait lets that scene finish
		// loading before any shop click.
		ToMainMenu();
		Assert.True(Player.Click("Play"));
		Player.Wait(1);
	}

	static string Stars()
	{
		// Returns the first screen line starting with two spaces and "Stars:", trimmed, so it
		// holds both the count and the colour of the star label.
		return Player.Screen().Split('\n').First(l => l.StartsWith("  Stars:")).Trim();
	}

	[Fact]
	public void Star_shop_opens_from_the_map_and_after_a_lost_level()
	{
		ToMap();
		Assert.True(Player.Click("Shop"));
		Assert.Equal("Stars: 0 (colour #423A35)", Stars());
		Assert.True(Player.Click("Sunburn"));
		Assert.Equal(new[] { "Sunburn", "Cost 50", "You have: 0" }, new[] { Text("ItemTitle"), Text("ItemCost"), Text("ItemQuantity") });
		// With 0 stars against a cost of 50, the label turns #BD2D2D; at 60 stars it returns to
		// #423A35.
		Assert.Equal("Stars: 0 (colour #BD2D2D)", Stars());
		Records.StarsAmount = 60;
		Player.Wait(0.1f);
		Assert.Equal("Stars: 60 (colour #423A35)", Stars());
		Assert.True(Player.Click("Buy"));
		Assert.Equal("You have: 1", Text("ItemQuantity"));
		// 60 - 50 leaves 10, which is still under Sunburn's cost of 50, so the label stays red.
		Assert.Equal("Stars: 10 (colour #BD2D2D)", Stars());
		Assert.True(Player.Click("ShopBack"));
		Assert.Null(Player.Find("Buy"));
		Assert.True(Player.Click("Shop"));
		Player.Wait(0.1f);
		Assert.Equal("Stars: 10 (colour #423A35)", Stars());
		// A reopened shop has no item selected, so Buy is absent and the label is back to its
		// normal colour.
		Assert.Null(Player.Find("Buy"));
		Assert.True(Player.Click("ShopBack"));

		Assert.True(Player.Click("Level1"));
		Assert.True(Player.Click("Easy"));
		Player.Wait(1);
		Find<GUIManager>().ShowLoseScreen();
		Assert.True(Player.Click("VisitShop"));
		Player.Wait(0.5f);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
		Assert.NotNull(Player.Find("ShopBack"));
		// Slot 1 is Sunburn, and its count of 1 from the earlier purchase is still there after the
		// lost level.
		Assert.Equal(1, Records.GetShopItems[1]);
	}

	// At its exact cost an item is bought; one star short opens the not-enough-stars screen and keeps both.
	[Theory]
	[InlineData("Health", 375, 0)]
	[InlineData("Sunburn", 50, 1)]
	[InlineData("SilverCoins", 500, 2)]
	[InlineData("Neighbors", 50, 3)]
	public void Buying_needs_the_items_full_cost(string item, int cost, int slot)
	{
		ToMap();
		// For example, Health gets 374 stars, so the first Buy fails, and nothing is spent or
		// added in any slot.
		Records.StarsAmount = cost - 1;
		Assert.True(Player.Click("Shop"));
		Assert.True(Player.Click(item));
		Assert.True(Player.Click("Buy"));
		Assert.True(Named("NotEnoughStars").activeInHierarchy);
		Assert.Equal(cost - 1, Records.StarsAmount);
		Assert.Equal(0, Records.GetShopItems.Sum());
		Assert.True(Player.Click("CloseNotEnoughStars"));
		Records.StarsAmount = cost;
		Assert.True(Player.Click("Buy"));
		Assert.False(Named("NotEnoughStars").activeInHierarchy);
		Assert.Equal(0, Records.StarsAmount);
		Assert.Equal(1, Records.GetShopItems[slot]);
		Assert.Equal(1, Records.GetShopItems.Sum());
	}

	[Fact]
	public void Real_money_goods_go_to_the_store_and_are_credited_when_paid()
	{
		bool restored = false;
		// The restore callback sets the flag to the success value it reports, which is checked
		// after Restore is clicked.
		StoreEvents.OnRestoreTransactionsFinished += ok => restored = ok;
		ToMap();
		Assert.True(Player.Click("Shop"));
		Assert.True(Player.Click("BuyStars"));
		foreach (string pack in new[] { "LuckyStars", "BoxOfStars", "GalaxyOfStars" })
			Assert.True(Player.Click(pack));
		Assert.True(Player.Click("Boat"));
		// The wait before BuyIsland lets the boat step bring up the island offer.
		Player.Wait(2.1f);
		Assert.True(Player.Click("BuyIsland"));
		Assert.True(Player.Click("Restore"));
		Assert.True(restored);
		// Clicks only queue product ids in click order, so neither stars nor the island are
		// credited yet.
		Assert.Equal(new[] { "LUCKYSTARS01", "BOXOFSTARS01", "GALAXYOFSTARS01", "SECONDISLAND01" }, StoreInventory.Requests);
		Assert.Equal(0, Records.StarsAmount);
		Assert.False(Records.SecondIslandBought);

		Pay("LuckyStars");
		Assert.Equal(1500, Records.StarsAmount);
		Assert.False(Named("StarsMenu").activeInHierarchy);
		Assert.Equal("Stars: 1500 (colour #423A35)", Stars());
		Pay("BoxOfStars");
		Pay("GalaxyOfStars");
		// Starting from 1500, the other two packs add 17500 between them.
		Assert.Equal(19000, Records.StarsAmount);
		Pay("SecondIsland");
		Assert.True(Records.SecondIslandBought);
		Assert.False(Named("NewIslandPopUp").activeInHierarchy);
		Assert.True(Player.Click("Island2Level1"));
		// Once the island is paid for, its first level opens its pop-up.
		Assert.Equal("Sinister Shores", Text("PopUpTitle"));
	}

	// A re-opened star menu asks once per click; a second set of managers (Splash loaded again) credits once.
	[Fact]
	public void Purchases_are_asked_and_credited_once()
	{
		ToMap();
		Assert.True(Player.Click("Shop"));
		Assert.True(Player.Click("BuyStars"));
		Assert.True(Player.Click("CloseStars"));
		Assert.True(Player.Click("BuyStars"));
		Assert.True(Player.Click("LuckyStars"));
		// Closing and reopening the star menu still gives one request for one click.
		Assert.Single(StoreInventory.Requests);
		Player.Load("Splash");
		Player.Wait(1);
		Pay("LuckyStars");
		// The payment is credited once, so the balance is 1500 and not 3000.
		Assert.Equal(1500, Records.StarsAmount);
	}

	[Fact]
	public void Progress_lives_in_player_prefs_across_scenes_and_records_managers()
	{
		ToMainMenu();
		Assert.True(Records.Get_FirstIsland_LevelUnlocked(1) && Records.Get_SecondIsland_LevelUnlocked(1));
		Records.Set_FirstIsland_LevelUnlocked(3);
		Records.StarsAmount += 120;
		Records.AddOneToShopItem(Constants.ShopItems.neighbors);
		Records.SubtractOneFromShopItem(Constants.ShopItems.health);
		// Unity destroys objects at the end of the frame, so the short wait is needed before
		// Records reads as null.
		Object.Destroy(Records);
		Player.Wait(0.1f);
		Assert.Null(Records);
		new GameObject("Records").AddComponent<RecordsManager>();
		Assert.Equal(120, Records.StarsAmount);
		// Neighbors, in slot 3, went to 1, while subtracting from a health count of 0 left it at
		// 0.
		Assert.Equal(new[] { 0, 0, 0, 1 }, Records.GetShopItems);
		// Unlocking level 3 does not unlock level 2.
		Assert.False(Records.Get_FirstIsland_LevelUnlocked(2));
		Assert.True(Records.Get_FirstIsland_LevelUnlocked(3));
		Assert.False(Records.Get_SecondIsland_LevelUnlocked(3));
		Assert.False(Records.SecondIslandBought);
		Assert.Equal(1, Records.LastPlayedIsland);

		Assert.True(Player.Click("Play"));
		Player.Wait(1);
		Assert.True(Player.Click("Level3"));
		Assert.Equal("Tainted River", Text("PopUpTitle"));
		Assert.True(Player.Click("Shop"));
		Assert.Equal("Stars: 120 (colour #423A35)", Stars());
	}
}
