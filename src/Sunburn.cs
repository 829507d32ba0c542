/*
 * Runs a timed area-damage effect. After Init subscribes it to GameManager updates, it damages
 * every living Enemy found around its spawn point once per sbData.attackTime seconds, until
 * sbData.duration has passed. It then moves to z 2, and after a fixed one-second delay it
 * unsubscribes its handlers and destroys itself. Pause and Resume take it off and back onto the
 * update list and freeze or resume its animation.
 */
using UnityEngine;

public class Sunburn : MonoBehaviour {
	
	private float deadTimer;
	private float attackTimer;
	private float releaseTimer;
	private float releaseTime;
	private bool deadFlag;
	
	private tk2dSpriteAnimator tkAnimation;
	
	private SunBurnData sbData;
	
	private int enemiesLayer;
	
	private Collider[] enemies;
	
	private Vector3 originalPosition;
	private Vector3 tmpVector;
	
	public void Init () {
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
		
		GameManager.Updates += SunBurnUpdate;
		tkAnimation = GetComponentInChildren<tk2dSpriteAnimator>();
		
		sbData = JsonDataManager.instance.GetSunBurnData;
		
		tkAnimation.Play();
		
		releaseTime = 1;
		
		// The damage centre is the position from before z is replaced by the parallax depth.
		originalPosition = transform.position;
		
		tmpVector = transform.position;
		tmpVector.z = ParallaxSystem.instance.GetZ(tmpVector.y);
		transform.position = tmpVector;
		
		
		deadTimer = 0;
		attackTimer = 0;
		releaseTimer = 0;
		
		deadFlag = false;
		
		// Layer mask passed to OverlapSphere for the damage search.
		enemiesLayer = 8704;
	}
	
	private void Pause() {
		GameManager.Updates -= SunBurnUpdate;
		tkAnimation.Pause();
	}
	
	private void Resume() {
		GameManager.Updates += SunBurnUpdate;
		tkAnimation.Resume();
	}

	private void SunBurnUpdate () {
		
		if(!deadFlag) {
			attackTimer += Time.deltaTime;
			// Damage is dealt on the first frame after the timer exceeds attackTime, and the timer
			// then restarts from 0.
			if(attackTimer > sbData.attackTime) {
				
				enemies = Physics.OverlapSphere(originalPosition, sbData.attackDistance, enemiesLayer);
			
				for(int i = 0; i < enemies.Length; i ++) {
					if(!enemies[i].GetComponent<Enemy>().Dead) {
						enemies[i].GetComponent<Enemy>().GetDamage(sbData.attack);
					}
				}
				attackTimer = 0;
			}
			deadTimer += Time.deltaTime;
			if(deadTimer > sbData.duration) {
				
				deadFlag = true;
				tmpVector = transform.position;
				tmpVector.z = 2;
				transform.position = tmpVector;
			}
		} else {
			// This delay starts only after the duration has passed, so the object stays for about
			// duration plus one second.
			releaseTimer += Time.deltaTime;
			if(releaseTimer > releaseTime) {
				GameManager.Updates -= SunBurnUpdate;
				GameManager.Pause -= Pause;
				GameManager.Resume -= Resume;
				Spawner.Destroy(gameObject);
			}
		}
	}
}
