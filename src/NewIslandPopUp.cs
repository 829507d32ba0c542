/*
 * Shows or hides the second island's buy popup by toggling one GameObject, and passes its Buy and
 * Restore buttons on to PurchasesManager as a real-money purchase or a restore.
 */
using UnityEngine;

public class NewIslandPopUp : MonoBehaviour 
{
    public GameObject newIslandPopUpGO;

    
    public void ShowNewIslandPopUp()
    {
        newIslandPopUpGO.SetActive(true);
    }

    public void HideNewIslandPopUp()
    {
        newIslandPopUpGO.SetActive(false);
    }

    void Button_NewIslandPopUp_Buy()
    {
        PurchasesManager.instance.BuyRealMoneyItem(Constants.PurchasableItem.SecondIsland);
    }

    void Button_NewIslandPopUp_Restore()
    {
        PurchasesManager.instance.RestorePurchases();
    }
}
