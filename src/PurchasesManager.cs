/*
 * Handles real-money purchases through the Soomla store. A single persistent instance subscribes
 * to store events in Awake, builds the StoreAsset catalog and initializes the store controller in
 * Start, and starts purchases by matching an enum value to a catalog good. When the market reports
 * a purchase, its item ID is mapped back to the enum and the reward is applied: stars are added to
 * RecordsManager, or the second island is unlocked, and the level selector UI is refreshed if it
 * is in the scene.
 */
using Soomla;
using Soomla.StoreAsset;
using UnityEngine;

public class PurchasesManager : MonoBehaviour {
	
	public static PurchasesManager instance;
	public StoreAsset storeAsset;

	void Awake(){
		// Only the first instance subscribes to store events and survives scene loads; a later
		// copy removes only this component and leaves its GameObject in place.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			
			//Subscribe to purchases event
			StoreEvents.OnMarketPurchase += OnMarketPurchase;
			//Subscribe to store initialization event
			StoreEvents.OnStoreControllerInitialized += OnStoreControllerInitialized;
			//Subscribe to restore purchases event
			StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		} else {
			Destroy(this);
		}
	}

	// Use this for initialization
	void Start () {
		// storeAsset is only assigned here, so BuyRealMoneyItem relies on Start having already
		// run.
		storeAsset = new StoreAsset();
		StoreController.Initialize(storeAsset);
	}

	void OnRestoreTransactionsFinished (bool obj)
	{
		Debug.Log("OnRestoreTransactions: " + obj);
	}

	void OnStoreControllerInitialized ()
	{
		Debug.Log("OnStoreControllerInitialized");
	}

	void ReportBuyedItem (Constants.PurchasableItem type)
	{
		//Gestion des boutons des menus 
		GameObject Manager = GameObject.Find("Level Selector Managers");
		
		// The reward is granted even when the level selector object is absent; only the UI refresh
		// depends on finding it.
		switch (type)
		{
			//Stars and level
			case Constants.PurchasableItem.LuckyStars :
				if (Manager != null)
				{	
					LevelSelectorManager script = Manager.GetComponent<LevelSelectorManager>();
					script.shopMenu.HideStarsMenu();
				}
				
				// The three star packs grant fixed amounts: 1500, 5500 or 12000 stars.
				RecordsManager.instance.StarsAmount += 1500;

				break;
			case Constants.PurchasableItem.BoxOfStars :
				if (Manager != null)
				{	
					LevelSelectorManager script = Manager.GetComponent<LevelSelectorManager>();
					script.shopMenu.HideStarsMenu();
				}
				
				RecordsManager.instance.StarsAmount += 5500;

				break;
			case Constants.PurchasableItem.GalaxyOfStars :
				if (Manager != null)
				{	
					LevelSelectorManager script = Manager.GetComponent<LevelSelectorManager>();
					script.shopMenu.HideStarsMenu();
				}
				
				RecordsManager.instance.StarsAmount += 12000;

				break;
			case Constants.PurchasableItem.SecondIsland :
				RecordsManager.instance.SecondIslandBought = true;
				
				if (Manager != null)
				{	
					LevelSelectorManager script = Manager.GetComponent<LevelSelectorManager>();
					script.newIslandPopUp.HideNewIslandPopUp();
					script.secondIslandManager.SetUIItemsBehaviours();
				}

				break;
		}
	}

	public void RestorePurchases()
	{
		StoreController.RestoreTransactions();
	}

	public void BuyRealMoneyItem(Constants.PurchasableItem purchase)
	{
		var purchaseString = purchase.ToString();
		foreach (var item in storeAsset.GetGoods())
		{
			// The enum member's name is compared with the good's Name, so the two must be spelled
			// exactly alike for a purchase to start.
			if(purchaseString == item.Name)
			{
				StoreInventory.BuyItem(item.ItemId);
			} 
		}
	}
	
	//Recording purchases
	public void OnMarketPurchase(PurchasableVirtualItem pvi, string t)
	{
		Debug.Log("OnMarketPurchase");

        // Purchases whose item ID matches none of the four goods are logged and otherwise ignored.
        if (pvi.ItemId == StoreAsset.LUCKYSTARS_GOOD.ItemId)
		{
			ReportBuyedItem(Constants.PurchasableItem.LuckyStars);
		}
		else if (pvi.ItemId == StoreAsset.BOXOFSTARS_GOOD.ItemId)
		{
			ReportBuyedItem(Constants.PurchasableItem.BoxOfStars);
		}
		else if (pvi.ItemId == StoreAsset.GALAXYOFSTARS_GOOD.ItemId)
		{
			ReportBuyedItem(Constants.PurchasableItem.GalaxyOfStars);
		}
		else if (pvi.ItemId == StoreAsset.SECONDISLAND_GOOD.ItemId)
		{
			ReportBuyedItem(Constants.PurchasableItem.SecondIsland);
		}	
	}
}
