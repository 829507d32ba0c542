// Stand-in for the game engine's scripting API (UnityEngine): frame time driven by the host's Engine.Frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = 0f;
			time = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
		}
	}
}
