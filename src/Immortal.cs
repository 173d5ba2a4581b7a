/*
 * Bootstraps the game and runs every scene change that goes through LoadLevel. The first instance
 * claims the static Main slot and survives scene loads; later instances destroy themselves. Awake
 * loads saved data, shop, achievements and settings, then starts a half-second energy loop. Start
 * waits until both static readiness flags are set and three seconds have passed, then opens the
 * main menu. The static Load* helpers call LoadLevel, which records the current and previous
 * screen and runs BeginLevelLoad; while a load handle is set, Update resizes the Progress bar, and
 * LoadPrevious uses the recorded screens to go back.
 */
using System;
using System.Collections;
using AssetBundles;
using JetBrains.Annotations;
using Local;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public enum GameScreens {
	Init, MainMenu, Map, Level, Home, Character, Cards, Pause, Cthulhu
}

public class Immortal : MonoBehaviour {
	public const bool ENABLE_ADS = false;
	public const bool ENABLE_STORE_CHECK = false;

	/// <summary>
	/// Set by the first instance to wake and cleared in OnDestroy only by that instance;
	/// CurrencyUpdated, StartBundles and the static Load* methods dereference it, so one instance
	/// must have woken first.
	/// </summary>
	public static Immortal Main;

	[SerializeField]
	public LoadingProgress LevelProgress = new LoadingProgress();

	public static CharacterOperation OnCharUnlocked   = new CharacterOperation ();
	public        UnityEvent   LoadingStart     = new UnityEvent();
	public        UnityEvent   LoadingStop      = new UnityEvent();
	public        UnityEvent   OnCurrency       = new UnityEvent();

	public  TextMeshProUGUI LoadingText;
	public  GameObject      Fps;

	public  Shop            MainShop;

	private AsyncOperation _loader;
	private AssetBundleLoadOperation _bundleLoader;

	private Coroutine _smallUpdate;

	public static bool LicenseOk = true;
	/// <summary>
	/// Starts false and nothing in this class sets it, so Start keeps polling until other code sets
	/// it true.
	/// </summary>
	public static bool ResourcesOk = false;

	public static Options     Settings    = new Options();
	public static GameScreens CurrScreen  = GameScreens.Init;
	public static GameScreens PrevScreen  = GameScreens.Init;

	/// <summary>
	/// The screen Home was opened from, written by LoadHome only for MainMenu or Map and read by
	/// LoadPrevious.
	/// </summary>
	private static GameScreens _libraryFrom;

	public static readonly UnityEvent LocaleChanged = new UnityEvent();

	// Views
	public Image       Progress;

	public static bool GodMode = false;

	public static void CurrencyUpdated() {
		Main.OnCurrency.Invoke();
	}

	/// <summary>
	/// Progress of a plain scene load while _loader is set; otherwise the bundle manager's total
	/// download progress, which covers bundle level loads.
	/// </summary>
	private float GetProgress() {
		if (_loader != null) {
			return _loader.progress;
		}

		return AssetBundleManager.GetTotalDownloadProgress();
	}

	private bool LoadInProgress() {
		return _loader != null || _bundleLoader != null;
	}

	private void Awake() {
		Database.StartTime = DateTime.Now;

		Debug.Log ("IMMORTAL HAS AWAKENED!");

		// A second instance destroys itself before it can replace Main or load data again.
		if (Main) {
			Debug.LogError ("Duplicate Immortal found!");
			Destroy (gameObject);
			return;
		}

		Main = this;

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}

		Database.Load ();
		Database.Save (false);

		MainShop.Init();
		Shop.RefreshBar(false);

		Achievements.Init();

		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		DontDestroyOnLoad (gameObject);

		Settings.Load ();
		UpdateLocale(Settings.Locale);

		if (Application.genuineCheckAvailable) {
			if (!Application.genuine) {
				Debug.LogError("TAMPERED!");
				Application.Quit();
			}
		}

		// DPI-scaled candidate threshold, e.g. 240 dpi gives floor(240 * 10 / 120) = 20; it is
		// only logged next to the EventSystem's current value, not applied.
		var dragThreshold    = Mathf.FloorToInt(Screen.dpi * 10f / 120f);
		var eventSystem      = GetComponentInChildren<EventSystem> ();

		Debug.Log($"Possible Pixel Drag Threshold: {dragThreshold} (old: {eventSystem.pixelDragThreshold})");
		_smallUpdate = StartCoroutine(SmallUpdate());
	}

	private IEnumerator SmallUpdate() {
		// Ends once the object is inactive or the component disabled, then clears the handle so
		// OnDestroy does not stop a finished coroutine.
		while (gameObject.activeInHierarchy && enabled) {
			Database.GrantPeriodicEnergy();

			yield return new WaitForSeconds (0.5f);
		}

		_smallUpdate = null;
	}

	private bool IsReady() {
		// The time check means no less than three seconds have passed since startup.
		return LicenseOk && ResourcesOk && Time.realtimeSinceStartup > 3f;
	}

	private IEnumerator Start() {
		// A fixed three-second wait first, then polling every 0.1 s until IsReady holds.
		yield return new WaitForSeconds (3f);

		while (!IsReady()) {
			yield return new WaitForSeconds (0.1f);
		}

		LoadMainMenu ();
	}

	public static void ClearCache() {
		Caching.CleanCache();
	}

	public static void StartBundles() {
		Main.StartCoroutine(Main.InitBundleManager());
	}

	private IEnumerator InitBundleManager() {
		// Repeated calls return at once after initialization, so StartBundles can be called more
		// than once.
		if (AssetBundleManager.Initialized) {
			yield break;
		}

		Debug.LogError("AssetBundle Manager: Init");

		AssetBundleManager.SetSourceAssetBundleURL("https://bundles.example/AssetBundles/");

		// Download the platform's AssetBundleManifest directly.
		Debug.LogError("Platform manifest direct download: Start");
		// The manifest sits under the base URL at a path named after the platform; on error only a
		// log is written and the code falls through to Initialize below.
		var url = AssetBundleManager.BaseDownloadingURL + Utility.GetPlatformName();
		using (var download = new WWW (url))
		{
			while (!download.isDone)
			{
				yield return download;
			}

			if (download.error == null)
			{
				// Loaded AssetBundleManifest Object.
				AssetBundleManager.AssetBundleManifestObject = download.assetBundle.LoadAsset<AssetBundleManifest> ("AssetBundleManifest");
				Debug.LogError($"Platform manifest direct download: Success {download.bytesDownloaded}/{download.progress}");
			} else {
				Debug.LogError(string.Format("Error direct loading the manifest from {1}: {0} ", download.error, url));
			}
		}

		// If the direct download did not leave the manager initialized, its own Initialize request
		// is run and awaited.
		if (!AssetBundleManager.Initialized) {
			var request = AssetBundleManager.Initialize();

			if (request != null) {
				Debug.LogError("Request is valid. Init:" + AssetBundleManager.Initialized);

				yield return StartCoroutine(request);
			}
		}
	}

	/// <summary>
	/// Waits for the end of the frame, then queues three named bundles without waiting for them.
	/// </summary>
	private IEnumerator Preload() {
		yield return new WaitForEndOfFrame();

		AssetBundleManager.PreLoadAssetBundle("sand");
		AssetBundleManager.PreLoadAssetBundle("orient");
		AssetBundleManager.PreLoadAssetBundle("bloop");
	}

	private void OnDestroy() {
		if (Main == this) {
			Main = null;
		}
		if (_smallUpdate != null) {
			StopCoroutine(_smallUpdate);
			_smallUpdate = null;
		}
	}

	/// <summary>
	/// Listeners such as QuitWindow are invoked only after T.Init has been called with the new
	/// locale.
	/// </summary>
	public void UpdateLocale(string locale) {
		Settings.Locale = locale;
		T.Init(Settings.Locale);
		LocaleChanged.Invoke();
	}

	public bool IsLoadingLevel() {
		return _loader != null;
	}

	/// <summary>
	/// Returns at once; the load continues in BeginLevelLoad. PrevScreen changes only when the
	/// target differs, so reloading the current screen keeps the earlier history.
	/// </summary>
	public void LoadLevel(string level, string msg, GameScreens target, string bundle = null) {
		Database.RefreshPlayTime();
		Debug.Log($"{CurrScreen} -> {target}");

		if (CurrScreen != target) {
			PrevScreen = CurrScreen;
			CurrScreen = target;
		}
		StartCoroutine (BeginLevelLoad(level, msg, bundle));
	}

	public static void LoadHome() {
		Semaphore.LastLevelScene = "Home";
		Semaphore.LastRunMode = LevelRunMode.Home;

		// From any other screen _libraryFrom keeps its older value.
		if (CurrScreen == GameScreens.MainMenu) _libraryFrom = GameScreens.MainMenu;
		if (CurrScreen == GameScreens.Map)      _libraryFrom = GameScreens.Map;

		Main.LoadLevel ("Home", T._("Loading..."), GameScreens.Home);
	}

	public static void LoadMainMenu() {
		Main.LoadLevel ("Main", T._("Loading..."), GameScreens.MainMenu);
	}

	public static void LoadMap() {
		Main.LoadLevel ("Map", T._("Loading..."), GameScreens.Map);
	}

	[UsedImplicitly]
	private void Update() {
		if (LoadInProgress()) {
			var value  = GetProgress();
			// Offset runs from 470 at zero progress to 0 at full, e.g. 0.25 gives 352.5; the bar's
			// right edge is pulled in by that much, so it grows as loading advances.
			var offset = Mathf.Lerp(0, 470, 1 - value);

			Progress.rectTransform.offsetMax = new Vector2(-offset, 0);
		}
	}

	/// <summary>
	/// Steps run in order: hide the ad and stop music, wait 0.3 s, pause and stop all audio, start
	/// the activity indicator and raise LoadingStart, wait 0.1 s, load, then restore sounds, unload
	/// unused assets and raise LoadingStop. A bundle load requested before the manager is
	/// initialized shows a network error and loads nothing, but the restore steps still run.
	/// </summary>
	private IEnumerator BeginLevelLoad(string level, string msg, [CanBeNull] string bundle = null) {
		AdMob.Hide ();
		LoadingText.text = msg;
		AudioController.StopMusic();
		AdMob.RefreshAd ();
		yield return new WaitForSeconds (0.3f);

		AudioController.PauseAll(0f);
		AudioController.StopAll();
		yield return new WaitForEndOfFrame ();

		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator ();
		Debug.Log("Loading start " + level);
		LoadingStart.Invoke ();
		yield return new WaitForSeconds (0.1f);

		if (string.IsNullOrEmpty(bundle)) {
			_loader = Application.LoadLevelAsync (level);
			while (!_loader.isDone) {
				yield return new WaitForEndOfFrame();
			}
		} else if (AssetBundleManager.Initialized) {
			_bundleLoader = AssetBundleManager.LoadLevelAsync (bundle, level, false);
			while (!_bundleLoader.IsDone()) {
				yield return new WaitForEndOfFrame();
			}
			// Cleared right after the bundle load so LoadInProgress turns false; _loader is
			// cleared only at the very end.
			_bundleLoader = null;
		} else {
			SystemMessage.Add("[Network Error] Level failed", 5f);
			yield return new WaitForEndOfFrame();
		}

		Settings.RestoreNonGuiSounds();
		AudioController.UnpauseAll(0f);
		Settings.RefreshSounds(false);
		
		Resources.UnloadUnusedAssets();
		Handheld.StopActivityIndicator ();
		LoadingStop.Invoke ();

		// Resets the bar to an offset of 740, beyond the 470 used while loading.
		Progress.rectTransform.offsetMax = new Vector2(-740, 0);

		MyAnalytics.LogScreen (level);
		_loader = null;
	}

	public static void LoadCharacters() {
		Main.LoadLevel ("Characters", T._("Loading..."), GameScreens.Character);
	}

	public static void LoadCards() {
		Main.LoadLevel ("Cards", T._("Loading..."), GameScreens.Cards);
	}

	public static void LoadCthulhu() {
		// The level definition supplies both the scene and the bundle it lives in.
		var lv = Database.GetLevel("Cthulhu");
		Semaphore.LastRunMode = LevelRunMode.Special;
		Semaphore.LastLevelScene = "Cthulhu";
		Main.LoadLevel(lv.Scene, T._("Loading..."), GameScreens.Cthulhu, lv.Bundle);

		MyAnalytics.LogCthulhuLevel();
		Achievements.AchievSecretLevel();
	}

	public static void LoadMaze(LevelDef level) {
		Database.Data.LastLevel = level.Scene;
		// Analytics uses whatever LastRunMode the caller set before this call.
		MyAnalytics.LogStartLevel(level.Scene, Semaphore.LastRunMode);
		Main.LoadLevel (level.Scene, T._("Loading..."), GameScreens.Level, level.Bundle);
	}

	/// <summary>
	/// From Home, returns to Map if Home was opened from Map, otherwise to the main menu. Elsewhere
	/// PrevScreen decides, and anything other than MainMenu or Home goes to the map; e.g. Cards
	/// opened from Character leads back to Map.
	/// </summary>
	public static void LoadPrevious() {
		if (CurrScreen == GameScreens.Home) {
			if (_libraryFrom == GameScreens.Map) {
				LoadMap();
			} else {
				LoadMainMenu();
			}
		} else {
			switch (PrevScreen) {
				case GameScreens.MainMenu:
					LoadMainMenu();
					break;
				case GameScreens.Home:
					LoadHome();
					break;
				default:
					LoadMap();
					break;
			}
		}
	}

	public void SwitchFps() {
		UITools.Turn (Fps);
	}
}
