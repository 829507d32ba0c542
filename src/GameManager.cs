using UnityEngine;

/// <summary>
/// Drives a level: every part of the game hooks its update to Updates and LateUpdates, and stops
/// or restarts through Pause and Resume. Keeps the running values of the level being played.
/// </summary>
public class GameManager : MonoBehaviour {
	
	public static GameManager instance;
	
	public static System.Action Updates;
	public static System.Action LateUpdates;
	public static System.Action Pause;
	public static System.Action Resume;
	
	private int coins;
	private int hearts;
	private int totalHearts;
	private int sunBurns;
	private int neighbors;
	private int starsIfWin;
	
	private bool paused;
	
	public int Coins{
		get{return coins;}
		set{coins = value;}
	}
	
	public int Hearts{
		get{return hearts;}
		set{hearts = value;}
	}
	
	public int TotalHearts{
		get{return totalHearts;}
		set{totalHearts = value;}
	}
	
	public int SunBurns{
		get{return sunBurns;}
		set{sunBurns = value;}
	}
	
	public int Neighbors{
		get{return neighbors;}
		set{neighbors = value;}
	}
	
	public int StarsIfWin{
		get{return starsIfWin;}
		set{starsIfWin = value;}
	}
	
	public bool Paused{
		get{return paused;}
	}
	
	void Awake(){
		instance = this;
		paused = false;
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// The level's handlers go with its scene, so none of them runs in the next one.
	/// </summary>
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
		Updates = null;
		LateUpdates = null;
		Pause = null;
		Resume = null;
		GUIManager.HideGUI = null;
	}
	
	void Update(){
		if (Updates != null){
			Updates();
		}
	}
	
	void LateUpdate(){
		if (LateUpdates != null){
			LateUpdates();
		}
	}
	
	/// <summary>
	/// Sets the level's starting values; the starting hearts are also the total the lives bar shows.
	/// </summary>
	public void SetInitialConfig(LevelData.InitialConfig config){
		coins		= config.InitialCoins;
		hearts		= config.InitialHearts;
		totalHearts	= config.InitialHearts;
		sunBurns	= config.InitialSunBurn;
		neighbors	= config.InitialNeighbors;
		starsIfWin	= config.StarsIfWin;
	}
	
	public void PauseGame(){
		if (paused){
			return;
		}
		paused = true;
		if (Pause != null){
			Pause();
		}
	}
	
	public void ResumeGame(){
		if (!paused){
			return;
		}
		paused = false;
		if (Resume != null){
			Resume();
		}
	}
	
	/// <summary>
	/// Fast-forward toggle: normal speed or double speed.
	/// </summary>
	public void changeTimeScale(){
		if (Time.timeScale == 1){
			Time.timeScale = 2;
		}else{
			Time.timeScale = 1;
		}
	}
}
