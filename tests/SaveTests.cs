// Save and load: the save survives Database.Save and a new Database.Load; the rules the save data rests on.
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class SaveTests {
	[Fact]
	public void EveryFieldSurvivesASaveAndANewBoot() {
		Play.Boot();
		var d = Database.Data;
		// Each date gets a different offset, so any mix-up between the grant and daily fields
		// shows in the comparison.
		var when = DateTime.Now.AddMinutes(-5);
		d.UnlimitedPower = true; d.Energy = Database.MAX_ENERGY; d.Purse = 1234; d.Gems = 56; d.CoinsTotal = 7890; d.Candy = 4; d.CandyTotal = 11;
		d.GuideBall = 2; d.GuideTotal = 9; d.CharacterId = Protagonist.Max; d.LastLevel = "Park_002";
		d.LastEnergyGrant = when; d.LastCandyGrant = when.AddHours(1); d.LastBallGrant = when.AddHours(2);
		d.FirstDaily = when.AddDays(-3); d.LastDaily = when.AddDays(-1); d.LastDailyScene = "Garden_004"; d.LastDailyChest = 2;
		d.PlayTime = 100.5f; d.Pedometer = 42.25f; d.Jumps = 17; d.Boxes = 3; d.CthulhuLevel = true; d.Rated = 2; d.Comics = 1; d.Spring = 1.5f;
		d.CollectedTokens[UnlockCurrency.Bow] = 4;
		d.Trophy.Add(PartialItem.Variant.Animal); d.TrophyShine.Add(PartialItem.Variant.Animal);
		d.AnimalShine.Add((BonusAnimal)1);
		// The embedded quotes check that string values are escaped and read back whole.
		d.VarFloat["f"] = 0.5f; d.VarInt["i"] = 7; d.VarString["s"] = "text \"quoted\"";
		Database.GetLevel("Garden_002").Mode = LevelMode.Star2;
		Database.GetLevel("Garden_002").BestTime = 12.3456f;
		Database.GetCharacter(Protagonist.Max).IsSeen = true;
		// The serialized text is taken before saving and compared after the reboot, with PlayTime
		// cut out because the new boot adds session time. The regex removes "PlayTime": and its
		// value up to the next comma or brace.
		var before = Json.Serialize(typeof(GameData), d);
		Database.Save();

		Play.Reboot();
		var e = Database.Data;
		Assert.NotSame(d, e);
		Assert.Contains("[Bar] Coins 1234  Candy 4", Play.Look());
		Assert.Equal(when, e.LastEnergyGrant);
		Assert.Equal(LevelMode.Star2, Database.GetLevel("Garden_002").Mode);
		// The best time is compared to three decimal places, so 12.3456 must read back as 12.346.
		Assert.Equal(12.346f, Database.GetLevel("Garden_002").BestTime, 3);
		Assert.Equal(NoPlayTime(before), NoPlayTime(Json.Serialize(typeof(GameData), e)));
	}

	static string NoPlayTime(string json) => System.Text.RegularExpressions.Regex.Replace(json, "\"PlayTime\":[^,}]*", "");

	[Fact]
	public void ACorruptSaveShowsTheErrorAndGivesFreshData() {
		// The save holds a 10-character truncated JSON. Loading it fails, shows the first-launch
		// window on fresh data with full energy, logs the error, and rewrites the file longer than
		// 10 characters.
		var dir = Play.Boot("{\"Levels\":");
		Assert.Contains("Select your starting character", Play.Look());
		Assert.Equal(Database.MAX_ENERGY, Database.Data.Energy);
		Assert.Equal(0, Database.Data.Purse);
		Assert.Contains(Play.Log, l => l.Contains("[ERROR] Corrupted save (code 1)"));
		Assert.True(new FileInfo(Path.Combine(dir, Database.SAVE_FILE)).Length > 10);
	}

	[Fact]
	public void TotalsCountEarningsAndSpendingOnly() {
		Play.Boot();
		var d = Database.Data;
		var coins = d.CoinsTotal; var candy = d.CandyTotal; var guide = d.GuideTotal;
		// The totals count only positive amounts: +50 then -30 raises CoinsTotal by 50, and the
		// candy and guide totals behave the same way.
		d.AddCoins(50); d.AddCoins(-30);
		d.AddCandy(3); d.AddCandy(-2);
		d.AddGuide(4); d.AddGuide(-1);
		Assert.Equal(coins + 50, d.CoinsTotal);
		Assert.Equal(candy + 2, d.CandyTotal);
		Assert.Equal(guide + 1, d.GuideTotal);
	}

	[Fact]
	public void EnergyStampsItsGrantOnlyWhenLeavingFullAndUnlimitedPowerKeepsIt() {
		Play.Boot();
		var d = Database.Data;
		d.LastEnergyGrant = DateTime.MinValue;
		// Dropping below full stamps LastEnergyGrant with the current time. The second drop starts
		// below full and leaves the stamp alone, while SetEnergy from full stamps it again.
		d.AddEnergy(-1);
		var stamp = d.LastEnergyGrant;
		Assert.True(DateTime.Now - stamp < TimeSpan.FromMinutes(1));
		d.LastEnergyGrant = DateTime.MinValue;
		d.AddEnergy(-1);
		Assert.Equal(DateTime.MinValue, d.LastEnergyGrant);
		Assert.Equal(Database.MAX_ENERGY - 2, d.Energy);
		d.Energy = Database.MAX_ENERGY;
		d.SetEnergy(Database.MAX_ENERGY - 1);
		Assert.NotEqual(DateTime.MinValue, d.LastEnergyGrant);
		d.UnlimitedPower = true;
		// With UnlimitedPower on, AddEnergy spends nothing, so energy stays at its value.
		d.AddEnergy(-1);
		Assert.Equal(Database.MAX_ENERGY - 1, d.Energy);
	}

	[Theory]
	[InlineData(Protagonist.Leena, 5000, 0, true, 0, 0)]
	[InlineData(Protagonist.Leena, 4999, 0, false, 4999, 0)]
	[InlineData(Protagonist.Iris, 0, 100, true, 0, 0)]
	[InlineData(Protagonist.Iris, 5000, 99, false, 5000, 99)]
	[InlineData(Protagonist.Mila2, 0, 0, true, 0, 0)]
	public void UnlockChargesItsCurrency(Protagonist id, int purse, int gems, bool unlocked, int purseAfter, int gemsAfter) {
		Play.Boot();
		Database.Data.Purse = purse; Database.Data.Gems = gems;
		var coinsTotal = Database.Data.CoinsTotal;
		var ch = Database.GetCharacter(id);
		// Leena costs 5000 coins and Iris 100 gems, while Mila2 unlocks with nothing. A short
		// balance fails and charges nothing, and spending never lowers CoinsTotal.
		Assert.Equal(unlocked, ch.Unlock(false));
		Assert.Equal(unlocked, ch.IsAvailable);
		Assert.Equal(purseAfter, Database.Data.Purse);
		Assert.Equal(gemsAfter, Database.Data.Gems);
		Assert.Equal(coinsTotal, Database.Data.CoinsTotal);
		// A second Unlock returns false, because the character is either already available or
		// still unaffordable.
		Assert.False(ch.Unlock(false));
	}
}
