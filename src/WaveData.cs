/*
 * Plain data holders for enemy, ally, soldier and tower settings, tower upgrades, waves and
 * per-level setup. Only WaveData and SubWaveData are marked serializable. LevelData keeps separate
 * initial settings and wave lists for easy, medium and hard, and looks up per-tower availability
 * and upgrade limits by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyData{
	public string name;
	public float speed;
	public float health;
	public int castleDamage;
	public int killReward;
	public float attack;
	public float attackDistance;
	public float attackTime;
}

public class NeighborsData{
	public string name;
	public float speed;
	public float health;
	public float attack;
	public float attackDistance;
	public float attackAreaRange;
	public float attackTime;
	public float cooldown;
	public float duration;
}

public class SoldierData{
	public string name;
	public float speed;
	public float health;
	public float attack;
	public float attackDistance;
	public float attackAreaRange;
	public float attackTime;
}
#region TowerJSONModel
public class SunBurnData{
	public string name;
	public float duration;
	public float attack;
	public float attackDistance;
	public float attackTime;
	public float cooldown;
}

public class TowerData{
	public string name;
	public int cost;
	public int destroyRefund;
	public float damage;
	public float rateOfFire;
	public string baseSprite;
	public float areaOfAttack;
	public float timeToBuild;
	/// <summary>
	/// One entry per upgrade step, indexed by upgrade level. Towers read the sprite and modifier of
	/// the current or next step from this array.
	/// </summary>
	public UpgradeData[] upgrades;
	
	public class UpgradeData{
		public int cost;
		public float modifier;
		public string sprite;
	}

}
#endregion

#region WaveJSONModel

[System.Serializable()]
public class WaveData{
	/// <summary>
	/// Created empty by the constructor, so a new wave always has a list to add sub-waves to.
	/// </summary>
	public List<SubWaveData> subwaveData;
	public int timeToNextWave;
	
	[System.Serializable()]
	public class SubWaveData{
		public string type;
		public int quantity;
		/// <summary>
		/// Kept alongside quantity for each sub-wave type. Neither value is interpreted in these
		/// classes.
		/// </summary>
		public int groups;
	}

	public WaveData(){
		subwaveData = new List<SubWaveData>();
	}
}
#endregion

#region LevelModel
public class LevelData{
	public InitialConfig easyInitialConfig;
	public InitialConfig mediumInitialConfig;
	public InitialConfig hardInitialConfig;
	
	public List<WaveData> easyWaveData_List;
	public List<WaveData> mediumWaveData_List;
	public List<WaveData> hardWaveData_List;
	
	/// <summary>
	/// Private and filled only through AddTowerConfiguration. The two lookups below are the only
	/// readers.
	/// </summary>
	private List<TowerConfig> towerConfiguration;

	/// <summary>
	/// Every list and difficulty config is created here, so none is null on a new LevelData.
	/// </summary>
	public LevelData(){
		easyWaveData_List = new List<WaveData>();
		mediumWaveData_List = new List<WaveData>();
		hardWaveData_List = new List<WaveData>();
		
		easyInitialConfig = new InitialConfig();
		mediumInitialConfig = new InitialConfig();
		hardInitialConfig = new InitialConfig();
		
		towerConfiguration = new List<TowerConfig>();
	}

	public void AddTowerConfiguration(TowerConfig config){
		towerConfiguration.Add(config);
	}
	
	/// <summary>
	/// Scans every entry and keeps the last one whose name matches, so with duplicate names the
	/// later one wins. A name with no match leaves config null, and reading Available then throws
	/// NullReferenceException.
	/// </summary>
	public bool GetTowerAvailable(string tower){
		TowerConfig config = null;
		foreach(TowerConfig towerConfig in towerConfiguration){
			if(towerConfig.Name == tower){
				config = towerConfig;
			}
		}
		return config.Available;
	}
	
	/// <summary>
	/// Same lookup as GetTowerAvailable, with the same behaviour for an unknown name.
	/// </summary>
	public int GetTowerMaxUpdateLevel(string tower){
		TowerConfig config = null;
		foreach(TowerConfig towerConfig in towerConfiguration){
			if(towerConfig.Name == tower){
				config = towerConfig;
			}
		}
		return config.MaxUpdate;
	}
	
	public class TowerConfig{
		private string name;
		
		private bool available;
		private int maxUpdate;
		
		public string Name{
			get{return name;}
			set{name = value;}
		}
		
		public bool Available{
			get{return available;}
			set{available = value;}
		}
		
		public int MaxUpdate{
			get{return maxUpdate;}
			set{maxUpdate = value;}
		}
		
	}
	
	
	/// <summary>
	/// Starting values for one difficulty. An unset value is 0, the default of int.
	/// </summary>
	public class InitialConfig{
		private int initialCoins;
		private int starsIfWin;
		private int initialSunBurn;
		private int initialNeighbors;
		private int initialHearts;
		
		public int InitialCoins{
			get{return initialCoins;}
			set{initialCoins = value;}
		}
		
		public int StarsIfWin{
			get{return starsIfWin;}
			set{starsIfWin = value;}
		}
		
		public int InitialSunBurn{
			get{return initialSunBurn;}
			set{initialSunBurn = value;}
		}
		
		public int InitialNeighbors{
			get{return initialNeighbors;}
			set{initialNeighbors = value;}
		}
		
		public int InitialHearts{
			get{return initialHearts;}
			set{initialHearts = value;}
		}
	}
}
#endregion
