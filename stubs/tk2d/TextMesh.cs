// Stand-in for the 2D sprite toolkit (tk2d): text meshes.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int maxChars = 16;

	public int NumTotalCharacters() {
		return text == null ? 0 : text.Length;
	}
}
