/*
 * Starts a real-money purchase of the chosen item when this UI item is clicked.
 */
using UnityEngine;

public class StoreItemID : MonoBehaviour {

	public Constants.PurchasableItem purchase;
	
	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while
		// the object is enabled.
		GetComponent<tk2dUIItem>().OnClick += Click;
	}
	
	void Click()
	{
		PurchasesManager.instance.BuyRealMoneyItem(purchase);
	}
	
	void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnClick -= Click;
	}
}
