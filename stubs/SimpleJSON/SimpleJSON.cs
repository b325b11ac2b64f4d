// Stand-in for the SimpleJSON library (namespace SimpleJSON): JSON.Parse and its node tree; the parsing is handed to System.Text.Json.
// As in SimpleJSON, every leaf (string, number, true/false, null) is a string node holding its text, and a string node
// prints with quotes (a JSON null prints "\"null\""). A missing key or index gives a stand-in node that equals null.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				return JSONNode.From(doc.RootElement);
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return new JSONMissing(); } }
		public virtual JSONNode this[int index] { get { return new JSONMissing(); } }
		public virtual string Value { get { return string.Empty; } }
		public virtual int Count { get { return 0; } }

		public virtual int AsInt
		{
			get { int v; return int.TryParse(Value, out v) ? v : 0; }
		}

		public virtual bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONObject AsObject { get { return this as JSONObject; } }

		public static explicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		// A missing node equals null, as in SimpleJSON.
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONMissing) return true;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONObject c = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject()) c.dict[p.Name] = From(p.Value);
					return c;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.list.Add(From(item));
					return a;
				case JsonValueKind.String:
					return new JSONString(e.GetString());
				default:
					return new JSONString(e.GetRawText());
			}
		}

		// Quotes and escapes a text as SimpleJSON does (quote, backslash and control characters only).
		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char ch in s)
			{
				switch (ch)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.Append("\"").ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		internal List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index < 0 || index >= list.Count ? new JSONMissing() : list[index]; }
		}

		public override int Count { get { return list.Count; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++) sb.Append(i > 0 ? "," : "").Append(list[i].ToString());
			return sb.Append("]").ToString();
		}
	}

	public class JSONObject : JSONNode
	{
		internal Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONMissing(); }
		}

		public override int Count { get { return dict.Count; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> kv in dict)
				sb.Append(sb.Length > 1 ? "," : "").Append(Quote(kv.Key)).Append(":").Append(kv.Value.ToString());
			return sb.Append("}").ToString();
		}
	}

	public class JSONString : JSONNode
	{
		string data;

		public JSONString(string text) { data = text; }

		public override string Value { get { return data; } }

		public override string ToString() { return Quote(data); }
	}

	// What a missing key or index gives: equals null, its Value and ToString are empty, and, as in SimpleJSON,
	// asking it for an array or object gives a new empty one.
	class JSONMissing : JSONNode
	{
		public override JSONArray AsArray { get { return new JSONArray(); } }
		public override JSONObject AsObject { get { return new JSONObject(); } }
		public override string ToString() { return string.Empty; }
	}
}
