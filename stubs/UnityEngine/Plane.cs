// Stand-in for the game engine's scripting API (UnityEngine): plane value type.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// enter is the distance along the ray; false when the ray is parallel or the plane is behind it.
		public bool Raycast(Ray ray, out float enter)
		{
			float denom = Vector3.Dot(ray.direction, normal);
			if (Math.Abs(denom) < 1e-6f)
			{
				enter = 0f;
				return false;
			}
			enter = -(Vector3.Dot(ray.origin, normal) + distance) / denom;
			return enter > 0f;
		}
	}
}
