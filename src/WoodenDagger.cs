/*
 * Moves a projectile toward a moving enemy transform each update, turning its right axis to face
 * the target. Within 0.1 units it is destroyed through Spawner, the impact callback runs, and it
 * unhooks from the update event. Init must run first, since it is what subscribes the update.
 */
using UnityEngine;
using System;
public class WoodenDagger : MonoBehaviour {
	Transform impactPoint;
	float daggerSpeed;
	Action callback;
	
	public void Init(Vector3 originalPoint, Transform enemyT, float speed, Action callbackImpact){
		impactPoint = enemyT;
		daggerSpeed = speed;
		callback = callbackImpact;
		this.transform.right = (enemyT.position - originalPoint).normalized;
		this.transform.position = originalPoint;
		GameManager.Updates += WoodenDaggerUpdate;
	}
	
	void WoodenDaggerUpdate(){
		// Moves at most daggerSpeed × deltaTime per frame, so at speed 6 and 60 frames per second
		// it moves 0.1 units a frame without passing the target.
		this.transform.position = Vector3.MoveTowards(this.transform.position,impactPoint.position,daggerSpeed*Time.deltaTime);
		this.transform.right = (impactPoint.position - this.transform.position).normalized;
		
		if(Vector3.Distance(impactPoint.position,this.transform.position) < 0.1f){
			Spawner.Destroy(this.gameObject);
			callback();
			GameManager.Updates -= WoodenDaggerUpdate;
		}
	}
}
