using UnityEngine;

public class FireBall : MonoBehaviour {

	private Transform impactT;
	private float ballSpeed;
	private System.Action callback;

	//method that configures the fireball
	public void Init(Vector3 originalPoint, Transform enemyT, float speed, System.Action callbackImpact) {
		impactT = enemyT;
		
		ballSpeed = speed;

		callback = callbackImpact;

		// Aims before the first update so the ball does not appear facing the wrong way.
		transform.up = (impactT.position - originalPoint).normalized;

		transform.position = originalPoint;

		GameManager.Updates += FireBallUpdate;
	}
	
	//method that control the fireball
	private void FireBallUpdate() {

		//move the fireball
		transform.position = Vector3.MoveTowards(transform.position, impactT.position, ballSpeed * Time.deltaTime);
		// Re-aims every frame to home on a moving target.
		transform.up = (impactT.position - transform.position).normalized;
		
		//if is close to the enemy, call the callback and remove itself
		if (Vector3.Distance(impactT.position, transform.position) < .1f) {
			// The callback fires on impact; the update handler is removed after it in the same
			// branch.
			Spawner.Destroy(gameObject);
			callback();
			GameManager.Updates -= FireBallUpdate;
		}


	}
}
