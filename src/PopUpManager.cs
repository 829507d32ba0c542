/*
 * Shows a level popup over a dark screen and starts the chosen level. ShowPopUp stores the level
 * and island, fades the dark screen in, enables its collider and fills the three texts, then a
 * coroutine sizes the scroll area at the end of the frame. Choosing a difficulty in the toggle
 * group stores it and loads the level through the scene manager straight away.
 */
using UnityEngine;
using System.Collections;

public class PopUpManager : MonoBehaviour{
	
	public GameObject popUpParent;
	public tk2dTextMesh popUpTitle;
	public tk2dTextMesh popUpDescription;
	public tk2dTextMesh popUpLevel;
    public GameObject popUpDarkScreen;
    public tk2dUIToggleButtonGroup toggleButtonGroup;
    public tk2dUIScrollableArea popupScrollableArea;
	/// <summary>
	/// Keeps its enum default until the toggle group reports index 0, 1 or 2; any other index
	/// leaves it unchanged.
	/// </summary>
	private Constants.Difficult difficultSelected;
	private int levelSelected = -1;
	private int islandToPlay;

    void Start()
    {
        popUpDarkScreen.SetActive(true);
    }
	
	public void ShowPopUp(string title, string description,string level, int selected, int island){
		levelSelected = selected;
		islandToPlay = island;
        SoundManager.instance.PlaySound("Button Click 1");
		iTween.FadeTo(popUpDarkScreen,iTween.Hash("alpha",1,"time",0.2f));
        popUpDarkScreen.collider2D.enabled = true;
		popUpParent.SetActive(true);
		popUpTitle.text = title;
		popUpDescription.text = description;
		popUpLevel.text = level;
        popUpDescription.maxChars = popUpDescription.NumTotalCharacters();
        StartCoroutine(SetContentLenght());
	}

    private IEnumerator SetContentLenght() {
        // Measuring after the end of the frame lets the new description settle first, so the
        // content length matches it.
        yield return new WaitForEndOfFrame();
        this.popupScrollableArea.ContentLength = popupScrollableArea.MeasureContentLength();
    }
	
    private void HidePopUp()
    {
        iTween.FadeTo(popUpDarkScreen, iTween.Hash("alpha", 0, "time", 0.2f));
        popUpDarkScreen.collider2D.enabled = false;
        popUpParent.SetActive(false);
    }
	
    private void PopUp_Start_Button()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        SceneManager.instance.LoadLevel(this.levelSelected, this.difficultSelected, this.islandToPlay);

    }

    private void PopUp_ToggleGroup_OnChange()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        switch (this.toggleButtonGroup.SelectedIndex)
        {
            case 0: this.difficultSelected = Constants.Difficult.easy; break;
            case 1: this.difficultSelected = Constants.Difficult.medium; break;
            case 2: this.difficultSelected = Constants.Difficult.hard; break;

        }
        this.PopUp_Start_Button();
    }
}
