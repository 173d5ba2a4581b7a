// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): plain, a local player who always
// signs in; reported achievement progress is kept in memory, loaded back, and listed on the console.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active { get; set; } = new LocalSocial();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}

	public class LocalSocial : ISocialPlatform, ILocalUser {
		protected class Achievement : IAchievement {
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100; } }
		}

		protected readonly Dictionary<string, Achievement> Progress = new Dictionary<string, Achievement>();

		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get; private set; }

		/// <summary>
		/// Signs in at once and always succeeds, calling back before it returns; Unity's platforms
		/// sign in asynchronously and may report failure.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Achievement a;
			if (!Progress.TryGetValue(achievementID, out a)) {
				Progress[achievementID] = a = new Achievement { id = achievementID };
			}
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			callback(true);
		}

		// Copies, as a service loads them: changing one changes nothing kept here.
		public void LoadAchievements(Action<IAchievement[]> callback) {
			callback(Progress.Values.Select(a => new Achievement { id = a.id, percentCompleted = a.percentCompleted }).ToArray<IAchievement>());
		}

		public void ShowAchievementsUI() {
			Console.WriteLine("[Achievements]");
			foreach (var a in Progress.Values) {
				Console.WriteLine("  " + a.id + " " + a.percentCompleted + "%" + (a.completed ? " completed" : ""));
			}
		}
	}
}
