// Stand-in for SimpleJSON, the third-party JSON library that PlayerProfile uses; no registry serves
// it. Parsing and writing are handed to System.Text.Json. A missing key or index reads as a node
// that equals null, and assigning through it creates the value (an object member or an array item).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse (string text) {
			using (JsonDocument document = JsonDocument.Parse (text)) {
				return JSONNode.From (document.RootElement);
			}
		}
	}

	public class JSONNode {
		protected Dictionary<string, JSONNode> members;
		protected List<JSONNode> items;
		private string text;
		private bool isString;
		private JSONNode parent;
		private string parentKey;
		private int parentIndex;

		internal static JSONNode From (JsonElement element) {
			JSONNode node = new JSONNode ();
			if (element.ValueKind == JsonValueKind.Object) {
				node.members = new Dictionary<string, JSONNode> ();
				foreach (JsonProperty property in element.EnumerateObject ()) {
					node.members[property.Name] = From (property.Value);
				}
			}
			else if (element.ValueKind == JsonValueKind.Array) {
				node.items = new List<JSONNode> ();
				foreach (JsonElement item in element.EnumerateArray ()) {
					node.items.Add (From (item));
				}
			}
			else if (element.ValueKind == JsonValueKind.String) {
				node.text = element.GetString ();
				node.isString = true;
			}
			else if (element.ValueKind != JsonValueKind.Null) {
				node.text = element.GetRawText ();
			}
			return node;
		}

		public JSONNode this[string key] {
			get {
				JSONNode node;
				if (members != null && members.TryGetValue (key, out node)) {
					return node;
				}
				return new JSONNode { parent = this, parentKey = key };
			}
			set {
				if (members == null) {
					members = new Dictionary<string, JSONNode> ();
				}
				members[key] = value;
				Attach ();
			}
		}

		public JSONNode this[int index] {
			get {
				if (items != null && index < items.Count) {
					return items[index];
				}
				return new JSONNode { parent = this, parentIndex = index };
			}
			set {
				if (items == null) {
					items = new List<JSONNode> ();
				}
				// An index past the end pads the list with null items up to it. SimpleJSON's
				// JSONArray instead appends the value at the end.
				while (items.Count <= index) {
					items.Add (null);
				}
				items[index] = value;
				Attach ();
			}
		}

		/// <summary>A node read through a missing key or index joins its parent once it is set.</summary>
		private void Attach () {
			JSONNode owner = parent;
			parent = null;
			if (owner is null) {
				return;
			}
			if (parentKey != null) {
				owner[parentKey] = this;
			}
			else {
				owner[parentIndex] = this;
			}
		}

		public int AsInt {
			get {
				double value;
				double.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
				return (int)value;
			}
			set {
				text = value.ToString (CultureInfo.InvariantCulture);
				isString = false;
				Attach ();
			}
		}

		public JSONArray AsArray {
			get { return items == null ? null : new JSONArray (items); }
		}

		public static implicit operator string (JSONNode node) {
			return node is null ? null : node.text;
		}

		public static implicit operator JSONNode (string text) {
			return new JSONNode { text = text, isString = true };
		}

		/// <summary>A missing value equals null.</summary>
		public static bool operator == (JSONNode node, object other) {
			if (other == null) {
				return node is null || (node.members == null && node.items == null && node.text == null);
			}
			return ReferenceEquals (node, other);
		}

		public static bool operator != (JSONNode node, object other) {
			return !(node == other);
		}

		public override bool Equals (object other) {
			return this == other;
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}

		public override string ToString () {
			using (MemoryStream stream = new MemoryStream ()) {
				using (Utf8JsonWriter writer = new Utf8JsonWriter (stream)) {
					Write (this, writer);
				}
				return Encoding.UTF8.GetString (stream.ToArray ());
			}
		}

		private static void Write (JSONNode node, Utf8JsonWriter writer) {
			if (node == null) {
				writer.WriteNullValue ();
			}
			else if (node.members != null) {
				writer.WriteStartObject ();
				foreach (KeyValuePair<string, JSONNode> member in node.members) {
					writer.WritePropertyName (member.Key);
					Write (member.Value, writer);
				}
				writer.WriteEndObject ();
			}
			else if (node.items != null) {
				writer.WriteStartArray ();
				foreach (JSONNode item in node.items) {
					Write (item, writer);
				}
				writer.WriteEndArray ();
			}
			else if (node.isString) {
				writer.WriteStringValue (node.text);
			}
			else {
				writer.WriteRawValue (node.text);
			}
		}
	}

	public class JSONArray : JSONNode {
		internal JSONArray (List<JSONNode> items) {
			this.items = items;
		}

		public int Count {
			get { return items.Count; }
		}
	}
}
