// Squirrel levels, trophy pieces, portals, puddles, fail zones, Cthulhu and the block puzzle through the player on the
// bonus layouts (MazeExtras: from the walk-in spot (0, 0, 1) a trophy piece west, a puddle east, a portal south, the
// puzzle door's lock west of (0, 0, 4); in the squirrel levels the animals keep 6 north, where the user walks to them);
// the rules beneath: BlocksElement's free-cell bounds and snapping, the Cthulhu chest's rewards,
// Database.AddTrophyAnimal and AnimalTaken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BonusTests {
	static GameData Data => Database.Data;
	static Character Girl => Level.Main.Girl;
	/// <summary>
	/// Reads whether the Image at the path is enabled, which is how the medals and counters here
	/// show as lit.
	/// </summary>
	static bool Lit(string path) => Runner.Find(path).GetComponent<Image>().enabled;

	/// <summary>From the map into the level, unlocked, walked in.</summary>
	static void Enter(string scene, Action setup = null) {
		MapTests.ToMap(() => { Database.GetLevel(scene).Mode = LevelMode.Unlocked; setup?.Invoke(); });
		Play.Do("click " + scene, "click LevelWindow/Root/Play", "wait 2");
		// Fails here if the level never started, before the feature under test is reached.
		Assert.Equal(LevelState.Active, Level.Main.State);
	}

	[Fact]
	public void TheBallRunsToTheNearestAnimalAndCatchingThemAllGivesOneStarAndTheJewelForNoEnergy() {
		Enter("Park_011", () => Data.GuideBall = 1);
		Runner.Click("Left/Ball");
		var ball = Object.FindObjectOfType<MagicBall>().transform;
		// The nearest animal by squared distance; the ball's agent must already head there.
		var mob = Object.FindObjectsOfType<MobController>().MinBy(m => (m.transform.position - ball.position).sqrMagnitude);
		Assert.Equal(mob.transform.position, ball.GetComponent<NavMeshAgent>().destination);
		Play.Do("wait 60");
		// A minute of waiting catches nothing, so the ball alone does not take an animal.
		Assert.False(SquirrelCounter.Main.SquirrelOn[0].enabled);
		WalkToAnimals(() => SquirrelCounter.Main.SquirrelOn[0].enabled);
		Assert.True(Lit("Medal/Rabbit"));
		// The first icon turns green, and the test expects the lit icons plus the spawners still
		// present to total five.
		Assert.Equal((Color.green, 5), (SquirrelCounter.Main.SquirrelOn[0].color, SquirrelCounter.Main.SquirrelOn.Count(i => i.enabled) + Object.FindObjectsOfType<MobSpawner>().Length));
		WalkToAnimals(() => Level.Main.State != LevelState.Active);
		Play.Do("wait 3");
		Assert.Contains("Goal: You caught all Cryspets!", Play.Look());
		// The bonus level gets one star, the next region opens, and energy stays at 10, so the run
		// cost none.
		Assert.Equal((LevelMode.Star1, LevelMode.Unlocked, 10), (Database.GetLevel("Park_011").Mode, Database.GetLevel("Desert_001").Mode, Data.Energy));
		Assert.True(Database.GetAnimalShine(BonusAnimal.Rabbit));
	}

	/// <summary>As a user reading `look`: a short hold towards the nearest animal it shows, again until done.</summary>
	static void WalkToAnimals(Func<bool> done) {
		// Takes the numbers after "x" and "z" in a look line as a Vector2 of x and z, parsed with
		// the invariant culture.
		static Vector2 At(string line) {
			var m = Regex.Match(line, @"x (\S+) z (\S+)");
			return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
		}
		// At most 500 steps, so a walk that never reaches its goal ends and the final assert fails
		// instead of looping on.
		for (var i = 0; i < 500 && !done(); i++) {
			var look = Play.Look().Split('\n');
			var here = At(look.Single(l => l.StartsWith("[Here]")));
			var animals = look.Where(l => l.StartsWith("[There] Rabbit")).Select(At).ToList();
			// No animal is shown yet: wait half a second and look again.
			if (animals.Count == 0) { Play.Do("wait 0.5"); continue; }
			var to = animals.MinBy(a => (a - here).sqrMagnitude) - here;
			// The larger axis picks the key, x to D or A and z to W or S; a tie goes to W or S.
			// For an offset of (2, -1) the key is D.
			var key = Math.Abs(to.x) > Math.Abs(to.y) ? (to.x > 0 ? "D" : "A") : (to.y > 0 ? "W" : "S");
			// Hold time is the larger distance over 3, capped at 0.5: 0.9 gives 0.3 seconds, 6
			// gives 0.5. Invariant formatting keeps the decimal point.
			Play.Do(FormattableString.Invariant($"hold {key} {Math.Min(Math.Max(Math.Abs(to.x), Math.Abs(to.y)) / 3f, 0.5f)}"));
		}
		Assert.True(done());
	}

	[Fact]
	public void ATrophyPieceShowsItsMedalAndIsRecordedThenIsGoneOnTheNextVisit() {
		Enter("Garden_002");
		Assert.NotNull(Runner.Find("Level/Trophy"));
		// A second's walk west reaches the trophy piece.
		Play.Do("hold A 1");
		Assert.True(Lit("Medal/Trophy") && Runner.Find("PickupBurst"));
		Assert.True(Database.GetTrophy(PartialItem.Variant.Anubis1) && Database.GetTrophyShine(PartialItem.Variant.Anubis1));
		// A restart from the pause menu reloads the level; the recorded piece must not come back.
		Play.Do("hold Escape", "click PauseMenu/Root/Restart", "wait 2");
		Assert.Null(Runner.Find("Level/Trophy"));
	}

	[Fact]
	public void PuddlesSlowAndSoundTheirStepsAndPortalsCarryTheCharacterAndCameraToTheirPartner() {
		Enter("Garden_001");
		// The private step-sound override, read by reflection because it has no public accessor.
		var step = typeof(Character).GetField("_stepOverride", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(StepSound.Grass, Level.Main.GetTileSoundKey(Girl.transform.position));
		Play.Do("hold D 1");
		// In the puddle east, max speed halves from 3 to 1.5 and steps sound as puddle; walking
		// back out restores 3 and no override.
		Assert.Equal((1.5f, StepSound.Puddle), (Girl.GetMaxSpeed(), step.GetValue(Girl)));
		Play.Do("hold A 1");
		Assert.Equal((3f, StepSound.None), (Girl.GetMaxSpeed(), step.GetValue(Girl)));
		Play.Do("hold S 1");
		// The portal south moves the character and the camera together to x -6.
		Assert.Equal((-6f, -6f), (Girl.transform.position.x, Camera.main.transform.position.x));
		Play.Do("hold S 0.5", "hold W 1");
		// The last argument is a precision of one decimal place, so small drift after the walk
		// back still passes.
		Assert.Equal(0f, Girl.transform.position.x, 1);
		// A ripple that once followed the character, placed anew, stays where it is placed.
		var ripple = Object.Instantiate(Prefabs.Ripple).GetComponent<Effect>();
		ripple.AttachTo(Girl.transform);
		ripple.PlaceAt(new Vector3(3, 0, 1));
		// One step so the effect's update runs after it is placed.
		Runner.Frames(Runner.Step);
		Assert.Equal(new Vector3(3, 0, 1), ripple.transform.position);
	}

	[Fact]
	public void TheBookLeadsToCthulhuWhereBloopJoinsThenTheChestPaysAndGoingAstrayEndsTheRun() {
		Play.Boot();
		Data.Comics = 1;
		Data.CthulhuLevel = true;
		Play.Do("click Menu/Library", "wait 1", "click Library/Book", "wait 2", "hold W 1", "wait 3");
		Assert.Contains("Message: The creature said that his name is Bloop. He agreed to help you", Play.Look());
		Assert.True(Database.GetCharacter(Protagonist.Bloop).IsAvailable);
		// Back into the book run, then a restart from the pause menu, which must reload Cthulhu,
		// not the home screen.
		Play.Do("click FailNotice", "wait 1", "click Library/Book", "wait 2", "click Pause", "click PauseMenu/Root/Restart", "wait 2");
		Assert.Equal((GameScreens.Cthulhu, LevelState.Active), (Immortal.CurrScreen, Level.Main.State));
		Play.Do("hold W 1", "wait 2");
		Assert.Matches("Message: There w.* in the chest!", Play.Look());
		// Walking west off the path is what ends this run as astray.
		Play.Do("click FailNotice", "wait 1", "click Library/Book", "wait 2", "hold A 1", "wait 1");
		Assert.Contains("Message: YOU'VE GONE ASTRAY\nContinue: tap to continue", Play.Look());
		Assert.Equal(7, Data.Energy);
		Play.Do("click FailNotice", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
	}

	[Fact]
	public void ThePuzzleDoorPausesForTheBoardEscapeGivesUpAndTheKeyAtTheExitOpensIt() {
		Enter("Garden_001");
		Play.Do("hold W 1", "hold A 1");
		var board = MinigameRoot.Main.Board;
		var door = Runner.Find("PuzzleDoor").GetComponent<AnimationHandler>();
		var index = board.Index;
		// Time scale 0 means the game is paused while the puzzle board is up.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Label: Key at 2 2", Play.Look());
		Play.Do("hold Escape");
		Assert.Equal((1f, false, false), (Time.timeScale, MinigameRoot.Main.Root.activeSelf, door.Anim.GetBool("IsOpened")));
		Play.Do("hold D 1", "hold A 1");
		// Leaving the board and walking back in shows the same puzzle index.
		Assert.Equal((0f, index), (Time.timeScale, board.Index));
		// The same puzzle comes back; set the first one to solve it.
		Play.Do("hold Escape", "hold D 1");
		// Sets the private _index to 0 so the launcher opens the first puzzle, which the drag list
		// below solves.
		typeof(PuzzleLauncher).GetField("_index", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Object.FindObjectOfType<PuzzleLauncher>(), 0);
		// Each drag names a block by its size and cell and moves it by a pixel offset in multiples
		// of 107, one cell each: the key's 214 takes it from row 2 to row 4, where the next drag
		// names it.
		Play.Do("hold A 1", "drag 1x2 at 4 5 0 -321", "drag 1x2 at 0 1 0 107", "drag 3x1 at 1 0 -107 0", "drag 2x1 at 4 0 -107 0",
			"drag 1x3 at 5 5 0 -321", "drag 3x1 at 1 5 214 0", "drag 3x1 at 0 3 321 0", "drag Key at 2 2 0 214");
		Assert.True(MinigameRoot.Main.Root.activeSelf);
		Play.Do("drag Key at 2 4 0 107");
		Assert.Equal((1f, false, true), (Time.timeScale, MinigameRoot.Main.Root.activeSelf, door.Anim.GetBool("IsOpened")));
		// Once every puzzle was dealt, a random one is still dealt.
		var deal = Task.Run(() => { for (var i = 0; i <= BlocksBoard.Puzzles.Length; i++) board.Init(); });
		Assert.True(deal.Wait(5000));
	}

	[Theory]
	[InlineData("3x1 at 1 5", 300, 0, 1, 5)]	// held by the 1x2 at 4 5
	[InlineData("3x1 at 1 5", -300, 300, 0, 5)]	// to the border, and not across its axis
	[InlineData("3x1 at 1 5", -50, 0, 1, 5)]	// under half a cell snaps back
	[InlineData("1x3 at 5 5", 0, -1000, 5, 3)]	// down to the 2x1 at 4 0
	[InlineData("Key at 2 2", 0, 300, 2, 2)]	// held between the 3x1s at 0 3 and 1 0
	public void BlocksSlideWithinTheFreeCellsAlongTheirAxisAndSnapToTheGrid(string block, float dx, float dy, int x, int y) {
		Enter("Garden_001");
		// Opens the first puzzle directly, without walking to the door.
		MinigameRoot.Main.Launch(0);
		Play.Do("wait 0.1");
		var e = Runner.Find(block).GetComponent<BlocksElement>();
		// The offset is in pixels; the data rows show where the block must end after snapping.
		Runner.Drag(block, dx, dy);
		Assert.Equal((x, y), (e.X, e.Y));
	}

	[Fact]
	public void TheCthulhuChestGivesTwoToFourCandiesTwoOrThreeBallsOr200To500Coins() {
		Play.Boot();
		Database.GetCharacter(Protagonist.Bloop).Unlock(false);
		Immortal.LoadCthulhu();
		// Waits until the Cthulhu scene is loaded and its level exists before looking for the
		// chest.
		Assert.True(Runner.Until(() => Host.SceneName == "Cthulhu" && Level.Main != null));
		// The chest is the one fail zone marked as a win.
		var zone = Object.FindObjectsOfType<FailZone>().Single(z => z.IsWin);
		var got = new HashSet<(string, int)>();
		for (var i = 0; i < 100; i++) {
			var (candy, balls, coins) = (Data.Candy, Data.GuideBall, Data.Purse);
			// Each trial triggers a fresh copy of the zone, with no collider passed.
			Object.Instantiate(zone).OnTriggerEnter(null);
			// The first counter that grew names the reward: candy, then balls, else coins, whose
			// difference is taken as it stands.
			got.Add(Data.Candy > candy ? ("candy", Data.Candy - candy) : Data.GuideBall > balls ? ("balls", Data.GuideBall - balls) : ("coins", Data.Purse - coins));
		}
		// Over 100 trials every candy amount from 2 to 4 must appear, and no other.
		Assert.Equal(new[] { 2, 3, 4 }, got.Where(g => g.Item1 == "candy").Select(g => g.Item2).OrderBy(n => n));
		Assert.Equal(new[] { 2, 3 }, got.Where(g => g.Item1 == "balls").Select(g => g.Item2).OrderBy(n => n));
		Assert.All(got.Where(g => g.Item1 == "coins"), g => Assert.InRange(g.Item2, 200, 500));
		Assert.Contains(got, g => g.Item1 == "coins");
	}

	[Fact]
	public void AnAnimalIsTakenOnceItsLevelOpensItsJewelShinesOnlyThenAndOnlyBonusLevelsGiveOne() {
		Play.Boot();
		Assert.False(Database.AnimalTaken(BonusAnimal.Duck));
		// Recording the animal alone neither takes it nor makes its jewel shine while its level is
		// still locked.
		Database.AddTrophyAnimal("Pond_011");
		Assert.False(Database.GetAnimalShine(BonusAnimal.Duck));
		Database.GetLevel("Pond_011").Mode = LevelMode.Star1;
		Assert.True(Database.AnimalTaken(BonusAnimal.Duck) && Database.GetAnimalShine(BonusAnimal.Duck));
		// Pond_010 is not a bonus level, so it has no animal to give.
		Assert.Throws<InvalidOperationException>(() => Database.AddTrophyAnimal("Pond_010"));
	}
}
