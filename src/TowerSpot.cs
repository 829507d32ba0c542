/*
 * A build spot where the player picks a tower. Clicking the spot toggles a menu of four tower
 * buttons. While the menu is open, SpotUpdate runs on each GameManager update and locks or unlocks
 * each button as coins change. Building takes two clicks on the same button: the first selects it
 * and shows its range and a tick, and the second instantiates the prefab, charges its cost, resets
 * the spot and deactivates it. The spot shares GUIManager's static HideGUI with the shop, so
 * opening one menu closes the other.
 */
using UnityEngine;
using System;

public class TowerSpot : MonoBehaviour {
	
	public tk2dSprite attackAreaSprite;
	public Transform confirmTick;
	public GameObject menuGO;
	
	public GameObject crossbowTowerPrefab;
	public tk2dUIItem crossbowTowerGUI;
	public tk2dTextMesh crossbowPrice;
	
	public GameObject fireBoltGunTowerPrefab;
	public tk2dUIItem fireBoltGunTowerGUI;
	public tk2dTextMesh fireBoltGunPrice;
	
	public GameObject protectorGunTowerPrefab;
	public tk2dUIItem protectorGunTowerGUI;
	public tk2dTextMesh protectorGunPrice;
	
	public GameObject silverPulseGunTowerPrefab;
	public tk2dUIItem silverPulseGunTowerGUI;
	public tk2dTextMesh silverPulseGunPrice;
	
	/// <summary>
	/// Level data source: which towers the level allows and their maximum upgrade level.
	/// </summary>
	public LevelManager levelManager;
	
	/// <summary>
	/// open tracks the menu state. onTransition is true while a grow or shrink tween runs, and it
	/// makes OnChildClick ignore clicks.
	/// </summary>
	bool open;
	bool onTransition;
	
	/// <summary>
	/// The tower chosen by the first click, checked on the second. selectedNumber holds a
	/// Constants.Towers value, or -1 when nothing is selected.
	/// </summary>
	bool selected;
	int selectedNumber;
	
	/// <summary>
	/// Coin count at the last button refresh. SpotUpdate only does its work when GameManager's
	/// count differs from it.
	/// </summary>
	int coins;
	
	/// <summary>
	/// True while OnChildClick is subscribed on that button. This keeps SpotUpdate from adding it
	/// twice, which would run OnChildClick twice per click and build on the first click.
	/// </summary>
	bool crossbowUISet		= false;
	bool fireboltUISet		= false;
	bool silverPulseUISet	= false;
	bool protectorGunUISet	= false;
	
	void Start(){
		
		// Set z position acording to parallax system in order to show tower corrrectly when sorting.
		transform.position = new Vector3(transform.position.x, transform.position.y, ParallaxSystem.instance.GetZ(transform.position.y) );
		
		confirmTick.gameObject.SetActive(false);
		
		// Prices come from tower data looked up by each UI item's object name, so those names must
		// match the data entries.
		crossbowPrice.text 		=  JsonDataManager.instance.GetTowerData(crossbowTowerGUI.name).cost + string.Empty;
		fireBoltGunPrice.text 	=  JsonDataManager.instance.GetTowerData(fireBoltGunTowerGUI.name).cost + string.Empty;
		protectorGunPrice.text 	=  JsonDataManager.instance.GetTowerData(protectorGunTowerGUI.name).cost + string.Empty;
		silverPulseGunPrice.text=  JsonDataManager.instance.GetTowerData(silverPulseGunTowerGUI.name).cost + string.Empty;
		
		
	}
	
	void OnClick() {
		if (!open){
			// Closes the shop or another spot's menu before this spot registers its own CloseMenu,
			// so this call cannot close this menu.
			if (GUIManager.HideGUI != null){
				GUIManager.HideGUI();
			}
			GUIManager.HideGUI += CloseMenu;
			open = true;
			onTransition = true;
			ShowTowersGUIToCreate();
			
			// With 0 coins the cache becomes -1, so the first SpotUpdate still sees a change and
			// locks the buttons. Otherwise the cache keeps its last value, 0 at first by field
			// default. If coins are unchanged since the last refresh, the buttons keep their last
			// state.
			coins = GameManager.instance.Coins == 0 ? -1 : coins; 
			GameManager.Updates += SpotUpdate;
			
		} else if (open) {
			GUIManager.HideGUI -= CloseMenu;
			open = false;
			onTransition = true;
			HideTowersGUIToCreate();
			
			GameManager.Updates -= SpotUpdate;
			
		}
	}
	
	void CloseMenu(){
		// Stops a grow tween that is still running, so it does not compete with the shrink started
		// below.
		foreach (iTween itween in GetComponentsInChildren<iTween>()){
			Destroy(itween);
		}
		open = false;
		onTransition = true;
		HideTowersGUIToCreate();
		
		GUIManager.HideGUI -= CloseMenu;
		GameManager.Updates -= SpotUpdate;
	}
	
	void ShowTowersGUIToCreate(){
		
		// Activate menu game object
		menuGO.SetActive(true);
		
		// Start grow animation
		iTween.ScaleTo(menuGO, iTween.Hash(
			"scale", Vector3.one, "islocal", true, "easetype", "easeOutBack", "time", 0.5, "oncomplete", "EndOfTransition", "oncompletetarget", gameObject));
		
		
		// Star animations from random position in upper idles.
		foreach (tk2dSpriteAnimator spriteAnimator in GetComponentsInChildren<tk2dSpriteAnimator>()){
			// Random.Range with int bounds excludes the upper one, so the start frame is 0 to 91
			// and the animators do not play in step.
			spriteAnimator.PlayFromFrame(UnityEngine.Random.Range(0, 92));
		}
		
		foreach (Animation wiggleAnimation in GetComponentsInChildren<Animation>()){
			
			// The Animation objects' names must match the level data's tower names and the names
			// compared below. A tower the level does not allow gets the unavailable sprite, a
			// disabled button and no price, and SpotUpdate skips it.
			if ( levelManager._LevelData.GetTowerAvailable(wiggleAnimation.name) == false){
				
				// Select a random time from wiggle animations
				wiggleAnimation[wiggleAnimation.clip.name].time = UnityEngine.Random.Range(0, wiggleAnimation.clip.length);
				
				
				// Change sprite of iten
				wiggleAnimation.GetComponent<tk2dSprite>().SetSprite("TowerUnavailable");
				
				// Disable tk2dUIItem
				wiggleAnimation.GetComponent<tk2dUIItem>().enabled = false;
				
				// Disable Tower Price
				if ( wiggleAnimation.name == "Crossbow" ){
					crossbowPrice.gameObject.SetActive(false);
				}else if (wiggleAnimation.name == "FireBoltGun"){
					fireBoltGunPrice.gameObject.SetActive(false);
				}else if (wiggleAnimation.name == "ProtectorGun"){
					protectorGunPrice.gameObject.SetActive(false);
				}else if (wiggleAnimation.name == "SilverPulseGun"){
					silverPulseGunPrice.gameObject.SetActive(false);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Runs only while the menu is open. Say the crossbow costs 70: with 100 coins it is unlocked
	/// and clickable, and after spending down to 60 the next update locks it and removes its click
	/// handler.
	/// </summary>
	void SpotUpdate(){
		if ( coins != GameManager.instance.Coins ){
			coins = GameManager.instance.Coins;
			
			if ( levelManager._LevelData.GetTowerAvailable(crossbowTowerGUI.name) == true){
				if ( crossbowUISet == false && JsonDataManager.instance.GetTowerData(crossbowTowerGUI.name).cost <= GameManager.instance.Coins 
				){
					crossbowTowerGUI.OnClickUIItem 	+= OnChildClick;
					crossbowTowerGUI.GetComponent<tk2dSprite>().SetSprite("Cbow");
					crossbowUISet					= true;
				}else if ( JsonDataManager.instance.GetTowerData(crossbowTowerGUI.name).cost > GameManager.instance.Coins ){
					// Removing a handler that is not subscribed does nothing, so this branch can
					// run repeatedly while coins stay below the cost.
					crossbowTowerGUI.OnClickUIItem 	-= OnChildClick;
					crossbowTowerGUI.GetComponent<tk2dSprite>().SetSprite("Cbow_locked");
					crossbowUISet					= false;
				}
			}
			
			if ( levelManager._LevelData.GetTowerAvailable(protectorGunTowerGUI.name) == true ){
				if ( protectorGunUISet == false && JsonDataManager.instance.GetTowerData(protectorGunTowerGUI.name).cost <= GameManager.instance.Coins ){
					protectorGunTowerGUI.OnClickUIItem 	+= OnChildClick;
					protectorGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("Protect");
					protectorGunUISet					= true;
				}else if ( JsonDataManager.instance.GetTowerData(protectorGunTowerGUI.name).cost > GameManager.instance.Coins ){
					protectorGunTowerGUI.OnClickUIItem 	-= OnChildClick;
					protectorGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("ProtectLocked");
					protectorGunUISet					= false;
				}
			}
			
			if ( levelManager._LevelData.GetTowerAvailable(fireBoltGunTowerGUI.name) == true ){
				if ( fireboltUISet == false && JsonDataManager.instance.GetTowerData(fireBoltGunTowerGUI.name).cost <= GameManager.instance.Coins ){
					fireBoltGunTowerGUI.OnClickUIItem 	+= OnChildClick;
					fireBoltGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("Fire");
					fireboltUISet						= true;
				}else if ( JsonDataManager.instance.GetTowerData(fireBoltGunTowerGUI.name).cost > GameManager.instance.Coins ){
					fireBoltGunTowerGUI.OnClickUIItem 	-= OnChildClick;
					fireBoltGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("FireLocked");
					fireboltUISet						= false;
				}
			}
			
			if ( levelManager._LevelData.GetTowerAvailable(silverPulseGunTowerGUI.name) == true ){
				if ( silverPulseUISet == false && JsonDataManager.instance.GetTowerData(silverPulseGunTowerGUI.name).cost <= GameManager.instance.Coins ){
					silverPulseGunTowerGUI.OnClickUIItem 	+= OnChildClick;
					silverPulseGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("Pulse");
					silverPulseUISet						= true;
				}else if ( JsonDataManager.instance.GetTowerData(silverPulseGunTowerGUI.name).cost > GameManager.instance.Coins ){
					silverPulseGunTowerGUI.OnClickUIItem 	-= OnChildClick;
					silverPulseGunTowerGUI.GetComponent<tk2dSprite>().SetSprite("PulseLocked");
					silverPulseUISet						= false;
				}
			}
		}
	}
	
	
	void HideTowersGUIToCreate(){
		// Clearing the selection means that reopening the menu always needs two clicks to build.
		selected		= false;
		selectedNumber	= -1;
		
		attackAreaSprite.gameObject.SetActive(false);
		confirmTick.gameObject.SetActive(false);
		
		// Start shrink animation
		iTween.ScaleTo(menuGO, iTween.Hash(
			"scale", Vector3.one * 0.5f, "islocal", true, "easetype", "easeInBack", "time", 0.5, "oncomplete", "EndOfTransition", "oncompletetarget", gameObject));
		
	}
	
	/// <summary>
	/// Completion callback of both tweens. After a grow it only clears onTransition; after a shrink
	/// it also deactivates the menu.
	/// </summary>
	void EndOfTransition(){
		onTransition = false;
		if (!open){
			menuGO.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the spot to its closed state right after a build. It kills tweens, sets the menu to
	/// the 0.5 scale the shrink tween ends at so the next grow starts from the usual size, and
	/// drops both subscriptions.
	/// </summary>
	void Reset(){
		
		foreach (iTween t in GetComponentsInChildren<iTween>()){
			Destroy(t);
		}
		
		open 	= false;
		
		confirmTick.gameObject.SetActive(false);
		
		onTransition 						= false;
		menuGO.transform.localScale 		= Vector3.one * 0.5f;
		menuGO.SetActive(false);
		
		attackAreaSprite.gameObject.SetActive(false);
		
		GUIManager.HideGUI	-= CloseMenu;
		GameManager.Updates -= SpotUpdate;
		
		selected 		= false;
		selectedNumber 	= -1;
		
		// -1 forces a refresh on the next open, as in OnClick when coins are 0.
		coins			= -1;

	}
	
	void OnChildClick(tk2dUIItem item){
		
		if (onTransition){
			return;
		}
		
		GameObject towerInstantiated = null;
		TowerData data = null;
		
		
		if (item.name == "Crossbow"){
			// Confirmation requires the same tower as the stored selection; clicking a different
			// tower just moves the tick and range to it.
			if ( selected == true && selectedNumber == Constants.Towers.CROSSBOW){
				data = JsonDataManager.instance.GetTowerData(item.name);
				towerInstantiated = Instantiate(crossbowTowerPrefab, transform.position, Quaternion.identity) as GameObject;
			}else{
				selected = true;
				
				confirmTick.gameObject.SetActive(true);
				confirmTick.parent = item.transform;
				confirmTick.transform.localPosition = new Vector3(0f,0f,-0.1f);
				selectedNumber = Constants.Towers.CROSSBOW;
				
				// The range preview is scaled uniformly by the tower's areaOfAttack from its data.
				attackAreaSprite.scale = Vector3.one * JsonDataManager.instance.GetTowerData(item.name).areaOfAttack;
				attackAreaSprite.gameObject.SetActive(true);
			}
		}else if (item.name == "ProtectorGun"){
			if ( selected == true && selectedNumber == Constants.Towers.PROTECTOR_GUN){
				towerInstantiated = Instantiate(protectorGunTowerPrefab, transform.position, Quaternion.identity) as GameObject;
				data = JsonDataManager.instance.GetTowerData(item.name);
			}else{
				selected = true;
				
				confirmTick.gameObject.SetActive(true);
				confirmTick.parent = item.transform;
				confirmTick.transform.localPosition = new Vector3(0f,0f,-0.1f);
				selectedNumber = Constants.Towers.PROTECTOR_GUN;
				
				attackAreaSprite.scale = Vector3.one * JsonDataManager.instance.GetTowerData(item.name).areaOfAttack;
				attackAreaSprite.gameObject.SetActive(true);
			}
		}else if (item.name == "FireBoltGun"){
			if ( selected == true && selectedNumber == Constants.Towers.FIREBOLT_GUN){
				towerInstantiated = Instantiate(fireBoltGunTowerPrefab, transform.position, Quaternion.identity) as GameObject;
				data = JsonDataManager.instance.GetTowerData(item.name);
			}else{
				selected = true;
				
				confirmTick.gameObject.SetActive(true);
				confirmTick.parent = item.transform;
				confirmTick.transform.localPosition = new Vector3(0f,0f,-0.1f);
				selectedNumber = Constants.Towers.FIREBOLT_GUN;
				
				attackAreaSprite.scale = Vector3.one * JsonDataManager.instance.GetTowerData(item.name).areaOfAttack;
				attackAreaSprite.gameObject.SetActive(true);
			}
		}else if (item.name == "SilverPulseGun"){
			if ( selected == true && selectedNumber == Constants.Towers.SILVER_PULSE_GUN){
				towerInstantiated = Instantiate(silverPulseGunTowerPrefab, transform.position, Quaternion.identity) as GameObject;
				data = JsonDataManager.instance.GetTowerData(item.name);
			}else{
				selected = true;
				
				confirmTick.gameObject.SetActive(true);
				confirmTick.parent = item.transform;
				confirmTick.transform.localPosition = new Vector3(0f,0f,-0.1f);
				selectedNumber = Constants.Towers.SILVER_PULSE_GUN;
				
				attackAreaSprite.scale = Vector3.one * JsonDataManager.instance.GetTowerData(item.name).areaOfAttack;
				attackAreaSprite.gameObject.SetActive(true);
			}
		}
		
		// data is set only on the confirming click, so a first click stops here. The tower
		// receives this spot and the level's maximum upgrade level for its type, the cost comes
		// off the coins, and the spot is reset and switched off so it no longer takes clicks.
		if ( data != null ){
			towerInstantiated.GetComponent<Tower>().Init(data , gameObject, levelManager._LevelData.GetTowerMaxUpdateLevel(data.name));
			GameManager.instance.Coins -= data.cost;
			
			Reset();
			
			gameObject.SetActive(false);
		}
		
		
	}
}
