using System.Linq;
using Soomla;
using Soomla.StoreAsset;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts the game afresh from "Splash", as the start does, and drives it the way the player does.
public abstract class GameTest
{
	protected GameTest()
	{
		Player.Boot();
	}

	protected static GameManager Game { get { return GameManager.instance; } }
	protected static RecordsManager Records { get { return RecordsManager.instance; } }

	protected static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	protected static GameObject Named(string name)
	{
		return Engine.Objects.FirstOrDefault(g => g.name == name);
	}

	protected static string Text(string name)
	{
		return Named(name).GetComponent<tk2dTextMesh>().text;
	}

	protected static void ToMainMenu()
	{
		Player.Wait(12);
	}

	// Main menu, Play, a level of island 1 and a difficulty ("Easy", "Medium", "Hard").
	protected static void PlayLevel(int level, string difficulty = "Easy")
	{
		ToMainMenu();
		Assert.True(Player.Click("Play"));
		Player.Wait(1);
		Assert.True(Player.Click("Level" + level));
		Assert.True(Player.Click(difficulty));
		Player.Wait(1);
	}

	// A spot's menu, then the same tower clicked twice: select, then build.
	protected static void Build(string spot, string tower)
	{
		Assert.True(Player.Click(spot));
		Player.Wait(0.6f);
		Assert.True(Player.Click(spot + "/" + tower));
		Assert.True(Player.Click(spot + "/" + tower));
	}

	// The market reports a completed purchase, as only a test may make it do here.
	protected static void Pay(string good)
	{
		VirtualGood item = new StoreAsset().GetGoods().First(g => g.Name == good);
		StoreEvents.OnMarketPurchase(item, "");
		Engine.Frame(Player.Step);
	}
}
