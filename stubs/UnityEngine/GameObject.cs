// Stand-in for the game engine's scripting API (UnityEngine): game objects, their components and activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isPrefab;
		internal bool keep;
		internal bool destroying;
		internal long order;
		Transform ownTransform;

		/// <summary>
		/// Here these are plain fields that take any int and any string, whereas Unity only accepts
		/// layers 0 to 31 and throws when the tag is not defined in the project.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.RegisterObject(this);
			ownTransform = (Transform)AddRaw(typeof(Transform));
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = ownTransform.parentTransform;
				return active && ((object)p == null || p.go.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was)
				Engine.ActiveChanged(this, !was);
		}

		internal Component AddRaw(Type type)
		{
			GameObject previous = Engine.constructing;
			Engine.constructing = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Engine.constructing = previous;
			}
			c.go = this;
			components.Add(c);
			Engine.RegisterComponent(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (!Engine.Deferred)
				foreach (Type required in Engine.RequiredTypes(componentType))
					if (GetComponent(required) == null)
						AddComponent(required);
			Component c = AddRaw(componentType);
			if (Engine.MessagesOn(this) && activeInHierarchy)
				Engine.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !g.activeInHierarchy)
				return;
			foreach (Component c in g.components)
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			foreach (Transform child in g.ownTransform.children)
				Collect(child.go, includeInactive, found);
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true);
		}

		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		// Live active scene objects; "A/B" means an object B whose parent is named A, "/A/B" that A is a root.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy)
					continue;
				Transform t = g.ownTransform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentTransform;
					match = (object)t != null && t.name == parts[i];
				}
				if (match && rooted && (object)t.parentTransform != null)
					match = false;
				if (match)
					return g;
			}
			return null;
		}
	}
}
