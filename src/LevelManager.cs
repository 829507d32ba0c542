/*
 * Runs one level scene: in Awake it takes the difficulty from SceneManager, loads the level JSON
 * for all three difficulties and picks that difficulty's waves; in Start it gives the starting
 * values to GameManager, initialises the spawner and GUI, and hooks Pause and Resume. StartGame
 * adds LevelUpdate to GameManager.Updates, which releases waves on a timer through the enemy
 * factory and checks each frame for a loss or a win. Pause removes that handler and Resume adds it
 * back only while the level is running, so no wave timing happens while paused or after the level
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Loads the level's data for every difficulty, sets up the game for the chosen one, releases the
/// waves once the player starts and ends the level in a win or a loss.
/// </summary>
public class LevelManager : MonoBehaviour {
	
	public static LevelManager instance;
	
	public EnemiesFactory factory;
	public GUIManager guiManager;
	
	/// <summary>
	/// These pick the JSON file during Awake, so they must be set in the scene beforehand; changing
	/// them later loads nothing new.
	/// </summary>
	public int islandPlayingNumber = 1;
	public int levelPlayingNumber = 1;
	
	public float initialTimeForFirstWave = 1;
	
	private LevelData levelData;
	private List<WaveData> wavesDataList;
	private Constants.Difficult difficult;
	
	private int currentWave;
	private int wavesInThisLevel;
	
	private float timer;
	private float timeToNextWave;
	
	private bool gameStarted;
	private bool levelEnded;
	
	public LevelData _LevelData{
		get{return levelData;}
	}
	
	public List<WaveData> WavesDataList{
		get{return wavesDataList;}
	}
	
	public Constants.Difficult Difficult{
		get{return difficult;}
	}
	
	public int CurrentWave{
		get{return currentWave;}
	}
	
	public int WavesInThisLevel{
		get{return wavesInThisLevel;}
	}
	
	public bool GameStarted{
		get{return gameStarted;}
	}
	
	public bool LevelEnded{
		get{return levelEnded;}
	}
	
	void Awake(){
		instance = this;
		
		// A scene opened without choosing a level plays on easy.
		difficult = Constants.Difficult.easy;
		if (SceneManager.instance != null){
			difficult = SceneManager.instance.DifficultSelected;
		}
		
		LoadLevelData();
		
		// The list returned is the one held in levelData, not a copy.
		wavesDataList		= GetWaves(difficult);
		currentWave			= 0;
		wavesInThisLevel	= wavesDataList.Count;
	}
	
	void Start(){
		// Start runs after every Awake in the scene, so GameManager.instance and Spawner.instance
		// are set by now if those objects are in the scene.
		GameManager.instance.SetInitialConfig(GetInitialConfig(difficult));
		
		Spawner.instance.Init();
		guiManager.Init();
		
		SoundManager.instance.PlayBuildTowerMusicLevel(levelPlayingNumber);
		
		GameManager.Pause	+= Pause;
		GameManager.Resume	+= Resume;
	}
	
	void OnDestroy(){
		GameManager.Updates	-= LevelUpdate;
		GameManager.Pause	-= Pause;
		GameManager.Resume	-= Resume;
		
		if (instance == this){
			instance = null;
		}
	}
	
	#region Level data
	
	/// <summary>
	/// Resources/Levels/Island<i>/Level<n>: per difficulty the starting values and the waves, each
	/// wave a list of sub-wave entries ending with an entry holding "timeToNextWave"; then the
	/// "towers" list.
	/// </summary>
	void LoadLevelData(){
		// Island 2, level 3 reads "Levels/Island2/Level3"; a missing asset gives null and the next
		// line throws.
		TextAsset textAsset = Resources.Load("Levels/Island" + islandPlayingNumber + "/Level" + levelPlayingNumber) as TextAsset;
		JSONNode rawData = JSON.Parse(textAsset.text);
		
		levelData = new LevelData();
		
		// ReadDifficult fills the config and list that levelData already holds instead of
		// returning new ones.
		ReadDifficult(rawData["easy"], levelData.easyInitialConfig, levelData.easyWaveData_List);
		ReadDifficult(rawData["medium"], levelData.mediumInitialConfig, levelData.mediumWaveData_List);
		ReadDifficult(rawData["hard"], levelData.hardInitialConfig, levelData.hardWaveData_List);
		
		for (int i = 0; i < rawData["towers"].Count; i++){
			LevelData.TowerConfig config = new LevelData.TowerConfig();
			config.Name			= rawData["towers"][i]["name"];
			config.Available	= bool.Parse(rawData["towers"][i]["available"]);
			config.MaxUpdate	= int.Parse(rawData["towers"][i]["maxUpdate"]);
			levelData.AddTowerConfiguration(config);
		}
	}
	
	void ReadDifficult(JSONNode node, LevelData.InitialConfig config, List<WaveData> waves){
		config.InitialCoins		= int.Parse(node["initialCoins"]);
		config.InitialHearts	= int.Parse(node["initialHearts"]);
		config.StarsIfWin		= int.Parse(node["starsIfWin"]);
		config.InitialSunBurn	= int.Parse(node["initialSunBurn"]);
		config.InitialNeighbors	= int.Parse(node["initialNeighbors"]);
		
		for (int waveCount = 0; waveCount < node["waves"].Count; waveCount++){
			JSONNode wave = node["waves"][waveCount];
			WaveData waveData = new WaveData();
			
			// Every entry but the last is a sub-wave; the last one holds the delay to the next wave.
			int lastEntry = wave.Count - 1;
			for (int subWaveCount = 0; subWaveCount < lastEntry; subWaveCount++){
				WaveData.SubWaveData subWaveData = new WaveData.SubWaveData();
				subWaveData.type		= wave[subWaveCount]["type"];
				subWaveData.quantity	= int.Parse(wave[subWaveCount]["quantity"]);
				subWaveData.groups		= int.Parse(wave[subWaveCount]["group"]);
				waveData.subwaveData.Add(subWaveData);
			}
			// The delay is parsed as a whole number, so "2.5" throws a FormatException.
			waveData.timeToNextWave = int.Parse(wave[lastEntry]["timeToNextWave"]);
			
			waves.Add(waveData);
		}
	}
	
	/// <summary>
	/// Any value other than medium or hard falls back to easy.
	/// </summary>
	public LevelData.InitialConfig GetInitialConfig(Constants.Difficult d){
		switch (d){
		case Constants.Difficult.medium:
			return levelData.mediumInitialConfig;
		case Constants.Difficult.hard:
			return levelData.hardInitialConfig;
		default:
			return levelData.easyInitialConfig;
		}
	}
	
	public List<WaveData> GetWaves(Constants.Difficult d){
		switch (d){
		case Constants.Difficult.medium:
			return levelData.mediumWaveData_List;
		case Constants.Difficult.hard:
			return levelData.hardWaveData_List;
		default:
			return levelData.easyWaveData_List;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Start button of the level: the level music starts and the first wave comes after
	/// initialTimeForFirstWave seconds.
	/// </summary>
	public void StartGame(){
		if (gameStarted){
			return;
		}
		gameStarted = true;
		timer = 0;
		timeToNextWave = initialTimeForFirstWave;
		
		SoundManager.instance.PlayMusicLevel(islandPlayingNumber, levelPlayingNumber);
		
		// Removing first means a repeated call can never add the handler twice; removing a handler
		// that is not there does nothing.
		GameManager.Updates -= LevelUpdate;
		GameManager.Updates += LevelUpdate;
	}
	
	void LevelUpdate(){
		if (currentWave < wavesInThisLevel){
			// With initialTimeForFirstWave at 1, wave 0 goes out once more than 1 second has
			// passed; if its delay is 20, wave 1 follows 20 seconds later, and the last wave's
			// delay is never used.
			timer += Time.deltaTime;
			// Each wave waits the delay of the wave released before it.
			if (timer > timeToNextWave){
				factory.CreateWave(wavesDataList[currentWave]);
				timeToNextWave = wavesDataList[currentWave].timeToNextWave;
				currentWave++;
				timer = 0;
			}
		}
		
		// The loss is checked first, so if the last enemy dies on the same frame the hearts reach
		// 0, the level is lost.
		if (GameManager.instance.Hearts <= 0){
			LoseLevel();
		}else if (currentWave == wavesInThisLevel && factory.waveList.Count == 0 && factory.enemiesAlives.Count == 0){
			WinLevel();
		}
	}
	
	void WinLevel(){
		if (levelEnded){
			return;
		}
		levelEnded = true;
		GameManager.Updates -= LevelUpdate;
		
		RecordsManager.instance.StarsAmount += GameManager.instance.StarsIfWin;
		// Level 10, or an island other than 1 or 2, unlocks nothing, but the stars are still
		// added.
		if (levelPlayingNumber < 10){
			if (islandPlayingNumber == 1){
				RecordsManager.instance.Set_FirstIsland_LevelUnlocked(levelPlayingNumber + 1);
			}else if (islandPlayingNumber == 2){
				RecordsManager.instance.Set_SecondIsland_LevelUnlocked(levelPlayingNumber + 1);
			}
		}
		
		// PauseGame raises Pause, whose handler removes LevelUpdate again, which does no harm.
		GameManager.instance.PauseGame();
		guiManager.ShowWinScreen();
	}
	
	void LoseLevel(){
		if (levelEnded){
			return;
		}
		levelEnded = true;
		GameManager.Updates -= LevelUpdate;
		
		GameManager.instance.PauseGame();
		guiManager.ShowLoseScreen();
	}
	
	void Pause(){
		GameManager.Updates -= LevelUpdate;
	}
	
	/// <summary>
	/// The handler is removed first so it is never doubled; resuming before StartGame or after a
	/// win or loss leaves it unhooked.
	/// </summary>
	void Resume(){
		GameManager.Updates -= LevelUpdate;
		if (gameStarted && !levelEnded){
			GameManager.Updates += LevelUpdate;
		}
	}
}
