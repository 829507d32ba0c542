/*
 * Drives one soldier spawned by a tower as a per-frame state machine. Init hooks it to
 * GameManager.Updates, Pause and Resume, and Release unhooks it. Each tick first refreshes the
 * life bar, then the current State decides what to do. An idle soldier looks for a target, joins a
 * squadmate already in Attack, walks back to its flag offset, or heals. An attacker walks to its
 * enemy, switches to Attack within attackDistance and hits about every attackTime seconds. On
 * death it notifies the enemy and the Tower, plays a die clip, and Release destroys the object
 * once that clip has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Soldier : MonoBehaviour {
	/// <summary>
	/// None marks a soldier whose die clip is counting down before Release. Dead lasts for one
	/// tick, during which Die runs.
	/// </summary>
	public enum State {
		Idle,
		MoveToOriginalPoint,
		MoveToAttackPosition,
		Attack,
		Dead,
		None
	}
	public float speed;
	public float health;
	public float attack;
	public float attackDistance;
	public float attackTime;
	public float attackAreaRange;
	
	public Transform originalPoint;
	public Enemy enemyAttacking;
	
	public tk2dSpriteAnimator tkAnimation;
	
	protected Vector3 forwardSpeedVector;
	private Vector3 distanceOffsetVector;
	private Vector3 offsetToFlag;
	/// <summary>
	/// Multiplier applied to the soldierData stats. Maximum health is soldierData.health times this
	/// value, and both the life bar and regeneration use it.
	/// </summary>
	private float updateModifierValue;
	/// <summary>
	/// Digit put in front of every animation clip name, so level 2 plays "2Left". UpgradeSoldier
	/// swaps this digit inside the current clip name.
	/// </summary>
	private int updateLevel;
	
	public tk2dClippedSprite lifeBar;
	
	/// <summary>
	/// Squadmates, filled only through AddSoldier and RemoveSoldier. They are read for the
	/// assistance and shared-target checks.
	/// </summary>
	private List<Soldier> othersSoldiers;
	
	private SoldierData soldierData;
	private int towerPosition;
	
	public State state;
	
	private Tower towerParent;
	
	protected float proportionLife;
	protected Rect lifeBarRect;
	
	protected float  animationDieTimer;
	protected float animationDieTime;
	
	protected float attackTimer;
	
	protected Collider[] colliders;
	

	/// <summary>
	/// Must run before the first update, because it creates othersSoldiers and picks attackClip.
	/// Speed, health and attack scale with updateModifier, while the range and timing values are
	/// copied unscaled.
	/// </summary>
	public void Init (Transform original, Vector3 offset, Tower tower, int position, SoldierData data, float updateModifier, int level) {
		state = State.Idle;
		
		originalPoint = original;
		
		othersSoldiers = new List<Soldier>();
		
		enemyAttacking = null;
		
		offsetToFlag = offset;
		
		soldierData = data;
		towerPosition = position;
		towerParent = tower;
		
		speed = data.speed * updateModifier;
		health = data.health * updateModifier;
		attack = data.attack * updateModifier;
		attackDistance = data.attackDistance;
		attackTime = data.attackTime;
		attackAreaRange = data.attackAreaRange;
		
		updateModifierValue = updateModifier;
		updateLevel = level;
		
		// The integer overload of Random.Range excludes its upper bound, so any index of
		// attacksClip can be chosen; attacksClip needs at least one entry.
		attackClip = attacksClip[Random.Range(0,attacksClip.Length)];
		
		GameManager.Updates += SoldierUpdate;
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
	}

	private void SoldierUpdate () {
		LifeBarController();
		
		switch(state) {
			
			case State.Idle:
				
				// Idle always starts without a target, because CheckIfCanAttack only searches when
				// enemyAttacking is null.
				if(enemyAttacking != null) {
					enemyAttacking = null;
				}
				
				if(!CheckIfAlive()) {
					state = State.Dead;
				} else if(CheckIfCanAttack()) {
					state = State.MoveToAttackPosition;
				} else if(SoldierNeedAssistance()) {
					state = State.MoveToAttackPosition;
				} else if(CheckIfNeedToGoToOrigin()) {
					state = State.MoveToOriginalPoint;
				} else {
					// At the flag with nothing to do, the soldier heals slowly. If a clip is still
					// playing, it takes one more MoveToOriginalPoint step, which stops the clip
					// within 0.1 units.
					RegenerateHealth();
					if(tkAnimation.Playing) {
						MoveToOriginalPoint();
					}
				}
				break;
			
			case State.MoveToOriginalPoint:
				
				if(!CheckIfAlive()) {
					state = State.Dead;
				} else if (CheckIfCanAttack()) {
					state = State.MoveToAttackPosition;
				} else {
					MoveToOriginalPoint();
				}
				break;
				
			case State.MoveToAttackPosition:
				if(!CheckIfAlive()) {
					state = State.Dead;
				} else if (MoreThanOneInRange() && AttackingSameEnemy()) {
					if(enemyAttacking != null) {
						enemyAttacking.SoldierAttackingDie(this);
					}
					Enemy tmp = GetEnemy(enemyAttacking);
					enemyAttacking = tmp == null?enemyAttacking:tmp;
					if(enemyAttacking.state != Enemy.State.UnderAttack) {
						enemyAttacking.WaitForOpponent();
					}
					state = State.MoveToAttackPosition;
				} else {
					MoveToAttackPosition();
				}
				break;
				
			case State.Attack: 
				if(!CheckIfAlive()) {
					state = State.Dead;
				} else {
					DoAttack();
				}
				
				break;
			
			case State.Dead:
				Die();
				break;
			
			case State.None:
				// Counts down the die clip. animationDieTime is the clip length plus one second,
				// set in CalculateDieRotation.
				animationDieTimer += Time.deltaTime;
				
				if(animationDieTimer > animationDieTime) {
					animationDieTimer = 0;
					Release();
				}
				
				break;
		}
	}
	
	/// <summary>
	/// Returns true at the first squadmate found in Attack. It adopts that squadmate's target and
	/// joins the enemy's soldiersAttacking only while the enemy is alive.
	/// </summary>
	private bool SoldierNeedAssistance() {
		for(int i = 0; i < othersSoldiers.Count; i++) {
			if(othersSoldiers[i].state == State.Attack) {
				if(!othersSoldiers[i].enemyAttacking.Dead) {
					enemyAttacking = othersSoldiers[i].enemyAttacking;
					enemyAttacking.soldiersAttacking.Add(this);
				}
				return true;
			}
		}
		return false;
	}
	
	public void AddSoldier(Soldier s) {
		othersSoldiers.Add(s);
	}
	
	public void RemoveSoldier(Soldier s) {
		othersSoldiers.Remove(s);
	}
	
	/// <summary>
	/// Shows the bar only below maximum health and moves its clip width toward the health fraction
	/// by at most deltaTime per frame. For example, 30 of 60 health gives 0.5, which the width
	/// reaches from 1 in about half a second.
	/// </summary>
	private void LifeBarController() {
		if(health == soldierData.health * updateModifierValue && lifeBar.gameObject.activeSelf) {
			lifeBar.gameObject.SetActive(false);
		} else if (health < soldierData.health * updateModifierValue && !lifeBar.gameObject.activeSelf) {
			lifeBar.gameObject.SetActive(true);
		}
		
		
		proportionLife = health / (soldierData.health * updateModifierValue);
	
		lifeBarRect = lifeBar.ClipRect;
		lifeBarRect.width = Mathf.MoveTowards(lifeBarRect.width, proportionLife, Time.deltaTime);
		lifeBar.ClipRect = lifeBarRect;
	}
	
	private bool CheckIfAlive() {
		if(health <= 0) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Adds 0.01 health per second, capped at the maximum. Once the cap is reached, the exact
	/// equality in LifeBarController hides the bar.
	/// </summary>
	private void RegenerateHealth() {
		if(health < soldierData.health * updateModifierValue) {
			health += Time.deltaTime * 0.01f;
			health = Mathf.Min(health, soldierData.health * updateModifierValue);
		}
	}
	
	/// <summary>
	/// Runs once from the Dead state. It frees the enemy and the tower slot, then switches to None
	/// so later ticks only count down the die clip.
	/// </summary>
	private void Die() {
		StopClip();
		if(enemyAttacking != null) {
			enemyAttacking.SoldierAttackingDie(this);
		}
		towerParent.SoldierDead(towerPosition, this);
		state = State.None;
		CalculateDieRotation();
	}
	
	/// <summary>
	/// Removes the soldier at once, with no die clip and no Tower.SoldierDead call.
	/// </summary>
	public void RefundTower () { 
		if(enemyAttacking != null) {
			enemyAttacking.SoldierAttackingDie(this);
		}
		Release();
	}
	
	/// <summary>
	/// Unsubscribes every GameManager handler that Init added, so the destroyed object gets no more
	/// update, pause or resume calls.
	/// </summary>
	private void Release() {
		enemyAttacking = null;
		othersSoldiers.Clear();
		GameManager.Updates -= SoldierUpdate;
		state = State.None;
		
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
		
		Spawner.Destroy(gameObject);
	}
	
	private void DoAttack() {
		if(enemyAttacking.Dead) {
			EnemyAttackingDie();
			return;
		} else if (MoreThanOneInRange() && AttackingSameEnemy()) {
				if(enemyAttacking != null) {
					enemyAttacking.SoldierAttackingDie(this);
				}
				Enemy tmp = GetEnemy(enemyAttacking);
				enemyAttacking = tmp == null?enemyAttacking:tmp;
				if(enemyAttacking.state != Enemy.State.UnderAttack) {
					enemyAttacking.WaitForOpponent();
				}
				state = State.MoveToAttackPosition;
				return;
		}
		
		// Damage lands on the first frame after the timer exceeds attackTime, and the timer then
		// restarts from 0.
		attackTimer += Time.deltaTime;
		
		if(attackTimer > attackTime) {
			
			CalculateAttackRotation();
			
			enemyAttacking.GetDamage(attack);
			
			attackTimer = 0;
			
		}
		
		// An enemy object that is deactivated without Dead being set also ends the attack.
		if(!enemyAttacking.gameObject.activeSelf) {
			EnemyAttackingDie();
		}
		
	}
	
	/// <summary>
	/// Keeps the overlap result in colliders. Returns true when the sphere of radius
	/// attackAreaRange, using layer mask 512, holds two or more colliders.
	/// </summary>
	public virtual bool MoreThanOneInRange() {
		bool value = false;
		
		colliders = Physics.OverlapSphere(transform.position, attackAreaRange, 512);
		
		if(colliders.Length > 1) {
			value = true;
		}
		
		return value;
	}
	
	public virtual bool AttackingSameEnemy() {
		bool value = false;
		
		for(int i = 0; i < othersSoldiers.Count; i++) {
			if(enemyAttacking == othersSoldiers[i].enemyAttacking && othersSoldiers[i].state == State.Attack) {
				value = true;
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Starts at the first collider and steps forward while the candidate equals current, wrapping
	/// to index 0 at the end. For hits [A, B] with current A, the result is B. A dead pick returns
	/// null.
	/// </summary>
	protected Enemy GetEnemy(Enemy current) {
		Collider[] enemies = Physics.OverlapSphere(transform.position, attackAreaRange, 512);
		Enemy e = null;
		e = enemies[0].GetComponent<Enemy>();
		for(int i = 0; i < enemies.Length; i++) {
			if(e == current) {
				if(i + 1 == enemies.Length) {
					e = enemies[0].GetComponent<Enemy>();
				} else {
					e = enemies[i + 1].GetComponent<Enemy>();	
				}
			} else {
				break;
			}
		}
		
		e = !e.Dead?e:null;
		
		return e;
	}
	
	/// <summary>
	/// Rescales stats from soldierData, which also refills health to the new maximum. It then
	/// re-plays the current clip under the new level's name from the same frame. char.Parse needs a
	/// single-character string, so levels must be 0 to 9.
	/// </summary>
	public void UpgradeSoldier(int level, float modifier) {
		bool playingAnimation = tkAnimation.Playing;
		
		health = soldierData.health * modifier;
		attack = soldierData.attack * modifier;
		speed = soldierData.speed * modifier;
		
		if(playingAnimation) {
			string animationToPlay = tkAnimation.CurrentClip.name;
			char updateToReplace = char.Parse(System.Convert.ToString(updateLevel));
			char updatedText = char.Parse(System.Convert.ToString(level));
			
			animationToPlay = animationToPlay.Replace(updateToReplace, updatedText);
			
			int currentFrame = tkAnimation.CurrentFrame;
			tkAnimation.Play(animationToPlay);
			tkAnimation.PlayFromFrame(currentFrame);
		} else if(!playingAnimation && tkAnimation.CurrentClip != null) {
			string animationToPlay = tkAnimation.CurrentClip.name;
			char updateToReplace = char.Parse(System.Convert.ToString(updateLevel));
			char updatedText = char.Parse(System.Convert.ToString(level));
			
			animationToPlay = animationToPlay.Replace(updateToReplace, updatedText);
			
			int currentFrame = tkAnimation.CurrentFrame;
			tkAnimation.Play(animationToPlay);
			tkAnimation.PlayFromFrame(currentFrame);
			// A clip that was stopped is swapped and then stopped again, so the paused frame shows
			// the new level's art.
			tkAnimation.Stop();
		}
		
		// Stored only after the clip names are rewritten, because updateToReplace needs the old
		// level.
		updateLevel = level;
		updateModifierValue = modifier;
		
		
	}
	
	public void GetDamage(float damage) {
		health -= damage;
		health = Mathf.Max(health, 0);
	}
	
	/// <summary>
	/// Picks the right-facing die clip only when the last clip was walking or attacking right.
	/// Every other clip, including Front and Back, leads to the left-facing die clip.
	/// </summary>
	private void CalculateDieRotation() {
		tkAnimation.Stop();
		if(tkAnimation.CurrentClip.name == updateLevel+"Right" || tkAnimation.CurrentClip.name == updateLevel+"Attack Right") {
			tkAnimation.Play(updateLevel + "Die Right");
			animationDieTime = tkAnimation.ClipTimeSeconds;
		} else {
			tkAnimation.Play(updateLevel + "Die Left");
			animationDieTime = tkAnimation.ClipTimeSeconds;
		}
		// Adds one second to the clip length before Release.
		animationDieTime++;
	}
	
	/// <summary>
	/// Uses the sign of x in the direction to the enemy. An x of exactly zero keeps the current
	/// clip.
	/// </summary>
	private void CalculateAttackRotation() {
		float dotAttacking = (enemyAttacking.transform.position - transform.position).normalized.x;
		if(dotAttacking < 0) {
			
			tkAnimation.Play(updateLevel + "Attack Left");
		} else if(dotAttacking > 0) {
			tkAnimation.Play(updateLevel + "Attack Right");
		} 
	}
	
	/// <summary>
	/// Vertical facing wins when the normalized y is beyond ±0.5; otherwise the sign of x picks
	/// Left or Right. The IsPlaying checks keep a running clip from restarting every frame.
	/// </summary>
	private void CalculateRotationToPoint(Vector3 v) {
		float dot = (v - transform.position).normalized.x;
		float dotY = (v - transform.position).normalized.y;
		if(dotY > 0.5f) {
			if(!tkAnimation.IsPlaying(updateLevel + "Back")) {
				tkAnimation.Play(updateLevel + "Back");
			}
		} else if (dotY < - 0.5f) {
			if(!tkAnimation.IsPlaying(updateLevel + "Front")) {
				tkAnimation.Play(updateLevel + "Front");
			}
		} else if(dot < 0) {
			if(!tkAnimation.IsPlaying(updateLevel + "Left")) {
				tkAnimation.Play(updateLevel + "Left");
			}
		} else if(dot > 0) {
			if(!tkAnimation.IsPlaying(updateLevel + "Right")) {
				tkAnimation.Play(updateLevel + "Right");
			}
		} 
	}
	
	public virtual void EnemyAttackingDie() {
		StopClip();
		enemyAttacking = null;
		state = State.Idle;
	}
	
	/// <summary>
	/// Searches only when no target is held and takes the first collider returned. A hit that is
	/// already dead is released again through SoldierAttackingDie.
	/// </summary>
	public bool CheckIfCanAttack () {
		bool value = false;
		if(enemyAttacking == null) {
			
			Collider[] c = Physics.OverlapSphere(transform.position, attackAreaRange, 512);
				if(c.Length > 0 && Vector3.Distance(c[0].transform.position, transform.position) < attackAreaRange) {
					enemyAttacking = c[0].GetComponent<Enemy>();
					if(!enemyAttacking.Dead) {
						enemyAttacking.WaitForOpponent();
						value = true;
					} else {
						enemyAttacking.SoldierAttackingDie(this);
						enemyAttacking = null;
						value = false;
					}
				}
		}
		
		return value;
	}
	
	public bool CheckIfNeedToGoToOrigin() {
		bool value = false;
		
		// 0.1 units is the arrival tolerance, also used by MoveToOriginalPoint.
		if(Vector3.Distance(originalPoint.position + offsetToFlag, transform.position) > .1f) {
			value = true;
		} 
		
		return value;
	}
	
	private void MoveToAttackPosition() {
		if(enemyAttacking == null || enemyAttacking.Dead) {
			EnemyAttackingDie();
			return;
		}
		CalculateRotationToPoint(enemyAttacking.transform.position);
		Vector3 tmpPos = enemyAttacking.transform.position;
		// The target's z is replaced by the parallax z for its y, so the movement follows only the
		// enemy's x and y.
		tmpPos.z = ParallaxSystem.instance.GetZ(tmpPos.y);
		// Moves speed × 0.2 units per second, so speed 5 covers 1 unit per second.
		transform.position = Vector3.MoveTowards(transform.position, tmpPos, speed * Time.deltaTime * 0.2f);
		// The arrival test uses the enemy's real position, not the parallax-adjusted one.
		if(Vector3.Distance(enemyAttacking.transform.position, transform.position) <= attackDistance) {
			state = State.Attack;
			enemyAttacking.SetStateToUnderAttack(this);
			PlayClip(attackClip);
			CalculateAttackRotation();
		}
	}

	private void MoveToOriginalPoint() {
		CalculateRotationToPoint(originalPoint.position  + offsetToFlag);
		Vector3 tmpPos = originalPoint.position + offsetToFlag;
		tmpPos.z = ParallaxSystem.instance.GetZ(tmpPos.y);
		transform.position = Vector3.MoveTowards(transform.position, tmpPos, speed * Time.deltaTime * 0.2f);
		if(Vector3.Distance(tmpPos, transform.position) <= .1f) {
			state = State.Idle;
			// On arrival, the soldier turns toward the first path node and stops the clip, leaving
			// that frame shown.
			CalculateRotationToPoint(NodesParent.instance.nodes[0].transform.position);
			tkAnimation.Stop();
		}
	}
	
	//MUSIC
	
	public AudioClip[] attacksClip;
	private AudioClip attackClip;
	
	protected void PlayClip(AudioClip clip) {
		audio.clip = clip;
		// Only the attack sound loops.
		audio.loop = clip == attackClip;
		// When sound is muted, the clip is still assigned but not started.
		if(!SoundManager.instance.SoundMuted)
			audio.Play();
	}
	
	protected void ResumeClip () {
		if(!SoundManager.instance.SoundMuted) {
			if(audio.clip == attackClip && state == State.Attack) {
				audio.Play();
			} else {
				audio.Play();
			}
		}
	}
	
	protected void PauseClip() {
		audio.Pause();
	}
	
	protected void StopClip() {
		audio.Stop();
	}
	
	// PAUSE MANAGER
	
	private void Pause() {
		// Leaving Updates freezes the state machine until Resume subscribes again.
		GameManager.Updates -= SoldierUpdate;
		tkAnimation.Pause();
		PauseClip();
	}
	
	private void Resume() {
		GameManager.Updates += SoldierUpdate;
		tkAnimation.Resume();
		ResumeClip();
	}
}
