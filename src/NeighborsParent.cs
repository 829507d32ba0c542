/*
 * Runs the neighbor pair for a limited time. Init puts both units back at their first positions,
 * reactivates and initializes each one, and starts a timer on the managed update. When the timer
 * reaches the data's duration, Release calls EndTime on each unit, unsubscribes and passes the
 * object to Spawner.Destroy.
 */
using UnityEngine;

public class NeighborsParent : MonoBehaviour {

	public Neighbor[] neighbors;
	private NeighborsData neighborsData;

	private Vector3 n1Pos = Vector3.zero;
	private Vector3 n2Pos = Vector3.zero;

	private float timer = 0;
	
	//method to initialize the neighbors
	public void Init() {
		timer = 0;
		neighborsData = JsonDataManager.instance.GetNeighborsData;

		// A zero vector means no position is stored yet. The first Init records each unit's start,
		// and later calls move the unit back there.
		if ( n1Pos == Vector3.zero ) {
			n1Pos = neighbors[0].transform.localPosition;
		}
		else {
			neighbors[0].transform.localPosition = n1Pos;
		}

		if ( n2Pos == Vector3.zero ) {
			n2Pos = neighbors[1].transform.localPosition;
		}
		else {
			neighbors[1].transform.localPosition = n2Pos;
		}
		
		for (int i = 0; i < neighbors.Length; i++) {
			neighbors[i].gameObject.SetActive(true);
			neighbors[i].Init(neighborsData);
		}
		
		GameManager.Updates += _Update;
		GameManager.Pause += Pause;
		GameManager.Resume += Resume;
	}
	
	/// <summary>
	/// Unsubscribing here also covers destruction that does not go through Release.
	/// </summary>
	private void OnDestroy() {
		GameManager.Updates -= _Update;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
	}
	
	private void _Update() {
		
		timer += Time.deltaTime;
		
		// The timer stops while paused, because Pause removes _Update.
		if (timer >= neighborsData.duration) {
			timer = 0;
			Release();
		}
	}
	
	//called at the end of the time
	private void Release() {
		
		for (int i = 0; i < neighbors.Length; i++) {
			
			neighbors[i].EndTime();
		}
		
		GameManager.Updates -= _Update;
		GameManager.Pause -= Pause;
		GameManager.Resume -= Resume;
		
		Spawner.Destroy(gameObject);
	}
	
	//pause the game
	private void Pause() {
		GameManager.Updates -= _Update;
	}
	
	//resume the game
	private void Resume() {
		GameManager.Updates += _Update;
	}
}
