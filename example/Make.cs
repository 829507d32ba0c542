// Helpers the scene and prefab builders share: objects, buttons, texts, sprites, animators, toggles and silent clips.
using UnityEngine;

public static class Make
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	// A touchable item: a click sends message to target (when both are given).
	public static tk2dUIItem Button(string name, GameObject parent, float x, float y, GameObject target = null, string message = null, string sprite = null)
	{
		GameObject g = Obj(name, parent, x, y);
		tk2dUIItem item = g.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = message;
		if (sprite != null)
			Sprite(g, sprite);
		g.AddComponent<BoxCollider2D>();
		return item;
	}

	// A button that flips on each click and then sends message to target.
	public static tk2dUIToggleButton Toggle(string name, GameObject parent, float x, float y, GameObject target = null, string message = null)
	{
		tk2dUIToggleButton toggle = Button(name, parent, x, y).gameObject.AddComponent<tk2dUIToggleButton>();
		toggle.sendMessageTarget = target;
		toggle.SendMessageOnToggleMethodName = message;
		return toggle;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text, bool active = true)
	{
		tk2dTextMesh mesh = Obj(name, parent, x, y, 0f, active).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		mesh.maxChars = 1000;
		return mesh;
	}

	public static tk2dSprite Sprite(GameObject g, string sprite)
	{
		tk2dSprite s = g.AddComponent<tk2dSprite>();
		s.SetSprite(sprite);
		return s;
	}

	public static tk2dSprite Sprite(string name, GameObject parent, float x, float y, string sprite, bool active = true)
	{
		return Sprite(Obj(name, parent, x, y, 0f, active), sprite);
	}

	public static tk2dClippedSprite Bar(string name, GameObject parent, float x, float y, bool active = true)
	{
		tk2dClippedSprite bar = Obj(name, parent, x, y, 0f, active).AddComponent<tk2dClippedSprite>();
		bar.SetSprite(name);
		return bar;
	}

	// A clip the game replays on a timer: it plays once, then waits for the next Play().
	public static tk2dSpriteAnimator Once(GameObject g, int frames, string clip)
	{
		tk2dSpriteAnimator animator = g.AddComponent<tk2dSpriteAnimator>();
		animator.AddClip(clip, frames, 8f, false);
		return animator;
	}

	// Clips of the given frame count at 8 fps; the first is the one Play() starts.
	public static tk2dSpriteAnimator Animator(GameObject g, int frames, params string[] clips)
	{
		tk2dSpriteAnimator animator = g.AddComponent<tk2dSpriteAnimator>();
		foreach (string clip in clips)
			animator.AddClip(clip, frames);
		return animator;
	}

	// Clip names with each level prefix, e.g. "0Idle" … "3Idle".
	public static string[] Levels(params string[] clips)
	{
		string[] all = new string[clips.Length * 4];
		for (int level = 0; level < 4; level++)
			for (int i = 0; i < clips.Length; i++)
				all[level * clips.Length + i] = level + clips[i];
		return all;
	}

	// A legacy animation with one one-second clip (the menus' wiggle).
	public static Animation Wiggle(GameObject g)
	{
		Animation animation = g.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "Wiggle", length = 1f };
		return animation;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip { name = name, length = length };
	}

	public static void Layer(GameObject g, int layer)
	{
		g.layer = layer;
		foreach (Transform child in g.transform)
			Layer(child.gameObject, layer);
	}

	public static BoxCollider2D Box(GameObject g, float width, float height)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	// A camera of the menus, tagged as the main one.
	public static Camera MainCamera()
	{
		GameObject g = Obj("MainCamera", null, 0f, 0f, -10f);
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}
}
