/*
 * Describes the store catalog that PurchasesManager passes to StoreController.Initialize. It holds
 * four market-priced goods: three single-use star packs and one lifetime island, each with a local
 * item ID and a market product ID. One category groups all four item IDs, and the currency,
 * currency pack and non-consumable lists are empty. The goods' names must match the
 * Constants.PurchasableItem member names, and their item IDs are what OnMarketPurchase compares
 * against.
 */
using Soomla;
using System.Collections.Generic;

namespace Soomla.StoreAsset
{
	public class StoreAsset : IStoreAssets 
	{
		/**  Virtual Goods  **/
    public const string SECONDISLAND_GOOD_ITEM_ID = "SECONDISLAND01";
		/// <summary>
		/// Each good pairs a local item ID with the product ID used by the market.
		/// </summary>
		public const string SECONDISLAND_PRODUCT_ID = "dydsecondisland01";
    public const string GALAXYOFSTARS_GOOD_ITEM_ID = "GALAXYOFSTARS01";
		public const string GALAXYOFSTARS_PRODUCT_ID = "dydgalaxyofstars01";
    public const string BOXOFSTARS_GOOD_ITEM_ID = "BOXOFSTARS01";
		public const string BOXOFSTARS_PRODUCT_ID = "dydboxofstars01";
    public const string LUCKYSTARS_GOOD_ITEM_ID = "LUCKYSTARS01";
		public const string LUCKYSTARS_PRODUCT_ID = "dydluckystars01";

		/**  Virtual Goods  **/
    public static VirtualGood GALAXYOFSTARS_GOOD = new SingleUseVG("GalaxyOfStars", "Large pack of stars", GALAXYOFSTARS_GOOD_ITEM_ID, new PurchaseWithMarket(new MarketItem(GALAXYOFSTARS_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 9.99)));
    /// <summary>
    /// The price argument here is 4.99, against 9.99 for the large pack and 1.99 for the small
    /// pack.
    /// </summary>
    public static VirtualGood BOXOFSTARS_GOOD = new SingleUseVG("BoxOfStars", "Medium pack of stars", BOXOFSTARS_GOOD_ITEM_ID, new PurchaseWithMarket(new MarketItem(BOXOFSTARS_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 4.99)));
    public static VirtualGood LUCKYSTARS_GOOD = new SingleUseVG("LuckyStars", "Small pack of stars", LUCKYSTARS_GOOD_ITEM_ID, new PurchaseWithMarket(new MarketItem(LUCKYSTARS_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 1.99)));
    public static VirtualGood SECONDISLAND_GOOD = new LifetimeVG("SecondIsland", "A new island to play", SECONDISLAND_GOOD_ITEM_ID, new PurchaseWithMarket(new MarketItem(SECONDISLAND_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 1.99)));

		/**  Virtual Categories  **/
		// virtual categories of virtual goods only affect the way the storeGUI
		// organizes them. (This is useful if you don't use the default storeGUI)
		public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory (
		 "general", new List<string>(new string[] { SECONDISLAND_GOOD_ITEM_ID,GALAXYOFSTARS_GOOD_ITEM_ID,BOXOFSTARS_GOOD_ITEM_ID,LUCKYSTARS_GOOD_ITEM_ID }));

		/// <summary>
		/// The catalog version is fixed at 0.
		/// </summary>
		public int GetVersion()
		{
			return 0;
		}

		/**  Virtual Currencies  **/
		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[]{
			};
		}

		/**  Virtual Goods  **/
		public VirtualGood[] GetGoods()
		{
			// Each call builds a new array, but it holds the same static good objects every time.
			return new VirtualGood[]{
				GALAXYOFSTARS_GOOD,BOXOFSTARS_GOOD,LUCKYSTARS_GOOD,SECONDISLAND_GOOD
			};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[]{
			};
		}

		public VirtualCategory[] GetCategories()
		{
			return new VirtualCategory[]{GENERAL_CATEGORY
			};
		}

		/** NonConsumableItems **/
		
		public NonConsumableItem[] GetNonConsumableItems()
		{
			return new NonConsumableItem[]{
			};
			
		}
	}
}
