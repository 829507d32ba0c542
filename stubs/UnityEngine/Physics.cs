// Stand-in for the game engine's scripting API (UnityEngine): 3D sphere colliders and sphere overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal Vector3 WorldCenter()
		{
			Vector3 s = transform.lossyScale;
			Vector3 offset = new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			return transform.position + transform.rotation * offset;
		}

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			List<Collider> hits = new List<Collider>();
			// Only SphereCollider components are tested here, while Unity's OverlapSphere also
			// finds box, capsule and mesh colliders.
			foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (Vector3.Distance(position, c.WorldCenter()) < radius + c.WorldRadius())
					hits.Add(c);
			}
			return hits.ToArray();
		}
	}
}
