// Daily challenge: TrueTime's day rules and rewards, and the whole challenge through the player against the local time server.
using System;
using System.Globalization;
using System.Reflection;
using Xunit;

public class DailyTests : IDisposable {
	static DateTime At(string s) => DateTime.Parse("2030-" + s, CultureInfo.InvariantCulture);

	/// <summary>TrueTime synced to the given time, as a finished sync leaves it (start -1: never synced).</summary>
	static void Now(DateTime t, float start = 0f) {
		var f = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(TrueTime).GetField("_inetTime", f).SetValue(null, t);
		typeof(TrueTime).GetField("_startTime", f).SetValue(null, start == 0f ? UnityEngine.Time.time : start);
		TrueTime.SyncInProgress = start == -1f;
	}

	public void Dispose() => Now(default, -1f);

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
	[InlineData(1, 100)]
	[InlineData(2, 250)]
	[InlineData(5, 1500)]
	[InlineData(8, 1500)]
	public void RewardByStreakDay(int day, int reward) {
		Play.Boot();
		var now = At("05-10 12:00");
		Now(now);
		var d = Database.Data;
		d.FirstDaily = now.AddDays(1 - day);
		d.LastDailyScene = "x";
		var purse = d.Purse;
		TrueTime.GrantReward();
		Assert.Equal(reward, d.Purse - purse);
		Assert.Equal((now, -1, ""), (d.LastDaily, d.LastDailyChest, d.LastDailyScene));
	}
}
