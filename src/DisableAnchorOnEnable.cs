/*
 * Turns off this object's tk2dCameraAnchor component whenever the object is enabled.
 */
using UnityEngine;

public class DisableAnchorOnEnable : MonoBehaviour 
{

	private void OnEnable()
	{
		GetComponent<tk2dCameraAnchor>().enabled = false;
	}
}
