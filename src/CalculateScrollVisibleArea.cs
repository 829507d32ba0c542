/*
 * On enable, sets the visible length of the scroll area to how far downerPoint lies below this
 * transform, in local units.
 */
using UnityEngine;

[RequireComponent (typeof (tk2dUIScrollableArea))]
public class CalculateScrollVisibleArea : MonoBehaviour {
	public Transform downerPoint;

	void OnEnable () {
		GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = -transform.InverseTransformPoint (downerPoint.transform.position).y;
	}

   void Do() {
	
   }
}
