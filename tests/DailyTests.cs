// Daily challenge: TrueTime's day rules and rewards, and the whole challenge through the player against the local time server.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DailyTests : IDisposable {
	/// <summary>
	/// Fixes the year, so "05-07 15:00" reads as 2030-05-07 15:00.
	/// </summary>
	static DateTime At(string s) => DateTime.Parse("2030-" + s, CultureInfo.InvariantCulture);

	/// <summary>TrueTime synced to the given time, as a finished sync leaves it (start -1: never synced).</summary>
	static void Now(DateTime t, float start = 0f) {
		var f = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(TrueTime).GetField("_inetTime", f).SetValue(null, t);
		// A start of 0 stands for now, so no time has passed since the sync; any other start, -1
		// included, is stored as given.
		typeof(TrueTime).GetField("_startTime", f).SetValue(null, start == 0f ? Time.time : start);
		TrueTime.SyncInProgress = start == -1f;
	}

	/// <summary>
	/// TrueTime keeps its state in static fields, so each test starts and ends as never synced.
	/// </summary>
	public DailyTests() => Now(default, -1f);
	public void Dispose() => Now(default, -1f);

	/// <summary>Runs tools/timeserver.sh with the given command.</summary>
	static void TimeServer(string dir, string cmd) => Process.Start("bash", Path.Combine(dir, "tools/timeserver.sh") + " " + cmd).WaitForExit();

	[Fact]
	public void MissedDayRestartsTheStreakAndTheChestPaysThenTheMenuCountsDown() {
		// CI starts the time server and names it; run alone, the test starts (and stops) the local one.
		var repo = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(repo, "tools/timeserver.sh"))) repo = Path.GetDirectoryName(repo);
		// Starts and stops a server only when no server is named and no pid file shows a running
		// one.
		var own = Environment.GetEnvironmentVariable("MAZE_TIME_SERVER") == null && !File.Exists(Path.Combine(repo, ".timeserver/chronyd.pid"));
		if (own) TimeServer(repo, "start");
		Environment.SetEnvironmentVariable("MAZE_TIME_SERVER", Environment.GetEnvironmentVariable("MAZE_TIME_SERVER") ?? "127.0.0.1");
		try {
			Play.Boot();
			Assert.True(Runner.Until(() => !TrueTime.SyncInProgress) && TrueTime.IsSync());
			var d = Database.Data;
			d.GuideBall = 1;
			// First play six days back and the last one two days back, so one day was missed and
			// the streak restarts.
			d.FirstDaily = TrueTime.GetTrueTime().AddDays(-6);
			d.LastDaily = TrueTime.GetTrueTime().AddDays(-2);
			d.LastDailyScene = "Garden_002";
			Play.Do("click Daily/Tab", "wait 1");
			Assert.Contains("Message: Daily challenge is available\nCountdown: START\nDay: Today\nCoins: 100 coins", Play.Look());
			Play.Do("click Daily/Start", "wait 3");
			Assert.DoesNotContain("Trophy", Play.Look());
			Runner.Click("Left/Ball");
			var chest = Object.FindObjectsOfType<Collectable>().Single();
			// The chest is the only collectable, and the ball heads to it.
			Assert.Equal((CollectableType.Chest, chest.transform.position), (chest.Kind, Object.FindObjectOfType<MagicBall>().GetComponent<NavMeshAgent>().destination));
			Play.Do("hold W 1", "wait 1");
			// Taking the chest pays 100 and clears the stored scene and chest.
			Assert.Equal((100, "", -1), (d.Purse, d.LastDailyScene, d.LastDailyChest));
			Play.Do("wait 4");
			Assert.Equal((GameScreens.MainMenu, 0f), (Immortal.CurrScreen, Runner.Find("Daily").GetComponent<RectTransform>().anchoredPosition.y));
			Assert.Contains("Message: Daily challenge available in\nCountdown: <mspace=30>", Play.Look());
		} finally {
			if (own) TimeServer(repo, "stop");
		}
	}

	[Fact]
	public void WithoutTheTimeServerThePanelShowsTheErrorAndNoStart() {
		var server = Environment.GetEnvironmentVariable("MAZE_TIME_SERVER");
		// A loopback address the local server is not started on, so the sync fails.
		Environment.SetEnvironmentVariable("MAZE_TIME_SERVER", "127.0.0.2");
		try {
			Play.Boot();
			Play.Do("click Daily/Tab", "wait 1");
			Assert.Contains("Message: Error: No connection to the Time server\nCountdown: ---", Play.Look());
			Assert.False(Runner.Find("Daily/Start").GetComponent<UnityEngine.UI.Button>().interactable);
		} finally {
			Environment.SetEnvironmentVariable("MAZE_TIME_SERVER", server);
		}
	}

	/// <summary>
	/// Row 1: from 05-07 to 05-10 is day 4, 05-09 was missed, and 23:30 leaves 00:30 to midnight.
	/// Row 3: 30 seconds to midnight show as 00:00.
	/// </summary>
	[Theory]
	[InlineData("05-07 15:00", "05-08 23:00", "05-10 23:30", 4, true, true, "00:30")]	// a day missed
	[InlineData("05-10 09:00", "05-09 23:59", "05-10 10:30", 1, true, false, "13:30")]	// done yesterday: open again
	[InlineData("05-09 09:00", "05-10 00:01", "05-10 23:59:30", 2, false, false, "00:00")]	// done today: shut till midnight
	public void DayRules(string first, string last, string now, int day, bool available, bool failed, string countdown) {
		Database.Data = new GameData { FirstDaily = At(first), LastDaily = At(last) };
		Now(At(now));
		Assert.Equal(day, TrueTime.GetDayNum());
		Assert.Equal(available, TrueTime.IsDailyAvailable());
		Assert.Equal(failed, TrueTime.IsFailed());
		Assert.Equal($"<mspace=30>{countdown}</mspace>", TrueTime.Format(TrueTime.GetDailyCountdown()));
	}

	[Theory]
	[InlineData(5, 1500)]
	[InlineData(8, 1500)]
	public void RewardByStreakDay(int day, int reward) {
		Play.Boot();
		var now = At("05-10 12:00");
		Now(now);
		var d = Database.Data;
		// Puts the first play day minus one days back, so day 5 starts four days earlier and today
		// is day 5.
		d.FirstDaily = now.AddDays(1 - day);
		d.LastDailyScene = "x";
		var purse = d.Purse;
		TrueTime.GrantReward();
		Assert.Equal(reward, d.Purse - purse);
		// The grant stamps today and clears the stored chest and scene, which is why the scene was
		// set to "x" first.
		Assert.Equal((now, -1, ""), (d.LastDaily, d.LastDailyChest, d.LastDailyScene));
	}
}
