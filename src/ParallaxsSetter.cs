/*
 * Sets this object's depth at Start from its height via ParallaxSystem.
 */
using UnityEngine;

public class ParallaxsSetter : MonoBehaviour
{
    
	void Start()
	{
		transform.position = new Vector3(transform.position.x,transform.position.y,ParallaxSystem.instance.GetZ(transform.position.y));
	}
}
