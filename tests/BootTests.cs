// Boot: loads or creates the save, applies settings, starts store and achievements, opens the main menu.
using System.IO;
using Xunit;

public class BootTests {
	[Fact]
	public void ABootWithNoSaveReachesTheMenuWithAFreshSave() {
		var dir = Play.Boot();
		Assert.True(File.Exists(Path.Combine(dir, Database.SAVE_FILE)));
		Assert.Contains("Select your starting character", Play.Look());
		Assert.Contains($"Candy {Database.FREE_CANDY + 1}  Balls {Database.FREE_GUIDE + 2}", Play.Look());
		Assert.Equal(GameScreens.MainMenu, Immortal.CurrScreen);
		Assert.Contains("OnInitialized: PASS", Play.Log);
		Assert.Contains("Social auth done", Play.Log);
		Assert.DoesNotContain(Play.Log, l => l.Contains("Corrupted save"));
	}
}
