/*
 * Parses the JSON text asset GameData once and keeps its tables in memory: enemies and towers in
 * dictionaries keyed by name, and single records for the soldier, neighbors and sunburn. The first
 * instance to wake becomes instance, survives scene loads and loads the data; any later copy
 * destroys its object, so the parse happens only once. Callers then read through the by-name
 * getters and the three properties. A missing asset or a malformed number throws inside Awake and
 * leaves the tables unset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// Reads the game data once from Resources/GameData: the enemies and towers by name, the
/// protector's soldier, the neighbors and the sunburn.
/// </summary>
public class JsonDataManager : MonoBehaviour {
	
	public static JsonDataManager instance;
	
	private Dictionary<string, EnemyData> enemiesData;
	private Dictionary<string, TowerData> towersData;
	private SoldierData soldierData;
	private NeighborsData neighborsData;
	private SunBurnData sunBurnData;
	
	/// <summary>
	/// A later copy destroys its whole object, not just this component.
	/// </summary>
	void Awake(){
		if (instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
			LoadData();
		}else if (instance != this){
			Destroy(gameObject);
		}
	}
	
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
	}
	
	/// <summary>
	/// An unknown name logs an error and returns null, so callers get null rather than an
	/// exception.
	/// </summary>
	public EnemyData GetEnemyData(string enemyName){
		EnemyData data = null;
		if (!enemiesData.TryGetValue(enemyName, out data)){
			Debug.LogError("No enemy data for " + enemyName);
		}
		return data;
	}
	
	public TowerData GetTowerData(string towerName){
		TowerData data = null;
		if (!towersData.TryGetValue(towerName, out data)){
			Debug.LogError("No tower data for " + towerName);
		}
		return data;
	}
	
	public SoldierData GetSoldierData{
		get{return soldierData;}
	}
	
	public NeighborsData GetNeighborsData{
		get{return neighborsData;}
	}
	
	public SunBurnData GetSunBurnData{
		get{return sunBurnData;}
	}
	
	void LoadData(){
		// If the asset is missing, the cast gives null and reading text throws a
		// NullReferenceException.
		TextAsset textAsset = Resources.Load("GameData") as TextAsset;
		JSONNode rawData = JSON.Parse(textAsset.text);
		
		enemiesData = new Dictionary<string, EnemyData>();
		for (int i = 0; i < rawData["enemies"].Count; i++){
			JSONNode node = rawData["enemies"][i];
			EnemyData enemy = new EnemyData();
			enemy.name				= node["name"];
			enemy.speed				= ParseFloat(node["speed"]);
			enemy.health			= ParseFloat(node["health"]);
			enemy.castleDamage		= int.Parse(node["castleDamage"]);
			enemy.killReward		= int.Parse(node["killReward"]);
			enemy.attack			= ParseFloat(node["attack"]);
			enemy.attackDistance	= ParseFloat(node["attackDistance"]);
			enemy.attackTime		= ParseFloat(node["attackTime"]);
			// Assigning through the indexer means a repeated name replaces the earlier entry
			// instead of throwing, as Add would.
			enemiesData[enemy.name] = enemy;
		}
		
		towersData = new Dictionary<string, TowerData>();
		for (int i = 0; i < rawData["towers"].Count; i++){
			JSONNode node = rawData["towers"][i];
			TowerData tower = new TowerData();
			tower.name			= node["name"];
			tower.cost			= int.Parse(node["cost"]);
			tower.destroyRefund	= int.Parse(node["destroyRefund"]);
			tower.damage		= ParseFloat(node["damage"]);
			tower.rateOfFire	= ParseFloat(node["rateOfFire"]);
			tower.baseSprite	= node["baseSprite"];
			tower.areaOfAttack	= ParseFloat(node["areaOfAttack"]);
			tower.timeToBuild	= ParseFloat(node["timeToBuild"]);
			
			// The array takes the length of the JSON list, so a tower with no upgrades gets an
			// empty array, not null.
			tower.upgrades = new TowerData.UpgradeData[node["upgrades"].Count];
			for (int j = 0; j < tower.upgrades.Length; j++){
				TowerData.UpgradeData upgrade = new TowerData.UpgradeData();
				upgrade.cost		= int.Parse(node["upgrades"][j]["cost"]);
				upgrade.modifier	= ParseFloat(node["upgrades"][j]["modifier"]);
				upgrade.sprite		= node["upgrades"][j]["sprite"];
				tower.upgrades[j] = upgrade;
			}
			towersData[tower.name] = tower;
		}
		
		JSONNode soldier = rawData["soldier"];
		soldierData = new SoldierData();
		soldierData.name			= soldier["name"];
		soldierData.speed			= ParseFloat(soldier["speed"]);
		soldierData.health			= ParseFloat(soldier["health"]);
		soldierData.attack			= ParseFloat(soldier["attack"]);
		soldierData.attackDistance	= ParseFloat(soldier["attackDistance"]);
		soldierData.attackAreaRange	= ParseFloat(soldier["attackAreaRange"]);
		soldierData.attackTime		= ParseFloat(soldier["attackTime"]);
		
		JSONNode neighbors = rawData["neighbors"];
		neighborsData = new NeighborsData();
		neighborsData.name				= neighbors["name"];
		neighborsData.speed				= ParseFloat(neighbors["speed"]);
		neighborsData.health			= ParseFloat(neighbors["health"]);
		neighborsData.attack			= ParseFloat(neighbors["attack"]);
		neighborsData.attackDistance	= ParseFloat(neighbors["attackDistance"]);
		neighborsData.attackAreaRange	= ParseFloat(neighbors["attackAreaRange"]);
		neighborsData.attackTime		= ParseFloat(neighbors["attackTime"]);
		neighborsData.cooldown			= ParseFloat(neighbors["cooldown"]);
		neighborsData.duration			= ParseFloat(neighbors["duration"]);
		
		JSONNode sunBurn = rawData["sunBurn"];
		sunBurnData = new SunBurnData();
		sunBurnData.name			= sunBurn["name"];
		sunBurnData.duration		= ParseFloat(sunBurn["duration"]);
		sunBurnData.attack			= ParseFloat(sunBurn["attack"]);
		sunBurnData.attackDistance	= ParseFloat(sunBurn["attackDistance"]);
		sunBurnData.attackTime		= ParseFloat(sunBurn["attackTime"]);
		sunBurnData.cooldown		= ParseFloat(sunBurn["cooldown"]);
	}
	
	/// <summary>
	/// The invariant culture reads "0.5" the same on every device; text it cannot read throws a
	/// FormatException.
	/// </summary>
	float ParseFloat(string text){
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
