/*
 * The game's translations. English texts are the keys themselves; Init loads the catalog of another
 * locale from Resources/Locale/<locale>.txt: one entry a line, the English text, a TAB, the
 * translation, and for plural texts (keyed by the singular) one TAB-separated form per plural
 * category of the language. "\n" in the file stands for a line break. A text without an entry stays
 * in English.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Local {
	public static class T {
		private static Dictionary<string, string[]> _catalog = new Dictionary<string, string[]>();
		private static string _locale = "en";

		public static void Init(string locale) {
			_locale = locale;
			_catalog = new Dictionary<string, string[]>();
			var asset = Resources.Load<TextAsset>("Locale/" + locale);
			if (asset == null) return;
			foreach (var line in asset.text.Split('\n')) {
				var parts = line.TrimEnd('\r').Replace("\\n", "\n").Split('\t');
				if (parts.Length > 1) _catalog[parts[0]] = parts.Skip(1).ToArray();
			}
		}

		public static string _(string fmt, params object[] args) {
			return Format(_catalog.TryGetValue(fmt, out var tr) ? tr[0] : fmt, args);
		}

		public static string _n(string singular, string plural, int n, params object[] args) {
			if (!_catalog.TryGetValue(singular, out var forms)) return Format(n == 1 ? singular : plural, args);
			return Format(forms[Math.Min(PluralForm(n), forms.Length - 1)], args);
		}

		// Russian: one (1, 21, 31...), few (2-4, 22-24...), many (the rest); other languages: one and other.
		private static int PluralForm(int n) {
			n = Math.Abs(n);
			if (_locale != "ru") return n == 1 ? 0 : 1;
			if (n % 10 == 1 && n % 100 != 11) return 0;
			return n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 12 || n % 100 > 14) ? 1 : 2;
		}

		private static string Format(string text, object[] args) {
			return args.Length == 0 ? text : string.Format(text, args);
		}
	}
}
