// Stand-in for the game engine's scripting API (UnityEngine): mouse, keyboard and touch input fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] held = new bool[3];
		static readonly bool[] down = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static float scroll;
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < held.Length && held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < down.Length && down[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		/// <summary>
		/// Only the scroll wheel axis is fed. Any other name gives 0 here, while Unity reports an
		/// error for an axis that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel")
				return scroll;
			return 0f;
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		// Host side.

		public static void SetMousePosition(Vector3 p)
		{
			mouse = p;
		}

		public static void PressMouseButton(int b)
		{
			held[b] = true;
			down[b] = true;
		}

		public static void ReleaseMouseButton(int b)
		{
			held[b] = false;
		}

		public static void SetKey(KeyCode k, bool isHeld)
		{
			if (isHeld)
				keys.Add(k);
			else
				keys.Remove(k);
		}

		public static void SetScroll(float d)
		{
			scroll = d;
		}

		public static void SetTouches(params Touch[] newTouches)
		{
			touches = newTouches == null ? new Touch[0] : (Touch[])newTouches.Clone();
		}

		public static void EndFrame()
		{
			Array.Clear(down, 0, down.Length);
			scroll = 0f;
		}

		public static void ResetInputAxes()
		{
			mouse = Vector3.zero;
			Array.Clear(held, 0, held.Length);
			Array.Clear(down, 0, down.Length);
			keys.Clear();
			scroll = 0f;
			touches = new Touch[0];
		}
	}
}
