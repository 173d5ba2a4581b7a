// Helpers for building scene objects in code, as the scene files did: plain objects, UI texts, buttons, toggles,
// sliders and windows, art left blank.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player {
	/// <summary>
	/// Static helpers that make GameObjects from code. Every method returns the new object or
	/// component so calls can nest: for example, B.Text("Label", B.Button(...)) puts a text under a
	/// new button.
	/// </summary>
	public static class B {
		/// <summary>
		/// Tries Transform first, then GameObject, then any other Component. It returns null for
		/// null or for any other kind of Object, and Go takes a null parent as "make a root
		/// object".
		/// </summary>
		public static Transform Tr(Object o) => o as Transform ?? (o as GameObject)?.transform ?? (o as Component)?.transform;
		public static GameObject Go(string name, Transform parent = null, params Type[] components) {
			var go = new GameObject(name);
			// Passing false keeps the local position, rotation and scale, so a new child sits at
			// its parent's local origin rather than keeping a world position.
			if (parent != null) go.transform.SetParent(parent, false);
			// Components are added in the order given, so any Awake that looks for an earlier
			// component finds it.
			foreach (var t in components) go.AddComponent(t);
			return go;
		}
		public static GameObject Go(string name, Object parent, params Type[] components) => Go(name, Tr(parent), components);
		public static GameObject Go(string name, Vector3 position, Transform parent = null, params Type[] components) {
			var go = Go(name, parent, components);
			// Set after parenting, so the position is relative to the parent, or world space when
			// there is no parent.
			go.transform.localPosition = position;
			return go;
		}
		/// <summary>A UI object: a RectTransform and the component T.</summary>
		public static T Ui<T>(string name, Transform parent) where T : Component {
			// The RectTransform is added at creation and takes the place of the plain Transform.
			// When T is RectTransform (as in Panel), GetComponent already finds it and nothing
			// more is added.
			var go = Go(name, parent, typeof(RectTransform));
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
		public static T Ui<T>(string name, Object parent) where T : Component => Ui<T>(name, Tr(parent));
		public static GameObject Panel(string name, Object parent, bool active = true) {
			// A panel is just a RectTransform object. When active is false, the object exists but
			// stays inactive until something calls SetActive(true).
			var go = Ui<RectTransform>(name, Tr(parent)).gameObject;
			go.SetActive(active);
			return go;
		}
		public static TextMeshProUGUI Text(string name, Object parent, string text = "") {
			var t = Ui<TextMeshProUGUI>(name, Tr(parent));
			t.text = text;
			return t;
		}
		public static Image Image(string name, Object parent) => Ui<Image>(name, Tr(parent));
		public static Button Button(string name, Object parent, UnityAction onClick = null) {
			var b = Ui<Button>(name, Tr(parent));
			// Each button gets an Image on its own object, added after the Button.
			b.gameObject.AddComponent<Image>();
			// The listener is added after setup, and only when one is given, so a button made
			// without onClick does nothing when clicked.
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}
		/// <summary>A button with a text child named Label.</summary>
		public static Button Button(string name, Object parent, string label, UnityAction onClick = null) {
			var b = Button(name, parent, onClick);
			// The label is a child of the button, so a path such as "Close/Label" reaches it.
			Text("Label", b, label);
			return b;
		}
		public static Toggle Toggle(string name, Object parent, bool on = false, UnityAction<bool> onChange = null) {
			var t = Ui<Toggle>(name, Tr(parent));
			// isOn is set before the listener is attached, so the starting value does not call
			// onChange.
			t.isOn = on;
			if (onChange != null) t.onValueChanged.AddListener(onChange);
			return t;
		}
		public static Slider Slider(string name, Object parent, float min = 0f, float max = 1f, UnityAction<float> onChange = null) {
			var s = Ui<Slider>(name, Tr(parent));
			// The handler is attached after the range is set, so setting up the range does not
			// call it.
			s.minValue = min; s.maxValue = max;
			if (onChange != null) s.onValueChanged.AddListener(onChange);
			return s;
		}
		/// <summary>A window of type T (a BaseWindow) with its root panel, the root holding the window's content.</summary>
		public static T Window<T>(string name, Object parent, out GameObject root) where T : BaseWindow {
			var w = Ui<T>(name, Tr(parent));
			// The root is a child panel with an Image. Callers put the window's content under the
			// root that comes out through the out parameter, not under the window object.
			root = Panel("Root", w);
			root.AddComponent<Image>();
			w.WindowRoot = root;
			return w;
		}
		/// <summary>A canvas for a screen's UI.</summary>
		public static Canvas Canvas(string name, Transform parent = null) {
			// Only a RectTransform and a Canvas are added; no scaler or raycaster.
			var c = Go(name, parent, typeof(RectTransform), typeof(Canvas));
			return c.GetComponent<Canvas>();
		}
		public static Animation Anim(GameObject go, params string[] clips) {
			// Reuses an Animation already on the object. Each clip is an empty AnimationClip named
			// and keyed by its string, so it can be played by name but animates nothing.
			var a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			foreach (var c in clips) a.AddClip(new AnimationClip { name = c }, c);
			return a;
		}
		/// <summary>
		/// Runs set on the component and returns the same component, so setup fits inside one
		/// expression, as in B.Toggle(...).With(t =&gt; t.group = g).
		/// </summary>
		public static T With<T>(this T c, Action<T> set) where T : Component { set(c); return c; }
	}
}
