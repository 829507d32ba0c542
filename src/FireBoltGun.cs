/*
 * FireBoltGun is a single-wizard Tower that fires FireBall projectiles on the base timer and
 * rateOfFire. It keeps its wizard animator in step with the tower, playing clip names prefixed
 * with upgradeLevel such as "0Idle" and forwarding pause and resume to the animator.
 */
using UnityEngine;

public class FireBoltGun:Tower 
{
	
	public tk2dSpriteAnimator wizartk2DSA;
	
	
	public override void Init (TowerData data, GameObject originalSpot, int maxUpdateLevel)
	{
		base.Init (data, originalSpot, maxUpdateLevel);
		
		wizartk2DSA.Play(upgradeLevel+"Idle");
		
	}
	
	public override void UpgradeTower ()
	{
		
		base.UpgradeTower ();
		
		baseSprite.SetSprite(towerData.upgrades[upgradeLevel].sprite);
		
		// The base UpgradeSoldier swaps the level digit in the playing clip's name, keeps the
		// current frame, and moves attackPoint1, which UpgradeAttackPoint then shifts further.
		UpgradeSoldier(wizartk2DSA);
		
		UpgradeAttackPoint(attackPoint1);
	}
	
	public override void Idle ()
	{
		base.Idle ();
		
		// Replays the level-prefixed idle clip on every update spent Idle.
		wizartk2DSA.Play(upgradeLevel+"Idle");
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
					if(upgradeLevel < 2)
					{
						PlayClip(weakAttackClip);
					}else
					{
						PlayClip(strongAttackClip);
					}
					timer -= rateOfFire;
					GameObject go = Spawner.Spawn("FireBall", attackPoint1.position, Quaternion.identity);
					FireBall f = go.GetComponent<FireBall>();
					 f.Init(attackPoint1.position, enemyAttacking.attackToPoint, 2f, DoDamageOnEnemy);
					// true selects level-prefixed clips such as "1Front Left".
					SetSprite(wizartk2DSA, enemyAttacking.attackToPoint, true);
				}
			
				
			}
	}
	
	public override void Pause ()
	{
		base.Pause ();
		
		wizartk2DSA.Pause();
	}
	
	public override void Resume ()
	{
		base.Resume ();
		
		wizartk2DSA.Resume();
	}
	
}
