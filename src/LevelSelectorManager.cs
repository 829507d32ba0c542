/*
 * Drives the map screen that switches between two islands by sailing a boat between them. Start
 * fixes the on- and off-screen positions, starts the map music, sets up the shop and shows the
 * island that RecordsManager reports as last played. Button_Boat tweens the boat, both islands and
 * the moon toward the other island with iTween and flips actualIsland at once. CompleteTransition,
 * fired by the second island's tween, clears the transition flag, turns the boat sprite and
 * decides whether the "new levels" text or the second island's buy popup is shown.
 */
using UnityEngine;

public class LevelSelectorManager : MonoBehaviour 
{
    public ShopMenuManager shopMenu;
    public PopUpManager popUpMenu;
    public NewIslandPopUp newIslandPopUp;
    public SecondIsland_LevelSelectorManager secondIslandManager;

    public GameObject firstIslandGO;
    public GameObject secondIslandGO;
    public GameObject moonGO;
    public GameObject newLevelsText;

    public GameObject boatGO;
    public tk2dSprite boatSprite;
    public Transform boatLeftPivot;
    public Transform boatRightPivot;

    /// <summary>
    /// Islands slide sideways: the first leaves to x = -13 and the second to x = 13, both dropping
    /// to y = -2, while the island in view sits at the local origin.
    /// </summary>
    private Vector3 firstIslandOnScreenVector;
    private Vector3 firstIslandOutScreenVector;
    private Vector3 secondIslandOnScreenVector;
    private Vector3 secondIslandOutScreenVector;

    private Vector3 moonFirstIslandVector;
    private Vector3 moonSecondIslandVector;

    /// <summary>
    /// Holds 1 or 2 for the island in view. It is set at the start of a boat trip, so it already
    /// names the destination; it stays 0 until ShowFirstIsland or ShowSecondIsland runs.
    /// </summary>
    private int actualIsland;

    /// <summary>
    /// True from a boat tap until CompleteTransition runs, so taps during the two-second move are
    /// ignored.
    /// </summary>
    private bool onTransition;

	// Use this for initialization
	void Start () 
    {
        firstIslandOnScreenVector = Vector3.zero;
        firstIslandOutScreenVector = new Vector3(-13f, -2.0f, 0);

        secondIslandOnScreenVector = Vector3.zero;
        secondIslandOutScreenVector = new Vector3(13,-2.0f,0);

        moonFirstIslandVector = new Vector3(-4f, 2.84f, -0.1f);
        moonSecondIslandVector = new Vector3(-2.351493f, 2.930577f, -0.1f);

        // Looping, with override on, so the first music source is replaced even if it is already
        // playing.
        SoundManager.instance.PlayMusic("Map Screen", true, true);

        shopMenu.ConfigShop();

        // The "new levels" hint shows only while the second island has not been bought.
        if (RecordsManager.instance.SecondIslandBought)
        {
            newLevelsText.SetActive(false);
        }
        else
        {
            newLevelsText.SetActive(true);
        }

        // Any value other than 1 or 2 leaves actualIsland at 0 and keeps the layout placed in the
        // scene.
        switch (RecordsManager.instance.LastPlayedIsland)
        {
            case 1:
                ShowFirstIsland();
                break;
            case 2:
                ShowSecondIsland();
                break;
            default:
                break;
        }
	}

    private void Button_GoToMainMenu()
    {
        SceneManager.instance.LoadMainMenu();
    }

    public void LevelSelector_OpenShop_Button()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        shopMenu.OpenShopMenu();
    }

    void ShowFirstIsland()
    {
        actualIsland = 1;
        // A negative x scale mirrors the boat sprite horizontally; the second island uses +0.5, so
        // the two islands show opposite facings.
        boatSprite.scale = new Vector3(-0.5f, 0.5f, 1);
        boatGO.transform.position = boatRightPivot.position;
        moonGO.transform.localPosition = moonFirstIslandVector;
        firstIslandGO.transform.localPosition = firstIslandOnScreenVector;
        secondIslandGO.transform.localPosition = secondIslandOutScreenVector;
    }

    void ShowSecondIsland()
    {
        actualIsland = 2;
        boatSprite.scale = new Vector3(0.5f, 0.5f, 1);
        moonGO.transform.localPosition = moonSecondIslandVector;
        boatGO.transform.position = boatLeftPivot.position;
        firstIslandGO.transform.localPosition = firstIslandOutScreenVector;
        secondIslandGO.transform.localPosition = secondIslandOnScreenVector;
    }

    public void Button_Boat()
    {
        // Re-entry guard: a tap while the tweens are running does nothing.
        if (onTransition)
        {
            return;
        }
        onTransition = true;

        if (actualIsland == 1)
        {
            // actualIsland switches before the tweens start, so CompleteTransition sees the
            // destination.
            actualIsland = 2;
            newLevelsText.SetActive(false);
            // The boat takes 1.5 s and the islands and moon take 2 s. Only the second island's
            // tween calls CompleteTransition on this object, so it runs once per trip, after the
            // slowest move.
            iTween.MoveTo(boatGO, iTween.Hash("position", boatLeftPivot.position, "time", 1.5f));
            iTween.MoveTo(firstIslandGO, iTween.Hash("position", firstIslandOutScreenVector, "time", 2f, "islocal", true));
            iTween.MoveTo(moonGO, iTween.Hash("position", moonSecondIslandVector, "time", 2f, "islocal", true));
            iTween.MoveTo(secondIslandGO, iTween.Hash("position", secondIslandOnScreenVector, "time", 2.0f, "islocal", true, "oncomplete", "CompleteTransition", "oncompletetarget", gameObject));
        }
        else if (actualIsland == 2)
        {
            actualIsland = 1;
            
            // The buy popup is hidden as soon as the boat leaves the second island, not after it
            // arrives.
            newIslandPopUp.HideNewIslandPopUp();
            iTween.MoveTo(boatGO, iTween.Hash("position", boatRightPivot.position, "time", 1.5f));
            iTween.MoveTo(firstIslandGO, iTween.Hash("position", firstIslandOnScreenVector, "time", 2, "islocal", true));
            iTween.MoveTo(moonGO, iTween.Hash("position", moonFirstIslandVector, "time", 2, "islocal", true));
            iTween.MoveTo(secondIslandGO, iTween.Hash("position", secondIslandOutScreenVector, "time", 2.0f, "islocal", true, "oncomplete", "CompleteTransition", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Runs once per trip from the second island's tween. The boat's facing is set here, so during
    /// the trip the sprite keeps its old facing.
    /// </summary>
    void CompleteTransition()
    {
        onTransition = false;
        
        if (actualIsland == 1)
        {
            if(RecordsManager.instance.SecondIslandBought)
            {
                newLevelsText.SetActive(false);
            }
            else
            {
                newLevelsText.SetActive(true);
            }
            boatSprite.scale = new Vector3(-0.5f, 0.5f, 1);
        }
        else if (actualIsland == 2)
        {
            // Arriving at a second island that has not been bought opens the buy popup; the hint
            // text was already hidden when the trip began.
            if (!RecordsManager.instance.SecondIslandBought)
            {
                newIslandPopUp.ShowNewIslandPopUp();
            }
            boatSprite.scale = new Vector3(0.5f, 0.5f, 1);
        }
    }
}
