// Stand-in for Unity's object model: Object with Unity's null rules, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. Host (Host.cs) keeps the live objects and runs their messages each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum HideFlags { DontSave = 52 }
	public enum Space { Self }

	public class Object {
		static int _nextId;
		readonly int _id = ++_nextId;
		internal bool _destroyed;
		public string name { get => GetName(); set => SetName(value); }
		string _name = "";
		internal virtual string GetName() => _name;
		internal virtual void SetName(string v) => _name = v;
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => _id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
		public override int GetHashCode() => _id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) => Destroy(o, 0f);
		public static void Destroy(Object o, float t) { if (o) Host.Destroy(o, t); }
		public static void DestroyObject(Object o) => Destroy(o);
		public static void DestroyObject(Object o, float t) => Destroy(o, t);
		public static void DontDestroyOnLoad(Object o) {
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) go.transform.root.gameObject._keep = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			var c = (T)Host.Clone(original, parent, true);
			var t = (c as GameObject)?.transform ?? (c as Component)?.transform;
			t.position = position; t.rotation = rotation;
			Host.Activate(t.gameObject);
			return c;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate<Object>(original, position, rotation);
		public static T FindObjectOfType<T>() where T : class => Host.Find(typeof(T)).FirstOrDefault() as T;
		public static T[] FindObjectsOfType<T>() where T : class => Host.Find(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true, _keep, _asset;
		/// <summary>
		/// tag is a plain field here, so any string can be set and matched; Unity throws when a tag
		/// not defined in its tag list is assigned or searched for, while FindGameObjectsWithTag
		/// here just gives an empty array.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			Host.Register(this);
			Host.Attach(this, new Transform());
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform => (Transform)_components[0];
		public bool activeSelf => _active;
		public bool active { set => SetActive(value); }
		public bool activeInHierarchy => !_destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			if (_active == value) return;
			var was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}
		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			if (t == typeof(RectTransform) || t == typeof(Transform)) {
				if (t == typeof(RectTransform) && !(transform is RectTransform)) Host.SwapRect(this);
				return transform;
			}
			var c = (Component)Activator.CreateInstance(t, true);
			Host.Attach(this, c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => _components.FirstOrDefault(c => t.IsInstanceOfType(c) && c);
		public T[] GetComponents<T>() => _components.Where(c => c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		internal IEnumerable<object> GetComponentsInChildren(Type t, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in _components.ToList()) if (t.IsInstanceOfType(c) && c) yield return c;
			foreach (var ch in transform._children.ToList())
				foreach (var c in ch.gameObject.GetComponentsInChildren(t, includeInactive)) yield return c;
		}
		public T GetComponentInParent<T>() {
			for (var p = transform; p != null; p = p.parent) {
				var c = p.gameObject.GetComponent(typeof(T));
				if (c && p.gameObject.activeInHierarchy) return (T)(object)c;
			}
			return default;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject CreatePrimitive(PrimitiveType type) {
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>();
			go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			return go;
		}
	}

	public enum PrimitiveType { Sphere, Cube }

	public class Component : Object {
		internal GameObject _go;
		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		internal override string GetName() => _go != null ? _go.name : "";
		internal override void SetName(string v) => _go.name = v;
		public bool CompareTag(string t) => _go.CompareTag(t);
		public T GetComponent<T>() => _go.GetComponent<T>();
		public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
	}

	public class Behaviour : Component {
		internal bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour m && _go.activeInHierarchy && m._awoken) Host.Call(m, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => _enabled && _go && _go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken, _started;
		internal readonly List<Coroutine> _routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
		public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in _routines.Where(c => c._root == routine).ToList()) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in _routines.ToList()) c.Stop(); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent => _parent;
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			var pos = position; var rot = rotation;
			var was = _go.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (was != _go.activeInHierarchy) Host.ActiveChanged(_go, !was);
		}
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount => _children.Count;
		public Transform GetChild(int i) => _children[i];
		public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
		public int GetSiblingIndex() => _parent?._children.IndexOf(this) ?? 0;
		/// <summary>
		/// A root transform keeps no order here: SetSiblingIndex does nothing and GetSiblingIndex
		/// gives 0, whereas Unity orders root objects within their scene and reports that index.
		/// </summary>
		public void SetSiblingIndex(int i) { if (_parent == null) return; _parent._children.Remove(this); _parent._children.Insert(Mathf.Clamp(i, 0, _parent._children.Count), this); }
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Vector3 position {
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) {
			var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);
		public void Translate(Vector3 d, Space s) => position += s == Space.Self ? TransformDirection(d) : d;
		public void Rotate(Vector3 axis, float angle, Space s = Space.Self) {
			var q = Quaternion.AngleAxis(angle, axis);
			if (s == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void LookAt(Transform t) => LookAt(t.position);
		public void LookAt(Vector3 p) => rotation = Quaternion.LookRotation(p - position);
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// offsetMax is an unconnected field in this stub; in Unity, setting it moves
		/// anchoredPosition and changes sizeDelta, and reading it computes it from them.
		/// </summary>
		public Vector2 offsetMax;
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}
