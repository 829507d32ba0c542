// Stand-in for the game engine's scripting API (UnityEngine): orthographic camera and screen/world conversion.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				// Unity gives null when no enabled camera is tagged MainCamera; this stub falls
				// back to the first camera found, even untagged or disabled.
				return first;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float x = (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Vector3(c.x + x, c.y + y, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float x = ((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width;
			float y = ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height;
			return new Vector3(x, y, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
			return new Ray(origin, transform.forward);
		}
	}
}
