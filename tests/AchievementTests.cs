// Achievements: the game's events reach the social service under the GoogleData ids, and are listed from options.
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests {
	// A boot to the menu, then a platform where nothing is reported yet.
	static void Boot() {
		Play.Boot();
		Social.Active = new LocalSocial();
		Achievements.Init();
	}

	/// <summary>
	/// The next line reads all at once, so this relies on LoadAchievements calling back before it
	/// returns. An id that was never reported gives 0, the same as one reported at zero.
	/// </summary>
	static double Percent(string id) {
		IAchievement[] all = null;
		Social.LoadAchievements(a => all = a);
		return all.FirstOrDefault(a => a.id == id)?.percentCompleted ?? 0;
	}

	[Fact]
	public void ARunWithACandyAndAJumpIsListedFromOptions() {
		MapTests.ToMap(() => Database.Data.Candy = 1);
		Social.Active = new LocalSocial();
		Achievements.Init();
		// The run eats a candy, jumps and walks, then goes back through the menu to options, where
		// the GoogleGames button prints the achievement list to the log.
		Play.Do("click Garden_001", "click LevelWindow/Root/Play", "wait 3", "click Left/Candy", "wait 8", "click Left/Jump", "wait 1",
			"hold W 1", "hold D 1", "wait 3", "click EndLevel/Root/Menu", "wait 3", "click Options", "click GoogleGames");
		// SkipWhile keeps the header and every line after it, so the log must end with exactly
		// these lines in this order.
		Assert.Equal(new[] { "[Achievements]", $"  {GoogleData.achievement_a_sweet_tooth} 1%", $"  {GoogleData.achievement_hophop} 1%",
			$"  {GoogleData.achievement_through_the_gardens} 10%" }, Play.Log.SkipWhile(l => l != "[Achievements]"));
	}

	/// <summary>
	/// The two optional values name a second achievement and the percent it must show, for events
	/// that also count towards a collection; rows without them check one id only.
	/// </summary>
	[Theory]
	[InlineData("guide", GoogleData.achievement_guiding_thread, 1)]
	[InlineData("run", GoogleData.achievement_marathon, 10)]
	[InlineData("cthulhu", GoogleData.achievement_on_the_books_pages, 100)]
	[InlineData("sandworm", GoogleData.achievement_wormsign, 100)]
	[InlineData("leena", GoogleData.achievement_friendly, 100, GoogleData.achievement_large_party, 16)]
	[InlineData("costume", GoogleData.achievement_update_the_wardrobe, 100, GoogleData.achievement_everybody_go_to_masquerade, 16)]
	public void EachEventReportsItsAchievement(string what, string id, double percent, string all = null, double part = 0) {
		Boot();
		var d = Database.Data;
		switch (what) {
			case "guide": d.AddGuide(-1); break;
			// AchievRun reads the pedometer set just before it; the data row expects 10 percent
			// from this count.
			case "run": d.Pedometer = 4220; Achievements.AchievRun(); break;
			case "cthulhu": Immortal.LoadCthulhu(); break;
			case "sandworm": Achievements.Sandworm(); break;
			case "leena": d.Purse = 5000; Database.GetCharacter(Protagonist.Leena).Unlock(); break;
			case "costume": Database.GetCharacter(Protagonist.Mila2).Unlock(); break;
		}
		Assert.Equal(percent, Percent(id));
		if (all != null) Assert.Equal(part, Percent(all));
	}

	[Fact]
	public void IncrementsAddUpFromTheLoadedProgress() {
		Play.Boot();
		Social.Active = new LocalSocial();
		// Progress reported before Init is what the service starts from, so the two increments of
		// 5 give 10 + 5 + 5 = 20, not 10.
		Social.Active.ReportProgress(GoogleData.achievement_marathon, 10, b => { });
		Achievements.Init();
		Achievements.Service.IncrementAchievement(GoogleData.achievement_marathon, 5);
		Achievements.Service.IncrementAchievement(GoogleData.achievement_marathon, 5);
		Assert.Equal(20, Percent(GoogleData.achievement_marathon));
	}

	[Fact]
	public void ATrophySetIsReportedWithItsTenthPiece() {
		Boot();
		// Ten variants, Cart1, Cart2, Shell1 and so on to Mushroom2, parsed from their names into
		// the enum.
		var park = new[] { "Cart", "Shell", "Snail", "Turtle", "Mushroom" }.SelectMany(s => new[] { s + "1", s + "2" })
			.Select(s => (PartialItem.Variant)System.Enum.Parse(typeof(PartialItem.Variant), s)).ToArray();
		// Nine of the ten pieces, the first left out, so the set is not complete and nothing may
		// be reported yet.
		foreach (var v in park.Skip(1)) Database.AddTrophy(v);
		Assert.Equal(0, Percent(GoogleData.achievement_plucked_from_the_bush));
		Database.AddTrophy(park[0]);
		Assert.Equal(100, Percent(GoogleData.achievement_plucked_from_the_bush));
		Assert.Equal(0, Percent(GoogleData.achievement_found_in_sand) + Percent(GoogleData.achievement_picked_up_from_bottom));
	}

	[Fact]
	public void ARegionIsMasteredWhenItsTenLevelsHaveThreeStars() {
		Boot();
		// With no level done, nothing at all is reported and the list stays empty.
		Achievements.CheckForAchievments();
		Social.LoadAchievements(a => Assert.Empty(a));
		// Nine of the ten park levels at three stars: the test expects 90 percent on the progress
		// achievement and still 0 on mastery.
		for (var n = 1; n <= 9; n++) Database.GetLevel($"Park_{n:D3}").Mode = LevelMode.Star3;
		Achievements.EndLevelAchievments();
		Assert.Equal(90, Percent(GoogleData.achievement_through_the_parks));
		Assert.Equal(0, Percent(GoogleData.achievement_master_of_the_parks));
		// One star on the tenth level does not count; only three stars on all ten give mastery.
		Database.GetLevel("Park_010").Mode = LevelMode.Star1;
		Achievements.EndLevelAchievments();
		Assert.Equal(0, Percent(GoogleData.achievement_master_of_the_parks));
		Database.GetLevel("Park_010").Mode = LevelMode.Star3;
		Achievements.EndLevelAchievments();
		Assert.Equal(100, Percent(GoogleData.achievement_master_of_the_parks));
		Assert.Equal(0, Percent(GoogleData.achievement_master_of_the_gardens));
	}
}
