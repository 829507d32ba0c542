/*
 * Runs the main menu. Start plays the title and skull animations, starts the welcome music and
 * sets the sound and music toggles from the sound manager's mute flags. Update advances two timers
 * and replays each animation when its timer passes its interval, then picks a new interval. Each
 * listener method plays a click sound first and then does one thing: flip a mute flag, share to a
 * social network, load the level selector, open the rule book, or swap the menu and credits pivots
 * with matching music.
 */
using UnityEngine;

public class MainMenuGUIManager : MonoBehaviour
{
    public GameObject mainMenuPivot;
    public GameObject creditsPivot;
    public tk2dSpriteAnimator gameTitleAnimator;
    public tk2dSpriteAnimator skullAnimator;
    public tk2dUIToggleButton soundToggleButton;
    public tk2dUIToggleButton musicToggleButton;
    /// <summary>
    /// Seconds since each animation last replayed; Update adds the frame time and resets a timer to
    /// 0 when it fires.
    /// </summary>
    private float titleTimer;
    private float skullTimer;
    private float titleTime;
    private float skullTime;

	
    void Start()
    {
        // Both bounds are 5, so the title interval is always 5 seconds.
        this.titleTime = Random.Range(5, 5);
        this.skullTime = Random.Range(10, 5);
        this.gameTitleAnimator.Play();
        this.skullAnimator.Play();

        SoundManager.instance.PlayMusic("Welcome Music", true, true); 

        // Toggles show the inverse of the mute flags, so an unmuted channel shows as on.
        this.soundToggleButton.IsOn = !SoundManager.instance.SoundMuted;
        this.musicToggleButton.IsOn = !SoundManager.instance.MusicMuted;
    }

	void Update(){
		
		this.titleTimer += Time.deltaTime;
		this.skullTimer += Time.deltaTime;
		// Strict comparison, then reset to 0: any time beyond the interval is dropped, not carried
		// into the next cycle.
		if(this.titleTimer > this.titleTime){

			this.titleTimer = 0;
            this.gameTitleAnimator.Play();
			//Set new interval
            this.titleTime = Random.Range(5, 5);
		}
		if(this.skullTimer > this.skullTime){
			
			this.skullTimer = 0;
            this.skullAnimator.Play();
			//Set new interval
            this.skullTime = Random.Range(10, 5);
		}
	}


    #region UIItems listeners
    private void Toggle_MainMenu_Music()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        // Only the stored flag is flipped; the toggle's IsOn was seeded from it in Start and is
        // not written here.
        SoundManager.instance.MusicMuted = !SoundManager.instance.MusicMuted;
    }

    private void Toggle_MainMenu_Sound()
    {
        SoundManager.instance.PlaySound("Button Click 2");
        SoundManager.instance.SoundMuted = !SoundManager.instance.SoundMuted;

    }

    private void Button_MainMenu_Facebook()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        SocialNetworking.instance.ShareOnFacebook("http://www.publisher.example",
                                                  "Defend your dwelling!",
                                                  "http://www.ebooks.example/s/share-facebook_Play.png",
                                                  "I'm playing Defend Your Dwelling!");
    }

    private void Button_MainMenu_Twitter()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        SocialNetworking.instance.PostOnTwitter("I'm playing Defend Your Dwelling!");
    }

    private void Button_MainMenu_Play()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        SceneManager.instance.LoadLevelSelector(false);
    }

    private void Button_OpenCredits()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        this.mainMenuPivot.SetActive(false);
        this.creditsPivot.SetActive(true);
        SoundManager.instance.PlayMusic("Credits Roll", true, true); 
    }

    private void Button_CloseCredits()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        this.mainMenuPivot.SetActive(true);
        this.creditsPivot.SetActive(false);
        SoundManager.instance.PlayMusic("Welcome Music", true, true); 
    }

    private void Button_OpenRuleBook()
    {
        SoundManager.instance.PlaySound("Button Click 1");
        RuleBookManager.instance.ShowRuleBook();
    }

    #endregion
}
