/*
 * Returns the scroll area to its start, Value 0, whenever this object is disabled.
 */
using UnityEngine;

[RequireComponent (typeof (tk2dUIScrollableArea))]
public class ResetScroll : MonoBehaviour {

	void OnDisable () {
		GetComponent<tk2dUIScrollableArea> ().Value = 0f;
    }
}
