// Stand-in for the game engine's scripting API (UnityEngine): resource loading (registered prefabs and text files).
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null)
				return prefab;
			// Only .json and .txt files are tried, while Unity also loads .bytes, .xml and other
			// text files.
			foreach (string ext in new string[] { ".json", ".txt" })
			{
				string file = Path.Combine(Engine.ResourcesPath, path + ext);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset(File.ReadAllText(file));
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		/// <summary>
		/// Empty here, while Unity's unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}
}
