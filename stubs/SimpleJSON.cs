// Stand-in for SimpleJSON (namespace SimpleJSON), which no registry serves: the members the menu calls, parsing
// handed on to System.Text.Json. Text that isn't JSON parses to null; an absent key reads as false, 0 and "".
using System.Text.Json;

namespace SimpleJSON {
	public class JSONNode {
		JsonElement? element;

		JSONNode (JsonElement? element) {
			this.element = element;
		}

		public static JSONNode Parse (string text) {
			try {
				return new JSONNode (JsonDocument.Parse (text).RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		public JSONNode this [string key] {
			get {
				JsonElement value = default;
				bool found = element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty (key, out value);
				return new JSONNode (found ? value : null);
			}
		}

		public string Value {
			get {
				if (element == null)
					return "";
				return element.Value.ValueKind == JsonValueKind.String ? element.Value.GetString () : element.Value.GetRawText ();
			}
		}

		public bool AsBool { get { return bool.TryParse (Value, out bool value) && value; } }
		public int AsInt { get { return int.TryParse (Value, out int value) ? value : 0; } }

		public override string ToString () {
			return element == null ? "" : element.Value.GetRawText ();
		}
	}
}
