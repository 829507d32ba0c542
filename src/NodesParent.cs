/*
 * Registers the first instance statically and collects every SpatialNode among its children.
 */
using UnityEngine;

public class NodesParent : MonoBehaviour {
	
	public static NodesParent instance;
	
	public SpatialNode[] nodes;
	
	void Awake() {
		if (instance == null) {
			instance = this;
		}
		
		nodes = GetComponentsInChildren<SpatialNode>();
	}
	
}
