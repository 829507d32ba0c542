using UnityEngine;

using tk2dRuntime.TileMap;

namespace tk2dRuntime {
	// For tilemaps that use a sprite collection that needs to be present/built
	// Use this interface for easier integration with the build system
	public interface ISpriteCollectionForceBuild {
		/// <summary>
		/// Lets the build system find tile maps depending on a given collection.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
