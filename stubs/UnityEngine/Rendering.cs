// Stand-in for Unity's rendering, animation and sound components: they keep their state (materials, colours, animator
// parameters and states, clips playing) and draw or sound nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) => new Shader { name = name };
		public bool isSupported => true;
		public static int PropertyToID(string name) => name.GetHashCode();
	}
	public class Texture : Object { public int width = 1, height = 1; public TextureWrapMode wrapMode; }
	public enum TextureWrapMode { Repeat, Clamp }
	public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
	public class RenderTexture : Texture {
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
		public static RenderTexture GetTemporary(int w, int h) => new RenderTexture(w, h, 0);
		public static void ReleaseTemporary(RenderTexture t) { }
	}
	public class Sprite : Object {
		public Texture2D texture => new Texture2D(1, 1);
		public Rect rect => new Rect(0, 0, 1, 1);
		public Rect textureRect => rect;
	}
	public class Material : Object {
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m?.shader; if (m != null) foreach (var p in m._props) _props[p.Key] = p.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public int renderQueue { get; set; }
		T Get<T>(string n, T d) => _props.TryGetValue(n, out var v) && v is T t ? t : d;
		public void SetColor(string n, Color c) => _props[n] = c;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetFloat(string n, float v) => _props[n] = v;
		public void SetFloat(int id, float v) => _props[id.ToString()] = v;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int v) => _props[n] = v;
		public void SetVector(string n, Vector4 v) => _props[n] = v;
		public void SetMatrix(string n, Matrix4x4 m) => _props[n] = m;
		public void SetTexture(string n, Texture t) => _props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTextureOffset(string n, Vector2 o) => _props[n + "_ST"] = o;
		public Vector2 GetTextureOffset(string n) => Get(n + "_ST", Vector2.zero);
		public bool HasProperty(string n) => true;
	}
	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public Vector2[] uv = new Vector2[0]; public int[] triangles = new int[0]; public Bounds bounds; }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(), sharedMesh; }

	public class Renderer : Component {
		public bool enabled = true;
		Material[] _materials;
		public Material[] sharedMaterials { get => _materials ??= new[] { new Material((Shader)null) }; set => _materials = value; }
		public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public int sortingOrder { get; set; }
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class LineRenderer : Renderer { public int positionCount; public void SetPosition(int i, Vector3 p) { } }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class TrailRenderer : Renderer { public void Clear() { } }

	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour {
		static Camera _current;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera current => _current;
		public static void SetupCurrent(Camera c) => _current = c;
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, aspect = 16f / 9f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public RenderTexture targetTexture;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		// A plain pinhole camera: screen centre on the forward axis, one world unit per 100 pixels at unit depth.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var l = transform.InverseTransformPoint(p);
			var k = l.z > 1e-4f ? 100f / l.z : 100f;
			return new Vector3(Screen.width / 2f + l.x * k, Screen.height / 2f + l.y * k, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			var z = s.z > 1e-4f ? s.z : 1f;
			return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * z / 100f, (s.y - Screen.height / 2f) * z / 100f, z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		public Ray ScreenPointToRay(Vector3 s) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height));
		public DepthTextureMode depthTextureMode;
		public void Render() { }
	}
	public class Font : Object { public Material material = new Material((Shader)null); }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component { public string text; public Font font; public TextAnchor anchor; public float fontSize; public Color color = Color.white; }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f, range = 10f; }
	public class Canvas : Behaviour { public int sortingOrder; public Camera worldCamera; public bool overrideSorting; public float scaleFactor = 1f; }
	public class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true, ignoreParentGroups; }
	public class GUITexture : Behaviour { public Texture texture; public Color color = Color.white; public Rect pixelInset; public bool HitTest(Vector3 p) => pixelInset.Contains(p); }
	public static class Graphics { public static void Blit(Texture src, RenderTexture dst, Material m = null) { } public static void Blit(Texture src, RenderTexture dst) { } }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public bool isStopped => !isPlaying;
		public bool playOnAwake = true;
		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		internal Color _startColor = Color.white; internal float _duration = 1f; internal bool _loop, _emit = true;
		public void Play(bool withChildren = true) => isPlaying = true;
		public void Stop(bool withChildren = true) => isPlaying = false;
		public void Pause(bool withChildren = true) => isPlaying = false;
		public void Clear(bool withChildren = true) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
		public struct MainModule {
			readonly ParticleSystem _p; internal MainModule(ParticleSystem p) { _p = p; }
			public MinMaxGradient startColor { get => _p._startColor; set => _p._startColor = value.color; }
			public float duration { get => _p._duration; set => _p._duration = value; }
			public bool loop { get => _p._loop; set => _p._loop = value; }
			public float simulationSpeed { get; set; }
		}
		public struct EmissionModule {
			readonly ParticleSystem _p; internal EmissionModule(ParticleSystem p) { _p = p; }
			public bool enabled { get => _p._emit; set => _p._emit = value; }
		}
		public struct MinMaxGradient {
			public Color color;
			public MinMaxGradient(Color c) { color = c; }
			public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
		}
	}

	public class AnimationCurve {
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
		public int length => keys.Length;
		// Linear between the keys, held past the ends.
		public float Evaluate(float t) {
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (var i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
			return keys[keys.Length - 1].value;
		}
	}
	public struct Keyframe { public float time, value; public Keyframe(float t, float v) { time = t; value = v; } }

	public class RuntimeAnimatorController : Object { }
	public class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true); }
	public struct AnimatorStateInfo {
		internal string _name; internal float _time;
		public bool IsName(string name) => _name == name || _name != null && _name.EndsWith("." + name);
		public float normalizedTime => _time;
		public float length => 1f;
		public int fullPathHash => (_name ?? "").GetHashCode();
		public int shortNameHash => fullPathHash;
	}
	/// <summary>Holds parameters, triggers and the state last played; no controller runs its transitions.</summary>
	public class Animator : Behaviour, ITick {
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
		string _state = ""; float _stateTime;
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		public AnimatorUpdateMode updateMode;
		T Get<T>(string n) => _params.TryGetValue(n, out var v) && v is T t ? t : default;
		public void SetFloat(string n, float v) => _params[n] = v;
		public void SetFloat(string n, float v, float damp, float dt) => _params[n] = v;
		public float GetFloat(string n) => Get<float>(n);
		public void SetBool(string n, bool v) => _params[n] = v;
		public bool GetBool(string n) => Get<bool>(n);
		public void SetInteger(string n, int v) => _params[n] = v;
		public int GetInteger(string n) => Get<int>(n);
		public void SetTrigger(string n) => _params[n] = true;
		public void ResetTrigger(string n) => _params.Remove(n);
		public bool IsTriggerSet(string n) => Get<bool>(n);
		public void Play(string state, int layer = -1, float normalizedTime = 0f) { _state = state; _stateTime = normalizedTime; }
		public void CrossFade(string state, float t, int layer = -1) => Play(state);
		public void Rebind() { _params.Clear(); _state = ""; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { _name = _state, _time = _stateTime };
		public T GetBehaviour<T>() where T : StateMachineBehaviour {
			var b = _behaviours.OfType<T>().FirstOrDefault();
			if (b == null) _behaviours.Add(b = ScriptableObject.CreateInstance<T>());
			return b;
		}
		void ITick.Tick(float dt) { if (enabled) _stateTime += dt * speed; }
	}
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer, StopAll }
	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; public bool legacy = true; }
	public class AnimationState {
		public string name; public AnimationClip clip;
		public float time, speed = 1f, weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip != null ? clip.length : 1f;
		public float normalizedTime { get => time / length; set => time = value * length; }
	}
	/// <summary>Legacy animation: clips play for their length in game time, then stop (or loop).</summary>
	public class Animation : Behaviour, ITick, IEnumerable {
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationState this[string name] => State(name);
		AnimationState State(string name) {
			if (!_states.TryGetValue(name, out var s)) _states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode };
			return s;
		}
		public bool isPlaying => _states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => _states.TryGetValue(name, out var s) && s.enabled;
		public bool Play() => Play(clip != null ? clip.name : "Default");
		public bool Play(string name) { foreach (var s in _states.Values) s.enabled = false; var st = State(name); st.enabled = true; st.time = st.speed < 0 ? st.length : 0; return true; }
		public bool Play(PlayMode mode) => Play();
		public bool Play(string name, PlayMode mode) => Play(name);
		public void CrossFade(string name, float fade = 0.3f) => Play(name);
		public AnimationState PlayQueued(string name) { Play(name); return State(name); }
		public void Stop() { foreach (var s in _states.Values) s.enabled = false; }
		public void Stop(string name) { if (_states.TryGetValue(name, out var s)) s.enabled = false; }
		public void Rewind() { foreach (var s in _states.Values) s.time = 0; }
		public void Rewind(string name) => State(name).time = 0;
		public void Sample() { }
		public void AddClip(AnimationClip c, string name) => State(name).clip = c;
		public int GetClipCount() => _states.Count;
		public IEnumerator GetEnumerator() => _states.Values.ToList().GetEnumerator();
		void ITick.Tick(float dt) {
			if (!enabled) return;
			foreach (var s in _states.Values.Where(s => s.enabled)) {
				s.time += dt * s.speed;
				if (s.time >= s.length || s.time < 0) {
					if (s.wrapMode == WrapMode.Loop) s.time = Mathf.Repeat(s.time, s.length);
					else { s.time = Mathf.Clamp(s.time, 0, s.length); s.enabled = s.wrapMode == WrapMode.ClampForever; }
				}
			}
		}
	}

	public class AudioClip : Object { public float length = 1f; }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool mute, loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip c, float v = 1f) { }
	}
	public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }
}
