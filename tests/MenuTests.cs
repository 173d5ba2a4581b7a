// First launch, comics, menu navigation and Escape, rate prompt, logo, options and language; then the
// rules beneath (KeyboardHelper's order, Local.T's plurals, Options' save/load and mute, CanBeAskedToRate's steps).
using System;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

public class MenuTests : IDisposable {
	/// <summary>
	/// Local.T is shared by all tests, and the plural and language tests switch it, so each test
	/// resets it to English afterwards.
	/// </summary>
	public void Dispose() => Local.T.Init("en");

	static bool Shows(string path) => Runner.Find(path).activeInHierarchy;

	/// <summary>A boot past the first launch: the character window answered.</summary>
	static void Menu(Action<GameData> save = null) {
		Play.Boot();
		// Choosing Mila answers the first-launch window. The save is written before the reboot
		// because the reboot reloads from the data folder, so the menu returns with the changes
		// applied.
		Play.Do("click Mila");
		save?.Invoke(Database.Data);
		Database.Save();
		Play.Reboot();
	}

	[Fact]
	public void FirstLaunchPicksTheStartingCharacterOnce() {
		Play.Boot();
		Assert.Contains("Title: Select your starting character", Play.Look());
		Play.Do("click Max");
		Assert.False(Shows("FirstCharWindow/Root"));
		// Choosing Max puts a model named Boy under the menu's character anchor at once, and the
		// reboot shows the choice was saved.
		Assert.StartsWith("Boy", Runner.Find("CharAnchor").transform.GetChild(0).name);
		Play.Reboot();
		Assert.Equal(Protagonist.Max, Database.Data.CharacterId);
		Assert.False(Shows("FirstCharWindow/Root"));
	}

	[Fact]
	public void ComicsShowOnceBeforeTheFirstScreenEscapeSkipsATapFinishes() {
		Menu();
		Play.Do("click Play", "wait 2");
		Assert.True(Shows("ComicsRoot"));
		// The comics stop game time while they play.
		Assert.Equal(0f, Time.timeScale);
		Play.Do("hold Escape", "wait 2");
		Assert.Contains("ExitLabel: tap to continue", Play.Look());
		Assert.Equal("Main", Host.SceneName);
		// After Escape skips to the end, a tap closes the comics, and the map loads while Comics
		// is marked as seen. Later visits then go straight to their screens.
		Runner.Click("Comics");
		Assert.Equal(("Main", false), (Host.SceneName, Shows("ComicsRoot")));
		Play.Do("wait 2");
		Assert.Equal(("Map", 1f, 1), (Host.SceneName, Time.timeScale, Database.Data.Comics));
		Play.Reboot();
		Play.Do("click Library", "wait 2");
		Assert.Equal("Home", Host.SceneName);
	}

	[Fact]
	public void EscapeClosesTheTopWindowThenAsksToQuit() {
		Menu(d => d.Comics = 1);
		// Escape closes the topmost window first; only with no window open does it ask to quit.
		Play.Do("click Options", "hold Escape");
		Assert.False(Shows("OptionsWindow/Root"));
		Play.Do("hold Escape");
		Assert.Contains("Message: Do you want to quit?", Play.Look());
		Play.Do("click No");
		Assert.False(Shows("QuitWindow/Root"));
		Play.Do("hold Escape", "click Yes");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheCardsButtonOpensTheCards() {
		Menu(d => d.Comics = 1);
		Play.Do("click Cards", "wait 2");
		Assert.Equal("Cards", Host.SceneName);
	}

	[Theory]
	[InlineData("Rate", true, -1)]
	[InlineData("Never", false, -1)]
	[InlineData("Later", false, 1800)]
	public void RatePromptAfterHalfAnHour(string button, bool link, int rated) {
		// A play time of 1801 s is past the first half hour, so the prompt shows at boot. Rate and
		// Never set Rated to -1, and Later stores 1800, the half-hour step just reached.
		Menu(d => d.PlayTime = 1801);
		Assert.Contains("Title: Rate InaMaze", Play.Look());
		Play.Do("click " + button);
		// Only the Rate button opens the store link.
		Assert.Equal(link, Play.Log.Contains("[OpenURL] market://details?id=com.example.game"));
		Assert.Equal(rated, Database.Data.Rated);
		Assert.False(Shows("RateWindow/Root"));
	}

	[Fact]
	public void LogoCubeCountsTurnsAndLettersTakeCodes() {
		Menu();
		// A local social platform lets the achievement report reach the log.
		Social.Active = new UnityEngine.SocialPlatforms.LocalSocial();
		Achievements.Init();
		Play.Do("drag Cube 0 300", "wait 3");
		// Dragging the logo cube turns it, and Spring counts the turns, so one drag with 3 s to
		// settle lands between 1 and 3.
		Assert.InRange(Database.Data.Spring, 1, 3);
		Play.Do("click Options", "click GoogleGames");
		Assert.Contains($"  {GoogleData.achievement_meditation} {Database.Data.Spring}%", Play.Log);
		// Hovering the letters in one order shows the egg message; a different order then turns on
		// the Fps object.
		Play.Do("hover I", "hover A1", "hover A2", "hover Z", "hover E", "hover N");
		Assert.Contains("Message: EASTER EGG #0001 DETECTED -RalbeFen", Play.Look());
		Play.Do("hover A1", "hover N", "hover I");
		Assert.True(Immortal.Main.Fps.activeSelf);
	}

	[Fact]
	public void OptionsSaveOrCancelAndResetAfterThreeConfirmations() {
		Menu(d => d.Purse = 50);
		// The sliders apply to the audio categories at once, and a Joystick value of 1 moves the
		// joystick to the right side.
		Play.Do("click Options", "slide Sound 0.4", "slide Music 0.2", "slide Joystick 1");
		Assert.Equal((0.4f, 0.2f), (AudioController.GetCategoryVolume("GUI"), AudioController.GetCategoryVolume("Music")));
		Assert.Contains("RightSide: Right", Play.Look());
		// Cancel drops the unsaved slider changes and goes back to the values last saved: GUI
		// volume 0.4 and the right joystick.
		Play.Do("click Save", "click Options", "slide Sound 1", "slide Joystick 0", "click Cancel");
		Assert.Equal((0.4f, true), (AudioController.GetCategoryVolume("GUI"), Immortal.Settings.RightJoystick));
		// Reset needs all three confirmations. It clears progress such as Comics but leaves the
		// saved options, as the reboot shows.
		Play.Do("click Options", "toggle Confirm1 on", "toggle Confirm2 on", "click ResetProgress");
		Assert.DoesNotContain("DONE", Play.Look());
		Play.Do("toggle Confirm3 on", "click ResetProgress");
		Assert.Contains("DeleteProgress: DONE", Play.Look());
		Assert.Equal(0, Database.Data.Comics);
		Play.Reboot();
		Assert.Equal((0.4f, 0.2f, true), (Immortal.Settings.SoundOn, Immortal.Settings.MusicOn, Immortal.Settings.RightJoystick));
	}

	[Fact]
	public void LanguageRelabelsIsSavedAndPicksTheLinks() {
		Menu();
		Play.Do("click Options", "toggle ru on");
		Assert.Contains("Label: Джойстик", Play.Look());
		Play.Do("toggle es on", "click Save", "hold Escape");
		// Spanish is saved, so the quit prompt is already in Spanish, and after the reboot the
		// privacy and EULA links open their Spanish pages.
		Assert.Contains("Message: ¿Quieres salir?", Play.Look());
		Play.Reboot();
		Play.Do("click Options", "click Privacy", "click Eula");
		Assert.Contains("Label: Idioma", Play.Look());
		Assert.Contains("[OpenURL] https://studio.example/privacy/privacy-es/", Play.Log);
		Assert.Contains("[OpenURL] https://studio.example/eula/eula-es/", Play.Log);
	}

	[Fact]
	public void EscapeGoesToTheHeaviestHandlerFirstAndStopsAtFalse() {
		Menu();
		var calls = new List<int>();
		// H builds a handler that records its weight and returns go. Handlers run heaviest first,
		// and a false return stops the chain: 200 runs, 150 returns false, and 120 never runs, nor
		// does the quit window open.
		Func<bool> H(int w, bool go) => () => { calls.Add(w); return go; };
		KeyboardHelper.AddHandler(H(150, false), "b", 150);
		KeyboardHelper.AddHandler(H(120, true), "c", 120);
		KeyboardHelper.AddHandler(H(200, true), "a", 200);
		Play.Do("hold Escape");
		Assert.Equal(new[] { 200, 150 }, calls);
		Assert.False(Shows("QuitWindow/Root"));
	}

	[Theory]
	[InlineData("en", 1, "Find the exit in 1 second")]
	[InlineData("en", 2, "Find the exit in 2 seconds")]
	[InlineData("ru", 21, "Найди выход за 21 секунду")]
	[InlineData("ru", 24, "Найди выход за 24 секунды")]
	[InlineData("ru", 5, "Найди выход за 5 секунд")]
	[InlineData("ru", 11, "Найди выход за 11 секунд")]
	public void PluralChoice(string locale, int n, string text) {
		Local.T.Init(locale);
		// n is passed twice, once to choose the plural form and once as the format argument. In
		// Russian, 21 takes the singular form, 24 the few form, and 5 and 11 the many form.
		Assert.Equal(text, Local.T._n("Find the exit in {0} second", "Find the exit in {0} seconds", n, n));
	}

	[Fact]
	public void OptionsSaveLoadAndLevelMute() {
		Play.Boot();
		var o = new Options { RightJoystick = true, Locale = "ru", SoundOn = 0.3f, MusicOn = 0.6f, LevelMute = true };
		// Setting the fields applies them to audio at once, and with LevelMute on, both the GUI
		// and Music volumes read 0.
		Assert.Equal((0f, 0f, true), (AudioController.GetCategoryVolume("GUI"), AudioController.GetCategoryVolume("Music"), AudioController.IsSoundMuted()));
		o.Save();
		var back = new Options();
		back.Load();
		Assert.Equal((true, "ru", 0.3f, 0.6f, true), (back.RightJoystick, back.Locale, back.SoundOn, back.MusicOn, back.LevelMute));
		// Changing MusicOn clears LevelMute and restores the volumes, with the Character category
		// following SoundOn at 0.3.
		back.MusicOn = 0.5f;
		Assert.Equal((false, 0.3f, 0.5f), (back.LevelMute, AudioController.GetCategoryVolume("Character"), AudioController.GetCategoryVolume("Music")));
	}

	[Theory]
	[InlineData(3000, 1800, false, 1800)]
	[InlineData(3700, 1800, true, 3600)]
	[InlineData(9000, -1, false, -1)]
	public void RateAskedEveryThirtyMinutes(float played, int rated, bool ask, int after) {
		Play.Boot();
		// StartTime is now, so the session adds nearly nothing. 3000 s is still in the 1800
		// half-hour step, so no ask. 3700 s reaches 3600, so it asks and stores 3600. A Rated
		// value of -1 never asks.
		Database.StartTime = DateTime.Now;
		Database.Data.PlayTime = played;
		Database.Data.Rated = rated;
		Assert.Equal(ask, Database.CanBeAskedToRate());
		Assert.Equal(after, Database.Data.Rated);
	}
}
