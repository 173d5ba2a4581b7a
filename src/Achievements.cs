using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Turns the game's events into achievement progress reported to the platform's service under the GoogleData ids.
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
	// Counts with no target in the code are taken out of 100, the default total of BaseAchievments.IncrementAchievement.
	private const float Total = 100;

	// Whole percent last reported per id since Init, so events sent every frame report only a rise.
	private static readonly Dictionary<string, int> Reported = new Dictionary<string, int>();

	public static BaseAchievments Service { get; private set; }

	public static void Init() {
		Reported.Clear();
		Service = Application.platform == RuntimePlatform.Android ? new GoogleAchievments() : new AchievmentService();
		Service.Init();
	}

	// Progress from a total kept in the save, so CheckForAchievments can report it again; 100% unlocks.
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
		Progress(GoogleData.achievement_a_sweet_tooth, Database.Data.CandyTotal, Total);
	}

	public static void AchievGuideConsumed() {
		Progress(GoogleData.achievement_guiding_thread, Database.Data.GuideTotal, Total);
	}

	public static void AchievJump() {
		Progress(GoogleData.achievement_hophop, Database.Data.Jumps, Total);
	}

	// A marathon's 42195 m, from the achievement's name.
	public static void AchievRun() {
		Progress(GoogleData.achievement_marathon, Database.Data.Pedometer, 42195);
	}

	public static void AchievLogoClicked() {
		Progress(GoogleData.achievement_meditation, Database.Data.Spring, Total);
	}

	public static void AchievSecretLevel() {
		Unlock(GoogleData.achievement_on_the_books_pages, true);
	}

	public static void Sandworm() {
		Unlock(GoogleData.achievement_wormsign, true);
	}

	// Characters and costumes got by unlocking; free and special ones do not count.
	public static void AchievNewCharacter() {
		var got = Database.Characters.Where(x => x.Curr != UnlockCurrency.Free && x.Curr != UnlockCurrency.Special).ToArray();
		var chars = got.Where(x => !x.IsCostume()).ToArray();
		var costumes = got.Where(x => x.IsCostume()).ToArray();
		Unlock(GoogleData.achievement_friendly, chars.Any(x => x.IsAvailable));
		Progress(GoogleData.achievement_large_party, chars.Count(x => x.IsAvailable), chars.Length);
		Unlock(GoogleData.achievement_update_the_wardrobe, costumes.Any(x => x.IsAvailable));
		Progress(GoogleData.achievement_everybody_go_to_masquerade, costumes.Count(x => x.IsAvailable), costumes.Length);
	}

	// Sets by region: Park (Garden, Park) from the bush, Desert (Desert, Oasis) in sand, Orient (Swamp, Pond) from bottom.
	public static void AchievTrophy() {
		Unlock(GoogleData.achievement_plucked_from_the_bush, Database.ParkTrophyCollected());
		Unlock(GoogleData.achievement_found_in_sand, Database.DesertTrophyCollected());
		Unlock(GoogleData.achievement_picked_up_from_bottom, Database.OrientTrophyCollected());
	}

	// Through: the region's ten numbered levels in Database with a star; master: Database.RegionMastered.
	public static void EndLevelAchievments() {
		for (var i = 0; i < Regions.Length; i++) {
			var passed = Enumerable.Range(1, 10).Count(n => Database.GetLevel(string.Format("{0}_{1:D3}", Regions[i], n)).Mode >= LevelMode.Star1);
			Progress(Through[i], passed, 10);
			Unlock(Master[i], Database.RegionMastered(Regions[i]));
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
