/*
 * Pools GameObjects by prefab. Init adds one cache for each enemy type found in the level's waves
 * plus two defender caches, then pre-creates every cache's objects as inactive. The static Spawn
 * methods reuse an inactive pooled object and record it in a shared table, and the static Destroy
 * deactivates recorded objects instead of destroying them. Init must run before pooled spawning,
 * because it creates both the pooled objects and that table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour 
{
	public static Spawner instance; //to be able to spawn objects statically
	
	public List<ObjectCache> caches;

	/// <summary>
	/// Keys are objects handed out by Spawn; returning an object sets its value to false, so the
	/// key stays and the object is still treated as pooled.
	/// </summary>
	private Hashtable activeCachedObjects;

	void Awake () 
	{
		instance = this;
	} 

	public void Init()
	{
		var numCachedObjects = 0;
		GetEnemiesFromLevelManager();
		GetDefendersFromLevelManager();
		for (var i = 0; i < caches.Count; i++) 
		{
			caches[i].Initialize();
			numCachedObjects += caches[i].cacheSize;
		}
		// The capacity is the sum of all cache sizes, counted after the enemy and defender caches
		// have been added.
		activeCachedObjects = new Hashtable(numCachedObjects);
	} 

	private void GetDefendersFromLevelManager()
	{
		ObjectCache s = new ObjectCache();
		s.prefab = Resources.Load("Prefabs/SunBurn") as GameObject;
		s.name = s.prefab.name;
		// The pool size is the level's count plus the shop item count at index 1.
		s.cacheSize = GameManager.instance.SunBurns + RecordsManager.instance.GetShopItems[1];
		caches.Add(s);
		//
		ObjectCache n = new ObjectCache();
		n.prefab = Resources.Load("Prefabs/Neighbors") as GameObject;
		n.name = n.prefab.name;
		n.cacheSize = GameManager.instance.Neighbors + RecordsManager.instance.GetShopItems[3];
		caches.Add(n);
	}
	
	private void GetEnemiesFromLevelManager()
	{
		Dictionary<string, int> enemies = new Dictionary<string, int>();
		Dictionary<string, int> enemiesBoss = new Dictionary<string, int>();
		
		// For each enemy type, keeps the largest single subwave quantity: subwaves of 4 and then 6
		// of one type leave 6, which gives a cache of 18 below.
		foreach(WaveData data in LevelManager.instance.WavesDataList)
		{
			foreach(WaveData.SubWaveData subWave in data.subwaveData)
			{
				if (!enemies.ContainsKey(subWave.type))
				{
					enemies.Add(subWave.type, subWave.quantity);
					enemiesBoss.Add(subWave.type+"B", subWave.quantity);
 				}
				else
				{
					enemiesBoss[subWave.type+"B"] += subWave.quantity;
					if (enemies[subWave.type] < subWave.quantity)
					{
						enemies[subWave.type] = subWave.quantity;
					}
				}
			}
		}
		
		foreach(string s in enemies.Keys)
		{
			ObjectCache cache = new ObjectCache();
			cache.prefab = Resources.Load("Prefabs/Enemies/"+s) as GameObject;
			cache.name = cache.prefab.name;
			cache.cacheSize = enemies[s]*3;
			caches.Add(cache);
		}
	}
	
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) 
	{
		ObjectCache cache = null;
		if (instance) 
		{
			for (var i = 0; i < instance.caches.Count; i++)
			{
				// The loop has no break, so if several caches share a prefab, the last match is
				// used.
				if (instance.caches[i].prefab == prefab) 
				{
					cache = instance.caches[i];
				}
			}
		}
		
		if (cache == null) 
		{
			// A prefab without a cache, or a call made with no live Spawner, falls back to a plain
			// Instantiate.
			return Instantiate(prefab, position, rotation) as GameObject;
		}
		
		var obj = cache.GetNextObjectInCache();
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		instance.activeCachedObjects[obj] = true;
		return obj;
	}

	public static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation) 
	{
		ObjectCache cache = null;
		if (instance) 
		{
			for (var i = 0; i < instance.caches.Count; i++) 
			{
				if (instance.caches[i].prefab.name == prefabName) 
				{
					cache = instance.caches[i];
				}
			}
		}
		
		if (cache == null) 
		{
			// Unlike the prefab overload, an unknown name returns null instead of a new instance.
			Debug.LogError("Prefab not found");
			return null;
		}

		var obj = cache.GetNextObjectInCache();
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		instance.activeCachedObjects[obj] = true;
		return obj;
	}

	public static void Destroy(GameObject objectToDestroy) 
	{
		if (instance && instance.activeCachedObjects.ContainsKey(objectToDestroy)) 
		{
			objectToDestroy.SetActive(false);
			instance.activeCachedObjects[objectToDestroy] = false;
		} 
		else 
		{
			UnityEngine.Object.Destroy(objectToDestroy);
		}
	}

	void OnDestroy()
	{
		Debug.Log("OnDestroy Spawner");
		// Clearing the instance makes later static calls use Instantiate and Object.Destroy
		// directly.
		instance = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	[Serializable]
	public class ObjectCache 
	{
		public string name;
		public GameObject prefab;
		private GameObject[] objects;
		private int cacheIndex;
		public int cacheSize = 10;
		
		public void Initialize() 
		{
			objects = new GameObject[cacheSize];
			for (var i = 0; i < cacheSize; i++) 
			{
				objects[i] = Instantiate(prefab) as GameObject;
				objects[i].SetActive(false);	
				objects[i].name = name;
			}
		}

		public GameObject GetNextObjectInCache() 
		{
			GameObject obj = null;
			// Scans at most cacheSize slots, starting at cacheIndex, for an inactive object.
			// Example: with size 3, index 1, slots 1 and 2 active and slot 0 free, it returns slot
			// 0 and leaves the index at 1.
			for (var i = 0; i < cacheSize; i++) 
			{
				obj = objects[cacheIndex];
				if (!obj.activeSelf) 
				{
					break;
				}
				cacheIndex = (cacheIndex + 1) % cacheSize;
			}
			
			// When every slot is active, the scan has wrapped back to its starting index; that
			// object is deactivated through Spawner.Destroy and handed out again.
			if (obj.activeSelf) 
			{
				obj = objects[cacheIndex];
				Debug.LogWarning("Spawn of " + prefab.name + " exceeds cache size of " + cacheSize + "! Creating new one.", obj);
				Spawner.Destroy(obj);
			}
			
			cacheIndex = (cacheIndex + 1) % cacheSize;
			return obj;
		}
	}
}
