// Stand-in for the 2D sprite toolkit (tk2d): sprite animation clips and the animator that plays them.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame {
	public string spriteName;
}

public class tk2dSpriteAnimationClip {
	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 8f;
	public bool loop = true;

	internal float Length {
		get { return fps > 0f ? frames.Length / fps : 0f; }
	}
}

/// <summary>
/// Frames advance only as a time count, and no sprite on the object is ever set. In tk2d, by
/// contrast, the animator shows each frame's sprite as it plays.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour {
	List<tk2dSpriteAnimationClip> library = new List<tk2dSpriteAnimationClip>();
	int currentIndex = -1;
	float clipTime;
	bool playing;
	bool paused;

	// Host side: the first clip added is the default clip used by Play().
	public void AddClip(string name, int frames = 8, float fps = 8f, bool loop = true) {
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.fps = fps;
		clip.loop = loop;
		clip.frames = new tk2dSpriteAnimationFrame[frames];
		for (int i = 0; i < frames; i++) {
			clip.frames[i] = new tk2dSpriteAnimationFrame();
			clip.frames[i].spriteName = name + " " + i;
		}
		library.Add(clip);
	}

	public tk2dSpriteAnimationClip CurrentClip {
		get { return currentIndex >= 0 && currentIndex < library.Count ? library[currentIndex] : null; }
	}

	public bool Playing {
		get { return playing; }
	}

	public bool Paused {
		get { return paused; }
	}

	public int CurrentFrame {
		get {
			tk2dSpriteAnimationClip clip = CurrentClip;
			if (clip == null || clip.frames.Length == 0)
				return 0;
			int frame = (int)(clipTime * clip.fps);
			if (clip.loop)
				return frame % clip.frames.Length;
			return Mathf.Min(frame, clip.frames.Length - 1);
		}
	}

	public float ClipTimeSeconds {
		get {
			tk2dSpriteAnimationClip clip = CurrentClip;
			return clip == null ? 0f : clip.Length;
		}
	}

	public tk2dSpriteAnimationClip GetClipByName(string name) {
		int index = IndexOf(name);
		return index >= 0 ? library[index] : null;
	}

	public bool IsPlaying(string name) {
		tk2dSpriteAnimationClip clip = CurrentClip;
		return playing && clip != null && clip.name == name;
	}

	public void Play() {
		if (library.Count == 0) {
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": no clips to play");
			return;
		}
		PlayIndex(currentIndex >= 0 ? currentIndex : 0);
	}

	public void Play(string name) {
		int index = IndexOf(name);
		if (index < 0) {
			Debug.LogWarning("tk2dSpriteAnimator on " + this.name + ": unknown clip \"" + name + "\"");
			return;
		}
		PlayIndex(index);
	}

	public void Play(tk2dSpriteAnimationClip clip) {
		int index = clip == null ? -1 : library.IndexOf(clip);
		if (index < 0 && clip != null)
			index = IndexOf(clip.name);
		if (index < 0) {
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": clip not in its library");
			return;
		}
		PlayIndex(index);
	}

	public void PlayFromFrame(int frame) {
		if (library.Count == 0) {
			Debug.LogWarning("tk2dSpriteAnimator on " + name + ": no clips to play");
			return;
		}
		if (currentIndex < 0)
			currentIndex = 0;
		tk2dSpriteAnimationClip clip = CurrentClip;
		frame = Mathf.Max(frame, 0);
		if (!clip.loop)
			frame = Mathf.Min(frame, Mathf.Max(clip.frames.Length - 1, 0));
		clipTime = clip.fps > 0f ? frame / clip.fps : 0f;
		playing = true;
		paused = false;
		Wrap();
	}

	public void Stop() {
		playing = false;
		paused = false;
	}

	public void Pause() {
		paused = true;
	}

	public void Resume() {
		paused = false;
	}

	void Update() {
		if (!playing || paused)
			return;
		clipTime += Time.deltaTime;
		Wrap();
	}

	// A clip already playing keeps playing; anything else starts from its first frame.
	void PlayIndex(int index) {
		if (playing && index == currentIndex)
			return;
		currentIndex = index;
		clipTime = 0f;
		playing = true;
		paused = false;
	}

	void Wrap() {
		tk2dSpriteAnimationClip clip = CurrentClip;
		if (clip == null)
			return;
		float length = clip.Length;
		if (clip.loop) {
			if (length > 0f)
				clipTime %= length;
		} else if (clipTime >= length) {
			clipTime = length;
			playing = false;
		}
	}

	int IndexOf(string name) {
		for (int i = 0; i < library.Count; i++)
			if (library[i].name == name)
				return i;
		return -1;
	}
}
