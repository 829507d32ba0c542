// Stand-in for the game engine's scripting API (UnityEngine): components, behaviours and scripts (invoke, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool enableSent;
		internal bool started;
		internal bool dying;
		internal Engine.FrameMethods frameMethods;

		public Component()
		{
			go = Engine.constructing;
		}

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return (object)go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return (object)go == null ? base.name : go.name; }
			set
			{
				if ((object)go == null)
					base.name = value;
				else
					go.name = value;
			}
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			// When no component has the method nothing happens in this stub; Unity's default
			// SendMessage logs a missing-receiver error.
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public Collider2D collider2D
		{
			get { return go.collider2D; }
		}

		public Renderer renderer
		{
			get { return go.renderer; }
		}

		public AudioSource audio
		{
			get { return go.audio; }
		}

		public Camera camera
		{
			get { return go.camera; }
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		// Counted in scaled time; still called while the object is inactive, dropped when it is destroyed.
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}
}
