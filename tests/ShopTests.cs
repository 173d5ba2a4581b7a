// The shop and energy through the player (its bar shown in the library); the rules beneath: buying for
// gems, the store's purchases, Database.GrantPeriodicEnergy and the countdown texts.
using System;
using System.Reflection;
using Player;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Drives the game through scripted clicks and text snapshots from Play.Look to check the shop, and
/// reads the results from the save through Database.Data. It covers gem-priced offers, the gem tab
/// opening when gems fall short, store purchases, free candy and balls on a timer, and energy
/// coming back over time. Most tests start with ToLibrary, which boots the game, resets some
/// counters, applies the test's own setup and then opens the library. StandInStore.TestPaid is
/// static, so it is set inside try and cleared in finally to keep later tests getting unpaid
/// answers.
/// </summary>
public class ShopTests {
	static GameData Data => Database.Data;
	/// <summary>
	/// True only while the shop window is open and tab n's toggle is on; here tab 0 is coins and
	/// tab 3 is gems.
	/// </summary>
	static bool Tab(int n) => Scenes.Shop.Win.IsActive && Scenes.Shop.AllTabs[n].isOn;

	/// <summary>A fresh boot, the save changes, then the library, whose shop bar is shown.</summary>
	static void ToLibrary(Action<GameData> setup) {
		Play.Boot();
		// Candy and GuideBall start at zero so the free-grant tests can expect exact counts.
		Data.Comics = 1; Data.Candy = Data.GuideBall = 0;
		setup(Data);
		// Setup runs before the library opens, so values such as past grant times already count
		// when the screen loads.
		Play.Do("click Menu/Library", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
	}

	[Fact]
	public void TheBarOpensItsTabAndCoinsAreBoughtForGemsOrTheGemTabOpens() {
		ToLibrary(d => d.Gems = 150);
		Play.Do("click Shop/Bar/Coins");
		Assert.True(Tab(0));
		Play.Do("click CoinsPage/Offer1/Buy");
		// Starting from 150 gems, the first offer costs 100 and leaves the 50 checked next.
		Assert.Contains("CoinsCount: 10000\nCoinsDelta: +10000", Play.Look());
		Assert.Contains("GemsCount: 50", Play.Look());
		// Fifty gems can't pay for the second offer, so the gem tab opens and neither purse nor
		// gems change.
		Play.Do("click CoinsPage/Offer2/Buy");
		Assert.True(Tab(3));
		Assert.Contains("Banner: Get Gems", Play.Look());
		Assert.Equal((10000, 50), (Data.Purse, Data.Gems));
		Play.Do("hold Escape");
		Assert.False(Scenes.Shop.Win.IsActive);
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
	}

	[Theory]
	[InlineData("Candy", "CandyPage/Offer2/Buy", 50, nameof(GameData.Candy), 20)]
	[InlineData("Balls", "BallsPage/Offer3/Buy", 225, nameof(GameData.GuideBall), 50)]
	[InlineData("Energy", "EnergyPage/Limited/Offer2/Buy", 20, nameof(GameData.Energy), 15)]
	public void CandyBallsAndEnergyCostTheirGemsAndAShortfallOpensTheGemTab(string tab, string offer, int price, string field, int got) {
		// Gems equal the price exactly, so the first purchase leaves 0 and the second is a
		// shortfall.
		ToLibrary(d => { d.Gems = price; d.Energy = 5; });
		Play.Do("click Shop/Bar/" + tab, "click " + offer);
		// Reflection reads the counter named in the data row, so one test covers all three offers.
		Assert.Equal((0, got), (Data.Gems, (int)typeof(GameData).GetField(field).GetValue(Data)));
		Play.Do("click " + offer);
		Assert.True(Tab(3));
		Assert.Equal(got, (int)typeof(GameData).GetField(field).GetValue(Data));
	}

	[Fact]
	public void UnlimitedPowerForGemsKeepsEnergyAndShowsInfinite() {
		ToLibrary(d => { d.Gems = 250; d.Energy = 3; });
		Play.Do("click Shop/Bar/Energy", "click EnergyPage/Limited/Offer3/Buy");
		Assert.True(Data.UnlimitedPower);
		// 250 minus the 200-gem price leaves 50.
		Assert.Equal(50, Data.Gems);
		var look = Play.Look();
		Assert.Contains("EnergyCount: INFINITE", look);
		Assert.Contains("Banner: UNLIMITED POWER", look);
		Assert.Contains("Infinite: INFINITE", look);
	}

	[Fact]
	public void GemPacksGoToTheStoreWhichAnswersUnpaid() {
		ToLibrary(d => { });
		Play.Do("click Shop/Bar/Gems", "click GemsPage/Offer4/Buy");
		// With TestPaid off the store refuses with code 6 and no gems are granted.
		Assert.Contains("Text: Store Purchase Error. Please try again later (code 6)", Play.Look());
		Assert.Equal(0, Data.Gems);
		Play.Do("click InfoDialog/Root/Ok");
		Assert.False(Scenes.Shop.InfoDialog.IsActive);
	}

	[Fact]
	public void FreeCandyAndBallComeEvery12HoursWithACountdown() {
		// With the last ball grant 11 hours ago, the ball countdown shows about 1 hour left (12 −
		// 11), while claiming candy restarts its own 12-hour countdown.
		ToLibrary(d => d.LastBallGrant = DateTime.Now.AddHours(-11));
		Play.Do("click Shop/Bar/Candy", "click CandyPage/Offer1/FreeCandy");
		Assert.Equal(2, Data.Candy);
		Assert.Contains("Value: <mspace=18>11:59:5", Play.Look());
		Assert.False(Runner.Find("CandyPage/Offer1/FreeCandy").activeSelf);
		Play.Do("click Shop/Bar/Balls");
		Assert.False(Runner.Find("BallsPage/Offer1/FreeBall").activeSelf);
		Assert.Contains("Value: <mspace=18>00:59:5", Play.Look());
		Data.LastBallGrant = DateTime.Now.AddHours(-13);
		Play.Do("click BallsPage/Offer1/FreeBall");
		Assert.Equal(1, Data.GuideBall);
	}

	[Fact]
	public void AnAdGivesOneEnergyWithTheMedalButNotWhenFull() {
		ToLibrary(d => d.AddEnergy(-1));
		Play.Do("click Shop/Bar/Energy", "click EnergyPage/Limited/Offer4/Buy");
		// Energy is one below the cap of 10, so one ad fills it, and a second ad at full adds
		// nothing.
		Assert.Equal(10, Data.Energy);
		Assert.Contains("MedalText: +1", Play.Look());
		Play.Do("click EnergyPage/Limited/Offer4/Buy");
		Assert.Equal(10, Data.Energy);
	}

	[Fact]
	public void EnergyComesBackTwoPer20MinutesWithTheBarCountdown() {
		ToLibrary(d => { d.Energy = 4; d.LastEnergyGrant = DateTime.Now.AddMinutes(-45); });
		Assert.Equal(8, Data.Energy);
		Assert.Contains("EnergyCount: 8 / 10", Play.Look());
		// From 4 energy, 45 minutes give two whole 20-minute intervals, so 4 + 2 × 2 = 8. The
		// countdown restarts near 20:00, so the leftover 5 minutes are not carried over.
		Assert.Matches("EnergyCountdown: <mspace=30>(19:5.|20:00)</mspace>", Play.Look());
	}

	[Theory]
	[InlineData(9, 65, 10, true)]
	[InlineData(4, 19, 4, false)]
	[InlineData(10, 30, 10, true)]
	public void GrantPeriodicEnergyGivesTwoPerWholeIntervalUpToTheCap(int energy, int minutesAgo, int expected, bool stamped) {
		Play.Boot();
		var then = DateTime.Now.AddMinutes(-minutesAgo);
		Data.Energy = energy;
		Data.LastEnergyGrant = then;
		Database.GrantPeriodicEnergy();
		Assert.Equal((expected, stamped), (Data.Energy, Data.LastEnergyGrant != then));
	}

	[Fact]
	public void CountdownsShowFullOrNothingWhenDue() {
		Play.Boot();
		Data.Energy = 10;
		// An empty string means a grant is already due: 21 minutes is past one interval, and
		// DateTime.MinValue is always overdue.
		Assert.Equal("FULL", Database.GetEnergyCountdown());
		Data.Energy = 9;
		Data.LastEnergyGrant = DateTime.Now.AddMinutes(-21);
		Assert.Equal("", Database.GetEnergyCountdown());
		Data.LastBallGrant = DateTime.MinValue;
		Assert.Equal("", Database.GetBallCountdown());
	}

	// The store answers paid only here: each product's purchase reaches ProcessPurchase with a receipt the store issued.
	[Fact]
	public void APaidStoreGrantsEachPackAndProduct() {
		ToLibrary(d => { });
		// BuyProductID isn't public, so it is reached by reflection to buy products directly.
		var buy = typeof(Purchaser).GetMethod("BuyProductID", BindingFlags.Instance | BindingFlags.NonPublic);
		StandInStore.TestPaid = true;
		try {
			Play.Do("click Shop/Bar/Gems");
			for (var i = 1; i <= 4; i++) Play.Do($"click GemsPage/Offer{i}/Buy");
			// The four gem packs add up to 4450 gems.
			Assert.Equal(100 + 550 + 1200 + 2600, Data.Gems);
			foreach (var id in new[] { "energy", "olly", "iris" }) buy.Invoke(Scenes.Shop.GetComponent<Purchaser>(), new object[] { id });
		} finally {
			StandInStore.TestPaid = false;
		}
		Assert.True(Data.UnlimitedPower);
		Assert.True(Database.GetCharacter(Protagonist.Olly).IsAvailable && Database.GetCharacter(Protagonist.Iris).IsAvailable);
		Assert.Contains("MedalText: Iris", Play.Look());
	}
}
