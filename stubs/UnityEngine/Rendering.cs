// Stand-in for Unity's rendering and animation components: they keep their state (materials, colours, animator
// parameters, clips playing) and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Any name yields a new shader here; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public bool isSupported => true;
	}
	public class Texture : Object { }
	public class RenderTexture : Texture { }
	public class Sprite : Object { }
	public class Material : Object {
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m?.shader; if (m != null) foreach (var p in m._props) _props[p.Key] = p.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture => GetTexture("_MainTex");
		T Get<T>(string n, T d) => _props.TryGetValue(n, out var v) && v is T t ? t : d;
		public void SetColor(string n, Color c) => _props[n] = c;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetFloat(string n, float v) => _props[n] = v;
		public void SetVector(string n, Vector4 v) => _props[n] = v;
		public void SetMatrix(string n, Matrix4x4 m) => _props[n] = m;
		public void SetTexture(string n, Texture t) => _props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTextureOffset(string n, Vector2 o) => _props[n + "_ST"] = o;
		/// <summary>
		/// Always true here; Unity answers by the material's shader.
		/// </summary>
		public bool HasProperty(string n) => true;
	}
	public class Mesh : Object { public Vector2[] uv = new Vector2[0]; }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

	public class Renderer : Component {
		public bool enabled = true;
		Material[] _materials;
		public Material[] sharedMaterials { get => _materials ??= new[] { new Material((Shader)null) }; set => _materials = value; }
		public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
		/// <summary>
		/// material is the shared material here; Unity's getter gives this renderer its own copy on
		/// first use, so changes would not reach other renderers.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class SpriteRenderer : Renderer { public Color color = Color.white; }

	public enum DepthTextureMode { Depth = 1 }
	public class Camera : Behaviour {
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static void SetupCurrent(Camera c) { }
		public DepthTextureMode depthTextureMode;
	}
	public class Font : Object { public Material material = new Material((Shader)null); }
	public enum TextAnchor { MiddleCenter }
	public class TextMesh : Component { public string text; public Font font; public TextAnchor anchor; public float fontSize; public Color color = Color.white; }
	public class Canvas : Behaviour { }
	public class CanvasGroup : Behaviour { public float alpha = 1f; public bool blocksRaycasts = true; }
	public class GUITexture : Behaviour { public Texture texture; public Color color = Color.white; public Rect pixelInset; public bool HitTest(Vector3 p) => pixelInset.Contains(p); }
	public static class Graphics { public static void Blit(Texture src, RenderTexture dst, Material m = null) { } }

	public class ParticleSystem : Component {
		public void Play(bool withChildren = true) { }
	}

	public class AnimationCurve {
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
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

	public class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true); }
	public struct AnimatorStateInfo { }
	/// <summary>Holds parameters and triggers; no controller runs its transitions.</summary>
	public class Animator : Behaviour {
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
		T Get<T>(string n) => _params.TryGetValue(n, out var v) && v is T t ? t : default;
		public void SetFloat(string n, float v) => _params[n] = v;
		public void SetBool(string n, bool v) => _params[n] = v;
		public bool GetBool(string n) => Get<bool>(n);
		public void SetInteger(string n, int v) => _params[n] = v;
		public void SetTrigger(string n) => _params[n] = true;
		public void Play(string state) { }
		public void Rebind() { _params.Clear(); }
		public T GetBehaviour<T>() where T : StateMachineBehaviour {
			var b = _behaviours.OfType<T>().FirstOrDefault();
			// A missing behaviour is created here; Unity returns null when the controller has none
			// of that type.
			if (b == null) _behaviours.Add(b = ScriptableObject.CreateInstance<T>());
			return b;
		}
	}

	public enum WrapMode { Loop = 2, ClampForever = 8 }
	public class AnimationClip : Object { public float length = 1f; }
	public class AnimationState {
		public string name; public AnimationClip clip;
		public float time, speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip != null ? clip.length : 1f;
	}
	/// <summary>Legacy animation: clips play for their length in game time, then stop (or loop).</summary>
	public class Animation : Behaviour, ITick, IEnumerable {
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public AnimationState this[string name] => State(name);
		AnimationState State(string name) {
			if (!_states.TryGetValue(name, out var s)) _states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode };
			return s;
		}
		public bool Play() => Play(clip != null ? clip.name : "Default");
		/// <summary>
		/// An unknown name makes a new one-second state and Play returns true; Unity returns false,
		/// and its indexer gives null, for clips it does not have.
		/// </summary>
		public bool Play(string name) { foreach (var s in _states.Values) s.enabled = false; var st = State(name); st.enabled = true; st.time = st.speed < 0 ? st.length : 0; return true; }
		public void AddClip(AnimationClip c, string name) => State(name).clip = c;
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
}
