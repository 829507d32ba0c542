/*
 * Wires the second island's level map once that island has been bought. For each of its ten levels
 * that the records report unlocked, it adds a click handler, hides the level item's renderer and
 * shows the matching icon object. Each handler opens the popup held by the LevelSelectorManager on
 * the same object, with a fixed title, description and level number. Every handler passes island
 * 2, so the popup starts a level on this island.
 */
using UnityEngine;


public class SecondIsland_LevelSelectorManager : MonoBehaviour {

    /// <summary>
    /// Both arrays are read at indices 0 to 9, one per level, so each needs an entry for every
    /// level that can be unlocked.
    /// </summary>
    public tk2dUIItem[] levels;
    public GameObject[] iconsLevels;
    private LevelSelectorManager mainManager;
    
    void Start()
    {
        // Taken before the records check so handlers can reach the popup; the component must sit
        // on this same object or the handlers have no popup to open.
        this.mainManager = this.GetComponent<LevelSelectorManager>();
        if (RecordsManager.instance ==null)
        {
            // Without a records instance the map is left unwired, so no level responds to clicks.
            return;
        }
        // An island not yet bought stays unwired here; SetUIItemsBehaviours is public and can be
        // called later.
        if (RecordsManager.instance.SecondIslandBought == true)
        {
            this.SetUIItemsBehaviours();    
        }
    }

    /// <summary>
    /// Only adds wiring: locked levels keep their default look and no handler is removed, and each
    /// call adds another subscription for every unlocked level.
    /// </summary>
    public void SetUIItemsBehaviours() {
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(1))
        {
            this.levels[0].OnClick += ClickOnLevel1;
            // The item's own sprite is hidden and the separate icon object is shown in its place;
            // the item's collider is untouched, so it still takes the click.
            this.levels[0].renderer.enabled = false;
            this.iconsLevels[0].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(2))
        {
            this.levels[1].OnClick += ClickOnLevel2;
            this.levels[1].renderer.enabled = false;
            this.iconsLevels[1].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(3))
        {
            this.levels[2].OnClick += ClickOnLevel3;
            this.levels[2].renderer.enabled = false;
            this.iconsLevels[2].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(4))
        {
            this.levels[3].OnClick += ClickOnLevel4;
            this.levels[3].renderer.enabled = false;
            this.iconsLevels[3].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(5))
        {
            this.levels[4].OnClick += ClickOnLevel5;
            this.levels[4].renderer.enabled = false;
            this.iconsLevels[4].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(6))
        {
            this.levels[5].OnClick += ClickOnLevel6;
            this.levels[5].renderer.enabled = false;
            this.iconsLevels[5].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(7))
        {
            this.levels[6].OnClick += ClickOnLevel7;
            this.levels[6].renderer.enabled = false;
            this.iconsLevels[6].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(8))
        {
            this.levels[7].OnClick += ClickOnLevel8;
            this.levels[7].renderer.enabled = false;
            this.iconsLevels[7].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(9))
        {
            this.levels[8].OnClick += ClickOnLevel9;
            this.levels[8].renderer.enabled = false;
            this.iconsLevels[8].SetActive(true);
        }
        if (RecordsManager.instance.Get_SecondIsland_LevelUnlocked(10))
        {
            this.levels[9].OnClick += ClickOnLevel10;
            this.levels[9].renderer.enabled = false;
            this.iconsLevels[9].SetActive(true);
        }



    }


    private void ClickOnLevel1() {
        string title = "Sinister Shores";
        string level = "Level 1";
        string description = "Congratulations!  You've made it to the new island??? How long will you last?";
        // Passes level number 1 and island 2; the popup keeps both and hands them to the scene
        // manager when a difficulty is picked.
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 1, 2);
    }

    private void ClickOnLevel2()
    {
        string title = "Terrible Temple";
        string level = "Level 2";
        string description = "Dry off your weapons from the last battle at the beach, and get them ready for the next battles!";
        // Same pattern as level 1: only the texts and the level number change, and the island
        // stays 2.
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 2, 2);

    }
    private void ClickOnLevel3()
    {
        string title = "Dark Dungeon";
        string level = "Level 3";
        string description = "Afraid of dark and damp places? If so, you will not do well here!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 3, 2);
    }

    private void ClickOnLevel4()
    {
        string title = "Bad Bridges";
        string level = "Level 4";
        string description = "It would actually be a good thing if these bridges collapsed and went away!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 4, 2);
    }

    private void ClickOnLevel5()
    {
        string title = "Defiant Desert";
        string level = "Level 5";
        string description = "This place cannot be defeated??? Or can it?";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 5, 2);
    }

    private void ClickOnLevel6()
    {
        string title = "Rude Ranch";
        string level = "Level 6";
        string description = "The least hospitable ranch on the face of the planet!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 6, 2);
    }

    private void ClickOnLevel7()
    {
        string title = "Shady Snows";
        string level = "Level 7";
        string description = "These are nothing like happy holiday snowfalls!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 7, 2);
    }

    private void ClickOnLevel8()
    {
        string title = "Angry Abodes";
        string level = "Level 8";
        string description = "Best to stay away from these awful neighbors???";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 8, 2);
    }

    private void ClickOnLevel9()
    {
        string title = "Bonebridge";
        string level = "Level 9";
        string description = "It's a good thing that only the creatures have to cross these!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 9, 2);
    }

    private void ClickOnLevel10()
    {
        string title = "Cruel Chasms";
        string level = "Level 10";
        string description = "Watch your step on this level, and you'll be victorious!!!!!!!!";
        this.mainManager.popUpMenu.ShowPopUp(title, description, level, 10, 2);
    }

}
