// The player's side: input turned into clicks, taps, keys, scroll, drags and touches, frames of 1/30 s, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Soomla;
using UnityEngine;

public static class Player
{
	public const float Step = 1f / 30f;

	// Where the start keeps the saved preferences, in the directory it runs from.
	public const string PrefsFile = "player-prefs.txt";

	// A fresh start: everything the engine and the plugins keep is forgotten, the preferences saved in
	// prefsFile (if one is named) are read back, then "Splash" loads.
	public static void Boot(int seed = 1, string prefsFile = null)
	{
		Engine.Reset();
		GameManager.Updates = null;
		GameManager.LateUpdates = null;
		GameManager.Pause = null;
		GameManager.Resume = null;
		GUIManager.HideGUI = null;
		StoreEvents.OnMarketPurchase = null;
		StoreEvents.OnStoreControllerInitialized = null;
		StoreEvents.OnRestoreTransactionsFinished = null;
		StoreInventory.Requests.Clear();
		seen.Clear();
		UnityEngine.Random.seed = seed;
		Scenes.Register();
		Engine.KeepPrefs(prefsFile);
		Load("Splash");
	}

	public static void Wait(float seconds)
	{
		Run(seconds);
		Say("waited " + Num(seconds) + " s, game time " + Num(Time.time) + " s");
	}

	// Frames for the given seconds; a GUI text that shows up on the way is printed (it may be gone by the end).
	static void Run(float seconds)
	{
		for (double done = 0; seconds - done > Step * 1e-3; done += Step)
		{
			Engine.Frame((float)Math.Min(Step, seconds - done));
			foreach (GUIText text in UnityEngine.Object.FindObjectsOfType<GUIText>())
				if (text.enabled && seen.Add(text))
					Say("GUI text: " + text.text);
		}
	}

	static readonly HashSet<GUIText> seen = new HashSet<GUIText>();

	public static bool Load(string name)
	{
		try
		{
			Application.LoadLevel(name);
		}
		catch (ArgumentException)
		{
			Say("no scene named " + name);
			return false;
		}
		Engine.Frame(Step);
		Say("loaded " + name);
		return true;
	}

	// NAME is an object name ("(Clone)" left out), "A/B" an item B under an object A, "NAME#2" the second of several.
	public static bool Click(string name)
	{
		tk2dUIItem item = Find(name);
		if (item == null)
			return false;
		item.SimulateClick();
		Engine.Frame(Step);
		Say("clicked " + name);
		return true;
	}

	public static tk2dUIItem Find(string name)
	{
		int index = 1;
		int hash = name.LastIndexOf('#');
		bool numbered = hash > 0 && int.TryParse(name.Substring(hash + 1), out index);
		if (numbered)
			name = name.Substring(0, hash);
		else
			index = 1;
		List<tk2dUIItem> found = Clickables(false).Where(i => Matches(i.gameObject, name.Split('/'))).ToList();
		List<tk2dUIItem> shown = found.Where(i => OnScreen(i.gameObject)).ToList();
		if (shown.Count == 0)
			Say(found.Count > 0 ? name + " is off screen" : "nothing clickable named " + name);
		else if (index < 1 || index > shown.Count)
			Say("there are " + shown.Count + " items named " + name);
		else
		{
			if (shown.Count > 1 && !numbered)
				Say(shown.Count + " items named " + name + ", the first taken (" + name + "#2 for the next)");
			return shown[index - 1];
		}
		return null;
	}

	// A left-button press and release at screen pixel (x, y), a frame each.
	public static void Tap(float x, float y)
	{
		Input.SetMousePosition(new Vector3(x, y, 0f));
		Input.PressMouseButton(0);
		Engine.Frame(Step);
		Input.ReleaseMouseButton(0);
		Engine.Frame(Step);
		Say("tapped " + Num(x) + " " + Num(y));
	}

	public static bool Key(string name, float seconds)
	{
		KeyCode key;
		if (!Enum.TryParse(name, out key))
		{
			Say("no key named " + name);
			return false;
		}
		Input.SetKey(key, true);
		try
		{
			Run(seconds);
		}
		finally
		{
			Input.SetKey(key, false);
		}
		Say("held " + name + " for " + Num(seconds) + " s");
		return true;
	}

	public static void Scroll(float d)
	{
		Input.SetScroll(d);
		Engine.Frame(Step);
		Say("scrolled " + Num(d));
	}

	// The middle button held while the mouse moves from (x1, y1) to (x2, y2) over ten frames.
	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Input.SetMousePosition(new Vector3(x1, y1, 0f));
		Input.PressMouseButton(2);
		try
		{
			for (int i = 0; i <= 10; i++)
			{
				Input.SetMousePosition(new Vector3(x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f, 0f));
				Engine.Frame(Step);
			}
		}
		finally
		{
			Input.ReleaseMouseButton(2);
		}
		Engine.Frame(Step);
		Say("dragged from " + Num(x1) + " " + Num(y1) + " to " + Num(x2) + " " + Num(y2));
	}

	// One finger moving from (x1, y1) to (x2, y2) over ten frames.
	public static void Touch(float x1, float y1, float x2, float y2)
	{
		Vector2 delta = new Vector2((x2 - x1) / 10f, (y2 - y1) / 10f);
		try
		{
			for (int i = 0; i <= 10; i++)
			{
				Vector2 p = new Vector2(x1, y1) + delta * i;
				Input.SetTouches(Finger(0, p, i == 0 ? Vector2.zero : delta, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
				Engine.Frame(Step);
			}
		}
		finally
		{
			Input.SetTouches();
		}
		Engine.Frame(Step);
		Say("swiped from " + Num(x1) + " " + Num(y1) + " to " + Num(x2) + " " + Num(y2));
	}

	// Two fingers around the screen's centre moving d pixels further apart (closer when d < 0) over ten frames.
	public static void Pinch(float d)
	{
		Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		Vector2 step = new Vector2(d / 20f, 0f);
		try
		{
			for (int i = 1; i <= 10; i++)
			{
				// Each finger starts far enough from the centre that a pinch-in ends 100 px from it, never past it.
				Vector2 offset = new Vector2(100f + Math.Max(0f, -d / 2f), 0f) + step * i;
				Input.SetTouches(Finger(0, centre + offset, step, TouchPhase.Moved), Finger(1, centre - offset, -step, TouchPhase.Moved));
				Engine.Frame(Step);
			}
		}
		finally
		{
			Input.SetTouches();
		}
		Engine.Frame(Step);
		Say("pinched " + Num(d));
	}

	static UnityEngine.Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
	{
		return new UnityEngine.Touch { fingerId = id, position = position, deltaPosition = delta, deltaTime = Step, phase = phase };
	}


	// Active, enabled UI items, in creation order.
	public static IEnumerable<tk2dUIItem> Clickables(bool onScreen = true)
	{
		foreach (GameObject g in Engine.Objects)
		{
			tk2dUIItem item = g.GetComponent<tk2dUIItem>();
			if (item != null && item.enabled && g.activeInHierarchy && (!onScreen || OnScreen(g)))
				yield return item;
		}
	}

	public static string Screen()
	{
		List<GameObject> all = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
		StringBuilder s = new StringBuilder();
		s.AppendLine("Scenes: " + string.Join(", ", Engine.LoadedScenes) + " | time " + Num(Time.time) + " s" + (Time.timeScale != 1f ? " at x" + Num(Time.timeScale) : ""));
		foreach (GameObject g in all)
		{
			tk2dTextMesh mesh = g.GetComponent<tk2dTextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text) && OnScreen(g))
				s.AppendLine("  " + g.name + ": " + Short(mesh.text) + (mesh.color != Color.white ? " (colour " + Hex(mesh.color) + ")" : ""));
			GUIText text = g.GetComponent<GUIText>();
			if (text != null && text.enabled)
				s.AppendLine("  " + g.name + " (GUI text): " + Short(text.text));
		}
		s.AppendLine("Items: " + string.Join(", ", Clickables().Select(Label)));
		string[] disabled = all.Select(g => g.GetComponent<tk2dUIItem>()).Where(i => i != null && !i.enabled && OnScreen(i.gameObject)).Select(Label).ToArray();
		if (disabled.Length > 0)
			s.AppendLine("Disabled: " + string.Join(", ", disabled));
		string[] off = Clickables(false).Where(i => !OnScreen(i.gameObject)).Select(i => Name(i.gameObject)).ToArray();
		if (off.Length > 0)
			s.AppendLine("Off screen: " + string.Join(", ", off));
		foreach (tk2dUIScrollableArea area in all.Select(g => g.GetComponent<tk2dUIScrollableArea>()).Where(a => a != null))
			s.AppendLine("Scroll " + area.name + ": " + Num(area.Value));
		int enemies = all.Count(g => g.GetComponent<Enemy>() != null);
		if (enemies > 0)
			s.AppendLine("Enemies on the map: " + enemies);
		string map = string.Join(", ", all.Select(Unit).Where(u => u != null).Concat(new[] { typeof(WoodenDagger), typeof(FireBall), typeof(Lightning) }
			.Select(kind => kind.Name + " x" + all.Count(g => g.GetComponent(kind) != null)).Where(k => !k.EndsWith(" x0"))));
		if (map.Length > 0)
			s.AppendLine("On the map: " + map);
		string scenery = string.Join(", ", all.Select(Scenery).Where(p => p != null));
		if (scenery.Length > 0)
			s.AppendLine("Scenery: " + scenery);
		s.AppendLine(Sound());
		if (tkCameraSettingsLoader.instance != null)
			s.AppendLine("Camera settings: " + string.Join(", ", tkCameraSettingsLoader.instance.Overrides.Select(o => o.name))
				+ "; native " + Num(tkCameraSettingsLoader.instance.NativeResolution.x) + "x" + Num(tkCameraSettingsLoader.instance.NativeResolution.y));
		Camera camera = Camera.main;
		s.Append(camera == null ? "Camera: none" : "Camera: " + Num(UnityEngine.Screen.height / (2f * camera.orthographicSize)) + " px per world unit, looking at "
			+ Num(camera.transform.position.x) + " " + Num(camera.transform.position.y));
		return s.ToString();
	}

	// An enemy, soldier or neighbor with its health, a rally flag or a sunburn, and where it is.
	static string Unit(GameObject g)
	{
		ProtectorGun tower = g.GetComponent<ProtectorGun>();
		if (tower != null)
			return "rally flag at " + At(tower.attackFlag.transform.position);
		Enemy enemy = g.GetComponent<Enemy>();
		Soldier soldier = g.GetComponent<Soldier>();
		string unit = enemy != null ? Name(g) + " " + Num(enemy.health) : soldier != null ? Name(g) + " " + Num(soldier.health)
			: g.GetComponent<Sunburn>() != null ? "Sunburn" : null;
		return unit == null ? null : unit + " at " + At(g.transform.position);
	}

	// The main menu's title and skull and the background props: the clip and frame playing, a prop's depth.
	static string Scenery(GameObject g)
	{
		MainMenuGUIManager menu = g.GetComponent<MainMenuGUIManager>();
		BackgroundAssetController prop = g.GetComponent<BackgroundAssetController>();
		if (menu != null)
			return "Title " + Clip(menu.gameTitleAnimator) + ", Skull " + Clip(menu.skullAnimator);
		if (prop == null && g.GetComponent<ParallaxsSetter>() == null)
			return null;
		return Name(g) + (prop != null ? " " + Clip(prop.tkAnimation) : "") + " z " + Num(g.transform.position.z);
	}

	static string Clip(tk2dSpriteAnimator animator)
	{
		return animator.Playing ? "[" + animator.CurrentClip.name + " frame " + animator.CurrentFrame + "]" : "[still]";
	}

	static string At(Vector3 p)
	{
		return Tenth(p.x) + " " + Tenth(p.y);
	}

	// Adding 0 turns a rounded -0 into 0.
	static string Tenth(float value)
	{
		return (Math.Round(value, 1) + 0.0).ToString(CultureInfo.InvariantCulture);
	}

	static string Sound()
	{
		if (SoundManager.instance == null)
			return "Music: no sound manager";
		string[] clips = SoundManager.instance.GetComponents<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToArray();
		string[] playing = clips.Where(Scenes.Musics.Contains).ToArray();
		string[] sounds = clips.Where(c => !Scenes.Musics.Contains(c)).ToArray();
		return "Music: " + (playing.Length > 0 ? string.Join(", ", playing) : "none")
			+ (SoundManager.instance.MusicMuted ? " (music muted)" : "") + (SoundManager.instance.SoundMuted ? " (sound muted)" : "")
			+ (sounds.Length > 0 ? "; sounds: " + string.Join(", ", sounds) : "");
	}

	// The name, the toggle's state and the sprite shown (unless its renderer is hidden).
	static string Label(tk2dUIItem item)
	{
		string label = Name(item.gameObject);
		tk2dUIToggleButton toggle = item.GetComponent<tk2dUIToggleButton>();
		if (toggle != null)
			label += toggle.IsOn ? " (on)" : " (off)";
		tk2dSprite sprite = item.GetComponent<tk2dSprite>();
		Renderer renderer = item.GetComponent<Renderer>();
		if (sprite != null && (renderer == null || renderer.enabled))
			label += " [" + sprite.CurrentSprite.name + "]";
		return label;
	}

	static string Name(GameObject g)
	{
		return g.name.EndsWith("(Clone)") ? g.name.Substring(0, g.name.Length - 7) : g.name;
	}

	// The last part names the object; each earlier part must name one of its ancestors, nearer ones later.
	static bool Matches(GameObject g, string[] parts)
	{
		if (Name(g) != parts[parts.Length - 1])
			return false;
		Transform t = g.transform.parent;
		for (int i = parts.Length - 2; i >= 0; i--)
		{
			while (t != null && Name(t.gameObject) != parts[i])
				t = t.parent;
			if (t == null)
				return false;
			t = t.parent;
		}
		return true;
	}

	// GUI-layer objects are seen by the GUI camera, the rest by the main one; with no camera everything shows.
	static bool OnScreen(GameObject g)
	{
		Camera camera = null;
		if (g.layer == Constants.Layers.GUI_LAYER && tk2DGUICameraReference.cameraInstance != null)
			camera = tk2DGUICameraReference.cameraInstance.GetComponent<Camera>();
		if (camera == null)
			camera = Camera.main;
		if (camera == null)
			return true;
		Vector3 d = g.transform.position - camera.transform.position;
		return Math.Abs(d.x) <= camera.orthographicSize * camera.aspect + 0.3f && Math.Abs(d.y) <= camera.orthographicSize + 0.3f;
	}

	static string Hex(Color c)
	{
		Color32 c32 = c;
		return "#" + c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
	}

	static string Short(string text)
	{
		return text.Length > 90 ? text.Substring(0, 87) + "..." : text;
	}

	public static string Num(float value)
	{
		return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
	}

	static void Say(string line)
	{
		Console.Out.WriteLine(line);
	}
}
