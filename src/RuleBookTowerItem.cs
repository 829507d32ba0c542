/*
 * Tower counterpart of the enemy rule book entry. On enable it shows a blocked or real icon
 * depending on whether level unlockOnLevel is unlocked, and keeps a new label up until the next
 * level is unlocked. On click it passes stats to the rule book manager. Stats are built once from
 * tower data looked up by realName, scaled by the upgrade at index updateLevel.
 */
using UnityEngine;

public class RuleBookTowerItem : MonoBehaviour
{

    public string realName;
    public string _name;
    public string description;
    public string largeIconName;
    public int unlockOnLevel;
    /// <summary>
    /// Index into the tower's upgrades list whose modifier scales the shown attack and, for
    /// ProtectorGun, health.
    /// </summary>
    public int updateLevel;
    public GameObject newLabel;

    private tk2dSprite sprite;
    private tk2dUIItem UIItem;
    private string originalIcon;

    private float heart;
    private float speed;
    private float attack;
    private bool uiSet;
    private TowerData myData;
    
    void Awake()
    {

        this.sprite = this.GetComponent<tk2dSprite>();
        this.UIItem = this.GetComponent<tk2dUIItem>();
        this.originalIcon = sprite.CurrentSprite.name;
    }
    void OnEnable()
    {

        if (this.unlockOnLevel == 10)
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
            // Clearing uiSet lets a later enable, after the level unlocks, add the handler back
            // once.
            this.UIItem.OnClick -= Click;
            this.uiSet = false;
            this.newLabel.SetActive(false);
        }
        else if (this.uiSet == false)
        {
            if (this.unlockOnLevel != 10 && RecordsManager.instance.Get_FirstIsland_LevelUnlocked(this.unlockOnLevel + 1))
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

        if (this.myData == null)
        {
            this.myData = JsonDataManager.instance.GetTowerData(this.realName);
            
            // Only ProtectorGun shows a health value, taken from soldier health times the upgrade
            // modifier; other towers show 0.
            if (this.realName == "ProtectorGun")
            {
                this.heart = JsonDataManager.instance.GetSoldierData.health * this.myData.upgrades[this.updateLevel].modifier;
            }
            else
            {
                this.heart = 0;
            }

            // Example: damage 10 with a modifier of 1.5 shows 15 attack; speed is the unscaled
            // rate of fire.
            this.attack = this.myData.damage * this.myData.upgrades[this.updateLevel].modifier;
            this.speed = this.myData.rateOfFire;
            
        }
    }

    public void Click()
    {
        RuleBookManager.instance.SetTowerInfo(this.largeIconName, this._name, this.description, this.heart, this.attack, this.speed);
    }
}
