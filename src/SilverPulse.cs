/*
 * Runs a tower whose base is an animator playing a clip named after the upgrade level. Once
 * construction completes, it shows that clip. While attacking, it spawns a lightning effect at its
 * attack point every rateOfFire seconds and passes DoDamageOnEnemy as the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class SilverPulse : Tower {
	public tk2dSpriteAnimator baseAnimator;

	public override void Idle(){
		base.Idle();
	}
	
	public override void UpgradeTower(){
		base.UpgradeTower();
		// Clip names are the level number followed by "Level", such as "2Level" at upgrade level
		// 2.
		baseAnimator.Play(upgradeLevel+"Level");
		UpgradeAttackPoint(attackPoint1);
	}
	
	public override void DoAttack(){
		// An enemy leaving range ends the attack: the tower leaves the enemy's attacker list and
		// returns to Idle.
		if(!CheckIfEnemyContinueInRange(enemyAttacking.transform,this.transform)){
			state = State.Idle;
			enemyAttacking.towersAttacking.Remove(this);
			enemyAttacking = null;
			return;
		}
		timer += Time.deltaTime;
		if(timer > rateOfFire){
			
			// Levels 0 and 1 play the weak clip, and level 2 and above play the strong one.
			if(upgradeLevel < 2){
				PlayClip(weakAttackClip);
			}else{
				PlayClip(strongAttackClip);
			}
			
			timer = 0;
			Lightning lightning = Spawner.Spawn("Lightning", attackPoint1.position, Quaternion.identity).GetComponent<Lightning>();
			lightning.Init(attackPoint1.position, enemyAttacking.attackToPoint, 5, DoDamageOnEnemy);
		}
	}
	
	public override void Constructing(){
		timer += Time.deltaTime;
		constructingBar.ClipRect = new Rect (0f, 0f, timer / timeToBuild, 1f);
		if (timer > timeToBuild) {
			constructingBar.gameObject.SetActive (false);
			baseAnimator.gameObject.SetActive (true);
			
			baseAnimator.Play(upgradeLevel+"Level");
			state = State.Idle;
			timer = 0;
		}
	}

	public override void Pause(){
		base.Pause();
		baseAnimator.Pause();
	}
	
	public override void Resume(){
		base.Resume();
		baseAnimator.Resume();
	}

}
