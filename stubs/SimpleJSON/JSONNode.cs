// Stand-in for the SimpleJSON parser library: reads a JSON text by index and key. Written for this
// project, from the game's calls only; the parsing is handed on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON {
	public class JSONNode {
		readonly JToken token;

		JSONNode(JToken token) {
			this.token = token;
		}

		/// <summary>
		/// Throws when the text is not one JSON value. Strings are kept as written (no date reading).
		/// </summary>
		public static JSONNode Parse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				JToken token = JToken.ReadFrom(reader);
				if (reader.Read()) {
					throw new JsonReaderException("Text after the end of the JSON value");
				}
				return new JSONNode(token);
			}
		}

		/// <summary>
		/// A missing index gives a node whose Value is "" and whose Count is 0.
		/// </summary>
		public JSONNode this[int index] {
			get {
				JArray array = token as JArray;
				return new JSONNode(array != null && index >= 0 && index < array.Count ? array[index] : null);
			}
		}

		/// <summary>
		/// A missing key gives a node whose Value is "" and whose Count is 0.
		/// </summary>
		public JSONNode this[string key] {
			get {
				JObject obj = token as JObject;
				return new JSONNode(obj == null ? null : obj[key]);
			}
		}

		public int Count {
			get {
				JContainer container = token as JContainer;
				return container == null ? 0 : container.Count;
			}
		}

		/// <summary>
		/// A string's text, a number's or boolean's JSON text ("true"), else "".
		/// </summary>
		public string Value {
			get {
				if (token == null) {
					return "";
				}
				switch (token.Type) {
				case JTokenType.String:
					return (string)token;
				case JTokenType.Integer:
				case JTokenType.Float:
				case JTokenType.Boolean:
					return token.ToString(Formatting.None);
				default:
					return "";
				}
			}
		}
	}
}
