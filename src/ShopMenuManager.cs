/*
 * Runs the shop screen. ConfigShop sets the four item costs and hooks the item and buy buttons;
 * the item handlers read the cost array, so it must run before any item is clicked. Clicking an
 * item records it both as an enum and as an array index and fills the description panel. BuyItem
 * compares the stored star total with the cost, then either spends stars and adds one item or
 * shows a not-enough-stars screen that leads to the stars menu. Every frame the star count is
 * refreshed and coloured by whether the selected item is affordable.
 */
using UnityEngine;

public class ShopMenuManager : MonoBehaviour
{
    public GameObject shopParent;
    public GameObject starsParent;
    public GameObject shopDarkScreen;

    public tk2dTextMesh title_itemDescription;
    public GameObject itemDescriptionParent;
    public tk2dTextMesh starsQuantity;
    public tk2dTextMesh description_itemDescription;
    public tk2dTextMesh cost_itemDescription;
    public tk2dTextMesh quantity_itemDescription;
    public tk2dUIToggleButtonGroup shopToggleGroup;

    public GameObject shopWelcomeParent;
    public tk2dUIItem buyButtonUIItem;

    public tk2dUIItem healthUIItem;
    public tk2dUIItem sunBurnUIItem;
    public tk2dUIItem silverCoinsUIItem;
    public tk2dUIItem neighborsUIItem;

    public GameObject enoughStarsScreen;

    /// <summary>
    /// Slot order matches selectedShopItem and the owned counts from GetShopItems, so one index
    /// gives both cost and count.
    /// </summary>
    private int[] itmesCost;

    /// <summary>
    /// Picks the branch in BuyItem and, cast to int, the owned count shown afterwards; each handler
    /// sets it to the same item as selectedShopItem.
    /// </summary>
    private Constants.ShopItems selected;
    /// <summary>
    /// -1 means nothing is chosen, which Update treats as affordable; the handlers set 0 to 3.
    /// </summary>
    private int selectedShopItem;
    /// <summary>
    /// Star count colour when the selected item costs more than the stars held; the next field is
    /// the normal colour.
    /// </summary>
    private Color32 notEnoughtStarsColor = new Color32(189, 45, 45, 255);
    private Color32 enoughtStarsColor = new Color32(66, 58, 53, 255);

    private void ShowStarsMenu()
    {
        iTween.FadeTo(shopDarkScreen, iTween.Hash("alpha", 1, "time", 0.2f));
        // Enabling the collider lets the dark screen catch clicks behind the stars menu;
        // HideStarsMenu turns it off again.
        shopDarkScreen.collider2D.enabled = true;
        starsParent.SetActive(true);
    }

    public void HideStarsMenu()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        iTween.FadeTo(shopDarkScreen, iTween.Hash("alpha", 0, "time", 0.2f));
        shopDarkScreen.collider2D.enabled = false;
        starsParent.SetActive(false);
        this.starsQuantity.text = RecordsManager.instance.StarsAmount + string.Empty;
    }

    private void Shop_BuyStars_Button()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        // Closes the not-enough screen first so only the stars menu stays open.
        CloseEnoughStars();
        ShowStarsMenu();
    }

    private void Shop_Back_Button()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        this.shopParent.SetActive(false);

    }

    private void OpenEnoughStars()
    {
        this.enoughStarsScreen.SetActive(true);
    }

    private void CloseEnoughStars()
    {
        this.enoughStarsScreen.SetActive(false);
    }

    /// <summary>
    /// Clears the toggle selection and the selected item and shows the welcome panel so no item
    /// from an earlier visit appears selected.
    /// </summary>
    public void OpenShopMenu()
    {
        this.selectedShopItem = -1;
        this.shopParent.SetActive(true);
        this.starsQuantity.text = RecordsManager.instance.StarsAmount + string.Empty;
        this.shopToggleGroup.SelectedIndex = -1;
        this.itemDescriptionParent.SetActive(false);
        this.shopWelcomeParent.SetActive(true);

    }

    public void ConfigShop()
    {
        // Shows the dark screen object; its alpha and collider are then driven by the stars menu
        // fades.
        this.shopDarkScreen.SetActive(true);
        this.selectedShopItem = -1;

        // Update indexes this only once an item is selected, but every item handler reads it at
        // once.
        this.itmesCost = new int[4];
        this.itmesCost[0] = 375;//Health
        this.itmesCost[1] = 50;//SunBurnd
        this.itmesCost[2] = 500;//Coins
        this.itmesCost[3] = 50;//Neighbor

        healthUIItem.OnClick += Click_HealthUIItem;
        sunBurnUIItem.OnClick += Click_SunBurnUIItem;
        silverCoinsUIItem.OnClick += Click_SilverCoinsUIItem;
        neighborsUIItem.OnClick += Click_NeighborsUIItem;

        this.buyButtonUIItem.OnClick += BuyItem;
        this.starsQuantity.text = RecordsManager.instance.StarsAmount + string.Empty;

    }

    void Update()
    {
        this.starsQuantity.text = RecordsManager.instance.StarsAmount + string.Empty;
        if (this.selectedShopItem == -1)
        {
            this.starsQuantity.color = enoughtStarsColor;
        }
        else if (RecordsManager.instance.StarsAmount >= this.itmesCost[this.selectedShopItem])
        {
            this.starsQuantity.color = enoughtStarsColor;
        }
        else
        {
            this.starsQuantity.color = notEnoughtStarsColor;
        }
    }

    private void BuyItem()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        // Branches on the enum, not the index. Example: 400 stars buying health passes 400 >= 375,
        // leaving 25 and one more health item; with 300 stars the not-enough screen opens instead
        // and nothing is spent.
        switch (selected)
        {

            case Constants.ShopItems.health:

                if (RecordsManager.instance.StarsAmount >= this.itmesCost[0])
                {
                    RecordsManager.instance.StarsAmount -= this.itmesCost[0];
                    RecordsManager.instance.AddOneToShopItem(Constants.ShopItems.health);
                }
                else
                {
                    OpenEnoughStars();
                }
                break;
            case Constants.ShopItems.neighbors:


                if (RecordsManager.instance.StarsAmount >= this.itmesCost[3])
                {
                    RecordsManager.instance.StarsAmount -= this.itmesCost[3];
                    RecordsManager.instance.AddOneToShopItem(Constants.ShopItems.neighbors);
                }
                else
                {
                    OpenEnoughStars();
                }
                break;
            case Constants.ShopItems.silverCoins:
                if (RecordsManager.instance.StarsAmount >= this.itmesCost[2])
                {
                    RecordsManager.instance.StarsAmount -= this.itmesCost[2];
                    RecordsManager.instance.AddOneToShopItem(Constants.ShopItems.silverCoins);
                }
                else
                {
                    OpenEnoughStars();
                }
                break;
            case Constants.ShopItems.sunBurn:
                if (RecordsManager.instance.StarsAmount >= this.itmesCost[1])
                {
                    RecordsManager.instance.StarsAmount -= this.itmesCost[1];
                    RecordsManager.instance.AddOneToShopItem(Constants.ShopItems.sunBurn);
                }
                else
                {
                    OpenEnoughStars();
                }
                break;
        }
        // Runs whether or not the purchase succeeded, so both texts simply show the current
        // totals.
        this.starsQuantity.text = RecordsManager.instance.StarsAmount + string.Empty;
        this.quantity_itemDescription.text = "You have: " + RecordsManager.instance.GetShopItems[(int)selected];
    }

    #region UIItems Clicks

    /// <summary>
    /// Each item handler sets the enum and the index to the same slot, swaps the welcome panel for
    /// the description panel, and fills the texts from that slot's cost and owned count.
    /// </summary>
    private void Click_HealthUIItem()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        this.selected = Constants.ShopItems.health;
        this.itemDescriptionParent.SetActive(true);
        this.shopWelcomeParent.SetActive(false);
        this.title_itemDescription.text = "Castles Front Gate Strength";
        this.description_itemDescription.text = "Add 5 notches to front gate strength.";
        this.cost_itemDescription.text = "Cost " + this.itmesCost[0];
        this.quantity_itemDescription.text = "You have: " + RecordsManager.instance.GetShopItems[0];
        this.selectedShopItem = 0;
    }

    private void Click_SunBurnUIItem()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        this.selected = Constants.ShopItems.sunBurn;
        this.itemDescriptionParent.SetActive(true);
        this.shopWelcomeParent.SetActive(false);
        this.title_itemDescription.text = "Sunburn";
        this.description_itemDescription.text = "Add an extra Sunburn shot to level.";
        this.cost_itemDescription.text = "Cost " + this.itmesCost[1];
        this.quantity_itemDescription.text = "You have: " + RecordsManager.instance.GetShopItems[1];
        this.selectedShopItem = 1;
    }

    private void Click_NeighborsUIItem()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        this.selected = Constants.ShopItems.neighbors;
        this.itemDescriptionParent.SetActive(true);
        this.shopWelcomeParent.SetActive(false);
        this.title_itemDescription.text = "Neighbors";
        this.description_itemDescription.text = "Adds a set of neighbors.";
        this.cost_itemDescription.text = "Cost " + this.itmesCost[3];
        this.quantity_itemDescription.text = "You have: " + RecordsManager.instance.GetShopItems[3];
        this.selectedShopItem = 3;
    }

    private void Click_SilverCoinsUIItem()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        this.selected = Constants.ShopItems.silverCoins;
        this.itemDescriptionParent.SetActive(true);
        this.shopWelcomeParent.SetActive(false);
        this.title_itemDescription.text = "Silver Coins";
        this.description_itemDescription.text = "100 extra coins to build more or better towers.";
        this.cost_itemDescription.text = "Cost " + this.itmesCost[2];
        this.quantity_itemDescription.text = "You have: " + RecordsManager.instance.GetShopItems[2];
        this.selectedShopItem = 2;
    }
    #endregion

}
