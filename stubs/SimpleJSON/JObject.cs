// Stand-in for SimpleJSON: parses JSON text and looks values up by key. A value's ToString() is
// its JSON text, so a string keeps its quotes. Hands on to System.Text.Json.Nodes.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	/// <summary>
	/// Wraps any parsed JSON value, not only objects. JsonNode itself is not handed out, because
	/// its ToString() drops the quotes of a string.
	/// </summary>
	public class JObject
	{
		private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly JsonNode node;

		private JObject(JsonNode node)
		{
			this.node = node;
		}

		/// <summary>Throws for text that is not JSON; gives null for the text "null".</summary>
		public static JObject Parse(string json)
		{
			JsonNode node = JsonNode.Parse(json);
			return node == null ? null : new JObject(node);
		}

		/// <summary>Gives null for a missing key or a JSON null; throws when this is not an object.</summary>
		public JObject this[string key]
		{
			get
			{
				JsonNode value = node[key];
				return value == null ? null : new JObject(value);
			}
		}

		public override string ToString()
		{
			return node.ToJsonString(TextOptions);
		}
	}
}
