// Stand-in for the game engine's scripting API (UnityEngine): 2D box and circle colliders and ray casts against them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		public Vector2 center
		{
			get { return offset; }
			set { offset = value; }
		}

		// Distance along the segment from a to b (b = a + dir * length) where it first meets the
		// shape, or a negative number when it misses. A start inside the shape gives 0.
		internal virtual float Cast(Vector2 a, Vector2 dir, float length)
		{
			// Any shape that does not override this is never hit, and in this stub only box and
			// circle colliders override it, while Unity's ray casts also hit polygon, edge and
			// capsule colliders.
			return -1f;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override float Cast(Vector2 a, Vector2 dir, float length)
		{
			float z = transform.position.z;
			Vector3 la = transform.InverseTransformPoint(new Vector3(a.x, a.y, z));
			Vector3 lb = transform.InverseTransformPoint(new Vector3(a.x + dir.x * length, a.y + dir.y * length, z));
			float[] from = { la.x - offset.x, la.y - offset.y };
			float[] delta = { lb.x - la.x, lb.y - la.y };
			float[] half = { size.x / 2f, size.y / 2f };
			float tMin = 0f, tMax = 1f;
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(delta[i]) < 1e-9f)
				{
					if (Math.Abs(from[i]) > half[i])
						return -1f;
					continue;
				}
				float t1 = (-half[i] - from[i]) / delta[i];
				float t2 = (half[i] - from[i]) / delta[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax)
					return -1f;
			}
			return tMin * length;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float Cast(Vector2 a, Vector2 dir, float length)
		{
			Vector3 s = transform.lossyScale;
			Vector3 off = transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0f);
			Vector3 p = transform.position;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			float fx = a.x - (p.x + off.x);
			float fy = a.y - (p.y + off.y);
			float c = fx * fx + fy * fy - r * r;
			if (c <= 0f)
				return 0f;
			float b = fx * dir.x + fy * dir.y;
			float disc = b * b - c;
			if (disc < 0f)
				return -1f;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f && t <= length ? t : -1f;
		}
	}

	/// <summary>
	/// This stub carries only the collider, point and transform, while Unity's hit also reports
	/// distance, fraction and normal and converts implicitly to bool.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public static class Physics2D
	{
		// Default mask: every layer except 2 (ignore raycast).
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			Vector2 dir = len < 1e-6f ? new Vector2(0f, 0f) : new Vector2(direction.x / len, direction.y / len);
			float length = len < 1e-6f ? 0f : Math.Min(distance, 1e6f);
			List<KeyValuePair<float, RaycastHit2D>> hits = new List<KeyValuePair<float, RaycastHit2D>>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t = c.Cast(origin, dir, length);
				if (t < 0f)
					continue;
				Vector2 point = new Vector2(origin.x + dir.x * t, origin.y + dir.y * t);
				hits.Add(new KeyValuePair<float, RaycastHit2D>(t, new RaycastHit2D { collider = c, point = point }));
			}
			return hits.OrderBy(h => h.Key).Select(h => h.Value).ToArray();
		}
	}
}
