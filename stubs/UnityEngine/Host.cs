// Stand-in for the engine's player loop: keeps the live objects, calls MonoBehaviour messages by name (private ones too),
// runs coroutines, plain physics and triggers, end-of-frame destruction and scene loads. The start (player/)
// registers SceneBuilder to build each scene's objects in code and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal interface ITick { void Tick(float dt); }

	public static class Host {
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _routines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> _doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static AsyncOperation _pendingLoad;
		static string _pendingScene;
		static int _building;
		static bool _endOfFrame;

		/// <summary>Builds the named scene's objects in code; set by the start.</summary>
		public static Action<string> SceneBuilder;
		public static string SceneName = "";
		public static bool QuitRequested;

		internal static void Register(GameObject go) => _objects.Add(go);
		internal static void Attach(GameObject go, Component c) {
			c._go = go;
			go._components.Add(c);
			if (c is MonoBehaviour m) _behaviours.Add(m);
		}
		internal static void Added(Component c) {
			if (_building == 0 && c is MonoBehaviour m && IsScene(c._go) && c._go.activeInHierarchy) Wake(m);
		}
		internal static void SwapRect(GameObject go) {
			var old = go.transform; var r = new RectTransform { _go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			r._parent = old._parent; r._children.AddRange(old._children);
			if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
			foreach (var c in old._children) c._parent = r;
			go._components[0] = r;
		}

		/// <summary>Objects made between BeginBuild and EndBuild wake together at EndBuild, after the builder has set their fields.</summary>
		public static void BeginBuild() => _building++;
		public static void EndBuild() {
			if (--_building > 0) return;
			foreach (var go in Roots().ToList()) Activate(go);
		}
		/// <summary>Marks a built object as a prefab: never woken, never found, only copied by Instantiate.</summary>
		public static T MakeAsset<T>(T go) where T : Object {
			var g = go as GameObject ?? (go as Component).gameObject;
			g._asset = true; g._keep = true;
			return go;
		}

		static bool IsScene(GameObject go) => !go.transform.root.gameObject._asset;
		public static IEnumerable<GameObject> Live() => _objects.Where(g => !g._destroyed && IsScene(g)).ToList();
		public static IEnumerable<GameObject> Roots() => Live().Where(g => g.transform.parent == null);
		internal static IEnumerable<object> Find(Type t) {
			if (t == typeof(GameObject)) return Live().Where(g => g.activeInHierarchy);
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g._components).Where(c => t.IsInstanceOfType(c) && c);
		}

		static void Wake(MonoBehaviour m) {
			if (m._awoken || m._destroyed) return;
			m._awoken = true;
			Call(m, "Awake");
			if (m._enabled && m._go.activeInHierarchy && !m._destroyed) Call(m, "OnEnable");
		}
		internal static void Activate(GameObject go) {
			if (!go.activeInHierarchy || !IsScene(go)) return;
			foreach (var m in go._components.OfType<MonoBehaviour>().ToList()) Wake(m);
			foreach (var c in go.transform._children.ToList()) Activate(c.gameObject);
		}
		internal static void ActiveChanged(GameObject go, bool active) {
			if (!IsScene(go) || _building > 0 && active) return;
			if (active) {
				foreach (var m in go._components.OfType<MonoBehaviour>().ToList())
					if (!m._awoken) Wake(m); else if (m._enabled) Call(m, "OnEnable");
			} else {
				foreach (var m in go._components.OfType<MonoBehaviour>().ToList()) {
					if (m._awoken && m._enabled) Call(m, "OnDisable");
					m.StopAllCoroutines();
				}
			}
			foreach (var c in go.transform._children.ToList()) if (c.gameObject._active) ActiveChanged(c.gameObject, active);
		}

		/// <summary>Calls a message by name on a behaviour, private ones and those of base classes too; passes arg when it takes one.</summary>
		public static object Call(MonoBehaviour m, string name, object arg = null) {
			if (m._destroyed) return null;
			var t = m.GetType();
			if (!_methods.TryGetValue((t, name), out var mi)) {
				for (var bt = t; bt != null && mi == null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
					mi = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => arg == null ? -x.GetParameters().Length : x.GetParameters().Length).FirstOrDefault();
				_methods[(t, name)] = mi;
			}
			if (mi == null) return null;
			try {
				var result = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator e && (name == "Start" || name.StartsWith("On"))) { StartRoutine(m, e); return null; }
				return result;
			} catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e) {
			var c = new Coroutine { _owner = m, _root = e };
			// An inactive owner gets an already finished routine with no message; Unity logs an
			// error and starts no coroutine.
			if (e == null || !m._go.activeInHierarchy) { c._done = true; return c; }
			c._stack.Push(e);
			m._routines.Add(c);
			_routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			while (!c._done) {
				var top = c._stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); c.Stop(); return; }
				if (c._done) return;
				if (!more) {
					c._stack.Pop();
					if (c._stack.Count == 0) { c.Stop(); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c._stack.Push(nested); continue; }
				c._frame = Time.frameCount;
				c._ready = y switch {
					WaitForSeconds w => Wait(Time.time + w._seconds, () => Time.time),
					Coroutine other => () => other._done,
					AsyncOperation op => () => op.isDone,
					CustomYieldInstruction ci => () => !ci.keepWaiting,
					_ => null
				};
				c._eof = y is WaitForEndOfFrame;
				if (c._eof && _endOfFrame) c._frame++;
				return;
			}
		}
		static Func<bool> Wait(float at, Func<float> clock) => () => clock() >= at;

		static void RunRoutines(bool endOfFrame) {
			foreach (var c in _routines.ToList()) {
				if (c._done || c._eof != endOfFrame) continue;
				if (c._eof ? c._frame > Time.frameCount : (c._ready == null ? c._frame >= Time.frameCount : !c._ready())) continue;
				Advance(c);
			}
			_routines.RemoveAll(c => c._done);
		}

		internal static void Destroy(Object o, float t) => _doomed.Add((o, Time.time + t));
		internal static void DestroyNow(Object o) {
			if (o._destroyed) return;
			if (o is GameObject go) {
				foreach (var ch in go.transform._children.ToList()) DestroyNow(ch.gameObject);
				var active = go.activeInHierarchy;
				foreach (var m in go._components.OfType<MonoBehaviour>().ToList()) {
					if (active && m._awoken && m._enabled) Call(m, "OnDisable");
					if (m._awoken) Call(m, "OnDestroy");
				}
				go.transform._parent?._children.Remove(go.transform);
				foreach (var c in go._components) Kill(c);
				go._destroyed = true;
				_objects.Remove(go);
			} else if (o is Component c && !(c is Transform)) {
				if (c is MonoBehaviour m && m._awoken) {
					if (m._enabled && m._go.activeInHierarchy) Call(m, "OnDisable");
					Call(m, "OnDestroy");
				}
				c._go._components.Remove(c);
				Kill(c);
			} else o._destroyed = true;
		}
		static void Kill(Component c) {
			c._destroyed = true;
			if (c is MonoBehaviour m) { m.StopAllCoroutines(); _behaviours.Remove(m); }
		}

		internal static AsyncOperation LoadScene(string name) {
			_pendingScene = name;
			return _pendingLoad = new AsyncOperation();
		}

		/// <summary>One frame: time, Start, FixedUpdate and physics, Update, coroutines, LateUpdate, end of frame, destruction, scene load.</summary>
		public static void Step(float dt) {
			Time.Advance(dt);
			foreach (var m in _behaviours.ToList())
				if (m._awoken && !m._started && m.isActiveAndEnabled && !m._destroyed) { m._started = true; Call(m, "Start"); }
			// FixedUpdate runs exactly once per Step whatever dt is; Unity runs it zero or more
			// times a frame, paced by Time.fixedDeltaTime.
			Each("FixedUpdate");
			var live = Live().Where(g => g.activeInHierarchy).SelectMany(g => g._components).ToList();
			Physics.Step(Time.deltaTime, live);
			foreach (var t in live.OfType<ITick>()) t.Tick(Time.deltaTime);
			Each("Update");
			RunRoutines(false);
			Each("LateUpdate");
			_endOfFrame = true;
			RunRoutines(true);
			_endOfFrame = false;
			foreach (var d in _doomed.Where(d => d.at <= Time.time).ToList()) { _doomed.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			if (_pendingScene != null) {
				var name = _pendingScene; var op = _pendingLoad;
				_pendingScene = null;
				foreach (var go in Roots().Where(g => !g._keep).ToList()) DestroyNow(go);
				SceneName = name;
				BeginBuild();
				SceneBuilder?.Invoke(name);
				EndBuild();
				op.Done();
			}
		}
		static void Each(string message) {
			foreach (var m in _behaviours.ToList())
				if (m._started && m.isActiveAndEnabled && !m._destroyed) Call(m, message);
		}

		/// <summary>Removes every object and routine; the start puts the static values back itself, as in a new process.</summary>
		public static void Reset() {
			foreach (var go in _objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
			_objects.Clear(); _behaviours.Clear(); _routines.Clear(); _doomed.Clear();
		}

		// Instantiate: a deep copy of the object's tree; references inside the copy point at the copy, as Unity's serializer does.
		internal static Object Clone(Object original, Transform parent, bool defer = false) {
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			_building++;
			var copy = CopyTree(src, map);
			foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			_building--;
			if (!defer && _building == 0) Activate(copy);
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			// Every copy keeps its source's name, the root's copy too; Unity's Instantiate appends
			// "(Clone)" to the root copy's name.
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, _active = src._active };
			map[src] = go;
			if (src.transform is RectTransform) SwapRect(go);
			map[src.transform] = go.transform;
			foreach (var c in src._components.Skip(1)) {
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, n);
				map[c] = n;
			}
			foreach (var ch in src.transform._children) CopyTree(ch.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}
		static bool EngineType(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			if (src is Transform st) {
				var dt = (Transform)dst;
				dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			}
			if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (EngineType(t) || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}
		/// <summary>
		/// Any [Serializable] type passes Storable, Dictionary included, so such a field is
		/// deep-copied into the clone; Unity's serializer skips dictionaries and the clone keeps
		/// its field initializer.
		/// </summary>
		static bool Serialized(FieldInfo f) => !f.IsNotSerialized && (f.IsPublic && !f.IsInitOnly || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType);
		static bool Storable(Type t) {
			if (t.IsArray) return Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || EngineType(t) || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}
		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Object) return v;
			// Each delegate part is rebound to the clone's copy of its target where there is one,
			// so listeners added with AddListener to a UnityEvent inside the tree carry over to
			// the clone; Unity copies only persistent listeners and drops runtime ones.
			if (v is Delegate d) {
				Delegate result = null;
				foreach (var part in d.GetInvocationList())
					result = Delegate.Combine(result, part.Target == null ? part : Delegate.CreateDelegate(part.GetType(), CopyValue(part.Target, map), part.Method));
				return result;
			}
			var type = v.GetType();
			if (v is Array a) {
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				map[v] = na;
				for (var i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList list && type.IsGenericType) {
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var e in list) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (!type.IsSerializable && !EngineType(type) && !type.Name.Contains("<>")) return v;
			var n = RuntimeHelpers.GetUninitializedObject(type);
			map[v] = n;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal Func<bool> _ready;
		internal int _frame;
		internal bool _eof, _done;
		internal void Stop() { _done = true; _owner?._routines.Remove(this); }
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float _seconds; public WaitForSeconds(float seconds) { _seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		internal void Done() { isDone = true; progress = 1f; }
	}

	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Sum of the dt values passed to Step, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt; unscaledTime += dt;
			// deltaTime is dt scaled with no upper bound; Unity caps it at Time.maximumDeltaTime.
			deltaTime = dt * timeScale; time += deltaTime;
		}
	}
}
