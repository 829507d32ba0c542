// Stand-in for the game engine's scripting API (UnityEngine): scene loading and URL opening.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static int loadedLevel
		{
			get { return Engine.loadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return Engine.loadedLevelName; }
		}

		// Scene loads happen at the end of the frame (of the next frame when called between frames).
		public static void LoadLevel(string name)
		{
			Engine.QueueLoad(Engine.SceneIndex(name), false);
		}

		public static void LoadLevel(int index)
		{
			Engine.QueueLoad(Engine.CheckSceneIndex(index), false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Engine.QueueLoad(Engine.SceneIndex(name), true);
		}

		public static void LoadLevelAdditive(int index)
		{
			Engine.QueueLoad(Engine.CheckSceneIndex(index), true);
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("Open URL: " + url);
			Engine.OpenedUrls.Add(url);
		}
	}
}
