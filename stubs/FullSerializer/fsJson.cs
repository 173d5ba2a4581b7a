// Stand-in for FullSerializer's fsJsonPrinter and fsJsonParser: fsData to compact JSON text and back.
// Text that is not JSON throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FullSerializer {
	public static class fsJsonPrinter {
		public static string CompressedJson(fsData data) {
			var sb = new StringBuilder();
			Write(data, sb);
			return sb.ToString();
		}

		static void Write(fsData data, StringBuilder sb) {
			switch (data.Value) {
			case null: sb.Append("null"); break;
			case bool b: sb.Append(b ? "true" : "false"); break;
			// A whole double such as 3.0 prints as 3 here, so it parses back as a long;
			// FullSerializer's printer appends .0 so that the value stays a double.
			case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
			case long l: sb.Append(l); break;
			case string s: WriteString(s, sb); break;
			case List<fsData> list:
				sb.Append('[');
				for (var i = 0; i < list.Count; i++) {
					if (i > 0) sb.Append(',');
					Write(list[i], sb);
				}
				sb.Append(']');
				break;
			case Dictionary<string, fsData> dict:
				sb.Append('{');
				var first = true;
				foreach (var e in dict) {
					if (!first) sb.Append(',');
					first = false;
					WriteString(e.Key, sb);
					sb.Append(':');
					Write(e.Value, sb);
				}
				sb.Append('}');
				break;
			}
		}

		static void WriteString(string s, StringBuilder sb) {
			sb.Append('"');
			foreach (var c in s) {
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}

	public static class fsJsonParser {
		public static fsData Parse(string input) {
			var i = 0;
			var data = Value(input, ref i);
			Skip(input, ref i);
			if (i < input.Length) throw new FormatException("Unexpected text at " + i);
			return data;
		}

		static void Skip(string s, ref int i) {
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static fsData Value(string s, ref int i) {
			Skip(s, ref i);
			switch (s[i]) {
			case '{':
				var dict = new Dictionary<string, fsData>();
				if (!Empty(s, ref i, '}')) {
					do {
						Skip(s, ref i);
						var key = ReadString(s, ref i);
						Skip(s, ref i);
						if (s[i++] != ':') throw new FormatException("Expected : at " + i);
						dict[key] = Value(s, ref i);
					} while (More(s, ref i, '}'));
				}
				return new fsData(dict);
			case '[':
				var list = new List<fsData>();
				if (!Empty(s, ref i, ']')) {
					do list.Add(Value(s, ref i)); while (More(s, ref i, ']'));
				}
				return new fsData(list);
			case '"':
				return new fsData(ReadString(s, ref i));
			}
			var start = i;
			while (i < s.Length && ",:]} \t\r\n".IndexOf(s[i]) < 0) i++;
			var w = s.Substring(start, i - start);
			if (w == "null") return fsData.Null;
			if (w == "true" || w == "false") return new fsData(w == "true");
			if (long.TryParse(w, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var l)) return new fsData(l);
			return new fsData(double.Parse(w, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		// Steps over an opening bracket; true (and over the closing one too) when nothing is inside.
		static bool Empty(string s, ref int i, char end) {
			i++;
			Skip(s, ref i);
			if (s[i] != end) return false;
			i++;
			return true;
		}

		// Steps over the separator after an element; true when another element follows.
		static bool More(string s, ref int i, char end) {
			Skip(s, ref i);
			var c = s[i++];
			if (c == end) return false;
			if (c != ',') throw new FormatException("Expected , or " + end + " at " + i);
			return true;
		}

		static string ReadString(string s, ref int i) {
			if (s[i++] != '"') throw new FormatException("Expected a string at " + i);
			var sb = new StringBuilder();
			for (char c; (c = s[i++]) != '"';) {
				if (c != '\\') {
					sb.Append(c);
					continue;
				}
				c = s[i++];
				if (c == 'u') {
					sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16));
					i += 4;
				} else sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 'b' ? '\b' : c == 'f' ? '\f' : c);
			}
			return sb.ToString();
		}
	}
}
