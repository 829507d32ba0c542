// Stand-in for the in-app store plugin (Soomla): events, controller and inventory; the market never charges.
using System;
using System.Collections.Generic;

namespace Soomla
{
	public static class StoreEvents
	{
		// Never raised by the stand-in; only a test raises it.
		public static Action<PurchasableVirtualItem, string> OnMarketPurchase;
		public static Action OnStoreControllerInitialized;
		public static Action<bool> OnRestoreTransactionsFinished;
	}

	public static class StoreController
	{
		public static IStoreAssets Assets;

		public static void Initialize(IStoreAssets storeAssets)
		{
			Assets = storeAssets;
			if (StoreEvents.OnStoreControllerInitialized != null)
				StoreEvents.OnStoreControllerInitialized();
		}

		// Nothing to restore: finishes at once.
		public static void RestoreTransactions()
		{
			if (StoreEvents.OnRestoreTransactionsFinished != null)
				StoreEvents.OnRestoreTransactionsFinished(true);
		}
	}

	public static class StoreInventory
	{
		// Item ids asked for, in order.
		public static List<string> Requests = new List<string>();

		public static void BuyItem(string itemId)
		{
			Requests.Add(itemId);
			Console.WriteLine("Store: purchase of " + itemId + " was not paid");
		}
	}
}
