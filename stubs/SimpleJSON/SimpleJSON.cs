// Stand-in for SimpleJSON (JSON parser/writer): JSONNode tree with JSONClass, JSONArray, JSONData; a missing key gives a node that == null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[int index] { get { return new JSONNull(); } }
		public virtual JSONNode this[string key] { get { return new JSONNull(); } set { } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		/// <summary>
		/// Gives a new empty JSONArray for a non-array node, unlike SimpleJSON, whose AsArray gives
		/// null.
		/// </summary>
		public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }
		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public double AsDouble { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; } }
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value) && Value != "0"; } }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static implicit operator JSONNode(string s) { return new JSONData(s, true); }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONNull) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		internal virtual void Write(StringBuilder sb) { sb.Append("null"); }
		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
				}
			}
			sb.Append('"');
		}

		public static JSONNode Parse(string json)
		{
			int i = 0;
			JSONNode n = ParseValue(json, ref i);
			Skip(json, ref i);
			if (i < json.Length) throw new FormatException("JSON: unexpected '" + json[i] + "' at " + i);
			return n;
		}
		static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
		static void Expect(string s, ref int i, char c)
		{
			Skip(s, ref i);
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON: expected '" + c + "' at " + i);
			i++;
		}
		static JSONNode ParseValue(string s, ref int i)
		{
			Skip(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{') {
				var o = new JSONClass();
				i++; Skip(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return o; }
				while (true) {
					Skip(s, ref i);
					if (i >= s.Length || s[i] != '"') throw new FormatException("JSON: expected key at " + i);
					string k = ParseString(s, ref i);
					Expect(s, ref i, ':');
					o[k] = ParseValue(s, ref i);
					Skip(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return o;
				}
			}
			if (c == '[') {
				var a = new JSONArray();
				i++; Skip(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return a; }
				while (true) {
					a.Add(ParseValue(s, ref i));
					Skip(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return a;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref i), true);
			int st = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "+-.".IndexOf(s[i]) >= 0)) i++;
			string t = s.Substring(st, i - st);
			double d;
			if (t == "null") return new JSONNull();
			if (t == "true" || t == "false" || double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new JSONData(t, false);
			throw new FormatException("JSON: bad value '" + t + "' at " + st);
		}
		static string ParseString(string s, ref int i)
		{
			var sb = new StringBuilder();
			i++;
			while (true) {
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				c = s[i++];
				switch (c) {
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
				default: sb.Append(c); break;
				}
			}
		}
	}

	public class JSONNull : JSONNode { }

	public class JSONData : JSONNode
	{
		string value;
		bool quoted;
		public JSONData(string value, bool quoted) { this.value = value; this.quoted = quoted; }
		public override string Value { get { return value; } }
		internal override void Write(StringBuilder sb) { if (quoted) Quote(sb, value); else sb.Append(value); }
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> list = new List<JSONNode>();
		public override JSONNode this[int index] { get { return index >= 0 && index < list.Count ? list[index] : new JSONNull(); } }
		public override int Count { get { return list.Count; } }
		public void Add(JSONNode n) { list.Add(n); }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Write(sb); }
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
		int Find(string key) { return items.FindIndex(kv => kv.Key == key); }
		public override JSONNode this[string key]
		{
			get { int i = Find(key); return i < 0 ? new JSONNull() : items[i].Value; }
			set
			{
				var kv = new KeyValuePair<string, JSONNode>(key, value ?? new JSONNull());
				int i = Find(key);
				if (i < 0) items.Add(kv); else items[i] = kv;
			}
		}
		public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index].Value : new JSONNull(); } }
		public override int Count { get { return items.Count; } }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				Quote(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}
}
