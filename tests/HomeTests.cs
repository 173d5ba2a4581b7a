// The library and the characters screen through the player; the rules beneath: CharDef.IsAttn and See.
using System;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class HomeTests {
	static GameData Data => Database.Data;
	static Vector3 At => Level.Main.Girl.transform.position;
	/// <summary>
	/// Active in the hierarchy, so an object under a hidden parent counts as off.
	/// </summary>
	static bool On(string path) => Runner.Find(path).activeInHierarchy;

	static void Boot(Action<GameData> setup) {
		Play.Boot();
		Data.Comics = 1;
		setup(Data);
	}

	[Fact]
	public void TheCharacterWalksInFromItsScreenAndUsesObjectsFromTheirAuras() {
		Boot(d => { });
		Play.Do("click Menu/Library", "wait 1");
		// The character starts at x 0; the last argument allows one decimal place of drift.
		Assert.Equal(0f, At.x, 1);
		Play.Do("hold A 1");
		Assert.Contains("Banner: Select Character", Play.Look());
		// A second's walk west reaches the characters screen's aura, which enables Use.
		Assert.True(Level.Main.Ctrl.Left.UseButton.interactable);
		Play.Do("click Left/Use", "wait 1", "click Characters/Library", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
		// Back from the characters screen, the character stands at x -1.5, beside that object.
		Assert.Equal(-1.5f, At.x, 1);
		Play.Do("hold D 1.5");
		Assert.Contains("Banner: Global Map", Play.Look());
		Play.Do("hold D 0.5");
		// Half a second more east leaves the map's aura and Use is disabled again.
		Assert.False(Level.Main.Ctrl.Left.UseButton.interactable);
		Play.Do("hold A 0.5", "click Left/Use", "wait 1");
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
		Play.Do("click UI/Library", "wait 1", "hold A 0.5", "hold S 1", "click Left/Use", "wait 1");
		Assert.Equal(GameScreens.Map, Immortal.CurrScreen);
		Play.Do("click UI/Library", "wait 1", "click Library/Site", "click Library/Cards", "wait 1");
		Assert.Contains("[OpenURL] https://game-site.example/", Play.Log);
		Assert.Equal(GameScreens.Cards, Immortal.CurrScreen);
		Play.Do("hold Escape", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
		// Leaving the cards screen puts the character at z 1.5.
		Assert.Equal(1.5f, At.z, 1);
		Play.Do("hold Escape", "wait 1");
		Assert.Equal(GameScreens.MainMenu, Immortal.CurrScreen);
	}

	[Fact]
	public void ShelvesShowCollectedPiecesLitAndNewOnesShineUntilSeen() {
		Boot(d => {
			Database.AddTrophy(PartialItem.Variant.Cart1);
			Database.GetLevel("Garden_011").Mode = LevelMode.Star1;
			Database.AddTrophyAnimal("Garden_011");
			d.Purse = 5000;
		});
		Play.Do("click Menu/Library", "wait 1");
		// Cart2 is not collected, so its grey material is the one to compare against: the
		// collected Cart1 differs, the missing Rabbit jewel matches, and the Squirrel jewel from
		// Garden_011 differs.
		var grey = Runner.Find("ParkShelf/Cart2/Model").GetComponent<MeshRenderer>().material;
		Assert.NotSame(grey, Runner.Find("ParkShelf/Cart1/Model").GetComponent<MeshRenderer>().material);
		Assert.Same(grey, Runner.Find("JewelShelf/Rabbit/Model").GetComponent<MeshRenderer>().material);
		Assert.NotSame(grey, Runner.Find("JewelShelf/Squirrel/Model").GetComponent<MeshRenderer>().material);
		var look = Play.Look();
		Assert.Contains("Shine: Cart1 shines", look);
		Assert.Contains("Shine: Squirrel shines", look);
		Assert.Contains("Shine: a character waits", look);
		Play.Do("hold D 1", "hold S 1", "wait 1");
		// Walking past the park shelf stops Cart1 shining, while the jewel not yet visited still
		// shines.
		Assert.False(On("Cart1/Shine"));
		Assert.True(On("Squirrel/Shine"));
		Play.Reboot();
		// After a reboot the trophy shine stays cleared in the save and the animal shine is kept.
		Assert.Empty(Data.TrophyShine);
		Assert.NotEmpty(Data.AnimalShine);
	}

	[Fact]
	public void TheSecretBookAppearsAfter15SecondsAndNeedsEnergy() {
		Boot(d => { });
		Play.Do("click Menu/Library", "wait 1");
		Assert.False(On("Library/Book"));
		// After 14 seconds the book has not appeared; one more second brings it and its notice.
		Play.Do("wait 14");
		Assert.False(Data.CthulhuLevel);
		Play.Do("wait 1");
		Assert.Contains("Notice: A new item has appeared in the Library. Find it", Play.Look());
		Play.Do("hold Escape", "wait 1", "click Menu/Library", "wait 1");
		Assert.True(On("Library/Book"));
		Data.Energy = 0;
		Play.Do("click Library/Book");
		// With no energy the book opens the shop at the fifth tab instead of the level.
		Assert.True(Scenes.Shop.Win.IsActive && Scenes.Shop.AllTabs[4].isOn);
		Data.Energy = 1;
		Play.Do("click Library/Book", "wait 1");
		Assert.Equal(GameScreens.Cthulhu, Immortal.CurrScreen);
	}

	[Fact]
	public void PortraitsPreviewAndCoinCharactersAreUnlockedAndSelected() {
		Boot(d => d.Purse = 6000);
		Play.Do("click Menu/Characters", "wait 1");
		// One portrait for each character that is not a costume.
		Assert.Equal(Database.Characters.Count(c => !c.IsCostume()), Runner.Find("Portraits").transform.childCount);
		Assert.True(On("Portraits/Leena/Attention") && On("Portraits/Mila/Selected"));
		Play.Do("click Portraits/Leena");
		Assert.Contains("Name: Leena\nAbility: +5% Coins\nPrice: 5000", Play.Look());
		Assert.False(On("Portraits/Leena/Attention"));
		Assert.True(On("Portraits/Leena/Previewed") && Database.GetCharacter(Protagonist.Leena).IsSeen);
		Play.Do("click Characters/Unlock", "click Characters/Select");
		// 6000 minus Leena's 5000 leaves 1000, and she becomes the selected character.
		Assert.Equal((1000, Protagonist.Leena), (Data.Purse, Data.CharacterId));
		Play.Do("toggle Costume2 on");
		Assert.Contains("Name: Leena\nAbility: +10% Coins\nPrice: 0 / 20", Play.Look());
		Play.Do("click Characters/Unlock", "toggle Costume1 on", "click Portraits/Kleo", "click Characters/Unlock");
		// Neither Leena's other costume nor Kleo could be unlocked with what is left.
		Assert.False(Database.GetCharacter(Protagonist.Leena2).IsAvailable || Database.GetCharacter(Protagonist.Kleo).IsAvailable);
		Play.Do("click Portraits/Iris", "toggle Costume2 on");
		Assert.Contains("Name: Iris\nAbility: +15% Coins Double Candy duration", Play.Look());
		Assert.False(Runner.Find("Costume2").GetComponent<UnityEngine.UI.Toggle>().isOn);
		Play.Reboot();
		// The purchase and selection survive a reboot.
		Assert.Equal((1000, Protagonist.Leena), (Data.Purse, Data.CharacterId));
		Play.Do("click Menu/Characters", "wait 1", "hold Escape", "wait 1");
		Assert.Equal(GameScreens.Home, Immortal.CurrScreen);
	}

	[Theory]
	[InlineData(Protagonist.Iris, 150, "Price: 100", true)]
	[InlineData(Protagonist.Olly, 150, "Price: 200", false)]
	[InlineData(Protagonist.Bloop, 500, "Price: ?", false)]
	public void GemCharactersSellWhenAffordableTokenAndSpecialOnesNever(Protagonist id, int gems, string price, bool sold) {
		Boot(d => d.Gems = gems);
		Play.Do("click Menu/Characters", "wait 1");
		Runner.Find("Characters").GetComponent<Characters>().PreviewCharacter(id);
		Assert.Contains(price, Play.Look());
		Play.Do("click Characters/Unlock");
		// A sold character takes its cost from the gems; otherwise the gems stay as they were.
		Assert.Equal((sold, sold ? gems - Database.GetCharacter(id).Cost : gems), (Database.GetCharacter(id).IsAvailable, Data.Gems));
	}

	[Theory]
	[InlineData(5000, false, false, true)]
	[InlineData(4999, false, false, false)]
	[InlineData(0, true, false, true)]
	[InlineData(9000, false, true, false)]
	public void AttentionUntilSeenForOwnedOrAffordableCharacters(int purse, bool owned, bool seen, bool attn) {
		Play.Boot();
		var leena = Database.GetCharacter(Protagonist.Leena);
		Data.Purse = purse;
		leena.IsAvailable = owned;
		leena.IsSeen = seen;
		// Attention needs an unseen character that is owned or affordable: 5000 coins pays for
		// Leena, 4999 does not.
		Assert.Equal(attn, leena.IsAttn());
		Assert.Equal(attn, Database.IsAlertCharacters());
		leena.See();
		// See marks the character seen only when it had attention or was already seen, so the 4999
		// row stays unseen.
		Assert.Equal(attn || seen, leena.IsSeen);
		Assert.False(leena.IsAttn());
	}
}
