using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs so it survives scenes and sessions: stars, the star
/// shop items held, the second island purchase, the last island played and the unlocked levels.
/// </summary>
public class RecordsManager : MonoBehaviour {
	
	public static RecordsManager instance;
	
	const string STARS_KEY					= "StarsAmount";
	const string SHOP_ITEM_KEY				= "ShopItem_";
	const string SECOND_ISLAND_BOUGHT_KEY	= "SecondIslandBought";
	const string LAST_PLAYED_ISLAND_KEY		= "LastPlayedIsland";
	const string FIRST_ISLAND_LEVEL_KEY		= "FirstIsland_LevelUnlocked_";
	const string SECOND_ISLAND_LEVEL_KEY	= "SecondIsland_LevelUnlocked_";
	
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
	
	public int StarsAmount{
		get{
			return PlayerPrefs.GetInt(STARS_KEY, 0);
		}
		set{
			PlayerPrefs.SetInt(STARS_KEY, value);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Items held, in Constants.ShopItems order: 0 health, 1 sunBurn, 2 silverCoins, 3 neighbors.
	/// </summary>
	public int[] GetShopItems{
		get{
			int[] items = new int[4];
			for (int i = 0; i < items.Length; i++){
				items[i] = PlayerPrefs.GetInt(SHOP_ITEM_KEY + (Constants.ShopItems)i, 0);
			}
			return items;
		}
	}
	
	public void AddOneToShopItem(Constants.ShopItems item){
		PlayerPrefs.SetInt(SHOP_ITEM_KEY + item, PlayerPrefs.GetInt(SHOP_ITEM_KEY + item, 0) + 1);
		PlayerPrefs.Save();
	}
	
	public void SubtractOneFromShopItem(Constants.ShopItems item){
		int quantity = PlayerPrefs.GetInt(SHOP_ITEM_KEY + item, 0);
		if (quantity > 0){
			PlayerPrefs.SetInt(SHOP_ITEM_KEY + item, quantity - 1);
			PlayerPrefs.Save();
		}
	}
	
	public bool SecondIslandBought{
		get{
			return PlayerPrefsX.GetBool(SECOND_ISLAND_BOUGHT_KEY);
		}
		set{
			PlayerPrefsX.SetBool(SECOND_ISLAND_BOUGHT_KEY, value);
			PlayerPrefs.Save();
		}
	}
	
	public int LastPlayedIsland{
		get{
			return PlayerPrefs.GetInt(LAST_PLAYED_ISLAND_KEY, 1);
		}
		set{
			PlayerPrefs.SetInt(LAST_PLAYED_ISLAND_KEY, value);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Level 1 is open from the start; a later level once the level before it has been won.
	/// </summary>
	public bool Get_FirstIsland_LevelUnlocked(int level){
		return level == 1 || PlayerPrefsX.GetBool(FIRST_ISLAND_LEVEL_KEY + level);
	}
	
	public void Set_FirstIsland_LevelUnlocked(int level){
		PlayerPrefsX.SetBool(FIRST_ISLAND_LEVEL_KEY + level, true);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Same rule as the first island; the island itself still has to be bought to be played.
	/// </summary>
	public bool Get_SecondIsland_LevelUnlocked(int level){
		return level == 1 || PlayerPrefsX.GetBool(SECOND_ISLAND_LEVEL_KEY + level);
	}
	
	public void Set_SecondIsland_LevelUnlocked(int level){
		PlayerPrefsX.SetBool(SECOND_ISLAND_LEVEL_KEY + level, true);
		PlayerPrefs.Save();
	}
}
