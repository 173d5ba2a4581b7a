// A maze run, candy and guide ball, pause, through the player on the plain layout (hold W 1, hold D 1 walks
// it, through the key door, the only way to the finish); the rules beneath: the star rules and coin sum, AbilityTimer's
// states, Database.UnlockNextLevel at a region's end.
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MazeTests {
	/// <summary>
	/// Enter already waits 2 s, so the first run skips this leading wait. W 1 reaches the key, D 1
	/// goes through the door to the finish, and the final wait 3 covers the outro.
	/// </summary>
	static readonly string[] Walk = { "wait 2", "hold W 1", "hold D 1", "wait 3" };
	static LevelDef Garden1 => Database.GetLevel("Garden_001");
	static GameData Data => Database.Data;
	static Character Girl => Level.Main.Girl;

	/// <summary>From the map into Garden_001 in the given mode (its tab in the level window), walked in.</summary>
	static void Enter(LevelMode saved, string tab = "Mode1", int candy = 0, int balls = 0) {
		MapTests.ToMap(() => { Garden1.Mode = saved; Data.Candy = candy; Data.GuideBall = balls; });
		// The tab picks the run's mode: Mode1 runs Star1, Mode2 runs Star2 and Mode3 runs Star3,
		// which only open once the saved mode allows them.
		Play.Do("click Garden_001", "click LevelWindow/Root/Tabs/" + tab, "click LevelWindow/Root/Play", "wait 2");
		Assert.Equal(LevelState.Active, Level.Main.State);
	}

	[Fact]
	public void TheFirstRunsOfGarden1InEachModeGiveTheirStarsCoinsAndEnergy() {
		Enter(LevelMode.Unlocked);
		// Skip(1) drops the leading wait, because Enter has already waited its 2 s.
		Play.Do(Walk.Skip(1).ToArray());
		// Each run costs one energy (9, then 8, then 7), and each mode's first clear raises the
		// saved mode by one star. The purse goes 6, then 36, then 186. The first clear also gives
		// one candy and unlocks Garden_002.
		Assert.Equal((LevelMode.Star1, 6, 1, 9), (Garden1.Mode, Data.Purse, Data.Candy, Data.Energy));
		Assert.Equal(LevelMode.Unlocked, Database.GetLevel("Garden_002").Mode);
		// The end window's tabs choose the next run; in Star2 the counter after the W walk shows
		// all three coins.
		Play.Do("click EndLevel/Root/Tabs/Tab2", "click EndLevel/Root/Play", "wait 2", "hold W 1");
		Assert.Contains("CoinCount: 003 / 003", Play.Look());
		Play.Do("hold D 1", "wait 3");
		Assert.Equal((LevelMode.Star2, 36, 8), (Garden1.Mode, Data.Purse, Data.Energy));
		Play.Do("click EndLevel/Root/Tabs/Tab3", "click EndLevel/Root/Play");
		Play.Do(Walk);
		Assert.Equal((LevelMode.Star3, 186, 7, 1), (Garden1.Mode, Data.Purse, Data.Energy, Data.Candy));
		// Only the Star3 run records a best time; the walk takes between 1 and 5 s, under the 5 s
		// limit.
		Assert.InRange(Garden1.BestTime, 1f, 5f);
		Play.Do("click EndLevel/Root/Map", "wait 1");
		Assert.Contains("Star3: Garden_001 *", Play.Look());
		// The reboot reloads from the data folder, so matching values show the mode and purse were
		// saved.
		Play.Reboot();
		Assert.Equal((LevelMode.Star3, 186), (Garden1.Mode, Data.Purse));
	}

	[Fact]
	public void TheDoorWarnsAndHoldsWithoutTheKeyOpensWithItAndATapSkipsTheWalkOut() {
		Enter(LevelMode.Unlocked);
		var look = Play.Look();
		// Look lists level objects as "[There]" lines with their x and z. The key lies straight
		// ahead at z 3.6, and the finish is off to the right.
		Assert.Contains("[There] Level/Key x 0.0 z 3.6", look);
		Assert.Contains("[There] Level/Finish x 2.3 z 4.0", look);
		// Stepping right first misses the key column, so the girl reaches the door without the key
		// and the warning shows.
		Play.Do("hold D 0.3", "hold W 1");
		Assert.Contains("Warning: Find the Key to open this Door", Play.Look());
		// Wandering about the door shows that it holds, because the level stays Active and never
		// reaches its outro.
		Play.Do("hold W 0.6", "hold D 0.6", "hold S 0.5");
		Assert.Equal(LevelState.Active, Level.Main.State);
		Play.Do("hold Escape", "click PauseMenu/Root/Restart", "wait 2", "hold D 0.3", "hold W 1", "hold D 1");
		// Without the key, the closed door stops the girl between x 0.85 and 1.05, even after a
		// full D 1.
		Assert.InRange(Girl.transform.position.x, 0.85f, 1.05f);
		Play.Do("hold A 0.3");
		Assert.Matches(@"\[Here\] Girl x \S+ z \S+  key held", Play.Look());
		Play.Do("hold D 1");
		// Opening the door uses the key up, and the finish puts the level into its Outro state.
		Assert.False(Level.Main.HasKey);
		Assert.Equal(LevelState.Outro, Level.Main.State);
		// A tap on Skip ends the outro at once and puts the girl at its end point, x 4.
		Play.Do("click Skip");
		Assert.Equal(LevelState.Finished, Level.Main.State);
		Assert.InRange(Girl.transform.position.x, 3.99f, 4.01f);
	}

	[Fact]
	public void InStar3TheKeyOpensTheDoorAtOnceAndTheTimerRunsOut() {
		Enter(LevelMode.Star2, "Mode3");
		Assert.Contains("Time: 00:0", Play.Look());
		// In Star3, picking up the key opens the door at once, so its collider is already off
		// before the girl reaches it.
		Play.Do("hold W 1");
		Assert.True(Level.Main.HasKey);
		Assert.False(Level.Main.ExitGate.DoorCollider.enabled);
		// About 1 s walked plus 4 s waited passes the 5 s limit. A finish after the timeout then
		// earns nothing, so the mode stays Star2.
		Play.Do("wait 4");
		Assert.Contains("Time: Timeout!", Play.Look());
		Play.Do("hold D 1", "wait 3");
		Assert.Equal(LevelMode.Star2, Garden1.Mode);
	}

	[Fact]
	public void SpaceThePadAndTheJumpButtonMoveTheCharacter() {
		Enter(LevelMode.Unlocked);
		Play.Do("hold Space 0.3");
		Assert.True(Girl.transform.position.y > 0.3f);
		Play.Do("wait 1", "click Left/Jump");
		Assert.True(Girl.transform.position.y > 0.3f);
		Play.Do("wait 1", "drag Left/Pad 100 0");
		Assert.InRange(Girl.transform.position.x, 0.5f, 1f);
	}

	[Fact]
	public void CandyBoostsThenCoolsDownTheBallLeadsAndNoneLeftOpensTheShop() {
		Enter(LevelMode.Unlocked, candy: 1, balls: 1);
		var ui = Level.Main.Ctrl.Left;
		Play.Do("click Left/Candy");
		// A candy raises the max speed from 3 to 4.5 and disables the button. After 7 s the speed
		// is back to 3 but the button is still cooling down, and it is ready again within 15 more
		// seconds.
		Assert.Equal((0, 4.5f, false), (Data.Candy, Girl.GetMaxSpeed(), ui.Candy.interactable));
		Play.Do("wait 7");
		Assert.Equal((3f, false), (Girl.GetMaxSpeed(), ui.Candy.interactable));
		Play.Do("wait 15");
		Assert.True(ui.Candy.interactable);
		Play.Do("click Left/Ball");
		// The ball exists only once clicked, and using it spends the only guide ball.
		var ball = Object.FindObjectOfType<MagicBall>();
		Assert.Equal(0, Data.GuideBall);
		Play.Do("hold W 0.6");
		// The ball leads ahead of the girl on z and stays no further than 3.7, next to the key at
		// 3.6.
		Assert.InRange(ball.transform.position.z, Girl.transform.position.z, 3.7f);
		Play.Do("hold W 0.6", "wait 1");
		// A destroyed Unity object compares to false, so this asserts that the ball has been
		// removed.
		Assert.False(ball);
		// With no candy left, the button stops time, opens the pause menu and shows the shop on
		// its second tab (index 1).
		Play.Do("click Left/Candy");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Level.Main.PauseMenu.IsActive && Scenes.Shop.Win.IsActive && Scenes.Shop.AllTabs[1].isOn);
	}

	[Fact]
	public void EscapePausesAndTheMenuResumesMutesRestartsAndExits() {
		Enter(LevelMode.Star1, "Mode2");
		Play.Do("hold Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Level.Main.PauseMenu.IsActive && Scenes.Shop.ShopCanvas.activeSelf);
		// The curtain is shown and hidden while time is stopped; the check below shows that its
		// fade still completes, ending transparent and letting clicks through.
		Curtain.Show();
		Play.Do("wait 1");
		Curtain.Hide();
		Play.Do("wait 1");
		Assert.Equal((0f, false), (Curtain.Main.GetComponent<CanvasGroup>().alpha, Curtain.Main.GetComponent<CanvasGroup>().blocksRaycasts));
		Play.Do("toggle PauseMenu/Root/Sound off");
		Assert.True(Immortal.Settings.LevelMute);
		Play.Do("click PauseMenu/Root/Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Level.Main.PauseMenu.IsActive || Scenes.Shop.ShopCanvas.activeSelf);
		var first = Level.Main;
		Play.Do("hold Escape", "click PauseMenu/Root/Restart", "wait 2");
		// Restart builds a new Level.Main in the same Star2 mode and sets time running again.
		Assert.True(Level.Main != first && Semaphore.LastRunMode == LevelRunMode.Star2 && Time.timeScale == 1f);
		Play.Do("hold Escape", "click PauseMenu/Root/Exit", "wait 1");
		// Leaving from the pause menu logs a cancel event named after the level and its run mode.
		Assert.Contains("[Analytics] Garden_001_Star2_cancel", string.Join("\n", Play.Log));
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
	}

	// Each case: saved mode and best time, the run's mode, all coins, coins, time, character; the mode, purse and best time
	// after (no candy, the next level still shut). Garden_001's limit is 5 s; the first star of each mode is the run above.
	[Theory]
	[InlineData(LevelMode.Star1, 9999f, LevelRunMode.Star1, true, 3, 9f, Protagonist.Mila, LevelMode.Star1, 3, 9999f)]
	[InlineData(LevelMode.Star1, 9999f, LevelRunMode.Star2, false, 2, 9f, Protagonist.Mila, LevelMode.Star1, 2, 9999f)]
	[InlineData(LevelMode.Unlocked, 9999f, LevelRunMode.Star2, true, 3, 9f, Protagonist.Mila, LevelMode.Unlocked, 3, 9999f)]
	[InlineData(LevelMode.Star2, 9999f, LevelRunMode.Star3, true, 3, 4f, Protagonist.Iris, LevelMode.Star3, 173, 4f)]
	[InlineData(LevelMode.Star2, 9999f, LevelRunMode.Star3, true, 3, 5f, Protagonist.Mila, LevelMode.Star2, 3, 9999f)]
	[InlineData(LevelMode.Star3, 4f, LevelRunMode.Star3, true, 3, 3f, Protagonist.Mila, LevelMode.Star3, 3, 3f)]
	[InlineData(LevelMode.Star3, 3f, LevelRunMode.Star3, true, 3, 4f, Protagonist.Mila, LevelMode.Star3, 3, 3f)]
	public void TheResultsFollowTheStarRulesAndTheCoinSum(LevelMode saved, float best, LevelRunMode run, bool all, int coins, float time,
		Protagonist who, LevelMode mode, int purse, float bestAfter) {
		Play.Boot();
		Garden1.Mode = saved; Garden1.BestTime = best; Data.CharacterId = who; var candy = Data.Candy;
		Semaphore.LastLevelScene = "Garden_001"; Semaphore.LastRunMode = run;
		// The maze is loaded directly and Refresh is fed made-up results, so the star rules and
		// the coin sum are checked without any walking.
		Immortal.LoadMaze(Garden1);
		Assert.True(Runner.Until(() => Level.Main != null));
		Level.Main.EndLevel.Refresh(Garden1, run, all, coins, time);
		// For example, in the Iris case a Star2 save with a 4 s Star3 run and all coins gives
		// Star3, a purse of 173 and a best time of 4. The same run at 5 s gives nothing but the 3
		// coins.
		Assert.Equal((mode, purse, candy, 9, bestAfter), (Garden1.Mode, Data.Purse, Data.Candy, Data.Energy, Garden1.BestTime));
		// In none of these cases does Refresh unlock the next level.
		Assert.Equal(LevelMode.Locked, Database.GetLevel("Garden_002").Mode);
	}

	[Fact]
	public void AnAbilityTimerIsReadyThenActiveThenCoolsDownAndIsReadyAgain() {
		// Host.Reset restarts the test clock, and each tick below advances it by 0.5 s before
		// calling UpdateState.
		Host.Reset();
		var timer = new AbilityTimer();
		var log = "";
		timer.AbilityReady.AddListener(() => log += "R");
		timer.AbilityStartedEvent.AddListener(() => log += "S");
		timer.AbilityEndedEvent.AddListener(() => log += "E");
		timer.AbilityUpdatedEvent.AddListener(v => log += "a");
		timer.AbilityCooldownUpdatedEvent.AddListener(v => log += "c");
		void Run(float seconds) { for (var t = 0f; t < seconds; t += 0.5f) { Host.Step(0.5f); timer.UpdateState(); } }
		Run(1f);
		timer.Start(2f, 2f);
		Run(4.5f);
		timer.Start(10f, 1f);
		Run(1f);
		timer.Cancel();
		Run(2f);
		// Ready fires on the first idle update and again after each cooldown. Start(2, 2) over 4.5
		// s gives three active updates, an end, three cooldown updates, then ready. Cancel ends an
		// active phase at once, but the cooldown still runs.
		Assert.Equal("RSaaaEcccRSaaEcR", log);
		log = "";
		timer.Start(1f, 0f);
		Run(2f);
		timer.Start(1f, 0f);
		Run(0.5f);
		// With a zero cooldown, ready follows the end directly with no c updates, so the second
		// Start takes effect at once.
		Assert.Equal("SaERSa", log);
	}

	[Fact]
	public void AMazeLoadedWithNoLevelSetRunsOnTheDefaultTimeLimit() {
		Play.Boot();
		Semaphore.LastLevelScene = null;
		Application.LoadLevelAsync("Garden_001");
		Assert.True(Runner.Until(() => Level.Main && Host.SceneName == "Garden_001", 5f));
		// Loading the scene directly with no level set falls back to a 15 s time limit.
		Assert.Equal(15f, Level.Main.Timer.TimeLimit);
	}

	[Fact]
	public void TheLastLevelOfARegionUnlocksItsBonusLevelAndTheBonusLevelTheNextRegion() {
		// UnlockNextLevel runs on a fresh GameData without a boot. The tenth garden level opens
		// the bonus level with its spin flag, and the bonus level opens Park_001. Unlocking
		// Park_002 leaves its better saved mode, Star2, in place.
		Database.Data = new GameData();
		Database.UnlockNextLevel("Garden_010");
		Assert.True(Database.GetLevel("Garden_011").Mode == LevelMode.Unlocked && Database.GetLevel("Garden_011").Spin);
		Database.UnlockNextLevel("Garden_011");
		Assert.Equal(LevelMode.Unlocked, Database.GetLevel("Park_001").Mode);
		Database.GetLevel("Park_002").Mode = LevelMode.Star2;
		Database.UnlockNextLevel("Park_001");
		Assert.Equal(LevelMode.Star2, Database.GetLevel("Park_002").Mode);
	}
}
