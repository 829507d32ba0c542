/*
 * Crossbow is a Tower with a second archer that runs its own Idle/Attaking state machine alongside
 * the base one. That machine uses secondEnemyAttacking, secondTimer and attackPoint2. Each
 * Tower_Update runs the base machine for archer1 first, then the second machine. When both archers
 * hold the same enemy and more than one enemy is in range, the second archer retargets through
 * GetFarAwayEnemy, passing its current enemy so it is passed over. Each shot spawns a WoodenDagger
 * whose hit callback damages that archer's current target, and Constructing brings the second
 * machine to Idle once the build completes.
 */
using UnityEngine;

public class Crossbow : Tower 
{
	
	public Transform attackPoint2;
	
	/// <summary>
	/// Target of the second archer; while set, this tower is listed in its towersAttacking, and
	/// every path that clears it removes the entry first, except EnemyAttackingDie.
	/// </summary>
	private Enemy secondEnemyAttacking;
	private State secondArcheryState;
	
	public tk2dSpriteAnimator archer1;
	public tk2dSpriteAnimator archer2;
	
	/// <summary>
	/// Frame-time accumulator for archer2, separate from the base timer so the two archers fire on
	/// independent cadences.
	/// </summary>
	private float secondTimer;
	
	public override void Tower_Update ()
	{
		
		// The base machine runs first, so enemyAttacking is already current for this frame when
		// AttackingSameEnemy compares it.
		base.Tower_Update ();
		
		switch(secondArcheryState)
		{
			case State.Idle:
				if(SecondArcher_CheckIfEnemiesAreInRange(transform))
				{
					
					// Passing null excludes no enemy; a null result (the chosen enemy is dead)
					// leaves the state Idle so the search repeats next update.
					secondEnemyAttacking = GetFarAwayEnemy(null, transform);
					if(secondEnemyAttacking == null)
						break;
					secondEnemyAttacking.towersAttacking.Add(this);
					secondArcheryState = State.Attaking;
						
				}
			break;
			case State.Attaking:
				// If GetFarAwayEnemy finds nothing, the old target is kept and re-added, restoring
				// the entry removed just before.
				if(MoreThanOneInRange() && AttackingSameEnemy())
				{
					secondEnemyAttacking.towersAttacking.Remove(this);
					
					Enemy e = GetFarAwayEnemy(secondEnemyAttacking, transform);
					secondEnemyAttacking = e == null ? secondEnemyAttacking : e;
					secondEnemyAttacking.towersAttacking.Add(this);
				}
				
				// Range is measured from the tower's position; DoSecondAttack checks it again and
				// can still drop the target.
				if(CheckIfIsInRange(secondEnemyAttacking))
				{
					DoSecondAttack ();
					
				}else
				{
					secondArcheryState = State.Idle;
					secondEnemyAttacking.towersAttacking.Remove(this);
					secondEnemyAttacking = null;
				}
			break;
		}
		
		
		
	}
	
	public override void DoAttack ()
	{
			if(!CheckIfEnemyContinueInRange(enemyAttacking.transform, this.transform))
			{

				state = State.Idle;
				enemyAttacking.towersAttacking.Remove(this);
				enemyAttacking = null;
			}else
			{

			
				
				timer += Time.deltaTime;
				if(timer > rateOfFire)
				{
					// Levels 0 and 1 play the weak clip, level 2 and above the strong one.
					if(upgradeLevel < 2)
					{
						PlayClip(weakAttackClip);
					}else
					{
						PlayClip(strongAttackClip);
					}
					
					// Subtracting keeps the overshoot, so with rateOfFire 1 and timer 1.02 the
					// next shot counts from 0.02 instead of 0.
					timer -= rateOfFire;
					GameObject go = Spawner.Spawn("WoodenDagger", attackPoint1.position, Quaternion.identity);
					WoodenDagger w = go.GetComponent<WoodenDagger>();
					// DoDamageOnEnemy reads enemyAttacking when the dagger calls it back, so
					// damage lands on archer1's target at that moment, or nowhere if it has been
					// cleared.
					w.Init(attackPoint1.position, enemyAttacking.attackToPoint, 4f, DoDamageOnEnemy);
					SetSprite(archer1, enemyAttacking.attackToPoint);
				}
			}
	
	}
	
	/// <summary>
	/// Dagger callback for archer2; like DoDamageOnEnemy, it damages whatever secondEnemyAttacking
	/// holds at impact time.
	/// </summary>
	private void DoDamageOnSecondEnemy ()
	{
		if(secondEnemyAttacking != null)
		{
			secondEnemyAttacking.GetDamage(attack);
		}
	}
	
	
	private void DoSecondAttack ()
	{
	
		if(!CheckIfEnemyContinueInRange(secondEnemyAttacking.transform, this.transform))
		{
			secondArcheryState = State.Idle;
			secondEnemyAttacking.towersAttacking.Remove(this);
			secondEnemyAttacking = null;
		}else
		{
			
					
						secondTimer += Time.deltaTime;
						if(secondTimer > rateOfFire)
						{
							if(upgradeLevel < 2)
							{
								PlayClip(weakAttackClip);
							}else
							{
								PlayClip(strongAttackClip);
							}
							
							secondTimer -= rateOfFire;
							GameObject go = Spawner.Spawn("WoodenDagger", attackPoint2.position, Quaternion.identity);
							WoodenDagger w = go.GetComponent<WoodenDagger>();
							w.Init(attackPoint2.position, secondEnemyAttacking.attackToPoint, 4f, DoDamageOnSecondEnemy);
							SetSprite(archer2, secondEnemyAttacking.attackToPoint);
						}
		}
		
	}
	
	/// <summary>
	/// base.Constructing switches state to Idle in the frame the build ends, so this reset runs
	/// once and starts the second archer idle with a fresh timer.
	/// </summary>
	public override void Constructing ()
	{
		base.Constructing ();
		
		if(state == State.Idle)
		{
			secondArcheryState = State.Idle;
			secondTimer = 0;
		}
	}
	
	private void SetArcherSprite (tk2dSprite sprite, Transform enemy)
	{
		Vector3 direction = (enemy.position - transform.position).normalized;
		
		if(direction.y < 0f)
		{
			sprite.SetSprite("ArcherFront");
		}else
		{
			sprite.SetSprite("ArcherBack");
		}
		
		if(direction.x < 0f)
		{
			sprite.scale = new Vector2(-1f, 1f);
		}else
		{
			sprite.scale = new Vector2(1f, 1f);
		}
	}
	
	public override void UpgradeTower ()
	{
		base.UpgradeTower ();
		
		baseSprite.SetSprite(towerData.upgrades[upgradeLevel].sprite);
		
		// base.UpgradeTower has already incremented upgradeLevel; this override only moves each
		// archer to that level's height.
		UpgradeSoldier(archer1);
		UpgradeSoldier(archer2);
		
		// Each attack point is shifted by the height difference between the new and previous
		// levels.
		UpgradeAttackPoint(attackPoint1);
		UpgradeAttackPoint(attackPoint2);
	}
	
	public override void UpgradeSoldier (tk2dSpriteAnimator tkAnimation)
	{
		Vector3 p = tkAnimation.transform.localPosition;
		
		tkAnimation.transform.localPosition = new Vector3(p.x, yLocalPositionUpgrades[upgradeLevel], p.z);
	}
	
	/// <summary>
	/// Counts every enemy collider within areaOfAttack of the tower, the two current targets
	/// included, so it is true only when a distinct enemy could exist.
	/// </summary>
	private bool MoreThanOneInRange ()
	{
		bool b = false;
		
		Collider[] c = Physics.OverlapSphere (transform.position, areaOfAttack, enemiesLayersMask);
		
		if(c.Length > 1)
		{
			b = true;
		}
		
		return b;
	}
	
	private bool AttackingSameEnemy ()
	{
		if(enemyAttacking == secondEnemyAttacking)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same as CheckIfEnemiesAreInRange but gated on the second target being empty; it also
	/// overwrites the shared colliders field.
	/// </summary>
	public bool SecondArcher_CheckIfEnemiesAreInRange (Transform t)
	{
		bool enemyInRange = false;
		
		
		
		if (secondEnemyAttacking == null) {
			colliders = Physics.OverlapSphere (t.position, areaOfAttack, enemiesLayersMask);
			
			if (colliders.Length > 0) {
			
				enemyInRange = true;
			
			}
		
		}
		
		
		return enemyInRange;
		
	}
	
	public override void Click()
	{
		base.Click ();
	}
	
	/// <summary>
	/// Any enemy other than archer1's target is treated as archer2's, so only that archer's state
	/// is reset.
	/// </summary>
	public override void EnemyAttackingDie (Enemy enemy)
	{
		if(enemy == enemyAttacking)
		{
			state = State.Idle;
			enemyAttacking = null;
		}else
		{
			secondArcheryState = State.Idle;
			secondEnemyAttacking = null;
		}
	}

	/// <summary>
	/// Editor-only markers: a red sphere on archer1's target and a blue cube on archer2's.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		
		if(enemyAttacking != null)
		{
			Gizmos.DrawWireSphere(enemyAttacking.attackToPoint.position, 0.3f);
		}
		
		Gizmos.color = Color.blue;
		
		if(secondEnemyAttacking != null)
		{
			Gizmos.DrawWireCube(secondEnemyAttacking.attackToPoint.position, Vector3.one*0.2f);
		}
	}
}
