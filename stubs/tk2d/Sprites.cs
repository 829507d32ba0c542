// Stand-in for the 2D sprite toolkit (tk2d): sprites, clipped sprites and sprite collections.
using UnityEngine;

public class tk2dSpriteDefinition {
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour {
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	public Color color = new Color(1f, 1f, 1f, 1f);
	string spriteName = "";

	public void SetSprite(string name) {
		spriteName = name;
	}

	public tk2dSpriteDefinition CurrentSprite {
		get {
			tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
			definition.name = spriteName;
			return definition;
		}
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dClippedSprite : tk2dBaseSprite {
	Rect clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect {
		get { return clipRect; }
		set { clipRect = value; }
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour {
}

namespace tk2dRuntime.TileMap {
	// Present so that the namespace exists for the game's `using` of it.
	public static class TileMapNamespace {
	}
}
