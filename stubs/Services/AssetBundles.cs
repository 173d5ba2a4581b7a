// Stand-in for the AssetBundleManager sample (AssetBundles): plain, there is no bundle server; the manager is never
// initialized and downloads nothing.
using System.Collections;
using UnityEngine;

namespace AssetBundles {
	public class AssetBundleLoadOperation : IEnumerator {
		public object Current { get { return null; } }

		public bool MoveNext() { return !IsDone(); }

		public void Reset() {}

		public bool IsDone() { return true; }
	}

	public static class AssetBundleManager {
		public static bool Initialized { get { return false; } }

		public static string BaseDownloadingURL { get; private set; }

		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		public static float GetTotalDownloadProgress() { return 0f; }

		public static void SetSourceAssetBundleURL(string url) { BaseDownloadingURL = url; }

		/// <summary>
		/// Returns null here, where the sample starts loading the manifest and returns an operation
		/// to wait on.
		/// </summary>
		public static AssetBundleLoadOperation Initialize() { return null; }

		public static void PreLoadAssetBundle(string assetBundleName) {}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive) { return new AssetBundleLoadOperation(); }
	}

	public static class Utility {
		public static string GetPlatformName() { return Application.platform.ToString(); }
	}
}
