// Stand-in for the game engine's scripting API (UnityEngine): renderers (only their on/off switch).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}
}
