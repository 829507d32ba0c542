/*
 * Marks a point in a path graph whose links are kept in relations. At Start it takes its depth
 * from ParallaxSystem based on its height. In the editor it draws its radius, its position and its
 * links.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpatialNode : MonoBehaviour {
	
	public int id;
	public List<SpatialNode> relations = new List<SpatialNode>();

    public float pathWidth = 0.38f;

	Vector3 tmp;
	
	void Start() 
	{
		tmp = transform.position;
		tmp.z = ParallaxSystem.instance.GetZ(tmp.y);
		transform.position = tmp;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, pathWidth);
		Gizmos.color = Color.red;
			Gizmos.DrawWireCube(transform.position, Vector3.one/3.0f);
		Gizmos.color = Color.green;
			for (int i=0; i<relations.Count; i++) {
				if (relations[i] != null) {
					Gizmos.DrawLine(transform.position, relations[i].transform.position);
					// A small sphere is drawn three quarters of the way from this node to each
					// related node.
					Gizmos.DrawWireSphere(transform.position+0.75f*(relations[i].transform.position-transform.position), 0.1f);
				}
			}
	}
}
