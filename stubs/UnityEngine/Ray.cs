// Stand-in for the game engine's scripting API (UnityEngine): ray value type.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 orig;
		private Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction)
		{
			orig = origin;
			dir = direction.normalized;
		}

		public Vector3 origin
		{
			get { return orig; }
			set { orig = value; }
		}

		public Vector3 direction
		{
			get { return dir; }
			set { dir = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return orig + dir * distance;
		}

		public override string ToString()
		{
			return "Origin: " + orig + ", Dir: " + dir;
		}
	}
}
