/*
 * Unlocks the ten level buttons of the first island on the map screen and opens a level popup when
 * one is tapped. On Start it asks RecordsManager, level by level, whether levels 1 to 10 are
 * unlocked. For each unlocked level it subscribes a click handler to the matching tk2dUIItem,
 * hides that item's renderer and activates the matching icon. Each handler builds a title, a
 * "Level N" label and a story text and passes them, with the level number and island 1, to the
 * popup held by the LevelSelectorManager on the same GameObject. Levels that are not unlocked keep
 * their scene look and get no handler.
 */
using UnityEngine;

public class FirstIsland_LevelSelectorManager : MonoBehaviour 
{
    /// <summary>
    /// Level n's button sits at index n - 1, and Start reads indexes 0 to 9, so the array needs an
    /// entry for every unlocked level up to index 9.
    /// </summary>
    public tk2dUIItem[] levels;
    /// <summary>
    /// Runs parallel to levels: the icon at the same index is activated when that level unlocks.
    /// </summary>
    public GameObject[] iconsLevels;
    /// <summary>
    /// Taken with GetComponent in Start, so this component expects a LevelSelectorManager on its
    /// own GameObject; every click handler reaches the popup through it.
    /// </summary>
    private LevelSelectorManager mainManager;

	// Use this for initialization
	void Start () 
    {
        mainManager = GetComponent<LevelSelectorManager>();

        // Without a RecordsManager nothing is unlocked here: every button keeps its scene look and
        // none gets a click handler, even though mainManager is already set above.
        if(RecordsManager.instance == null)
        {
            return;
        }

        // Each block below follows one pattern: level n checks Get_FirstIsland_LevelUnlocked(n)
        // and touches index n - 1, so level 1 uses levels[0] and iconsLevels[0]. The checks are
        // independent of one another, so a later level is shown whenever its own check passes.
        if(RecordsManager.instance.Get_FirstIsland_LevelUnlocked(1))
        {
            // The handler is subscribed only inside the unlock check, which is what leaves locked
            // buttons without any click response. Start runs once, so each handler is added at
            // most once.
            levels[0].OnClick += ClickOnLevel1;
            // The item's own renderer is hidden and the icon activated on the next line supplies
            // the visual instead.
            levels[0].renderer.enabled = false;
            iconsLevels[0].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(2))
        {
            levels[1].OnClick += ClickOnLevel2;
            levels[1].renderer.enabled = false;
            iconsLevels[1].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(3))
        {
            levels[2].OnClick += ClickOnLevel3;
            levels[2].renderer.enabled = false;
            iconsLevels[2].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(4))
        {
            levels[3].OnClick += ClickOnLevel4;
            levels[3].renderer.enabled = false;
            iconsLevels[3].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(5))
        {
            levels[4].OnClick += ClickOnLevel5;
            levels[4].renderer.enabled = false;
            iconsLevels[4].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(6))
        {
            levels[5].OnClick += ClickOnLevel6;
            levels[5].renderer.enabled = false;
            iconsLevels[5].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(7))
        {
            levels[6].OnClick += ClickOnLevel7;
            levels[6].renderer.enabled = false;
            iconsLevels[6].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(8))
        {
            levels[7].OnClick += ClickOnLevel8;
            levels[7].renderer.enabled = false;
            iconsLevels[7].SetActive(true);
        }
        
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(9))
        {
            levels[8].OnClick += ClickOnLevel9;
            levels[8].renderer.enabled = false;
            iconsLevels[8].SetActive(true);
        }
        
        // Level 10 is the last level checked; a further level would need its own block here and
        // its own handler below.
        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(10))
        {
            levels[9].OnClick += ClickOnLevel10;
            levels[9].renderer.enabled = false;
            iconsLevels[9].SetActive(true);
        }
	}

    #region Click del Level

    /// <summary>
    /// OnClick is subscribed with parameterless methods, so the level number cannot be passed in
    /// and is written into each handler instead.
    /// </summary>
    void ClickOnLevel1()
    {
        string name = "New Forest";

        string desc = "Level 1";
        string description = "You find yourself in a forest but it's not the kind of forest you'll see Little Red Riding Hood skipping through. This forest is a creepy one, enough to send chills through your spine. Suddenly, you feel yourself shiver as the wind passes you. The air smells of war. A war that is about to start between you and the evil lurkers of the forest. You have to do whatever it takes to protect your home from being destroyed!";

        // ShowPopUp gets the title first, then the long story text, then the short "Level 1"
        // label, then level 1 and island 1; the story is passed before the label even though the
        // label variable is declared first.
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 1, 1);
    }
    void ClickOnLevel2()
    {
        string name = "Evil Forest";

        string desc = "Level 2";
        string description = "You are still not out of the woods yet! Take a deep breath and try to relax... You are on top of your castle, looking at what appear to be ants making their way towards you. Well, those ants aren't actually ants. They're more creatures that want in to your home!";

        // Same argument order as level 1; only the texts and the level number 2 change, and the
        // island stays 1.
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 2, 1);
    }
    void ClickOnLevel3()
    {
        string name = "Tainted River";

        string desc = "Level 3";
        string description = "Don't let the calm waters lull you into relaxation just yet!  It's been two long days of battling and it doesn't look like the monsters will stop attacking anytime soon. You looked over to the waterfall that was at the end of the river. You wish it was always like this, peaceful. You only have a few more minutes until the monsters attack. For two days you've studied their every move and when they attack. The past days have been tiring but you know you have to do everything you can to continue on!";

        mainManager.popUpMenu.ShowPopUp(name, description, desc, 3, 1);
    }
    void ClickOnLevel4()
    {
        string name = "Mischievous Mountain";

        string desc = "Level 4";
        string description = "After 3 days of preparation, you are starting to become a pro! Watch out for new evils appearing soon...";

        // The number 4 here must agree with the unlock check Get_FirstIsland_LevelUnlocked(4) that
        // hooked this handler to levels[3].
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 4, 1);
    }
    void ClickOnLevel5()
    {
        string name = "Snow of Sorrow";

        string desc = "Level 5";
        string description = "On day 5, You find yourself defending the path on a snowy mountain. You rub your hands together for warmth. Good thing you have thick clothes under your armor! You look around and realize the only thing you have to be happy about is that you don't have to be in that creepy forest anymore!";

        mainManager.popUpMenu.ShowPopUp(name, description, desc, 5, 1);
    }
    void ClickOnLevel6()
    {
        string name = "Sinister Storms";

        string desc = "Level 6";
        string description = "Weather this patch of bad weather and you'll be 3 days from home!";

        // The "Level 6" label string and the number 6 passed to ShowPopUp are separate values, so
        // changing one does not change the other.
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 6, 1);
    }
    void ClickOnLevel7()
    {
        string name = "Malicious Lava";

        string desc = "Level 7";
        string description = "You now find yourself on a path that will introduce the most evil and powerful creatures in the game!";

        mainManager.popUpMenu.ShowPopUp(name, description, desc, 7, 1);
    }
    void ClickOnLevel8()
    {
        string name = "Harmful Hills";

        string desc = "Level 8";
        string description = "Day 8 looks like it's going to be a great day!  But looks can be massively deceiving!";

        mainManager.popUpMenu.ShowPopUp(name, description, desc, 8, 1);
    }
    void ClickOnLevel9()
    {
        string name = "Flagitious Fields";

        string desc = "Level 9";
        string description = "One day left after this one....  Make it count.   Practice your final strategies now... The very worst is yet to come.....";

        // Level 9 popup on island 1, reached only through levels[8] once level 9 is unlocked.
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 9, 1);
    }
    void ClickOnLevel10()
    {
        string name = "Your Dwelling!";

        string desc = "Level 10";
        string description = "This is it! Congratulations on making it this far....  Are you ready for the final evils??";

        // Final handler: level 10 on island 1, reached only through levels[9] once level 10 is
        // unlocked.
        mainManager.popUpMenu.ShowPopUp(name, description, desc, 10, 1);
    }

    #endregion
}
