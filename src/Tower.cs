/*
 * Tower is the base MonoBehaviour for towers. Init copies stats from TowerData and subscribes
 * Tower_Update, Pause and Resume to GameManager events. Each update then runs a Constructing,
 * Idle, Attaking state machine and refreshes the upgrade button. Targets come from physics
 * overlaps on the enemy layers and are ranked by GetFarAwayEnemy, while subclasses override
 * DoAttack to fire. Click toggles an iTween-animated menu whose Update and Refund items route to
 * OnChildClick, upgrades scale range and damage by each level's modifier, and the event handlers
 * are removed on refund and in OnDestroy.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{

	protected enum State
	{

		Constructing, 
		Idle,
		Attaking,

	}

	/**
	 * 
	 * This variables shouldn't change,only the tower or its upgrades.
	 * 
	 */
	protected float attack;
	public float areaOfAttack;
	protected float rateOfFire;
	protected float timeToBuild;
	public GameObject confirmTick;
	protected int cost;
	
	//UI info
	protected int destroyRefund;
	
	public Transform attackPoint1;
	public tk2dSprite baseSprite; 
	public tk2dSprite attackAreaSprite;
	public tk2dSprite upgradeAreaSprite;
	public tk2dClippedSprite constructingBar;
	
	public string availableSpriteName;
	public string blockedSpriteName;
	
	
	public tk2dTextMesh upgradePrice;
	
	/// <summary>
	/// While set, this tower is listed in the enemy's towersAttacking list; GoToIdle and the range
	/// checks remove it.
	/// </summary>
	protected Enemy enemyAttacking;

	/// <summary>
	/// Shared by build progress and firing cadence; Constructing zeroes it when the build ends so
	/// attacks start from 0.
	/// </summary>
	protected float timer;

	protected TowerData towerData;
	
	protected bool openMenu = false;
	
	protected int upgradeLevel;
	
	/// <summary>
	/// Last coin count seen; CheckIfTowerCanUpdate only re-evaluates the upgrade button when
	/// GameManager's coins differ from it.
	/// </summary>
	protected float coins;
	
	protected int enemiesLayersMask;
	
	
	protected float updateModifierValue;
	
	public GameObject menuGO;
	
	public GameObject towerSpot;
	
	protected int maxLevelUpdate;
	/// <summary>
	/// Indexed by upgradeLevel, so it needs an entry for every level up to maxLevelUpdate.
	/// </summary>
	public float[] yLocalPositionUpgrades;
	
	protected State state;
	
	protected Collider[] colliders;
	
	public AudioClip weakAttackClip;
	public AudioClip strongAttackClip;
	
	
	public AudioClip buildClip;
	
	/// <summary>
	/// True while OnChildClick is subscribed to updateUIItem through the affordable branch, which
	/// keeps that branch from adding it twice.
	/// </summary>
	protected bool uiItemSet = false;
	
	/// <summary>
	/// Set by CloseMenu and cleared by EndOfTransition; while true, OnChildClick ignores clicks.
	/// </summary>
	protected bool onTransition = false;
	
	public tk2dUIItem updateUIItem;
	
	public GameObject updateCloud;
	
	public tk2dUIItem refundUIItem;
	
	public tk2dSpriteAnimator[] cloudSpriteAnimator;
	
	public Animation[] iconsAnimations;

	protected bool selected = false;

	public virtual void Init (TowerData data, GameObject originalSpot, int maxUpdateLevel)
	{
		
		PlayClip(buildClip);

		state = State.Constructing;
		
		attack = data.damage;
		areaOfAttack = data.areaOfAttack;
		
		rateOfFire = data.rateOfFire;
		timeToBuild = data.timeToBuild;
		
		maxLevelUpdate = maxUpdateLevel;
		
		towerSpot = originalSpot;
		
		cost = data.cost;
		destroyRefund = data.destroyRefund;
		towerData = data;
		
		upgradeLevel = 0;
		

		GameManager.Updates += Tower_Update;
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
		timer = 0f;
		
		// The level-0 modifier scales only the range indicator here; areaOfAttack itself keeps the
		// unscaled data value until the first upgrade.
		updateModifierValue = data.upgrades[upgradeLevel].modifier;
		
		attackAreaSprite.scale = Vector3.one*towerData.areaOfAttack*updateModifierValue;
		
		// Bit mask that makes every overlap query find both ground and flying enemy layers.
		enemiesLayersMask = 1<<Constants.Layers.ENEMIES | 1<<Constants.Layers.FLYING_ENEMIES;
		
	}


	public virtual void Pause ()
	{
		// Unsubscribing halts the state machine, build timer included, until Resume subscribes
		// again.
		GameManager.Updates -= Tower_Update;
		
		PauseClip();
	}
	
	public virtual void Resume ()
	{
		GameManager.Updates += Tower_Update;


		ResumeClip();
	}

	#region Tower state machine
	//State machine
	public virtual void Tower_Update ()
	{
		switch (state)
		{
		case State.Constructing:

				Constructing ();
			
			break;
		case State.Idle:

				Idle ();
			
			break;
		case State.Attaking:
			// A target that leaves range is dropped through GoToIdle, and Idle picks a new one on
			// a later update.
			if(CheckIfIsInRange(enemyAttacking))
			{
				DoAttack();
				
			}else
			{
				GoToIdle();
			}
			
			break;
		}
		
		
		// Runs on every update, whatever the state.
		CheckIfTowerCanUpdate();
		
	}

	public virtual void GoToIdle ()
	{
		state = State.Idle;
		enemyAttacking.towersAttacking.Remove (this);
		enemyAttacking = null;
	}


	protected void CheckIfTowerCanUpdate()
	{
		if(openMenu)
		{
			if(coins != GameManager.instance.Coins)
			{
				coins = GameManager.instance.Coins;
				
				// Example: next cost 100 and coins 120 enable the button and add the handler once;
				// coins falling to 80 take the next branch, which blocks it and removes the
				// handler.
				if(!uiItemSet && upgradeLevel < maxLevelUpdate && towerData.upgrades[upgradeLevel+1].cost <= GameManager.instance.Coins)
				{
					Debug.Log("se puede",this);
					upgradePrice.gameObject.SetActive(true);
					uiItemSet = true;
					updateUIItem.OnClickUIItem+=OnChildClick;
					updateUIItem.GetComponent<tk2dSprite>().SetSprite(availableSpriteName);
				}
				else if(upgradeLevel < maxLevelUpdate && towerData.upgrades[upgradeLevel+1].cost > GameManager.instance.Coins)
				{
					Debug.Log("no se puede",this);
					upgradePrice.gameObject.SetActive(true);
					uiItemSet = false;
					updateUIItem.OnClickUIItem-=OnChildClick;
					updateUIItem.GetComponent<tk2dSprite>().SetSprite(blockedSpriteName);
				}
				else if(upgradeLevel >= maxLevelUpdate)
				{
					uiItemSet = false;
					updateUIItem.OnClickUIItem-=OnChildClick;
					upgradePrice.gameObject.SetActive(false);
					updateUIItem.gameObject.SetActive(false);
					updateCloud.SetActive(false);
				}
			}
		}
	}

	public virtual void Constructing ()
	{

			timer += Time.deltaTime;
			// The bar shows build progress as a clip fraction, for example timer 1 of timeToBuild
			// 4 gives 0.25.
			constructingBar.ClipRect = new Rect(0,0, timer/timeToBuild, 1);
			if(timer > timeToBuild)
			{
			
				constructingBar.gameObject.SetActive(false);
				baseSprite.SetSprite(towerData.baseSprite);
				baseSprite.gameObject.SetActive(true);
				state = State.Idle;
				timer = 0;
			}
	}

	public virtual void Idle ()
	{

			if(CheckIfEnemiesAreInRange(transform))
			{

			// May return null when the chosen enemy is dead; the state then stays Idle and the
			// search repeats next update.
			enemyAttacking = GetFarAwayEnemy(null, transform);
			if(enemyAttacking == null)
				return;
			enemyAttacking.towersAttacking.Add(this);
			state = State.Attaking;
			}
	}
	
	public virtual void DoAttack ()
	{



	}

	public virtual void SoldierDead (int position, Soldier soldierDead)
	{
	
	}
	
	/// <summary>
	/// Ranks enemies in range of attackPoint: a higher node.id wins; on equal ids the candidate
	/// replaces the choice if either has no relations, otherwise the one closer to its first
	/// related node wins. Meeting current replaces the choice with the next collider, wrapping to
	/// the first, so current is passed over. A lone collider is returned even if it is current, and
	/// a dead choice yields null.
	/// </summary>
	public virtual Enemy GetFarAwayEnemy (Enemy current, Transform attackPoint)
	{
		Collider[] colliders = Physics.OverlapSphere (attackPoint.position, areaOfAttack, enemiesLayersMask);
		
		Enemy e = null;
		
		
		if (colliders.Length == 1) 
		{
			e = colliders [0].GetComponent<Enemy> ();
				
		}else if(colliders.Length > 1)
		{
				e = colliders [0].GetComponent<Enemy> ();
				for (int j = 0; j < colliders.Length; j++) 
				{
					if (e == current) 
					{

						if(j + 1 ==  colliders.Length)
						{
							e = colliders [0].GetComponent<Enemy> ();
						}else
						{
							e = colliders [j + 1].GetComponent<Enemy> ();
						}
				
					} else if (colliders [j].GetComponent<Enemy> ().node.id > e.node.id) 
					{
			
						e = colliders [j].GetComponent<Enemy> ();
				
					} else if (colliders [j].GetComponent<Enemy> ().node.id == e.node.id && (colliders [j].GetComponent<Enemy> ().node.relations.Count == 0
			       || e.node.relations.Count == 0)) 
					{
			
						e = colliders [j].GetComponent<Enemy> ();
				
					} else if (colliders [j].GetComponent<Enemy> ().node.id == e.node.id)
					{
			
						Vector3 candidatePos = colliders [j].transform.position;
						Vector3 candidateNextPos = colliders [j].GetComponent<Enemy> ().node.relations [0].transform.position;
						float candidateDistance = Vector3.Distance (candidatePos, candidateNextPos);
						Vector3 chosenPos = e.transform.position;
						Vector3 chosenNextPos = e.node.relations [0].transform.position;
						float chosenDistance = Vector3.Distance (chosenPos, chosenNextPos);
			
						if (candidateDistance < chosenDistance) {
				
							e = colliders [j].GetComponent<Enemy> ();
				
						}
					}
				}
			}
			
		if (e != null)
		{
			if(e.Dead)
			{
				e = null;
			}
		}
		
		
		
		return e;
	}
	
	public virtual bool EnemyIsAlive (Enemy e)
	{
		return !e.Dead;
	}
	
	public bool CheckIfIsInRange (Enemy e)
	{
		
		// Strict comparison from the tower's own position, so an enemy exactly at areaOfAttack
		// counts as out of range.
		if (Vector3.Distance (e.transform.position, transform.position) < areaOfAttack) 
		{
		
			return true;
		}
		
		return false;
	}

	public virtual void EnemyAttackingDie (Enemy enemy)
	{
		state = State.Idle;
		enemyAttacking = null;
	}

	#endregion

	#region Other methods
	//Others
	public bool CheckIfEnemyContinueInRange(Transform enemy, Transform attackP)
	{
		bool b = false;
		
		if(Vector3.Distance(enemy.position, attackP.position) < areaOfAttack)
		{
			b = true;
		}
		
		return b;
	}
	
	public bool CheckIfEnemiesAreInRange (Transform t)
	{
		bool enemyInRange = false;
		
		
		
		if (enemyAttacking == null) {
			colliders = Physics.OverlapSphere (t.position, areaOfAttack, enemiesLayersMask);
			
			if (colliders.Length > 0) {
			
				enemyInRange = true;
			
			}
		
		}
		
		
		return enemyInRange;
		
	}
	
	protected void UpdateColliders()
	{
		colliders = Physics.OverlapSphere (transform.position, areaOfAttack, enemiesLayersMask);
	}
	
	protected void SetSprite (tk2dSpriteAnimator sprite, Transform enemy, bool useUpgradeLevel = false)
	{
		
		// Only the normalized x picks Left or Right; the z comparison picks Front or Back.
		float x = (enemy.position - sprite.transform.position).normalized.x;
		
		if(useUpgradeLevel)
		{
			if(sprite.transform.position.z > enemy.position.z)
			{
				sprite.Play(upgradeLevel+"Front"+GetXAxis(x));
			}else
			{
				sprite.Play(upgradeLevel+"Back"+GetXAxis(x));
			}
			
		}else
		{
			if(sprite.transform.position.z > enemy.position.z)
			{
				sprite.Play("Front"+GetXAxis(x));
			}else
			{
				sprite.Play("Back"+GetXAxis(x));
			}
			
		}
		
		
	}
	
	/// <summary>
	/// When x lies within ±0.3 the suffix is empty, giving plain "Front" or "Back"; x = -0.5 gives
	/// " Left", with the space being part of the clip name.
	/// </summary>
	private string GetXAxis(float x)
	{
		string s = string.Empty;
		
		if (x < -0.3f) 
		{
		
			s = " Left";
		}else if(x > 0.3f)
		{
			s = " Right";
		}
		
		return s;
	}
	
	
	/// <summary>
	/// Handed to projectiles as their hit callback; it reads enemyAttacking at impact, so the hit
	/// goes to the current target then, or nowhere if none.
	/// </summary>
	protected void DoDamageOnEnemy ()
	{
		if(enemyAttacking != null)
		{
			enemyAttacking.GetDamage(attack);
		}
	}
	
	
	
	/// <summary>
	/// Must run after upgradeLevel is incremented and while levels are single digits. It replaces
	/// the previous level digit in the clip name ("0Idle" becomes "1Idle"), restarts at the same
	/// frame, and stops again if the clip was not playing. It also moves attackPoint1 to the
	/// soldier's x and z at the new height.
	/// </summary>
	public virtual void UpgradeSoldier (tk2dSpriteAnimator tkAnimation)
	{
		
		bool playingAnimation =  tkAnimation.Playing;
		
			string currentAnimation = tkAnimation.CurrentClip.name;
		
		char updateToReplace = char.Parse(System.Convert.ToString(upgradeLevel- 1));
		char updatedText = char.Parse(System.Convert.ToString(upgradeLevel));
		
		string animationToPlay = currentAnimation.Replace(updateToReplace, updatedText);
		int currentFrame = tkAnimation.CurrentFrame;
		
		
		
		float x = tkAnimation.transform.localPosition.x;
		float z = tkAnimation.transform.localPosition.z;
		
		tkAnimation.transform.localPosition = new Vector3(x, yLocalPositionUpgrades[upgradeLevel], z);
		
		attackPoint1.localPosition = new Vector3(x, yLocalPositionUpgrades[upgradeLevel], z);
		
		tkAnimation.Play(animationToPlay);
		tkAnimation.PlayFromFrame(currentFrame);
		
		
		if(!playingAnimation)
		{
			tkAnimation.Stop();
		}
	}


	protected void PlayClip (AudioClip clip)
	{

		audio.clip = clip;
		
		if(!SoundManager.instance.SoundMuted)
			audio.Play ();
	}

	protected void ResumeClip ()
	{
		
		if(!SoundManager.instance.SoundMuted)
			audio.Play ();
	}

	
	protected void PauseClip ()
	{
		
		audio.Pause();
	}

	protected void StopClip ()
	{
		audio.Stop();
	}

	public virtual void Click(){
		if (openMenu == false) 
		{
			// Invoking HideGUI lets every currently subscribed menu close before this tower
			// subscribes its own Click.
			if(GUIManager.HideGUI != null)
				GUIManager.HideGUI();
			
			GUIManager.HideGUI += Click;

			attackAreaSprite.gameObject.SetActive (true);

			ShowTowersGUIToCreate();

			// With zero coins the cache becomes -1 so the next CheckIfTowerCanUpdate sees a
			// difference; otherwise the cached value is kept.
			coins = GameManager.instance.Coins == 0 ? -1f : coins;
			openMenu = true;

		} else if (openMenu == true) 
		{
			GUIManager.HideGUI -= Click;
			openMenu = false;
			
			attackAreaSprite.gameObject.SetActive (false);
			upgradeAreaSprite.gameObject.SetActive(false);
			
			HideTowersGUIToCreate();
			
		}
	}
	
	private void CloseMenu()
	{
		foreach(iTween itween in GetComponentsInChildren<iTween>())
		{
			Destroy(itween);
		}
			openMenu = false;
		
		onTransition = true;
		HideTowersGUIToCreate ();
		GUIManager.HideGUI-= CloseMenu;
	}
	
	
	public virtual void ShowTowersGUIToCreate() 
	{
		menuGO.SetActive (true); 
		
	
		// No price text is set once there is no further upgrade.
		if(towerData.upgrades.Length > upgradeLevel+1)
		upgradePrice.text = towerData.upgrades[upgradeLevel+1].cost + "$";
		
		
		iTween.ScaleTo (menuGO, iTween.Hash ("scale", Vector3.one*1, "islocal", true, "time", 0.4f,
         "easetype", "easeOutBack","oncomplete", "EndOfTransition","oncompletetarget", gameObject));
		
		for(int i = 0; i < cloudSpriteAnimator.Length; i++)
		{
			// Each cloud starts on a random frame.
			cloudSpriteAnimator[i].PlayFromFrame(Random.Range(0, 92));
		}
		
		for(int i = 0; i < iconsAnimations.Length; i++)
		{
			iconsAnimations[i][iconsAnimations[i].clip.name].time = Random.Range(0, iconsAnimations[i].clip.length);
		}
		
		refundUIItem.OnClickUIItem+=OnChildClick;
	}
	
	public virtual void HideTowersGUIToCreate()
	{
		attackAreaSprite.gameObject.SetActive (false);
		upgradeAreaSprite.gameObject.SetActive(false);
		selected = false;
		confirmTick.SetActive(false);
		iTween.ScaleTo (menuGO, iTween.Hash ("scale", Vector3.one*0.5f, "islocal", true, "time", 0.4f,
         "easetype", "easeInBack","oncomplete", "EndOfTransition","oncompletetarget", gameObject));
		
		refundUIItem.OnClickUIItem-=OnChildClick;


		
	}
	
	/// <summary>
	/// iTween completion callback; menuGO is hidden only when the menu is closed, so the opening
	/// tween leaves it visible.
	/// </summary>
	private void EndOfTransition ()
	{
		
		onTransition = false;
		
		if(!openMenu)
		{
			
			menuGO.SetActive (false);
			
		}
	}
	
	public virtual void UpgradeTower ()
	{
			PlayClip(buildClip);

			upgradeLevel++;
			updateModifierValue = towerData.upgrades[upgradeLevel].modifier;
	
			// The new level's cost is charged after the increment. Stats are recomputed from the
			// base data, not compounded: damage 10 with modifier 1.5 gives 15.
			GameManager.instance.Coins -= towerData.upgrades[upgradeLevel].cost;
		
			attackAreaSprite.scale = Vector3.one*towerData.areaOfAttack*updateModifierValue;
	
			areaOfAttack = towerData.areaOfAttack*updateModifierValue;
	
			attack = towerData.damage*updateModifierValue;
		
	}
	
	public virtual void UpgradeAttackPoint (Transform attackP)
	{

		// Moves by the height difference, so any existing offset on the point is kept; needs
		// upgradeLevel of at least 1.
		float v = yLocalPositionUpgrades[upgradeLevel] - yLocalPositionUpgrades[upgradeLevel - 1];
		
		attackP.localPosition = new Vector3(attackP.localPosition.x, attackP.localPosition.y + v, attackP.localPosition.z);
		
	}

	
	
	public virtual void RefundTower ()
	{
		towerSpot.SetActive(true);
		
		GameManager.instance.Coins += towerData.destroyRefund;

		GameManager.Updates -= Tower_Update;


		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
			
		GUIManager.HideGUI -= Click;


		// OnDestroy repeats these removals; removing a delegate that is no longer subscribed has
		// no effect.
		Destroy(gameObject);
		
		
	}
	
	private void OnDestroy ()
	{
		GameManager.Updates -= Tower_Update;
		
		
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
		
		GUIManager.HideGUI -= Click;
	}
	
	#endregion
	
	#region Child Item Click Events
	public virtual void OnChildClick(tk2dUIItem item)
	{
		
		if(onTransition)
		return;

		// "Update" takes two clicks: the first previews the next level's range with the confirm
		// tick, the second upgrades and closes the menu through Click.
		if (item.name == "Update") 
		{
			if (selected == true) {
				confirmTick.SetActive (false);
				upgradeAreaSprite.gameObject.SetActive (false);
				UpgradeTower ();
				Click ();
		
			} else {
				selected = true;
				upgradeAreaSprite.gameObject.SetActive (true);
				upgradeAreaSprite.scale = Vector3.one * towerData.areaOfAttack * towerData.upgrades [upgradeLevel + 1].modifier;
				confirmTick.SetActive (true);
		
			}
	
		} else if (item.name == "Refund") 
		{
		
			RefundTower ();
		
		}
		
		

	

	}
	#endregion


}
