/*
 * Keeps one enemy entry of the rule book in step with first-island progress each time it is
 * enabled and, when clicked, sends its stats to the rule book manager. If level unlockOnLevel is
 * locked, the entry shows a blocked icon, loses its click handler and hides its new label.
 * Otherwise it gets its own icon and handler back and shows the label until the next level is
 * unlocked. Stats are read once from JSON data keyed by the object's name.
 */
using UnityEngine;

public class RuleBookEnemyItem : MonoBehaviour {

    public string _name;
    public string description;
    public string largeIconName;
    public int unlockOnLevel;
    public bool fly;
    public GameObject newLabel;

    private tk2dSprite sprite;
    private tk2dUIItem UIItem;
    private string originalIcon;

    private float heart;
    private float speed;
    private float attack;
    private bool uiSet;
    private EnemyData myData;

    void Awake()
    {

        this.sprite = this.GetComponent<tk2dSprite>();
        this.UIItem = this.GetComponent<tk2dUIItem>();
        this.originalIcon = sprite.CurrentSprite.name;
    }
    void OnEnable()
    {

        // Level 10 has no next level to check, so the label is shown; the lock check below can
        // still hide it.
        if (this.unlockOnLevel ==10)
        {
            this.newLabel.SetActive(true);
        }
        else if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(this.unlockOnLevel + 1))
        {
            this.newLabel.SetActive(false);
        }
        else
        {
            this.newLabel.SetActive(true);
        }

        if (RecordsManager.instance.Get_FirstIsland_LevelUnlocked(this.unlockOnLevel) == false)
        {
            this.sprite.SetSprite("rulebook_icon blocked");
            this.UIItem.OnClick -= Click;
            this.uiSet = false;
            this.newLabel.SetActive(false);
        }
        else if (this.uiSet == false)
        {
            if (this.unlockOnLevel != 10 &&  RecordsManager.instance.Get_FirstIsland_LevelUnlocked(this.unlockOnLevel + 1))
            {
                this.newLabel.SetActive(false);
            }
            else
            {
                this.newLabel.SetActive(true);
            }
            this.sprite.SetSprite(this.originalIcon);
            this.UIItem.OnClick += Click;
            this.uiSet = true;
        }

        if (this.myData ==null)
        {
            this.myData = JsonDataManager.instance.GetEnemyData(this.gameObject.name);
            this.heart = myData.health;
            this.speed = myData.speed;
            this.attack = myData.attack;
        }
    }

    public void Click()
    {
        RuleBookManager.instance.SetEnemyInfo(this.largeIconName, this._name, this.description,this.heart,this.attack , this.speed,this.fly);
    }
}
