// Stand-in for the game engine's scripting API (UnityEngine): screen size in pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}
}
