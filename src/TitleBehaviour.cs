/*
 * An empty component: Start and Update do nothing.
 */
using UnityEngine;

public class TitleBehaviour : MonoBehaviour {


	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
