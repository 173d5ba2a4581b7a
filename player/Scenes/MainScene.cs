// The main menu: menu buttons, the character preview anchor, the first-launch character window, comics, options
// (sound, music, joystick, language, links, reset), quit and rate windows, the logo cube and letters, the daily panel.
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class MainScene {
		public static void Build() {
			// A root object outside any canvas. It carries the music and, from the end of Build,
			// the MainMenu.
			var root = B.Go("MainMenu", (Transform)null);
			root.AddComponent<ThemeMusic>().Music = "main_theme";
			var anchor = B.Go("CharAnchor", root).transform;

			var canvas = B.Canvas("Menu");
			// The version label is a legacy UI Text, unlike the TextMeshPro texts elsewhere.
			var version = B.Ui<Text>("Version", canvas);
			// Buttons are wired to the menu once it exists; its Start must follow the windows' Start (CloseOnStart).
			MainMenu menu = null;
			B.Button("Play", canvas, () => menu.DoPlay());
			var home = B.Button("Library", canvas, () => menu.DoLoadHome());
			B.Button("Cards", canvas, () => menu.DoLoadCards());
			var chars = B.Button("Characters", canvas, () => menu.DoLoadCharacter());

			var first = B.Window<BaseWindow>("FirstCharWindow", canvas, out var fw);
			var selectChar = B.Text("Title", fw);
			var mila = B.Text("Label", B.Button("Mila", fw, () => menu.SelectMila()));
			var max = B.Text("Label", B.Button("Max", fw, () => menu.SelectMax()));

			var rate = B.Window<BaseWindow>("RateWindow", canvas, out var rw);
			var rateTitle = B.Text("Title", rw);
			var rateText = B.Text("Text", rw);
			// Rate and Never call the menu and then close the window; Later only closes it.
			var rateNow = B.Text("Label", B.Button("Rate", rw, () => { menu.DoRateGame(); rate.Close(); }));
			var rateLater = B.Text("Label", B.Button("Later", rw, rate.Close));
			var rateNever = B.Text("Label", B.Button("Never", rw, () => { menu.DoRateNever(); rate.Close(); }));

			var options = BuildOptions(canvas);
			// The rate window's texts are handed to the options window, not to the menu or the
			// rate window.
			options.RateTitle = rateTitle; options.RateText = rateText;
			options.ButtonRateNow = rateNow; options.ButtonRateLater = rateLater; options.ButtonRateNever = rateNever;
			B.Button("Options", canvas, options.OpenOptions);

			// QuitWindow sits on the same object as the BaseWindow made for it, and its buttons
			// call its own methods.
			var quit = B.Window<BaseWindow>("QuitWindow", canvas, out var qw).gameObject.AddComponent<QuitWindow>();
			quit.Message = B.Text("Message", qw);
			quit.MsgYes = B.Text("Label", B.Button("Yes", qw, quit.QuitGame));
			quit.MsgNo = B.Text("Label", B.Button("No", qw, quit.CancelQuit));

			// Four comic pages and an exit label, all under ComicsRoot.
			var comics = B.Ui<Comics>("Comics", canvas);
			comics.ComicsRoot = B.Panel("ComicsRoot", comics);
			comics.ComicsRoot.AddComponent<Image>();
			comics.Page1 = B.Image("Page1", comics.ComicsRoot);
			comics.Page2 = B.Image("Page2", comics.ComicsRoot);
			comics.Page3 = B.Image("Page3", comics.ComicsRoot);
			comics.Page4 = B.Image("Page4", comics.ComicsRoot);
			comics.ExitLabel = B.Text("ExitLabel", comics.ComicsRoot);

			BuildDaily(canvas);
			BuildLogo();

			// Added after the windows, comics, daily panel and logo are built, as the note above
			// the buttons requires.
			menu = root.AddComponent<MainMenu>();
			menu.Version = version;
			menu.CharAnchor = anchor;
			menu.RateWindow = rate;
			menu.HomeShine = B.Panel("HomeShine", home);
			menu.CharsShine = B.Panel("CharsShine", chars);
			menu.Comics = comics;
			menu.FirstCharWin = first;
			menu.LabelSelectChar = selectChar;
			menu.LabelMila = mila;
			menu.LabelMax = max;
			// The options window's rate, feedback and link buttons read o.Menu when clicked, so
			// this must be set before any of them is used.
			options.Menu = menu;
		}

		static OptionsWindow BuildOptions(Canvas canvas) {
			var win = B.Window<BaseWindow>("OptionsWindow", canvas, out var root);
			var o = win.gameObject.AddComponent<OptionsWindow>();
			// All three sliders run from 0 to 1, and each reports changes to its own OptionsWindow
			// handler.
			o.SliderSound = B.Slider("Sound", root, 0, 1, o.EventChangedSound);
			o.LabelSound = B.Text("Label", o.SliderSound);
			o.SliderMusic = B.Slider("Music", root, 0, 1, o.EventChangedMusic);
			o.LabelMusic = B.Text("Label", o.SliderMusic);
			o.SliderJoystick = B.Slider("Joystick", root, 0, 1, o.EventChangedJoystick);
			o.LabelJoystick = B.Text("Label", o.SliderJoystick);
			// The left and right side texts are children of the joystick slider.
			o.LeftToggleText = B.Text("LeftSide", o.SliderJoystick);
			o.RightToggleText = B.Text("RightSide", o.SliderJoystick);

			var lang = B.Panel("Language", root);
			lang.AddComponent<LanguageSelector>();
			var group = lang.AddComponent<ToggleGroup>();
			o.Language = B.Text("Label", lang);
			// Three language toggles share one group. They start off and have no listener of their
			// own.
			foreach (var l in new[] { "en", "ru", "es" }) B.Toggle(l, lang).group = group;

			B.Button("Save", root, o.SaveOptions);
			B.Button("Cancel", root, o.CancelOptions);

			o.RateGameLabel = B.Text("Label", B.Button("RateGame", root, () => o.Menu.DoRateGame()));
			o.FeedbackLabel = B.Text("Label", B.Button("Feedback", root, () => o.Menu.DoFeedback()));
			o.EulaLabel = B.Text("Label", B.Button("Eula", root, () => o.Menu.OpenLicense()));
			o.PrivacyLabel = B.Text("Label", B.Button("Privacy", root, () => o.Menu.OpenPrivacy()));
			B.Button("Facebook", root, o.ButtonFb);
			B.Button("VK", root, o.ButtonVk);
			B.Button("GoogleGames", root, o.ButtonGoogleGames);
			o.About = B.Text("About", root);
			o.AboutUs = B.Text("AboutUs", root);

			var reset = B.Panel("Reset", root);
			o.GameReset = B.Text("Label", reset);
			// Three confirmation toggles sit next to the ResetProgress button in the Reset panel.
			o.Confirm1 = B.Toggle("Confirm1", reset);
			o.Confirm2 = B.Toggle("Confirm2", reset);
			o.Confirm3 = B.Toggle("Confirm3", reset);
			o.DeleteProgress = B.Text("DeleteProgress", reset);
			B.Button("ResetProgress", reset, o.ResetProgress);
			// The debug panel exists but starts hidden.
			o.DebugRoot = B.Panel("Debug", root, false);
			return o;
		}

		static void BuildDaily(Canvas canvas) {
			// The shield is a separate image on the canvas, not inside the daily window, and the
			// drag tab gets a reference to it.
			var shield = B.Image("DailyShield", canvas);
			var win = B.Ui<RectTransform>("Daily", canvas);
			// The daily window is 600 by 800 units.
			win.sizeDelta = new Vector2(600, 800);
			win.gameObject.AddComponent<TrueTime>();
			var core = win.gameObject.AddComponent<DailyCore>();
			var tab = B.Image("Tab", win).gameObject.AddComponent<UpDownDragTrigger>();
			tab.Win = win;
			tab.Shield = shield;
			core.Message = B.Text("Message", win);
			core.StartButton = B.Button("Start", win, core.StartChallenge);
			core.Countdown = B.Text("Countdown", core.StartButton);
			core.Shine = B.Panel("Shine", win);
			core.Chests = new DailyChestView[5];
			for (var i = 0; i < 5; i++) {
				var c = core.Chests[i] = B.Ui<DailyChestView>("Chest" + (i + 1), win);
				// Chests are numbered from 1: Chest1 has Num 1 and Chest5 has Num 5.
				c.Num = i + 1;
				c.Day = B.Text("Day", c);
				c.Coins = B.Text("Coins", c);
				c.ChectOpen = B.Image("Open", c);
				c.ChectClose = B.Image("Closed", c);
			}
		}

		// The 3D logo: a cube turned by dragging (its rigidbody spins and slows down) and the hoverable letters of INAMAZE.
		static void BuildLogo() {
			var logo = B.Go("Logo", (Transform)null);
			var cube = B.Go("Cube", logo, typeof(CubeLogo));
			// With gravity off, the cube stays in place; an angular drag of 1 makes its spin die
			// away.
			var rb = cube.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.angularDrag = 1f;
			// Each letter's State is its object name; A1 and A2 tell apart the two A letters.
			foreach (var s in new[] { "I", "N", "A1", "M", "A2", "Z", "E" })
				B.Go(s, logo).AddComponent<LogoLetter>().State = s;
		}
	}
}
