// The engine host's loop: boots the game, runs frames at a fixed step and carries out the user's actions,
// for the console start and for the tests alike.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player {
	public static class Runner {
		public const float Step = 1f / 30f;
		/// <summary>Frames run after each action, in seconds.</summary>
		public const float After = 0.25f;
		public static Action<string> Out = Console.WriteLine;

		/// <summary>A fresh engine: prefabs and the boot scene built, Immortal's resources ready.</summary>
		public static void Boot() {
			Host.Reset();
			FreshStatics();
			Host.SceneBuilder = Scenes.Build;
			Host.BeginBuild();
			Prefabs.Build();
			Scenes.Boot();
			Host.EndBuild();
			Immortal.ResourcesOk = true;
		}

		static List<(FieldInfo field, object value)> _statics;
		/// <summary>Every static field of the game and its stand-ins back at its first value, as in a new process.</summary>
		static void FreshStatics() {
			if (_statics != null) {
				foreach (var (f, v) in _statics) f.SetValue(null, v);
				return;
			}
			_statics = new List<(FieldInfo, object)>();
			foreach (var t in typeof(Immortal).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) _statics.Add((f, f.GetValue(null)));
			}
		}

		public static void Frames(float seconds) {
			for (var t = 0f; t < seconds - 1e-4f && !Host.QuitRequested; t += Step) Host.Step(Step);
		}

		/// <summary>Runs frames until the condition holds or the time is out; true when it holds.</summary>
		public static bool Until(Func<bool> done, float seconds = 30f) {
			for (var t = 0f; t < seconds && !done(); t += Step) Host.Step(Step);
			return done();
		}

		/// <summary>The live object at a path of names ("Canvas/Play"), matched at the end of its full path; active ones first.</summary>
		public static GameObject Find(string path) {
			var parts = path.Trim('/').Split('/');
			foreach (var go in Host.Live().OrderBy(g => !g.activeInHierarchy)) {
				var t = go.transform;
				var i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}

		static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("No object " + path);

		public static void Click(string path) => UIInput.Click(Need(path), () => Frames(Step));
		public static void Toggle(string path, bool on) => UIInput.Toggle(Need(path), on);
		public static void Slide(string path, float value) => UIInput.Slide(Need(path), value);
		public static void Drag(string path, float dx, float dy) => UIInput.Drag(Need(path), new Vector2(dx, dy), () => Frames(After));
		public static void Hold(KeyCode key, float seconds) {
			Input.SetKey(key, true);
			Frames(Math.Max(seconds, Step));
			Input.SetKey(key, false);
		}

		/// <summary>The texts the active UI shows, in hierarchy order, what a level shows of its world, and the currency bar.</summary>
		public static List<string> Look() {
			var lines = new List<string>();
			foreach (var root in Host.Roots())
				foreach (var text in root.GetComponentsInChildren<TMP_Text>())
					if (text.enabled && !string.IsNullOrEmpty(text.text)) lines.Add(text.name + ": " + text.text.Replace("\n", " "));
			var girl = Level.Main ? Level.Main.Girl : null;
			if (girl) {
				lines.Add($"[Here] {girl.name} {At(girl.transform)}  key {(Level.Main.HasKey ? "held" : "none")}");
				foreach (var go in Host.Live())
					if (go.activeInHierarchy && go.GetComponentInParent<Character>() != girl && !go.GetComponent<MobWaypoint>()
						&& go.GetComponents<Collider>().Any(c => c.enabled && c.isTrigger))
						lines.Add($"[There] {(go.transform.parent ? go.transform.parent.name + "/" : "")}{go.name} {At(go.transform)}");
			}
			var d = Database.Data;
			if (d != null) lines.Add($"[Bar] Coins {d.Purse}  Candy {d.Candy}  Balls {d.GuideBall}  Gems {d.Gems}  Energy {(d.UnlimitedPower ? "INFINITE" : d.Energy.ToString())}  ({Immortal.CurrScreen})");
			return lines;
		}

		static string At(Transform t) => string.Format(CultureInfo.InvariantCulture, "x {0:0.0} z {1:0.0}", t.position.x, t.position.z);

		/// <summary>One typed action: click, toggle, slide, drag, hover, hold, wait, look, quit. False once the game quits.</summary>
		public static bool Do(string line) {
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			string Rest(int tail) => string.Join(" ", words.Skip(1).Take(words.Length - 1 - tail));
			float Num(int i) => float.Parse(words[words.Length - i], CultureInfo.InvariantCulture);
			try {
				switch (words[0].ToLowerInvariant()) {
					case "click": Click(Rest(0)); break;
					case "toggle": Toggle(Rest(1), words[words.Length - 1] != "off"); break;
					case "slide": Slide(Rest(1), Num(1)); break;
					case "drag": Drag(Rest(2), Num(2), Num(1)); break;
					case "hover": UIInput.Hover(Need(Rest(0))); break;
					case "hold": Hold((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words.Length > 2 ? Num(1) : Step); break;
					case "wait": Frames(Num(1)); return !Host.QuitRequested;
					case "look": foreach (var l in Look()) Out(l); return true;
					case "quit": return false;
					default: Out("Unknown action: " + words[0] + " (click, toggle, slide, drag, hover, hold, wait, look, quit)"); return true;
				}
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Out("Cannot " + line + ": " + e.Message);
			} catch (Exception e) {
				Debug.LogException(e);
			}
			Frames(After);
			return !Host.QuitRequested;
		}
	}

	public static class Program {
		public static void Main() {
			Runner.Boot();
			string line;
			while ((line = Console.ReadLine()) != null && Runner.Do(line)) { }
		}
	}
}
