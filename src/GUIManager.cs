/*
 * Drives the in-level interface. It shows and hides the HUD, pause, win, lose, start and tutorial
 * panels, copies GameManager, LevelManager and RecordsManager values into text meshes and clip
 * bars, and turns button presses into sounds, game calls and scene calls. Init must run first,
 * because it sets the static instance and subscribes GUIUpdate, Pause and Resume to GameManager's
 * static events. The static HideGUI action is shared with tower spots: each open popup adds its
 * own close handler to it, and anything that opens calls it first, so only one popup stays open.
 */
using UnityEngine;
using System;

/**
 * GUI Manager
 * This Clas is refered to the Game Interface, from communication with warious scripts.
 * I controls that Canvas are display and those that do not.
 * Also updates the values atribbutes from Game Manager
 */ 

public class GUIManager : MonoBehaviour {
	
	public static GUIManager instance;
	
	public GameObject	gameGUI;
	public GameObject	infoGUI;
	public GameObject	startGameGUI;
	public GameObject	pauseGUI;
	public GameObject 	shopItemsGUI;
	public GameObject 	tutorialGameObject;
	public GameObject	darkScreen;
	public GameObject	winScreenGameObject;
	public GameObject	loseScreenGameObject;
	public tk2dTextMesh winStarsQuantityTextMesh;
	
	public tk2dTextMesh	neighborsQuantityTextMesh;
	public tk2dTextMesh	sunBurnQuantityTextMesh;
	public tk2dClippedSprite	livesContainer;
	public tk2dClippedSprite	wavesContainer;
	public tk2dTextMesh	livesTextMesh;
	public tk2dTextMesh	wavesTextMesh;
	public tk2dTextMesh coinsTextMesh;
	
	public tk2dUIItem shopItemChest;
	public tk2dTextMesh shopItemLivesTextMesh;
	public tk2dTextMesh shopItemCoinsTextMesh;
	public tk2dTextMesh shopItemNeighborsTextMesh;
	public tk2dTextMesh shopItemSunburnTextMesh;
	
	public tk2dUIItem sunburnUIItem;
	public tk2dUIItem neighborsUIItem;
	
	public tk2dUIToggleButton soundToggleButton;
	public tk2dUIToggleButton musicToggleButton;
	
	/// <summary>
	/// Scratch copies of the clip rects. Rect is a struct, so ClipRect is read, changed and
	/// assigned back on each update.
	/// </summary>
	private Rect livesRect;
	private Rect wavesRect;
	
	/// <summary>
	/// Heights the clip bars move toward: CurrentWave / WavesInThisLevel and Hearts / TotalHearts.
	/// </summary>
	float wavesHeightValueToReach;
	float livesHeightValueToReach;
	
	/// <summary>
	/// Close handlers of whatever popup is open. The shop adds Button_CloseShopItems and tower
	/// spots add their CloseMenu. It is invoked through HideGameGUI, or directly by a spot before
	/// that spot opens.
	/// </summary>
	public	static System.Action HideGUI;

	
	public void Init(){
		instance = this;
		// Nothing is hooked until Init is called, and OnDestroy removes the same three handlers.
		GameManager.Updates += GUIUpdate;
		GameManager.Pause 	+= Pause;
		GameManager.Resume	+= Resume;
		
		// Lets configure delegates of buttons HERE.
		shopItemChest.OnClick			+= Button_OpenShopItems;
		// The chest starts bound to Button_OpenShopItems, which swaps the binding on each click.
		// The special power items forward straight to SpecialPowers, so its instance must already
		// be set.
		sunburnUIItem.OnClickUIItem +=SpecialPowers.instance.ClickOn_Sunburn;
		neighborsUIItem.OnClickUIItem +=SpecialPowers.instance.ClickOn_Neighbors;
	}
	 
	void OnDestroy(){
		GameManager.Updates -= GUIUpdate;
		GameManager.Pause 	-= Pause;
		GameManager.Resume	-= Resume;
	}
	
	/// <summary>
	/// Unhooks the per-frame refresh so the HUD freezes while paused. It also syncs both toggles to
	/// the current mute state, where a toggle that is on means not muted.
	/// </summary>
	void Pause(){
		GameManager.Updates -= GUIUpdate;
		soundToggleButton.IsOn = !SoundManager.instance.SoundMuted;
		musicToggleButton.IsOn = !SoundManager.instance.MusicMuted;
	}
	
	void Resume(){
		GameManager.Updates += GUIUpdate;
	}
	
	void GUIUpdate(){
		
		neighborsQuantityTextMesh.text  = GameManager.instance.Neighbors + string.Empty;
		sunBurnQuantityTextMesh.text    = GameManager.instance.SunBurns + string.Empty;
		coinsTextMesh.text		 		= GameManager.instance.Coins + string.Empty;
		livesTextMesh.text			 	= GameManager.instance.Hearts + string.Empty;
		
		wavesTextMesh.text			 	= LevelManager.instance.CurrentWave + "/" + LevelManager.instance.WavesInThisLevel;
		wavesRect			 			= wavesContainer.ClipRect;
		// The cast avoids integer division. Wave 3 of 10 gives a target of 0.3, and the bar moves
		// toward it by at most 0.5 per second, so going from 0.2 to 0.3 takes 0.2 seconds.
		wavesHeightValueToReach 		= (float)LevelManager.instance.CurrentWave / LevelManager.instance.WavesInThisLevel;
		wavesRect.height				= Mathf.MoveTowards(wavesRect.height, wavesHeightValueToReach, Time.deltaTime * 0.5f);
		wavesContainer.ClipRect 		= wavesRect;
		
		livesRect			 			= livesContainer.ClipRect;
		livesHeightValueToReach 		= (float)GameManager.instance.Hearts / GameManager.instance.TotalHearts;
		// Lives move twice as fast as waves, up to one full bar per second. For example, 15 of 20
		// hearts gives a target of 0.75.
		livesRect.height				= Mathf.MoveTowards(livesRect.height, livesHeightValueToReach, Time.deltaTime);
		livesContainer.ClipRect 		= livesRect;
		
		// Shop stock indices: 0 lives, 1 sunburn, 2 silver coins, 3 neighbors. The buy buttons
		// below check the same indices.
		shopItemLivesTextMesh.text		=  RecordsManager.instance.GetShopItems[0] + string.Empty;
		shopItemCoinsTextMesh.text		=  RecordsManager.instance.GetShopItems[2] + string.Empty;
		shopItemNeighborsTextMesh.text	=  RecordsManager.instance.GetShopItems[3] + string.Empty;
		shopItemSunburnTextMesh.text	=  RecordsManager.instance.GetShopItems[1] + string.Empty;
	}
	 
	public void ShowWinScreen(){
		winScreenGameObject.SetActive(true);
		winStarsQuantityTextMesh.text = GameManager.instance.StarsIfWin + string.Empty;
	}
	
	public void ShowLoseScreen(){
		loseScreenGameObject.SetActive(true);
	}
	
//        BEHAVIOUR
//			METHODS
//*****************************************************

	
	void Toggle_MainMenu_Music() {
		SoundManager.instance.PlaySound("Button Click 2");
		SoundManager.instance.MusicMuted = !SoundManager.instance.MusicMuted;
	}
	
	void Toggle_MainMenu_Sound() {
		SoundManager.instance.PlaySound("Button Click 2");
		// The click sound plays before the flag flips, so it is heard even on the click that mutes
		// sound.
		SoundManager.instance.SoundMuted = !SoundManager.instance.SoundMuted;
	}

	
	/**
	 * Close button of Win Screen.
	 * It call to the SceneManager Class to make the transition from current level to Level Selector.
	 * Meanwhile it retrieve the option not visit the shop so it sets false the boolean param of the method LoadLevelSelector.
	 */ 
	void Button_WinScreen_Close() {
		SoundManager.instance.PlaySound("Button Click 1");
		SceneManager.instance.LoadLevelSelector(false);
	}
	
	void Button_LoseScreen_Close(){
		SoundManager.instance.PlaySound("Button Click 1");
		SceneManager.instance.LoadLevelSelector(false);
	}
	
	void Button_LoseScreen_TryAgain(){
		SoundManager.instance.PlaySound("Button Click 1");
		SceneManager.instance.ReloadLevel();
	}
	
	void Button_LoseScreen_VisitShop(){
		SoundManager.instance.PlaySound("Button Click 1");
		// The true flag is the only difference from Button_LoseScreen_Close.
		SceneManager.instance.LoadLevelSelector(true);
	}
	
	/// <summary>
	/// Only islands 1 and 2 build a message; for any other island the image and text stay empty.
	/// Island 2's levels are shared as levels 11 to 20, here and in the tweet.
	/// </summary>
	void Button_ShareOnFacebook() {
		SoundManager.instance.PlaySound("Button Click 1");
		string imageName = string.Empty;
		string scoreToFacebook = string.Empty;
		if ( LevelManager.instance.islandPlayingNumber == 1 ){
			imageName = "http://www.share-images.example/s/share-facebook_Level-" + LevelManager.instance.levelPlayingNumber + ".png";
			scoreToFacebook  = "I just conquered Level " + LevelManager.instance.levelPlayingNumber;
		}
		else if ( LevelManager.instance.islandPlayingNumber == 2 ){
			imageName = "http://www.share-images.example/s/share-facebook_Level-" + (LevelManager.instance.levelPlayingNumber + 10) + ".png";
			scoreToFacebook  = "I just conquered Level " + (LevelManager.instance.levelPlayingNumber + 10);
		}
		// The same link and title are sent whatever the island.
		SocialNetworking.instance.ShareOnFacebook("http://www.publisher.example", "Defend your dwelling!", imageName, scoreToFacebook);
	}
	
	void Button_ShareTweet() {
		SoundManager.instance.PlaySound("Button Click 1");
		
		// Unlike the Facebook share, every island other than 2 is tweeted with its raw level
		// number. Island 2, level 3 reads as Level 13.
		SocialNetworking.instance.PostOnTwitter("I just conquered Level " + (LevelManager.instance.levelPlayingNumber + (LevelManager.instance.islandPlayingNumber == 2 ? 10 : 0)) + " in Defend your dwelling!");
	}
	
	
	
	void Button_OpenShopItems(){
		// SOUND
		SoundManager.instance.PlaySound("Button Click 2");
		
		// Closes any open tower menu first. The shop's own close handler is added only afterwards,
		// so this call cannot close the shop being opened.
		HideGameGUI();
		
		shopItemChest.OnClick -= Button_OpenShopItems;
		shopItemChest.OnClick += Button_CloseShopItems;
		
		// Lets a tower spot close the shop when it opens its own menu.
		HideGUI += Button_CloseShopItems;
		
		// ANIMATION OF CHEST
		shopItemChest.GetComponent<tk2dSprite>().SetSprite("Chest open");
		
		// ANIMATION OF SHOP ITEMS CONTAINER
		iTween.MoveTo(shopItemsGUI, iTween.Hash("y", 3.8, "scale", Vector3.one, "islocal", true, "time", 0.2, "easetype", "easeOutBack"));
		
		
	}	
	
	/// <summary>
	/// Also runs through HideGUI, so it plays its click sound even when another menu triggers it.
	/// </summary>
	void Button_CloseShopItems(){
		// SOUND
		SoundManager.instance.PlaySound("Button Click 2");
		
		shopItemChest.OnClick += Button_OpenShopItems;
		shopItemChest.OnClick -= Button_CloseShopItems;
		
		// Removing itself while HideGUI is being invoked does not disturb that call, because the
		// invocation runs on the delegate list as it was when called.
		HideGUI -= Button_CloseShopItems;
		
		// ANIMATION OF CHEST
		shopItemChest.GetComponent<tk2dSprite>().SetSprite("Chest closed");
		
		// ANIMATION OF SHOP ITEMS GUI CONTAINER
		foreach (iTween itween in shopItemsGUI.GetComponents<iTween>()){
			// Any iTween still on the container is the opening move. Destroying it first stops it
			// from pulling the panel back up against the closing move.
			Destroy(itween);
		}
		iTween.MoveTo(shopItemsGUI, iTween.Hash("y", 0, "scale", Vector3.one, "islocal", true, "time", 0.2, "easetype", "easeOutBack"));
		
	}
		
	void Button_Puase_Restart() {
		SoundManager.instance.PlaySound("Button Click 1");

		// Leaving the scene would keep these static delegates pointing at its objects, so all four
		// are emptied before the load.
		GameManager.Updates = null;
		GameManager.Pause = null;
		GameManager.Resume = null;
		HideGUI = null;
		
		SceneManager.instance.ReloadLevel();
	}
	
	void Button_Puase_Home() {
		SoundManager.instance.PlaySound("Button Click 1");

		GameManager.Updates = null;
		GameManager.Pause = null;
		GameManager.Resume = null;
		HideGUI = null;
		
		SceneManager.instance.LoadLevelSelector(false);
	}
	
	
	void Button_StartGame() {
		SoundManager.instance.PlaySound("Button Click 1");
		
		LevelManager.instance.StartGame();
		startGameGUI.SetActive(false);
		gameGUI.SetActive(true);
	}
	
	void Button_Pause() {
		SoundManager.instance.PlaySound("Button Click 1"); 

		GameManager.instance.PauseGame();
		infoGUI.SetActive(false);
		pauseGUI.SetActive(true);
		gameGUI.SetActive(false);
		// Fades the dark overlay in over 0.2 seconds, and Button_Resume fades it back to zero.
		iTween.FadeTo(darkScreen, iTween.Hash("alpha", 1, "time", 0.2));
	}
		
	void Button_Resume() {
		SoundManager.instance.PlaySound("Button Click 1");

		GameManager.instance.ResumeGame();
		infoGUI.SetActive(true);
		pauseGUI.SetActive(false);
		gameGUI.SetActive(true);
		iTween.FadeTo(darkScreen, iTween.Hash("alpha", 0, "time", 0.2));
	}
	
	// ONLY WHEN WE BUY.
	void Button_SilverCoins() {
		 SoundManager.instance.PlaySound("Button Click 1");
		
		// Each buy button uses one stock item only when its count is above zero. Silver coins give
		// 100 coins, lives give 5 hearts, and sunburn and neighbors give 1 each.
		if ( RecordsManager.instance.GetShopItems[2] > 0 ){
			GameManager.instance.Coins += 100;
			RecordsManager.instance.SubtractOneFromShopItem(Constants.ShopItems.silverCoins);
		}
		
	}
	
	void Button_Lives() {
		SoundManager.instance.PlaySound("Button Click 1");

		if ( RecordsManager.instance.GetShopItems[0] > 0 ){
			GameManager.instance.Hearts += 5;
			RecordsManager.instance.SubtractOneFromShopItem(Constants.ShopItems.health);
		}
		
	}
		
	
	void Button_SunBurn() {
		SoundManager.instance.PlaySound("Button Click 1");
		if ( RecordsManager.instance.GetShopItems[1] > 0 ){
			GameManager.instance.SunBurns += 1;
			RecordsManager.instance.SubtractOneFromShopItem(Constants.ShopItems.sunBurn);
		}
		
	}

	void Button_Neighbors() {
		SoundManager.instance.PlaySound("Button Click 1");
		if ( RecordsManager.instance.GetShopItems[3] > 0 ){
			GameManager.instance.Neighbors += 1;
			RecordsManager.instance.SubtractOneFromShopItem(Constants.ShopItems.neighbors);
		}
		   
	}
	
	
	void Toggle_FastForward(){
		SoundManager.instance.PlaySound("Button Click 2");
		GameManager.instance.changeTimeScale();
	}
	
	
	
	
//						TUTORIAL
//*********************************************************	
	
	void Tutorial_HideTutorial(){
		tutorialGameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// HideGUI is null when no popup has registered, so it is checked before being invoked.
	/// </summary>
	void HideGameGUI(){
		if (HideGUI != null){
			HideGUI();
		}
	}
	
}
