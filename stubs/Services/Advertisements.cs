// Stand-in for Unity Ads (UnityEngine.Advertisements): plain, always ready; a shown video reports Finished to the callback.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public enum DebugLevel { DEBUG }

		public static DebugLevel debugLevel { get; set; }

		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions options) {
			if (options != null && options.resultCallback != null) {
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
