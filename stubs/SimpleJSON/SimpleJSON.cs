// Stand-in for the SimpleJSON reader: read-only nodes over System.Text.Json; missing nodes never throw.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		private static readonly JsonDocumentOptions options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, options))
				return new JSONNode(doc.RootElement.Clone());
		}
	}

	public class JSONNode
	{
		private readonly JsonElement element;
		private readonly bool exists;

		private static readonly JSONNode missing = new JSONNode();

		private JSONNode()
		{
		}

		internal JSONNode(JsonElement element)
		{
			this.element = element;
			exists = true;
		}

		public JSONNode this[string key]
		{
			get
			{
				if (exists && key != null && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child))
					return new JSONNode(child);
				return missing;
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				if (exists && element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
					return new JSONNode(element[index]);
				return missing;
			}
		}

		public int Count
		{
			get
			{
				if (!exists)
					return 0;
				if (element.ValueKind == JsonValueKind.Array)
					return element.GetArrayLength();
				if (element.ValueKind == JsonValueKind.Object)
				{
					int n = 0;
					foreach (JsonProperty p in element.EnumerateObject())
						n++;
					return n;
				}
				return 0;
			}
		}

		// A string's value; a number's or bool's text as written; null when missing or JSON null.
		public string Value
		{
			get
			{
				if (!exists || element.ValueKind == JsonValueKind.Null)
					return null;
				if (element.ValueKind == JsonValueKind.String)
					return element.GetString();
				return element.GetRawText();
			}
		}

		/// <summary>
		/// This stub converts only to string; the SimpleJSON library also offers AsInt, AsFloat and
		/// AsBool and implicit number and bool conversions.
		/// </summary>
		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
