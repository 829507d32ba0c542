// Stand-in for the game engine's scripting API (UnityEngine): base object, null rule, destroy, instantiate and find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		internal bool destroyed;
		string objectName = "";
		int id = ++nextId;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		internal Object CopyAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.name = name + "(Clone)";
			return copy;
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			if (destroyed)
				return "null";
			return name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the frame (of the next frame when called between frames).
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Engine.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The object to instantiate is null.");
			Component c = original as Component;
			GameObject g = c != null ? c.gameObject : original as GameObject;
			if (g == null)
				return original.CopyAsset();
			return Engine.Instantiate(original, g.transform.position, g.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The object to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
				return original.CopyAsset();
			return Engine.Instantiate(original, position, rotation);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject g = c != null ? c.gameObject : target as GameObject;
			// Marks the root of the hierarchy and warns of nothing, while Unity logs a warning
			// when the target is not a root object or a component on one.
			if (!IsNull(g))
				g.transform.root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			if (typeof(GameObject).IsAssignableFrom(typeof(T)))
			{
				foreach (GameObject g in Engine.SceneObjects())
					if (g.activeInHierarchy)
						found.Add((T)(Object)g);
			}
			else
			{
				foreach (Component c in Engine.ComponentsOfType(typeof(T)))
					if (!c.destroyed && !c.go.isPrefab && !c.go.destroyed && c.go.activeInHierarchy)
						found.Add((T)(Object)c);
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
	}
}
