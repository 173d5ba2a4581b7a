// The map and its level window through the player; LevelWindow's tabs and locks per mode.
using System;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests {
	/// <summary>A fresh boot (comics seen), the given save changes, then Play from the main menu to the map.</summary>
	internal static void ToMap(Action setup = null) {
		Play.Boot();
		// Comics is set to 1 before setup runs, so the Play click goes straight to the map and
		// skips the comics a fresh save would show first; a setup that wants otherwise can still
		// change it.
		Database.Data.Comics = 1;
		// Setup runs on the live Database.Data after the boot and before Play, so the map builds
		// its markers from the changed save without a reboot.
		setup?.Invoke();
		Play.Do("click Play", "wait 1");
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
	}

	static bool Open => Map.Main.Win.Win.IsActive;
	/// <summary>
	/// activeInHierarchy is false when any parent is inactive, so a child under a hidden root
	/// counts as hidden even if its own flag is on.
	/// </summary>
	static bool On(string path) => Runner.Find(path).activeInHierarchy;

	[Fact]
	public void AMarkerOpensItsLevelWindowAndPlayStartsTheChosenMode() {
		ToMap();
		// In a fresh save Garden_002 is still locked, so clicking its marker must leave the level
		// window closed.
		Play.Do("click Garden_002");
		Assert.False(Open);
		Play.Do("click Garden_001");
		// Look joins the visible texts, one per line, so the title and the first goal are checked
		// as two adjacent lines.
		Assert.Contains("Title: Garden 1\nGoal1: Find the exit", Play.Look());
		Play.Do("click LevelWindow/Root/Play", "wait 1");
		// A level that is only unlocked opens on its first tab, so Play starts the Star1 run;
		// Semaphore holds the scene and mode the loaded level reads.
		Assert.Equal(("Garden_001", LevelRunMode.Star1, GameScreens.Level), (Semaphore.LastLevelScene, Semaphore.LastRunMode, Immortal.CurrScreen));
		Assert.NotNull(Level.Main);
	}

	[Fact]
	public void AClickOutsideOrEscapeClosesTheWindowThenEscapeAndMenuLeaveAndLibraryGoesHome() {
		ToMap();
		// Clicking the LevelWindow object itself, outside its Root panel, counts as a click
		// outside and closes the window.
		Play.Do("click Garden_001", "click LevelWindow");
		Assert.False(Open);
		Play.Do("click Garden_001", "hold Escape");
		Assert.False(Open);
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
		// The first Escape only closed the window; with no window open, the next one leaves the
		// map for the main menu.
		Play.Do("hold Escape", "wait 1");
		Assert.Equal(GameScreens.MainMenu, Immortal.CurrScreen);
		// With the window open, the first UI/Menu click only closes it and the screen stays on the
		// map; the second click leaves.
		Play.Do("click Play", "wait 1", "click Garden_001", "click UI/Menu");
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
		Play.Do("click UI/Menu", "wait 1");
		Assert.Equal(GameScreens.MainMenu, Immortal.CurrScreen);
		Play.Do("click Play", "wait 1", "click UI/Library", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
	}

	[Fact]
	public void MarkersShowSavedStarsTintSquirrelLevelsAndSpinOnce() {
		ToMap(() => {
			Database.GetLevel("Garden_001").Mode = LevelMode.Star2;
			// Unlock, unlike setting Mode directly, leaves Garden_002 flagged to spin, which the
			// Animator check below relies on; Garden_003 gets no such flag.
			Database.GetLevel("Garden_002").Unlock();
			Database.GetLevel("Garden_011").Mode = LevelMode.Star1;
		});
		Assert.True(On("Garden_001/Star1") && On("Garden_001/Star2") && !On("Garden_001/Star3") && !On("Garden_002/Star1"));
		// Garden_011 is a squirrel level, and its stars are tinted green rather than drawn in the
		// normal colour.
		Assert.Equal(Color.green, Runner.Find("Garden_011/Star1").GetComponent<SpriteRenderer>().color);
		Play.Do("wait 1");
		Assert.True(Runner.Find("Garden_002").GetComponent<Animator>().GetBool("Spin"));
		Assert.False(Runner.Find("Garden_003").GetComponent<Animator>().GetBool("Spin"));
		// After a reboot the Spin flag is cleared in the save, so an unlocked marker spins only
		// the first time the map shows it.
		Play.Reboot();
		Assert.False(Database.GetLevel("Garden_002").Spin);
	}

	[Theory]
	[InlineData(LevelMode.Unlocked, 1, "011", "Find the exit")]
	[InlineData(LevelMode.Star1, 2, "001", "Collect all the coins")]
	[InlineData(LevelMode.Star2, 3, "000", "Find the exit in 5 seconds")]
	[InlineData(LevelMode.Star3, 3, "000", "COMPLETED")]
	public void TheWindowSelectsTheNextGoalAndLocksTheTabsBeyondIt(LevelMode mode, int tab, string locks, string goal) {
		// The saved mode picks the tab: Unlocked gives tab 1, Star1 gives 2, and Star2 and Star3
		// give 3. The locks string holds one digit per tab, 1 while that tab's lock is enabled;
		// for example, Unlocked gives 011.
		ToMap(() => { Database.GetLevel("Garden_001").Mode = mode; Database.GetLevel("Garden_001").BestTime = 3.5f; });
		Play.Do("click Garden_001");
		var w = Map.Main.Win;
		// FindIndex returns the zero-based index of the first toggle that is on, or -1, so adding
		// 1 yields the tab number, and 0 would mean no tab is selected.
		Assert.Equal(tab, Array.FindIndex(new[] { w.Mode1, w.Mode2, w.Mode3 }, t => t.isOn) + 1);
		Assert.Equal(locks, $"{(w.Lock1.enabled ? 1 : 0)}{(w.Lock2.enabled ? 1 : 0)}{(w.Lock3.enabled ? 1 : 0)}");
		Assert.Contains($"Goal{tab}: " + (mode == LevelMode.Star3 ? "<size=60>" : "") + goal, Play.Look());
		// Going back to tab 1 shows COMPLETED once its star is earned and the first goal
		// otherwise; only Text1 and Mode1 stay active.
		Play.Do("click LevelWindow/Root/Tabs/Mode1");
		Assert.Equal(mode >= LevelMode.Star1 ? "<size=60>COMPLETED</size>" : goal, w.Text1.text);
		Assert.True(w.Text1.gameObject.activeSelf && !w.Text2.gameObject.activeSelf && !w.Text3.gameObject.activeSelf);
		Assert.True(w.Mode1.isOn && !w.Mode2.isOn && !w.Mode3.isOn);
	}

	[Fact]
	public void ASquirrelLevelShowsItsGemTabAndCatchGoal() {
		ToMap(() => Database.GetLevel("Garden_011").Mode = LevelMode.Unlocked);
		Play.Do("click Garden_011");
		Assert.True(On("LevelWindow/Root/GemTab/Gem") && !On("LevelWindow/Root/Tabs"));
		Assert.Contains("Goal1: Catch the Cryspets!", Play.Look());
	}

	[Fact]
	public void PlayWithoutEnergyOpensTheShopOnItsEnergyTab() {
		// With zero energy, Play stays on the map and opens the shop with its fifth tab (index 4)
		// on.
		ToMap(() => Database.Data.Energy = 0);
		Play.Do("click Garden_001", "click LevelWindow/Root/Play", "wait 1");
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
		Assert.True(Scenes.Shop.Win.IsActive && Scenes.Shop.AllTabs[4].isOn);
	}

	[Fact]
	public void DraggingTheGroundOrAMarkerScrollsTheCameraWithinItsBounds() {
		ToMap();
		var cam = Camera.main.transform;
		Assert.Equal(2.8f, cam.position.x);
		// Dragging left moves the camera right from its start at x 2.8. A very long drag, after a
		// second to settle, stops it at the bounds, 11 on the right and 2.8 on the left.
		Play.Do("drag Ground -30 0");
		var x = cam.position.x;
		Assert.True(x > 2.8f);
		Play.Do("drag Garden_003 -30 0");
		Assert.True(cam.position.x > x);
		Play.Do("drag Ground -3000 0", "wait 1");
		Assert.Equal(11f, cam.position.x);
		Play.Do("drag Ground 3000 0", "wait 1");
		Assert.Equal(2.8f, cam.position.x);
	}
}
