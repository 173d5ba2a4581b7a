// Stand-in for Unity's runtime services: Debug (to the console), Application (data folder from a setting, scene loads,
// OpenURL prints the URL), PlayerPrefs (a file in the data folder), Resources (files shipped in the build's Resources
// folder; art is a blank placeholder), Input (keys the player holds), Screen, Handheld, Caching, WWW (no network),
// Gizmos (no drawing), the inspector attributes and an empty SceneManagement namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object m) => Console.WriteLine(m);
		public static void Log(object m, Object context) => Log(m);
		public static void LogWarning(object m) => Console.WriteLine("[Warning] " + m);
		public static void LogWarning(object m, Object context) => LogWarning(m);
		public static void LogError(object m) => Console.WriteLine("[Error] " + m);
		public static void LogError(object m, Object context) => LogError(m);
		public static void LogException(Exception e) => Console.WriteLine("[Exception] " + e);
		public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
		public static void LogWarningFormat(string f, params object[] a) => LogWarning(string.Format(f, a));
		public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
		/// <summary>
		/// Draws nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default) { }
		/// <summary>
		/// Does nothing here; in the Unity editor this pauses play mode.
		/// </summary>
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { English, Russian, Spanish }

	public static class Application {
		/// <summary>Where the save and preferences live: the setting MAZE_DATA, else a folder under the user's home.</summary>
		public static string persistentDataPath {
			get {
				var p = Environment.GetEnvironmentVariable("MAZE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".maze");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// Always Linux in this stub, whatever the machine; Unity reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static bool isPlaying => true;
		public static bool genuineCheckAvailable => false;
		public static bool genuine => true;
		public static string bundleIdentifier => "com.example.maze";
		public static int targetFrameRate { get; set; }
		public static AsyncOperation LoadLevelAsync(string name) => Host.LoadScene(name);
		public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
		public static void Quit() { Console.WriteLine("[Quit]"); Host.QuitRequested = true; }
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> _prefs;
		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");
		static Dictionary<string, string> Prefs {
			get {
				if (_prefs != null) return _prefs;
				_prefs = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
						_prefs[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
				return _prefs;
			}
		}
		public static void DeleteKey(string k) => Prefs.Remove(k);
		public static void SetInt(string k, int v) => Prefs[k] = v.ToString();
		public static void SetFloat(string k, float v) => Prefs[k] = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		/// <summary>
		/// Newlines become spaces here, which Unity's PlayerPrefs does not do; the stub keeps each
		/// pref on one tab-separated line of prefs.txt, and a newline would split that entry when
		/// the file is read back.
		/// </summary>
		public static void SetString(string k, string v) => Prefs[k] = v.Replace("\n", " ");
		public static int GetInt(string k, int d = 0) => Prefs.TryGetValue(k, out var v) && int.TryParse(v, out var r) ? r : d;
		public static float GetFloat(string k, float d = 0) => Prefs.TryGetValue(k, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : d;
		public static string GetString(string k, string d = "") => Prefs.TryGetValue(k, out var v) ? v : d;
		public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public static class Resources {
		/// <summary>A text file shipped under the build's Resources folder; any other asset is a blank placeholder.</summary>
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type) {
			if (type == typeof(TextAsset)) {
				var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			if (type == typeof(GameObject) || type == typeof(Object) || !typeof(Object).IsAssignableFrom(type)) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = path;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Done(); return op; }
	}

	public enum KeyCode { Escape, Space, W, A, S, D }
	public enum TouchPhase { Ended, Canceled }
	public struct Touch { public int fingerId, tapCount; public Vector2 position; public TouchPhase phase; }

	public static class Input {
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _last = new HashSet<KeyCode>();
		/// <summary>Sets a key held or released, as the player's keyboard does.</summary>
		public static void SetKey(KeyCode k, bool down) { if (down) _held.Add(k); else _held.Remove(k); }
		internal static void EndFrame() { _last.Clear(); _last.UnionWith(_held); }
		public static bool GetKey(KeyCode k) => _held.Contains(k);
		public static bool GetKeyUp(KeyCode k) => !_held.Contains(k) && _last.Contains(k);
		public static Vector3 mousePosition { get; }
		/// <summary>
		/// Always zero in this stub, so no touch input ever arrives; Unity counts the fingers on
		/// the screen.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => new Touch();
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen {
		/// <summary>
		/// Fixed values here; Unity reports the real window size and screen density.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
		public static float dpi => 320f;
		public static int sleepTimeout { get; set; }
	}

	public enum AndroidActivityIndicatorStyle { Small = 2 }
	public static class Handheld {
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
	/// <summary>
	/// Clears nothing and always reports success; Unity deletes its cached downloads.
	/// </summary>
	public static class Caching { public static bool CleanCache() => true; }
	public static class SystemInfo { public static bool supportsImageEffects => false; }

	/// <summary>
	/// Always null here; Unity returns the named asset from the bundle.
	/// </summary>
	public class AssetBundle : Object { public T LoadAsset<T>(string name) where T : Object => null; }
	public class AssetBundleManifest : Object { }

	/// <summary>No network here: every download ends at once with an error.</summary>
	public class WWW : CustomYieldInstruction, IDisposable {
		public WWW(string url) { }
		public bool isDone => true;
		public string error => "No network";
		public float progress => 1f;
		public int bytesDownloaded => 0;
		public AssetBundle assetBundle => null;
		public override bool keepWaiting => false;
		public void Dispose() { }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawIcon(Vector3 p, string name, bool scale = true) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement { }
