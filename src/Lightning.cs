/*
 * Draws a bolt that grows from its origin toward a moving target by stretching a sprite's vertical
 * scale on each managed update. When the bolt's length comes within 0.1 of the current distance,
 * it passes its object to Spawner.Destroy, runs the impact callback and unsubscribes.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {

	public tk2dSprite baseSprite;

	private Vector3 scale;
	private Transform impactT;
	private float lightningSpeed;
	private System.Action callback;
	private float distance;

	//method to initialize the lightning
	public void Init(Vector3 originalPoint, Transform enemyT, float speed, System.Action callbackImpact) {
		// The bolt starts with zero height, so it visibly grows from the origin.
		baseSprite.scale = new Vector3(1,0,1);

		impactT = enemyT;
		
		lightningSpeed = speed;
		
		callback = callbackImpact;
		
		transform.up = (impactT.position - originalPoint).normalized;
		
		transform.position = originalPoint;

		GameManager.Updates += LightningUpdate;
	}

	//method that control the lightning
	private void LightningUpdate() {

		scale = baseSprite.scale;
		distance = Vector3.Distance(impactT.position, transform.position);
		
		scale.y = Mathf.MoveTowards(scale.y, distance, lightningSpeed * Time.deltaTime);
		
		transform.up = (impactT.position - transform.position).normalized;
		
		baseSprite.scale = scale;
		
		// The check uses the length just updated this frame, so a fast bolt can hit on its first
		// update.
		if (distance - scale.y < .1f) {
			Spawner.Destroy(gameObject);
			callback();
			GameManager.Updates -= LightningUpdate;
		}

	}


}
