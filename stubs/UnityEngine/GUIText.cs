// Stand-in for the game engine's scripting API (UnityEngine): on-screen text element.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
		public TextAnchor anchor;
		public TextAlignment alignment;
		public int fontSize;
	}
}
