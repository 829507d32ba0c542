using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks the SpatialNode graph, fights soldiers, and pays coins on death or costs hearts on
/// arrival; driven by GameManager.Updates instead of Unity's Update.
/// </summary>
public class Enemy : MonoBehaviour {

	public enum State { Walk, WaitForOpponent, UnderAttack, Dead, Arrived, None }

	public float speed = 0;
	public float health = 0;
	public int castleDamage = 0;
	public int killReward = 0;
	public float attack = 0;
	public float attackDistance = 0;
	public float attackTime = 0;
	public float distanceToCenter = 0;

	public tk2dSpriteAnimator tkAnimation;
	public Transform attackToPoint;

	[HideInInspector]
	public SpatialNode node;
	private SpatialNode nextSpatialNode;
	public tk2dClippedSprite lifeBar;
	public List<Soldier> soldiersAttacking;
	public List<Tower> towersAttacking;
	public AudioClip attackClip, deadClip;

	private Vector3 forwardVector;
	private float distanceOffset, originalDistanceOffset;
	private bool dead;
	private bool changedOffsetFlag;
	private int originalLayer;
	private EnemyData enemyData;
	private EnemiesFactory factory;

	public State state;

	private float animationDieTimer = 0;
	private float animationDieTime = 0;

	protected float proportionLife;
	protected Rect lifeBarRect;

	private float attackTimer = 0;

	private Vector3 nextSpatialVectorWithDistance;

	public bool Dead { get { return dead; } }

	public void Init(SpatialNode firstNode, EnemiesFactory fac, EnemyData data) {

		node = firstNode;
		// Assumes the first node has at least one relation; an empty list throws here.
		nextSpatialNode = node.relations[0];
		factory = fac;
		dead = false;
		enemyData = data;
		
		//applies a random distance to the path (this makes it more natural)
		distanceToCenter = distanceToCenter - distanceToCenter * Random.value;
		// Random.Range with ints excludes the max, so this is a 50/50 flip of side.
		if (Random.Range(0, 2) == 1)
			distanceToCenter = -distanceToCenter;

		//initialize enemy stats
		health = data.health;
		// Spawn data speed is tripled here and scaled by 0.1 again in CalculateForward.
		speed = data.speed * 3;
		castleDamage = data.castleDamage;
		killReward = data.killReward;
		attack = data.attack;
		attackDistance = data.attackDistance;
		attackTime = data.attackTime;

		// Captures the prefab layer once, so a reused object dropped to layer 12 by Die gets its
		// layer back.
		if (originalLayer == 0)
			originalLayer = gameObject.layer;
		gameObject.layer = originalLayer;

		//the distance offset takes away the location of the enemy from the spatial nodes
		distanceOffset = node.transform.position.x - transform.position.x;
		originalDistanceOffset = distanceOffset;

		soldiersAttacking = new List<Soldier>();
		towersAttacking = new List<Tower>();

		state = State.Walk;
		
		//computes the rotation based on position and next position
		CalculateRotation(true);
		
		//add functions to manage the enemy
		GameManager.Updates += EnemyUpdate;
		// Every subscription here must be undone in RemoveFunctionsFromGameManager, or a destroyed
		// enemy keeps getting called.
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
	}

	private void EnemyUpdate() {

		// Runs in every state, including None while the death animation plays.
		LifeBarController();

		switch (state) {
		case State.Walk :

			if ( !CheckIfAlive() )
				state = State.Dead;
			else if ( soldiersAttacking.Count > 0)
				state = State.UnderAttack;
			else
				DoMove();

			break;
		case State.WaitForOpponent :

			if ( !CheckIfAlive() )
				state = State.Dead;

			break;
		case State.UnderAttack :

			if ( !CheckIfAlive() )
				state = State.Dead;
			else if (AllSoldiersDie()) {
				// Clearing here lets a later soldier engage from an empty list.
				state = State.Walk;
				soldiersAttacking.Clear();
			}
			else
				DoAttack();

			break;
		case State.Dead :
			Die();
			break;
		case State.Arrived :
			Debug.Log("Arrived");
			Arrived();
			break;
		case State.None:

			// State None only waits out the death animation, then releases the enemy and pays the
			// reward.
			animationDieTimer += Time.deltaTime;

			if (animationDieTimer > animationDieTime) {
				animationDieTimer = 0;
				Release();
			}

			break;
		}

	}

	private bool CheckIfAlive() {
		if (health <= 0)
			return false;

		return true;
	}

	private void ReleaseTowerAndSoldiers() {
		if (soldiersAttacking.Count > 0)
			for (int i = 0; i < soldiersAttacking.Count; i++) {
				soldiersAttacking[i].EnemyAttackingDie();
			}

		if (towersAttacking.Count > 0)
			for (int i = 0; i < towersAttacking.Count; i++) {
				towersAttacking[i].EnemyAttackingDie(this);
			}
	}

	//method called on enemy death
	private void Die() {

		dead = true;
		// Layer 12 takes the corpse off the layer that soldiers query with mask 512, which is
		// layer 9.
		gameObject.layer = Constants.Layers.DEAD_ENEMIES;

		// Soldiers and towers are told before the lists are cleared, so none keeps targeting this
		// enemy.
		ReleaseTowerAndSoldiers();

		PlayClip(deadClip);

		towersAttacking.Clear();
		soldiersAttacking.Clear();

		CalculateDieRotation();

		state = State.None;
	}

	private void RemoveFunctionsFromGameManager() {

		//remove the managing functions
		GameManager.Updates -= EnemyUpdate;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
	}

	//method to destroy the enemy
	private void Release() {

		// Reward is paid only after the death animation finishes, not at the moment of the kill.
		GameManager.instance.Coins += killReward;
		factory.enemiesAlives.Remove(this);

		RemoveFunctionsFromGameManager();

		Spawner.Destroy(gameObject);
	}

	private void CalculateDieRotation() {

		tkAnimation.Stop();

		if (tkAnimation.CurrentClip.name == "Right" || tkAnimation.CurrentClip.name == "Attack Right") {
			tkAnimation.Play("Die Right");
			// Integer frame count divided by fps; for example, 12 frames at 8 fps gives 1.5
			// seconds.
			animationDieTime = tkAnimation.CurrentClip.frames.Length  / tkAnimation.GetClipByName("Die Right").fps;
		}
		else {
			tkAnimation.Play("Die Left");
			animationDieTime = tkAnimation.GetClipByName("Die Left").frames.Length  / tkAnimation.GetClipByName("Die Left").fps;
		}

		// One extra second keeps the corpse visible after the clip ends.
		animationDieTime++;
	}

	private void LifeBarController() {

		if ( health == enemyData.health && lifeBar.gameObject.activeSelf ) {
			lifeBar.gameObject.SetActive(false);
		}
		else if ( health < enemyData.health && !lifeBar.gameObject.activeSelf) {
			lifeBar.gameObject.SetActive(true);
		}

		// Ratio of current to spawn health; for example, 30 of 120 gives 0.25 as the target clip
		// width.
		proportionLife = health / enemyData.health;

		lifeBarRect = lifeBar.ClipRect;
		// The bar shrinks toward the ratio at up to one width unit per second instead of jumping.
		lifeBarRect.width = Mathf.MoveTowards(lifeBarRect.width, proportionLife, Time.deltaTime);
		lifeBar.ClipRect = lifeBarRect;
		
	}

	//method when enemy hit the castle
	private void Arrived() {
		//release the towers and soldiers from the enemy
		ReleaseTowerAndSoldiers();
		
		towersAttacking.Clear();
		soldiersAttacking.Clear();

		//reduce player hearts
		GameManager.instance.Hearts -= castleDamage;

		SoundManager.instance.PlaySound("Creature Passing gate");

		factory.enemiesAlives.Remove(this);

		RemoveFunctionsFromGameManager();
		
		//destroys enemy
		Spawner.Destroy(gameObject);
	}

	//method that attack soldiers and reduces their health
	private void DoAttack() {
		
		if ( !tkAnimation.IsPlaying("Attack Left") || !tkAnimation.IsPlaying("Attack Right") )
			CalculateAttackRotation();
		
		attackTimer += Time.deltaTime;
		
		//if time, damages soldiers
		if (attackTimer > attackTime) {
			// Only the first soldier in the list takes damage.
			soldiersAttacking[0].GetDamage(attack);
			// Subtracting instead of zeroing keeps leftover time, so the hit rate stays steady
			// across uneven frames.
			attackTimer -= attackTime;
		}
	}

	//method that checks if all soldiers attacking are dead
	private bool AllSoldiersDie() {

		for (int i = 0; i < soldiersAttacking.Count; i++) {
			// Soldiers in state None count as dead, because they are still playing their death
			// animation.
			if (soldiersAttacking[i].state != Soldier.State.Dead && soldiersAttacking[i].state != Soldier.State.None )
				return false;
		}

		return true;
	}

	//method called to damage the enemy
	public void GetDamage(float damage) {
		health -= damage;
	}

	//called by the soldier that was attacking the enemy when it died
	public void SoldierAttackingDie(Soldier soldier) {

		if (soldiersAttacking.Count > 0)
			soldiersAttacking.Remove(soldier);

		// A dying enemy keeps its state, so it still reaches Die.
		if (!CheckIfAlive())
			return;

		// Forces Walk even if other soldiers are still listed; EnemyUpdate moves it back to
		// UnderAttack on the next frame.
		state = State.Walk;

		CalculateRotation();
	}

	//called by the others soldier attacking at the same enemy
	public void WaitForOpponent() {
		if (!CheckIfAlive())
			return;
		state = State.WaitForOpponent;

		if (tkAnimation != null)
			tkAnimation.Pause();
	}

	//method called to change the state of the enemy to under attack mode
	public void SetStateToUnderAttack(Soldier soldier) {
		// Duplicates are not checked, so the same soldier can appear twice.
		soldiersAttacking.Add(soldier);
		
		if (attackClip != null)
			PlayClip(attackClip);

		if ( tkAnimation != null)
			CalculateAttackRotation();
		
		state = State.UnderAttack;
	}

	//method called to move the enemy
	public void DoMove() {

		if (node != null ) {

			if ( !tkAnimation.IsPlaying("Left") || !tkAnimation.IsPlaying("Right") || !tkAnimation.IsPlaying("Front") || !tkAnimation.IsPlaying("Back") )
				CalculateRotation();

			CheckCurrentNode();
			CalculateForward();

		}


	}

	//method that verify if the enemy arrived at the next spatial node
	private void CheckCurrentNode() {

		// The target point is the next node shifted sideways by the enemy's lane offset.
		nextSpatialVectorWithDistance = nextSpatialNode.transform.position + nextSpatialNode.transform.right * distanceOffset;

		// A 0.3 radius counts as arrived, because MoveTowards steps may not land exactly on the
		// point.
		if (Vector3.Distance(nextSpatialVectorWithDistance, transform.position) < .3f ) {

			//if has more then one connection, randomly select next point
			if (node.relations.Count > 1) {

				int randomIndex = Random.Range(0, node.relations.Count);

				nextSpatialNode = node.relations[randomIndex];
				// Turns the branching node toward the chosen branch, because CalculateRotation
				// reads that node's z angle to pick the walk clip.
				node.transform.up = (node.relations[randomIndex].transform.localPosition - node.transform.localPosition).normalized;

			//if has just one connection, set the next to this one
			} else if (node.relations.Count == 1) {
				nextSpatialNode = node.relations[0];
				//if there is no more connections, the enemy arrived
			} else {
				// A node with no relations is the castle end, and reaching it sets state Arrived.
				nextSpatialNode = null;
				state = State.Arrived;
				return;
			}

			CalculateRotation(false);

			//set as the current node
			node = nextSpatialNode;

			//applies offset distance with a random computation
			if (distanceOffset * Mathf.Sign(distanceOffset) >= nextSpatialNode.pathWidth) {

				changedOffsetFlag = true;
				distanceOffset = nextSpatialNode.pathWidth * Random.value * Mathf.Sign(originalDistanceOffset);

			}
			//rechange the distance offset to the original one
			else if (distanceOffset != originalDistanceOffset && changedOffsetFlag) {

				if (distanceOffset * Mathf.Sign(distanceOffset) >= nextSpatialNode.pathWidth) {
					changedOffsetFlag = true;
					distanceOffset = nextSpatialNode.pathWidth * Random.value * Mathf.Sign(originalDistanceOffset);
				}
				else
					distanceOffset = originalDistanceOffset;
			}

		}
	}

	//method that computes the enemies animation
	private void CalculateRotation(bool firstFrameRandom = false) {

		// Angle bands select the walk clip; angles in the gaps between bands, such as 150 or 340,
		// leave the current clip playing.
		float rotation = 0;

		//calculate the angle rotation
		rotation = node.transform.rotation.eulerAngles.z;

		//calculate the enemy animation based on the angle
		if (30 < rotation && rotation < 150)
			tkAnimation.Play("Left");
		else if (151 < rotation && rotation < 199)
			tkAnimation.Play("Front");
		else if (200 < rotation && rotation < 340)
			tkAnimation.Play("Right");
		else if ((341 < rotation && rotation < 360) || (0 < rotation && rotation < 29) )
			tkAnimation.Play("Back");

		if (firstFrameRandom)
			tkAnimation.PlayFromFrame(Random.Range(0,30));

	}

	private void CalculateAttackRotation() {

		// Only the x sign of the direction matters, and an x of exactly 0 leaves the clip
		// unchanged.
		float angle = (soldiersAttacking[0].transform.position - transform.position).normalized.x;

		tkAnimation.Resume();

		if ( angle < 0 )
			tkAnimation.Play("Attack Left");
		else if ( angle > 0 )
			tkAnimation.Play("Attack Right");
		
	}

	//method that moves the enemy towards the next spatial node
	private void CalculateForward() {

		if (nextSpatialNode == null){
			return;
		}

		nextSpatialVectorWithDistance = nextSpatialNode.transform.position + nextSpatialNode.transform.right * distanceOffset;
		// Z comes from ParallaxSystem by height, so lower enemies draw in front of higher ones.
		nextSpatialVectorWithDistance.z = ParallaxSystem.instance.GetZ( nextSpatialVectorWithDistance.y );

		transform.position = Vector3.MoveTowards(transform.position, nextSpatialVectorWithDistance, speed * Time.deltaTime*0.1f);

	}

	//method that plays the audioClip
	protected void PlayClip(AudioClip clip) {

		audio.clip = clip;
		// Only the attack clip loops.
		audio.loop = clip == attackClip;
		if (!SoundManager.instance.SoundMuted) 
			audio.Play();

	}

	protected void ResumeClip() {
		if (!SoundManager.instance.SoundMuted) 
			audio.Play();
	}

	protected void PauseClip() {
		audio.Pause();
	}

	protected void StopClip() {
		audio.Stop();
	}

	//pause the enemy
	private void Pause() {
		// Unsubscribing on pause stops movement, and Resume subscribes again.
		GameManager.Updates -= EnemyUpdate;

		tkAnimation.Pause();

		PauseClip();

	}

	//resume the game
	private void Resume() {
		GameManager.Updates += EnemyUpdate;

		tkAnimation.Resume();

		ResumeClip();

	}

	private void OnDestroy() {
		// Also covers destruction from outside Release or Arrived, so no handler outlives the
		// object.
		RemoveFunctionsFromGameManager();
	}
}
