// Stand-in for Unity's runtime services: Debug (to the console), Application (data folder from a setting, scene loads,
// OpenURL prints the URL), PlayerPrefs (a file in the data folder), Resources (files shipped in the build's Resources
// folder; art is a blank placeholder), Input (keys the player holds), Screen, Handheld, Caching, WWW (no network),
// Gizmos (no drawing), the inspector attributes and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild => true;
		public static void Log(object m) => Console.WriteLine(m);
		public static void Log(object m, Object context) => Log(m);
		public static void LogWarning(object m) => Console.WriteLine("[Warning] " + m);
		public static void LogWarning(object m, Object context) => LogWarning(m);
		public static void LogError(object m) => Console.WriteLine("[Error] " + m);
		public static void LogError(object m, Object context) => LogError(m);
		public static void LogException(Exception e) => Console.WriteLine("[Exception] " + e);
		public static void LogException(Exception e, Object context) => LogException(e);
		public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
		public static void LogFormat(Object context, string f, params object[] a) => Log(string.Format(f, a));
		public static void LogWarningFormat(string f, params object[] a) => LogWarning(string.Format(f, a));
		public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0, bool depth = true) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum SystemLanguage { English, Russian, Spanish, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		/// <summary>Where the save and preferences live: the setting MAZE_DATA, else a folder under the user's home.</summary>
		public static string persistentDataPath {
			get {
				var p = Environment.GetEnvironmentVariable("MAZE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".maze");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool genuineCheckAvailable => false;
		public static bool genuine => true;
		public static string bundleIdentifier => "com.example.maze";
		public static string identifier => bundleIdentifier;
		public static string version => "1.0";
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
		public static string loadedLevelName => Host.SceneName;
		public static AsyncOperation LoadLevelAsync(string name) => Host.LoadScene(name);
		public static void LoadLevel(string name) => Host.LoadScene(name);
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
		/// <summary>Forgets the prefs read so far, so the next read comes from the data folder (a new boot).</summary>
		public static void Reload() => _prefs = null;
		public static bool HasKey(string k) => Prefs.ContainsKey(k);
		public static void DeleteKey(string k) => Prefs.Remove(k);
		public static void DeleteAll() => Prefs.Clear();
		public static void SetInt(string k, int v) => Prefs[k] = v.ToString();
		public static void SetFloat(string k, float v) => Prefs[k] = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		public static void SetString(string k, string v) => Prefs[k] = v.Replace("\n", " ");
		public static int GetInt(string k, int d = 0) => Prefs.TryGetValue(k, out var v) && int.TryParse(v, out var r) ? r : d;
		public static float GetFloat(string k, float d = 0) => Prefs.TryGetValue(k, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : d;
		public static string GetString(string k, string d = "") => Prefs.TryGetValue(k, out var v) ? v : d;
		public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
	}

	public static class Resources {
		/// <summary>A text file shipped under the build's Resources folder; any other asset is a blank placeholder.</summary>
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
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

	public enum KeyCode { None, Escape, Space, W, A, S, D, Return, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId, tapCount; public Vector2 position, deltaPosition; public TouchPhase phase; }

	public static class Input {
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _last = new HashSet<KeyCode>();
		/// <summary>Sets a key held or released, as the player's keyboard does.</summary>
		public static void SetKey(KeyCode k, bool down) { if (down) _held.Add(k); else _held.Remove(k); }
		internal static void EndFrame() { _last.Clear(); _last.UnionWith(_held); }
		public static bool GetKey(KeyCode k) => _held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => _held.Contains(k) && !_last.Contains(k);
		public static bool GetKeyUp(KeyCode k) => !_held.Contains(k) && _last.Contains(k);
		public static bool GetMouseButton(int b) => false;
		public static bool GetMouseButtonDown(int b) => false;
		public static bool GetMouseButtonUp(int b) => false;
		public static float GetAxis(string a) => 0f;
		public static Vector3 mousePosition { get; set; }
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => new Touch();
		public static bool anyKey => _held.Count > 0;
		public static bool multiTouchEnabled { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class Screen {
		public static int width => 1920;
		public static int height => 1080;
		public static float dpi => 320f;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }
	public static class Handheld {
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void Vibrate() { }
	}
	public static class Caching { public static bool CleanCache() => true; }
	public static class SystemInfo { public static bool supportsImageEffects => false; public static string deviceUniqueIdentifier => "local"; }

	public class AssetBundle : Object { public T LoadAsset<T>(string name) where T : Object => null; public void Unload(bool all) { } }
	public class AssetBundleManifest : Object { public string[] GetAllAssetBundles() => new string[0]; }

	/// <summary>No network here: every download ends at once with an error.</summary>
	public class WWW : CustomYieldInstruction, IDisposable {
		public WWW(string url) { this.url = url; }
		public string url { get; }
		public bool isDone => true;
		public string error => "No network";
		public float progress => 1f;
		public int bytesDownloaded => 0;
		public string text => "";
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
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type a, Type b) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string n) { } }
}

namespace UnityEngine.SceneManagement {
	public struct Scene { public string name; public bool isLoaded => true; }
	public enum LoadSceneMode { Single, Additive }
	public static class SceneManager {
		public static Scene GetActiveScene() => new Scene { name = Host.SceneName };
		public static void LoadScene(string name) => Host.LoadScene(name);
		public static AsyncOperation LoadSceneAsync(string name) => Host.LoadScene(name);
	}
}
