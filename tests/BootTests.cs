/*
 * Checks the game's start from the Splash scene. The first splash message shows, then the second
 * replaces it. The main menu arrives with Loading, MainMenu and RuleBook loaded after Splash and
 * no SplashScreens object left. After Play is clicked, every manager singleton the game uses is
 * still set.
 */
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void Splash_screens_lead_to_the_menus_and_the_managers_live_on()
	{
		Assert.Equal(new[] { "Splash" }, UnityEngine.Engine.LoadedScenes);
		Player.Wait(0.1f);
		Assert.Contains("A studio production", Player.Screen());
		Player.Wait(4);
		Assert.Contains("Brought to you by the publisher", Player.Screen());
		Assert.DoesNotContain("A studio production", Player.Screen());
		ToMainMenu();
		Assert.Equal(new[] { "Splash", "Loading", "MainMenu", "RuleBook" }, UnityEngine.Engine.LoadedScenes);
		Assert.Null(Find<SplashScreens>());
		Player.Click("Play");
		Player.Wait(1);
		Assert.NotNull(SoundManager.instance);
		Assert.NotNull(Records);
		Assert.NotNull(JsonDataManager.instance);
		Assert.NotNull(SceneManager.instance);
		Assert.NotNull(PurchasesManager.instance);
		Assert.NotNull(SocialNetworking.instance);
		Assert.NotNull(RuleBookManager.instance);
	}
}
