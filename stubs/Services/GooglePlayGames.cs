// Stand-in for Google Play Games for Unity (GooglePlayGames, .BasicApi, .Native.PInvoke) and the Status of
// Com.Google.Android.Gms.Common.Api: plain, the same local player and kept progress as the Social stand-in.
// Only the types the game names and src/GooglePlayGames lacks.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : LocalSocial {
		public static PlayGamesPlatform Instance { get; private set; }

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate() {
			if (Instance == null) {
				Instance = new PlayGamesPlatform();
			}
			Social.Active = Instance;
			return Instance;
		}

		// Steps count as percent points: no achievement definitions are on this machine.
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			Achievement a;
			ReportProgress(achievementID, (Progress.TryGetValue(achievementID, out a) ? a.percentCompleted : 0) + steps, callback);
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}

	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events {
	public interface IEvent {}
}

namespace GooglePlayGames.BasicApi.Multiplayer {
	public class Invitation {}
}

namespace GooglePlayGames.Native.PInvoke {
	internal class PlatformConfiguration {}
}

namespace Com.Google.Android.Gms.Common.Api {
	public class Status {}
}
