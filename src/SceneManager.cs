/*
 * A singleton that survives scene loads holds the chosen level, island and difficulty. Every load
 * method sets the time scale back to 1 before queuing a scene by name, so fast-forward never
 * carries over. LoadLevel builds the name from island and level: island 2, level 3 gives
 * "Island2_Level3". A shop request is only a flag that Update polls. OnLevelWasLoaded clears the
 * started flag, so the shop opens on the second Update after the selector loads.
 */
using UnityEngine;

/// <summary>
/// Moves between the game's scenes and remembers the level, island and difficulty chosen, so the
/// level's LevelManager and a restart use them.
/// </summary>
public class SceneManager : MonoBehaviour {
	
	public static SceneManager instance;
	
	private int levelSelected = 1;
	private int islandSelected = 1;
	private Constants.Difficult difficultSelected = Constants.Difficult.easy;
	
	private bool openShopOnLevelSelector;
	private bool levelSelectorStarted;
	
	public int LevelSelected{
		get{return levelSelected;}
	}
	
	public int IslandSelected{
		get{return islandSelected;}
	}
	
	public Constants.Difficult DifficultSelected{
		get{return difficultSelected;}
	}
	
	/// <summary>
	/// The first instance survives scene loads; any later copy destroys its own object, so one set
	/// of selections persists.
	/// </summary>
	void Awake(){
		if (instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else if (instance != this){
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
	}
	
	void OnLevelWasLoaded(int level){
		levelSelectorStarted = false;
	}
	
	/// <summary>
	/// Opens the star shop of the level selector once that scene has had a frame to start.
	/// </summary>
	void Update(){
		if (!openShopOnLevelSelector || Application.loadedLevelName != "LevelSelector"){
			return;
		}
		if (!levelSelectorStarted){
			levelSelectorStarted = true;
			return;
		}
		openShopOnLevelSelector = false;
		levelSelectorStarted = false;
		
		// Both flags are already cleared here, so if this object is missing the shop request is
		// dropped.
		GameObject managers = GameObject.Find("Level Selector Managers");
		if (managers != null){
			managers.GetComponent<LevelSelectorManager>().LevelSelector_OpenShop_Button();
		}
	}
	
	public void LoadLevel(int level, Constants.Difficult difficulty, int island){
		levelSelected		= level;
		difficultSelected	= difficulty;
		islandSelected		= island;
		
		RecordsManager.instance.LastPlayedIsland = island;
		
		// Clearing the flag stops an earlier shop request from firing on a later visit to the
		// selector.
		openShopOnLevelSelector = false;
		Time.timeScale = 1;
		Application.LoadLevel("Island" + island + "_Level" + level);
	}
	
	public void ReloadLevel(){
		openShopOnLevelSelector = false;
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void LoadLevelSelector(bool visitShop){
		openShopOnLevelSelector = visitShop;
		levelSelectorStarted = false;
		Time.timeScale = 1;
		Application.LoadLevel("LevelSelector");
	}
	
	public void LoadMainMenu(){
		openShopOnLevelSelector = false;
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
	}
}
