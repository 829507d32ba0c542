/*
 * Drives a helper unit through idle, approach, attack and death, using a state machine that runs
 * on GameManager.Updates once Init subscribes it. Each unit is paired with otherNeighbor: an idle
 * unit takes its partner's target, and when both fight the same enemy while more than one enemy is
 * in range, it drops that enemy for the one GetEnemy returns. Damage goes through Enemy.GetDamage.
 * The unit calls SoldierAttackingDie on its enemy whenever it dies, times out or switches target.
 * Release, reached after the die timer or EndTime, unsubscribes every handler and deactivates the
 * object.
 */
using UnityEngine;

public class Neighbor : Soldier {

	private NeighborsData neighborData;
	public Neighbor otherNeighbor;

	/// <summary>
	/// Copies stats from the shared data, faces toward the first path node, then stops the
	/// animation so the unit stands still. Its z comes from ParallaxSystem based on its y.
	/// </summary>
	public void Init(NeighborsData data) {
		state = State.Idle;
		
		neighborData = data;
	
		speed = data.speed;

		health = data.health;
		attack = data.attack;
		attackDistance = data.attackDistance;
		attackTime = data.attackTime;
		attackAreaRange = data.attackAreaRange;

		CalculateRotationToPoint( NodesParent.instance.nodes[0].transform.position );

		tkAnimation.Stop();

		transform.position = new Vector3(transform.position.x, transform.position.y, ParallaxSystem.instance.GetZ( transform.position.y ));
		
		GameManager.Updates += Neighbor_Update;
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
	}

	private void Neighbor_Update() {

		LifeBarController();

		switch (state) {
		case State.Idle :

			// Idle clears any stale target each frame before looking for a new one.
			if (enemyAttacking != null)
				enemyAttacking = null;

			if ( tkAnimation.Playing )
				tkAnimation.Stop();

			// Death is checked first, then the unit's own target detection, and only then the
			// partner's target.
			if ( !CheckIfAlive() )
				state = State.Dead;
			else if ( CheckIfCanAttack() )
				state = State.MoveToAttackPosition;
			else if (otherNeighbor.state == State.Attack) {
				enemyAttacking = otherNeighbor.enemyAttacking;
				state = State.MoveToAttackPosition;
			}

			break;
		case State.MoveToAttackPosition :

			if ( !CheckIfAlive() )
				state = State.Dead;
			else if ( MoreThanOneInRange() && AttackingSameEnemy() ) {

				if ( enemyAttacking != null ) {
					enemyAttacking.SoldierAttackingDie(this);
				}

				Enemy e = GetEnemy(enemyAttacking);
				enemyAttacking = e == null ? enemyAttacking: e;

				if ( enemyAttacking.state != Enemy.State.UnderAttack ) {
					enemyAttacking.WaitForOpponent();
				}

				// The state stays MoveToAttackPosition, so on the next frame the unit walks toward
				// the new target.
				state = State.MoveToAttackPosition;

			}		
			else
				MoveToAttackPosition();
	
			break;
		case State.Attack :

			if ( !CheckIfAlive() ) {
				state = State.Dead;
			}
			else
				DoAttack();

			break;
		case State.Dead :
			Die();
			break;
		case State.None:
			
			// The die timer runs until it exceeds animationDieTime, which CalculateDieRotation
			// sets.
			animationDieTimer += Time.deltaTime;

			if (animationDieTimer > animationDieTime) {
				animationDieTimer = 0;
				Release();
			}

			break;
		}
	}

	private void LifeBarController() {
		
		if ( health == neighborData.health && lifeBar.gameObject.activeSelf ) {
			lifeBar.gameObject.SetActive(false);
		}
		else if ( health < neighborData.health && !lifeBar.gameObject.activeSelf) {
			lifeBar.gameObject.SetActive(true);
		}

		
		// For example, 30 health of 60 gives 0.5. The width moves by at most deltaTime per frame,
		// so a full bar needs at least one second to drain.
		proportionLife = health / neighborData.health;
		
		lifeBarRect = lifeBar.ClipRect;
		lifeBarRect.width = Mathf.MoveTowards(lifeBarRect.width, proportionLife, Time.deltaTime);
		lifeBar.ClipRect = lifeBarRect;
		
	}

	private bool CheckIfAlive() {
		
		if (health <= 0)
			return false;
		
		return true;
	}

	//when a soldier dies
	private void Die() {
		
		// This lets the enemy drop this unit from its attackers and walk on if it is still alive.
		if (enemyAttacking != null) {
			enemyAttacking.SoldierAttackingDie(this);
		}
		
		state = State.None;
		
		CalculateDieRotation();
		
	}

	//called at the end of the effect time
	public void EndTime() {
		
		if (enemyAttacking != null) {
			enemyAttacking.SoldierAttackingDie(this);
		}

		// The end of the effect skips the die animation and releases the unit at once.
		Release();
	}

	//removes functions from managers
	private void Release() {
		GameManager.Updates -= Neighbor_Update;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
		
		// The object is deactivated rather than destroyed, so a later Init can reuse it, as
		// NeighborsParent.Init does.
		gameObject.SetActive(false);
	}

	//method that verify if the soldier or neighbor mate is attacking for the same ememy
	public override bool AttackingSameEnemy() {
		
		// This is true only while the partner is in Attack and targets the same enemy.
		if (enemyAttacking == otherNeighbor.enemyAttacking && otherNeighbor.state == State.Attack) {
			return true;
		}
		
		return false;
	}

	//method that pass the damage to enemy
	private void DoAttack() {

		// The target may have died from other damage, so it is dropped before any hit.
		if (enemyAttacking.Dead) {
			EnemyAttackingDie();
			return;
		}
		
		if ( MoreThanOneInRange() && AttackingSameEnemy() ) {
			
			if ( enemyAttacking != null ) {
				enemyAttacking.SoldierAttackingDie(this);
			}
			
			Enemy e = GetEnemy(enemyAttacking);
			enemyAttacking = e == null ? enemyAttacking: e;
			
			if ( enemyAttacking.state != Enemy.State.UnderAttack ) {
				enemyAttacking.WaitForOpponent();
			}
			
			state = State.MoveToAttackPosition;
			return;
		}
		
		attackTimer += Time.deltaTime;
		
		// The timer resets to zero and discards leftover time. With attackTime 1 and 0.3 s frames,
		// hits land at 1.2 s and 2.4 s.
		if (attackTimer > attackTime) {
			CalculateAttackRotation();
			enemyAttacking.GetDamage(attack);
			attackTimer = 0;
		}
		
		// A target whose object was deactivated also ends the attack.
		if (!enemyAttacking.gameObject.activeSelf) {
			EnemyAttackingDie();
		}
	}

	//method called at the end of soldier life animation
	private void CalculateDieRotation() {
		
		tkAnimation.Stop();
		
		if (tkAnimation.CurrentClip.name == "Right" || tkAnimation.CurrentClip.name == "Attack Right") {
			tkAnimation.Play("Die Right");
			animationDieTime = tkAnimation.ClipTimeSeconds;
		}
		else {
			tkAnimation.Play("Die Left");
			animationDieTime = tkAnimation.ClipTimeSeconds;
		}
		
		// This adds one second to the time the None state waits before Release.
		animationDieTime++;
	}

	private void CalculateAttackRotation() {
		
		// Only the x sign of the direction picks the side. A target straight above or below leaves
		// the clip unchanged.
		float angle = (enemyAttacking.transform.position - transform.position).normalized.x;
		
		if ( angle < 0 ) {
			tkAnimation.Play("Attack Left");
		}
		else if ( angle > 0 ) {
			tkAnimation.Play("Attack Right");
		}
		
	}

	//method that computes the soldiers animation
	private void CalculateRotationToPoint(Vector3 p) {
		
		float angle = (p - transform.position).normalized.x;
		
		if ( angle < 0 ) {

			if (!tkAnimation.IsPlaying("Left"))
				tkAnimation.Play("Left");
		}
		else if ( angle > 0 ) {

			if (!tkAnimation.IsPlaying("Right"))
				tkAnimation.Play("Right");
		}
		
	}

	//method called when the enemy that was attacked died
	public override void EnemyAttackingDie() {
		
		enemyAttacking = null;
		state = State.Idle;
		
		// The unit returns to the walking clip for the same side, stopped so it shows a still
		// frame.
		if (tkAnimation.IsPlaying("Attack Left")) {
			tkAnimation.Play("Left");
			tkAnimation.Stop();
		}
		else if (tkAnimation.IsPlaying("Attack Right")) {
			tkAnimation.Play("Right");
			tkAnimation.Stop();
		}
		
	}

	//method to know if has one or more enemies in the attack zone
	public override bool MoreThanOneInRange() {

		bool more = false;
		
		// Colliders in the masked layers within attackAreaRange are counted. Two or more make this
		// true, so a lone target never triggers a switch.
		colliders = Physics.OverlapSphere (transform.position, attackAreaRange, 512);

		if (colliders.Length > 1)
			more = true;

		return more;
		
	}

	private void MoveToAttackPosition() {
		
		// A missing or dead target sends the unit back to Idle.
		if (enemyAttacking == null || enemyAttacking.Dead) {
			EnemyAttackingDie();
			return;
		}
		
		CalculateRotationToPoint(enemyAttacking.transform.position);
		 Vector3 v = enemyAttacking.transform.position;
		 v.z = ParallaxSystem.instance.GetZ(v.y);
		
		transform.position = Vector3.MoveTowards(transform.position, v, speed * Time.deltaTime * 0.2f);
		
		// Distance is measured to the enemy's own position, not the parallax-adjusted one. On
		// arrival the enemy registers this unit and switches to UnderAttack.
		if (Vector3.Distance(enemyAttacking.transform.position, transform.position) <= attackDistance) {
			state = State.Attack;

			enemyAttacking.SetStateToUnderAttack(this);
			CalculateAttackRotation();
		}
	}

	/// <summary>
	/// Only the update handler is removed, so Pause and Resume stay subscribed and Resume can add
	/// it back.
	/// </summary>
	private void Pause() {
		GameManager.Updates -= Neighbor_Update;
		tkAnimation.Pause();
	}
	
	private void Resume() {
		GameManager.Updates += Neighbor_Update;
		tkAnimation.Resume();
	}

	/// <summary>
	/// Draws the retarget radius used by MoreThanOneInRange in the editor.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.position, attackAreaRange);
	}
}
