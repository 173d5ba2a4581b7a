// Job 1: boot loads or creates the save, applies settings, starts store and achievements, opens the main menu.
using System.IO;
using Xunit;

public class BootTests {
	[Fact]
	public void ABootWithNoSaveReachesTheMenuWithAFreshSave() {
		var dir = Play.Boot();
		Assert.True(File.Exists(Path.Combine(dir, Database.SAVE_FILE)));
		Assert.Contains("Select your starting character", Play.Look());
		Assert.Equal(GameScreens.MainMenu, Immortal.CurrScreen);
		Assert.Contains("OnInitialized: PASS", Play.Log);
		Assert.Contains("Social auth done", Play.Log);
	}

	[Fact]
	public void ABootKeepsTheSavedPurseAndEnergy() {
		Play.Boot();
		Database.Data.Purse = 321;
		Database.Data.Energy = 4;
		Database.Save();
		Play.Reboot();
		Assert.DoesNotContain("Select your starting character", Play.Look());
		Assert.Contains("[Bar] Coins 321  Candy", Play.Look());
		Assert.Equal(4, Database.Data.Energy);
	}
}
