// Stand-in for the game engine's scripting API (UnityEngine): the host side — frame loop, lifecycle messages, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static List<string> LoadedScenes = new List<string>();
		public static List<string> OpenedUrls = new List<string>();

		internal static GameObject constructing;
		internal static int loadedLevel;
		internal static string loadedLevelName = "";

		class Scene
		{
			public string name;
			public Action build;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public bool cancelled;
		}

		class PendingDestroy
		{
			public Object target;
			public double due;
		}

		internal class FrameMethods
		{
			public MethodInfo start;
			public MethodInfo update;
			public MethodInfo lateUpdate;
		}

		class PendingLoad
		{
			public int index;
			public bool additive;
		}

		static readonly List<Scene> scenes = new List<Scene>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static List<PendingDestroy> destroys = new List<PendingDestroy>();
		static List<PendingLoad> loads = new List<PendingLoad>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FrameMethods> frameMethods = new Dictionary<Type, FrameMethods>();
		static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, Type[]> requiredTypes = new Dictionary<Type, Type[]>();
		static readonly List<Component> noComponents = new List<Component>();

		static long nextOrder;
		static int deferDepth;
		static bool inFrame;
		static long frame;
		static double clock;
		static bool dirty;

		// ---- host API ----

		public static void Reset()
		{
			deferDepth = 0;
			for (int pass = 0; pass < 5; pass++)
			{
				List<GameObject> roots = objects.Where(g => !g.destroyed && (object)g.transform.parentTransform == null).ToList();
				if (roots.Count == 0)
					break;
				foreach (GameObject g in roots)
				{
					try
					{
						DestroyObject(g);
					}
					catch (Exception e)
					{
						Console.Out.WriteLine("Error: " + e);
					}
				}
			}
			foreach (GameObject g in objects)
				g.destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			objects.Clear();
			components.Clear();
			byType.Clear();
			loads.Clear();
			destroys.Clear();
			invokes.Clear();
			routines.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			constructing = null;
			inFrame = false;
			frame = 0;
			clock = 0;
			dirty = false;
			Time.Reset();
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Keep(null);
			Input.ResetInputAxes();
			LoadedScenes.Clear();
			OpenedUrls.Clear();
			loadedLevel = 0;
			loadedLevelName = "";
		}

		// PlayerPrefs are read from this file now and written to it by each Save.
		public static void KeepPrefs(string file)
		{
			PlayerPrefs.Keep(file);
		}

		public static void AddScene(string name, Action build)
		{
			scenes.Add(new Scene { name = name, build = build });
		}

		public static void AddPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
			prefabs.Remove(path);
		}

		public static GameObject Prefab(string path)
		{
			GameObject g;
			if (prefabs.TryGetValue(path, out g) && !g.destroyed)
				return g;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build))
				return null;
			long start = nextOrder;
			deferDepth++;
			try
			{
				g = build();
			}
			finally
			{
				deferDepth--;
			}
			List<GameObject> made = objects.Where(o => o.order >= start && !o.destroyed).ToList();
			if ((object)g != null)
				made.AddRange(Tree(g));
			foreach (GameObject o in made)
				o.isPrefab = true;
			AddRequired(made);
			if ((object)g == null)
				return null;
			g.name = Path.GetFileName(path);
			prefabs[path] = g;
			return g;
		}

		public static void Frame(float delta)
		{
			if (inFrame)
				throw new InvalidOperationException("Engine.Frame cannot be called from inside a frame.");
			inFrame = true;
			frame++;
			try
			{
				Time.unscaledDeltaTime = delta;
				Time.realtimeSinceStartup += delta;
				Time.deltaTime = delta * Time.timeScale;
				clock += Time.deltaTime;
				Time.time = (float)clock;
				RunStarts();
				RunUpdates(false);
				RunRoutines(false);
				RunInvokes();
				RunUpdates(true);
				RunRoutines(true);
				RunLoads();
				RunDestroys();
				Compact();
			}
			finally
			{
				inFrame = false;
				Input.EndFrame();
			}
		}

		public static void Run(float seconds, float step = 1f / 30f)
		{
			double done = 0;
			while (seconds - done > step * 1e-3)
			{
				float d = (float)Math.Min(step, seconds - done);
				Frame(d);
				done += d;
			}
		}

		public static IEnumerable<GameObject> Objects
		{
			get { return SceneObjects().ToList(); }
		}

		// ---- registry ----

		internal static bool Deferred
		{
			get { return deferDepth > 0; }
		}

		internal static bool MessagesOn(GameObject g)
		{
			return deferDepth == 0 && !g.isPrefab && !g.destroyed;
		}

		internal static void RegisterObject(GameObject g)
		{
			g.order = nextOrder++;
			objects.Add(g);
		}

		internal static void RegisterComponent(Component c)
		{
			Type type = c.GetType();
			FrameMethods fm;
			if (!frameMethods.TryGetValue(type, out fm))
			{
				// Only Start, Update and LateUpdate are looked up for the frame loop, so
				// FixedUpdate and OnGUI are never called, unlike in Unity.
				fm = new FrameMethods
				{
					start = FindMethod(type, "Start", 0),
					update = FindMethod(type, "Update", 0),
					lateUpdate = FindMethod(type, "LateUpdate", 0)
				};
				frameMethods[type] = fm;
			}
			c.frameMethods = fm;
			components.Add(c);
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
			{
				List<Component> list;
				if (!byType.TryGetValue(t, out list))
				{
					list = new List<Component>();
					byType[t] = list;
				}
				list.Add(c);
			}
		}

		internal static List<Component> ComponentsOfType(Type type)
		{
			List<Component> list;
			return byType.TryGetValue(type, out list) ? list : noComponents;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in objects)
				if (!g.destroyed && !g.isPrefab)
					yield return g;
		}

		static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(root, list);
			return list;
		}

		static void AddTree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform child in g.transform.children)
				AddTree(child.go, list);
		}

		static void Compact()
		{
			if (dirty)
			{
				objects.RemoveAll(g => g.destroyed);
				components.RemoveAll(c => c.destroyed);
				foreach (List<Component> list in byType.Values)
					list.RemoveAll(c => c.destroyed);
				dirty = false;
			}
			routines.RemoveAll(r => r.done);
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argCount), out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
			methods[(type, name, argCount)] = found;
			return found;
		}

		static object Call(MethodInfo m, object target, object[] args)
		{
			// An exception from a script method leaves Frame and skips the rest of that frame's
			// steps; Unity logs it and goes on with the other scripts.
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			return m == null ? null : Call(m, c, null);
		}

		static bool IsEnabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return (object)b == null || b.isEnabled;
		}

		internal static void Activate(Component c)
		{
			if (c.destroyed || c.dying || !c.go.activeInHierarchy)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (!c.destroyed && !c.dying && !c.enableSent && IsEnabled(c) && c.go.activeInHierarchy)
			{
				c.enableSent = true;
				Call(c, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (!c.enableSent)
				return;
			c.enableSent = false;
			Call(c, "OnDisable");
		}

		static void ActivateTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				Activate(c);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.go.activeInHierarchy)
					ActivateTree(child.go);
		}

		static void DeactivateTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				Deactivate(c);
			foreach (Transform child in g.transform.children.ToArray())
				DeactivateTree(child.go);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (!nowActive)
				foreach (Coroutine r in routines)
					if (!r.done && !r.owner.go.activeInHierarchy)
						r.done = true;
			if (!MessagesOn(g))
				return;
			if (nowActive)
				ActivateTree(g);
			else
				DeactivateTree(g);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if ((object)b.go == null || !MessagesOn(b.go) || !b.go.activeInHierarchy)
				return;
			if (b.isEnabled)
				Activate(b);
			else
				Deactivate(b);
		}

		internal static void SendMessage(GameObject g, string name, object value, bool hasValue)
		{
			if (Object.IsNull(g) || g.isPrefab || !g.activeInHierarchy)
				return;
			foreach (Component c in g.components.ToArray())
			{
				if (c.destroyed)
					continue;
				MethodInfo m = hasValue ? FindMethod(c.GetType(), name, 1) : null;
				if (m == null)
					m = FindMethod(c.GetType(), name, 0);
				if (m != null)
					Call(m, c, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
		}

		internal static Type[] RequiredTypes(Type type)
		{
			Type[] found;
			if (!requiredTypes.TryGetValue(type, out found))
			{
				found = type.GetCustomAttributes(typeof(RequireComponent), true)
					.SelectMany(a => ((RequireComponent)a).types)
					.Where(t => t != null && !t.IsAbstract && typeof(Component).IsAssignableFrom(t))
					.ToArray();
				requiredTypes[type] = found;
			}
			return found;
		}

		static void AddRequired(List<GameObject> list)
		{
			foreach (GameObject g in list)
				for (int i = 0; i < g.components.Count; i++)
					foreach (Type t in RequiredTypes(g.components[i].GetType()))
						if (g.GetComponent(t) == null)
							g.AddRaw(t);
		}

		// ---- frame steps ----

		static void RunStarts()
		{
			bool again = true;
			for (int pass = 0; again && pass < 100; pass++)
			{
				again = false;
				int n = components.Count;
				for (int i = 0; i < n; i++)
				{
					Component c = components[i];
					if (c.started || c.destroyed || !c.awoken || !IsEnabled(c) || c.go.isPrefab || !c.go.activeInHierarchy)
						continue;
					c.started = true;
					MethodInfo m = c.frameMethods.start;
					if (m == null)
						continue;
					again = true;
					IEnumerator routine = Call(m, c, null) as IEnumerator;
					MonoBehaviour mb = c as MonoBehaviour;
					if (routine != null && (object)mb != null)
						StartCoroutine(mb, routine);
				}
			}
		}

		static void RunUpdates(bool late)
		{
			int n = components.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = components[i];
				MethodInfo m = late ? c.frameMethods.lateUpdate : c.frameMethods.update;
				if (m == null || !c.started || c.destroyed || !IsEnabled(c) || c.go.isPrefab || !c.go.activeInHierarchy)
					continue;
				Call(m, c, null);
			}
		}

		static void RunLoads()
		{
			List<PendingLoad> now = loads;
			loads = new List<PendingLoad>();
			foreach (PendingLoad l in now)
				LoadNow(l.index, l.additive);
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 100 && destroys.Count > 0; pass++)
			{
				List<PendingDestroy> now = destroys;
				destroys = new List<PendingDestroy>();
				bool any = false;
				foreach (PendingDestroy d in now)
				{
					if (Due(d.due))
					{
						any = true;
						DestroyNow(d.target);
					}
					else
						destroys.Add(d);
				}
				if (!any)
					break;
			}
		}

		// ---- invoke and coroutines ----

		// Allows for rounding when the frame steps add up to exactly the wait.
		static bool Due(double time)
		{
			return clock >= time - 1e-6;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = clock + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invokes)
				if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method))
					i.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invokes)
				if (!i.cancelled && ReferenceEquals(i.owner, owner) && i.method == method)
					return true;
			return false;
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.Where(i => !i.cancelled && Due(i.due)).OrderBy(i => i.due).ToList();
			foreach (Invocation i in due)
			{
				if (i.cancelled)
					continue;
				i.cancelled = true;
				if (Object.IsNull(i.owner))
					continue;
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else
					Call(m, i.owner, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine r in routines)
				if (ReferenceEquals(r.owner, owner))
					r.done = true;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch
			{
				co.done = true;
				// Rethrown, so the exception ends the whole frame; Unity logs it and stops only
				// this coroutine.
				throw;
			}
			if (!more)
			{
				co.done = true;
				foreach (Coroutine parent in routines.ToArray())
					if (!parent.done && parent.wait == Coroutine.Wait.Routine && ReferenceEquals(parent.waitFor, co)
						&& !Object.IsNull(parent.owner) && parent.owner.go.activeInHierarchy)
						Step(parent);
				return;
			}
			object y = co.routine.Current;
			co.waitFor = null;
			co.resumeFrame = frame + 1;
			if (y is WaitForSeconds)
			{
				co.wait = Coroutine.Wait.Seconds;
				co.resumeTime = clock + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.wait = Coroutine.Wait.EndOfFrame;
				co.resumeFrame = inFrame ? frame : frame + 1;
			}
			else if (y is Coroutine)
			{
				co.wait = Coroutine.Wait.Routine;
				co.waitFor = (Coroutine)y;
			}
			else if (y is IEnumerator)
			{
				co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
				co.wait = co.waitFor == null ? Coroutine.Wait.Frame : Coroutine.Wait.Routine;
			}
			else
				co.wait = Coroutine.Wait.Frame;
		}

		static void RunRoutines(bool endOfFrame)
		{
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = routines[i];
				if (co.done)
					continue;
				if (Object.IsNull(co.owner) || !co.owner.go.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				bool ready;
				if (endOfFrame)
					ready = co.wait == Coroutine.Wait.EndOfFrame && frame >= co.resumeFrame;
				else if (co.wait == Coroutine.Wait.Frame)
					ready = frame >= co.resumeFrame;
				else if (co.wait == Coroutine.Wait.Seconds)
					ready = frame >= co.resumeFrame && Due(co.resumeTime);
				else if (co.wait == Coroutine.Wait.Routine)
					ready = co.waitFor.done;
				else
					ready = false;
				if (ready)
					Step(co);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object target, float delay)
		{
			destroys.Add(new PendingDestroy { target = target, due = clock + delay });
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o))
				return;
			if (o is GameObject)
				DestroyObject((GameObject)o);
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component)
				DestroyComponent((Component)o);
			else
				o.destroyed = true;
		}

		static void DestroyObject(GameObject g)
		{
			if (g.destroying || g.destroyed)
				return;
			List<GameObject> tree = Tree(g);
			foreach (GameObject t in tree)
				t.destroying = true;
			try
			{
				foreach (GameObject t in tree)
					foreach (Component c in t.components.ToArray())
						Deactivate(c);
				foreach (GameObject t in tree)
					foreach (Component c in t.components.ToArray())
						if (c.awoken && !c.dying && !c.destroyed)
						{
							c.dying = true;
							Call(c, "OnDestroy");
						}
			}
			finally
			{
				foreach (GameObject t in tree)
				{
					foreach (Component c in t.components)
						c.destroyed = true;
					t.destroyed = true;
				}
				Transform p = g.transform.parentTransform;
				if ((object)p != null)
					p.children.Remove(g.transform);
				dirty = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.dying || c.go.destroying)
				return;
			c.dying = true;
			try
			{
				Deactivate(c);
				if (c.awoken)
					Call(c, "OnDestroy");
			}
			finally
			{
				c.destroyed = true;
				c.go.components.Remove(c);
				dirty = true;
			}
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0)
				throw new ArgumentException("Scene '" + name + "' is not registered with Engine.AddScene.");
			return index;
		}

		internal static int CheckSceneIndex(int index)
		{
			if (index < 0 || index >= scenes.Count)
				throw new ArgumentException("Scene index " + index + " is not registered with Engine.AddScene.");
			return index;
		}

		internal static void QueueLoad(int index, bool additive)
		{
			loads.Add(new PendingLoad { index = index, additive = additive });
		}

		static void LoadNow(int index, bool additive)
		{
			Scene scene = scenes[index];
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && !g.isPrefab && !g.keep && (object)g.transform.parentTransform == null)
						DestroyObject(g);
				LoadedScenes.Clear();
			}
			LoadedScenes.Add(scene.name);
			loadedLevel = index;
			loadedLevelName = scene.name;
			BuildScene(scene);
			if (additive)
				return;
			foreach (GameObject g in SceneObjects().ToList())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
					{
						MethodInfo m = c.destroyed ? null : FindMethod(c.GetType(), "OnLevelWasLoaded", 1);
						if (m != null)
							Call(m, c, new object[] { index });
					}
		}

		static void BuildScene(Scene scene)
		{
			long start = nextOrder;
			int firstComponent = components.Count;
			deferDepth++;
			try
			{
				scene.build();
			}
			finally
			{
				deferDepth--;
			}
			List<GameObject> made = objects.Where(g => g.order >= start && !g.destroyed && !g.isPrefab).ToList();
			AddRequired(made);
			int n = components.Count;
			foreach (GameObject g in made)
				if (MessagesOn(g) && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						Activate(c);
			for (int i = firstComponent; i < n; i++)
			{
				Component c = components[i];
				if (c.go.order < start && MessagesOn(c.go))
					Activate(c);
			}
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component originalComponent = original as Component;
			GameObject source = (object)originalComponent != null ? originalComponent.go : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject copy = CloneTree(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach (Component c in pairs)
				CopyFields(c, (Component)map[c], map);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			if (MessagesOn(copy) && copy.activeInHierarchy)
				ActivateTree(copy);
			return (object)originalComponent != null ? (Object)map[originalComponent] : copy;
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject g = new GameObject(source.name);
			g.layer = source.layer;
			g.tag = source.tag;
			g.active = source.active;
			map[source] = g;
			map[source.transform] = g.transform;
			if ((object)parent != null)
			{
				g.transform.parentTransform = parent.transform;
				parent.transform.children.Add(g.transform);
			}
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform || c.destroyed)
					continue;
				map[c] = g.AddRaw(c.GetType());
				pairs.Add(c);
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.go, g, map, pairs);
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			Behaviour b = from as Behaviour;
			if ((object)b != null)
				((Behaviour)to).isEnabled = b.isEnabled;
			foreach (FieldInfo f in CopiedFields(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// Game types: public or [SerializeField] fields; stand-in types: every field below the engine base classes.
		static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] found;
			if (copiedFields.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (!stub && (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)))
						continue;
					list.Add(f);
				}
			}
			found = list.ToArray();
			copiedFields[type] = found;
			return found;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is Delegate)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				// Unity does not serialize multidimensional arrays, so its copy keeps the field's
				// initial value; here the copy gets a shallow clone of the original's array.
				if (array.Rank != 1)
					return array.Clone();
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(Remap(item, map));
				return copy;
			}
			// Any other reference value is shared by original and copy; in Unity a [Serializable]
			// class instance gets its own copy, and a Dictionary field is not copied at all.
			return value;
		}
	}
}
