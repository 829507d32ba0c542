using UnityEngine;

/// <summary>
/// Component with empty Start and Update hooks; it has no behaviour of its own.
/// </summary>
public class Bullet : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
