// Stand-in for the game engine's scripting API (UnityEngine): audio clips and sources (play state timed on game time, no sound).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;

		[NonSerialized]
		bool playing;
		[NonSerialized]
		float startTime;
		[NonSerialized]
		bool paused;
		[NonSerialized]
		float pausedAt;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
					return false;
				return loop || Time.time - startTime < clip.length;
			}
		}

		public void Play()
		{
			// Unity logs a warning when a disabled source is played; this stub ignores the call
			// silently.
			if (!enabled || !gameObject.activeInHierarchy)
				return;
			startTime = paused ? Time.time - pausedAt : Time.time;
			paused = false;
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			if (!playing)
				return;
			pausedAt = Time.time - startTime;
			paused = isPlaying;
			playing = false;
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		void OnDisable()
		{
			Stop();
		}
	}
}
