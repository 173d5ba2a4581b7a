using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Turns the game's events into achievement progress reported to the platform's service.
public static class Achievements {
	private static readonly string[] Regions = { "Garden", "Park", "Desert", "Oasis", "Swamp", "Pond" };
	private static readonly string[] Through = {
		GoogleData.achievement_through_the_gardens, GoogleData.achievement_through_the_parks,
		GoogleData.achievement_through_the_desert, GoogleData.achievement_through_the_oasis,
		GoogleData.achievement_through_the_swamp, GoogleData.achievement_through_the_ponds
	};
	private static readonly string[] Master = {
		GoogleData.achievement_master_of_the_gardens, GoogleData.achievement_master_of_the_parks,
		GoogleData.achievement_master_of_the_desert, GoogleData.achievement_master_of_the_oasis,
		GoogleData.achievement_master_of_the_swamps, GoogleData.achievement_master_of_the_ponds
	};

	// Percent last reported per id this session, so repeated events report only a rise.
	private static readonly Dictionary<string, int> Reported = new Dictionary<string, int>();

	public static BaseAchievments Service { get; private set; }

	public static void Init() {
		Service = Application.platform == RuntimePlatform.Android ? new GoogleAchievments() : new AchievmentService();
		Service.Init();
	}

	private static void Progress(string id, float value, float total) {
		var percent = (int) Mathf.Min(100f, value * 100f / total);
		int last;
		if (Service == null || !Service.IsActive() || percent <= 0 || Reported.TryGetValue(id, out last) && last >= percent) {
			return;
		}
		Reported[id] = percent;
		if (percent == 100) {
			Service.Unlock(id);
		} else {
			Service.SetAchievementProgress(id, percent);
		}
	}

	private static void Unlock(string id, bool done) {
		if (done) Progress(id, 1, 1);
	}

	public static void AchievCandyConsumed() {
		Progress(GoogleData.achievement_a_sweet_tooth, Database.Data.CandyTotal, 50);
	}

	public static void AchievGuideConsumed() {
		Progress(GoogleData.achievement_guiding_thread, Database.Data.GuideTotal, 50);
	}

	public static void AchievJump() {
		Progress(GoogleData.achievement_hophop, Database.Data.Jumps, 1000);
	}

	public static void AchievRun() {
		Progress(GoogleData.achievement_marathon, Database.Data.Pedometer, 42195);
	}

	public static void AchievLogoClicked() {
		Progress(GoogleData.achievement_meditation, Database.Data.Spring, 100);
	}

	public static void AchievSecretLevel() {
		Unlock(GoogleData.achievement_on_the_books_pages, true);
	}

	public static void Sandworm() {
		Unlock(GoogleData.achievement_wormsign, true);
	}

	// Bought characters and costumes; free and special ones do not count.
	public static void AchievNewCharacter() {
		var buyable = Database.Characters.Where(x => x.Curr != UnlockCurrency.Free && x.Curr != UnlockCurrency.Special).ToArray();
		var chars = buyable.Where(x => !x.IsCostume()).ToArray();
		var costumes = buyable.Where(x => x.IsCostume()).ToArray();
		Unlock(GoogleData.achievement_friendly, chars.Any(x => x.IsAvailable));
		Progress(GoogleData.achievement_large_party, chars.Count(x => x.IsAvailable), chars.Length);
		Unlock(GoogleData.achievement_update_the_wardrobe, costumes.Any(x => x.IsAvailable));
		Progress(GoogleData.achievement_everybody_go_to_masquerade, costumes.Count(x => x.IsAvailable), costumes.Length);
	}

	public static void AchievTrophy() {
		Unlock(GoogleData.achievement_plucked_from_the_bush, Database.OrientTrophyCollected());
		Unlock(GoogleData.achievement_picked_up_from_bottom, Database.ParkTrophyCollected());
		Unlock(GoogleData.achievement_found_in_sand, Database.DesertTrophyCollected());
	}

	// Through: levels 1-10 of a region with a star; master: Database.RegionMastered.
	public static void EndLevelAchievments() {
		for (var i = 0; i < Regions.Length; i++) {
			var region = Regions[i];
			var passed = Enumerable.Range(1, 10).Count(n => Database.GetLevel(string.Format("{0}_{1:D3}", region, n)).Mode >= LevelMode.Star1);
			Progress(Through[i], passed, 10);
			Unlock(Master[i], Database.RegionMastered(region));
		}
	}

	public static void CheckForAchievments() {
		AchievCandyConsumed();
		AchievGuideConsumed();
		AchievJump();
		AchievRun();
		AchievLogoClicked();
		AchievNewCharacter();
		AchievTrophy();
		EndLevelAchievments();
	}
}
