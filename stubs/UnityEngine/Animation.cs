// Stand-in for the game engine's scripting API (UnityEngine): legacy animation component and its clip states (no playback).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public float time;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;

		[NonSerialized]
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (states.TryGetValue(name, out state))
					return state;
				// Only the default clip has a state in this stub; Unity also keeps states for
				// clips added to the component.
				if (clip == null || clip.name != name)
					return null;
				state = new AnimationState { name = clip.name, length = clip.length };
				states[name] = state;
				return state;
			}
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return false;
			state.time = 0f;
			return true;
		}
	}
}
