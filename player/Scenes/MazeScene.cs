// The plain maze layout every normal level scene uses, and its parts for the bonus layouts: the camera, the level root with
// its interface (pad, candy, ball and jump buttons per side, timer, coins, key icon), key warning, skip shield, curtain,
// medal, hint panel, pause menu and end level window; start, finish, collectables, key door and floor tiles in the world.
// The layout (x right, z up): start (0,0) walking to (0,1), coins at z 2, 2.5, 3 and the key at z 3.6 on x 0; along
// z 4 the key door's zone at x 0.5..1.1, its leaf at x 1.4, the finish at x 2.3 walking out to x 4, walls on z 3 and 5
// and x 4.7 closing the finish so that the way to it is through the door.
// Keys that complete it: wait 2 (load and walk in), hold W 1, hold D 1, wait 3 (walk out, results).
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player {
	public static class MazeScene {
		public static void Build(LevelDef level) {
			var root = Level().transform;
			StartAt(root, Vector3.zero, Vector3.forward);
			for (var i = 0; i < 3; i++) Pickup(root, CollectableType.Coin, new Vector3(0, 0, 2f + 0.5f * i));
			Pickup(root, CollectableType.Key, new Vector3(0, 0, 3.6f));
			KeyDoor(root, new Vector3(1.4f, 0, 4));
			FinishAt(root, new Vector3(2.3f, 0, 4), new Vector3(4, 0, 4));
			var floor = B.Go("Floor", root);
			for (var i = 0; i <= 4; i++) {
				Tile(floor, new Vector3(0, 0, i));
				if (i > 0) Tile(floor, new Vector3(i, 0, 4));
			}
			var walls = B.Go("Walls", root);
			foreach (var z in new[] { 3f, 5f }) Box(B.Go("Wall", new Vector3(3, 0, z), walls.transform), new Vector3(3.4f, 2, 0.2f), false);
			Box(B.Go("Wall", new Vector3(4.7f, 0, 4), walls.transform), new Vector3(0.2f, 2, 2.2f), false);
			MazeExtras.Decorate(level, root.gameObject);
		}

		public static void BuildSquirrels(LevelDef level) => MazeExtras.BuildSquirrels(level);
		public static void BuildCthulhu() => MazeExtras.BuildCthulhu();

		/// <summary>The main camera following the character, and the level root (Level, Controller) with the whole interface.</summary>
		public static Level Level() {
			var cam = B.Go("Camera", new Vector3(0, 6, -4), null, typeof(Camera), typeof(CameraFollow), typeof(CameraSight));
			cam.tag = "MainCamera";
			cam.GetComponent<CameraFollow>().With(f => { f.Dircection = new Vector3(0, 1, -0.6f).normalized; f.Distance = 7f; });
			var level = B.Go("Level", (Transform)null, typeof(Level), typeof(Controller)).GetComponent<Level>();
			var ctrl = level.GetComponent<Controller>();
			ctrl.GuideBallPrefab = Prefabs.GuideBall;
			level.DailyChestPrefab = Prefabs.DailyChest;

			var ui = B.Canvas("UI");
			var hud = level.InterfaceRoot = B.Panel("Interface", ui);
			ctrl.Left = Group("Left", hud, ctrl);
			ctrl.Right = Group("Right", hud, ctrl);
			level.Timer = B.Ui<Timer>("Timer", hud);
			level.Timer.gameObject.AddComponent<Animator>();
			level.Timer.TimerText = B.Text("Time", level.Timer);
			level.Timer.Clock = B.Image("Clock", level.Timer);
			level.Coins = B.Ui<CoinCounter>("Coins", hud);
			level.Coins.Counter = B.Text("CoinCount", level.Coins);
			level.Coins.Shine = B.Image("Shine", level.Coins);
			B.Anim(level.Coins.Shine.gameObject);
			level.KeyIcon = B.Image("Key", hud).gameObject;
			level.ChestOff = B.Image("ChestOff", hud).gameObject;
			level.ChestOn = B.Image("ChestOn", hud).gameObject;
			level.PauseButton = B.Button("Pause", hud, level.ToggleMenu);

			var warning = level.KeyWarning = B.Ui<FadeText>("KeyWarning", ui);
			warning.Target = B.Ui<CanvasGroup>("Panel", warning);
			warning.Alpha = AnimationCurve.Linear(0, 1, 1, 0);
			level.NoKeyWarning = warning.Message = B.Text("Warning", warning.Target);
			level.ClickSkipShield = B.Button("Skip", ui, level.SkipWalk).gameObject;
			level.ClickSkipText = B.Text("Text", level.ClickSkipShield);
			level.ClickSkipShield.SetActive(false);
			var tips = B.Ui<Tips>("Hint", ui);
			tips.Root = B.Ui<RectTransform>("Tip", tips);
			level.GameTip = tips.Message = B.Text("Hint", tips.Root);
			var curtain = B.Ui<Curtain>("Curtain", ui);
			curtain.gameObject.AddComponent<CanvasGroup>();
			curtain.Shield = curtain.gameObject.AddComponent<Image>();
			Medal(ui);
			Pause(level, ui);
			End(level, ui, hud, curtain.gameObject);
			return level;
		}

		static InterfaceGroup Group(string name, GameObject hud, Controller ctrl) {
			var g = B.Ui<InterfaceGroup>(name, hud);
			g.Pad = B.Ui<DirectionPad>("Pad", g);
			g.Pad.Arrow = B.Image("Arrow", g.Pad);
			g.Pad.Radius = 100f;
			g.Candy = Booster("Candy", g, () => ctrl.RefreshCandy(true), out g.CandyCooldown, out g.CandyGemImage, out g.CandyCounter);
			g.Ball = Booster("Ball", g, () => ctrl.RefreshGuide(true), out g.BallCooldown, out g.BallGemImage, out g.GuideCounter);
			g.UseButton = B.Button("Use", g);
			g.UseImage = B.Image("Icon", g.UseButton);
			g.UseButton.gameObject.SetActive(false);
			var jump = B.Ui<JumpButton>("Jump", g);
			jump.gameObject.AddComponent<Image>();
			jump.gameObject.AddComponent<Animator>();
			jump.JumpOn = new UnityEvent();
			jump.JumpOn.AddListener(ctrl.OnJumpOn);
			jump.JumpOff = new UnityEvent();
			jump.JumpOff.AddListener(ctrl.OnJumpOff);
			return g;
		}

		static Button Booster(string name, InterfaceGroup g, UnityAction use, out Image cooldown, out Image gem, out TextMeshProUGUI counter) {
			var b = B.Button(name, g, use);
			b.gameObject.AddComponent<Animator>();
			cooldown = B.Image("Cooldown", b);
			gem = B.Image("Gem", b);
			counter = B.Text(name + "Count", B.Panel("Counter", b));
			return b;
		}

		static void Medal(Canvas ui) {
			var m = B.Ui<MedalController>("Medal", ui);
			B.Anim(m.gameObject, "Medal Key", "Medal");
			m.Key = B.Image("Key", m); m.Squirrel = B.Image("Squirrel", m); m.Rabbit = B.Image("Rabbit", m);
			m.Chest = B.Image("Chest", m); m.Lizard = B.Image("Lizard", m); m.Mouse = B.Image("Mouse", m);
			m.Frog = B.Image("Frog", m); m.Duck = B.Image("Duck", m); m.Trophy = B.Image("Trophy", m);
		}

		static void Pause(Level level, Canvas ui) {
			var w = level.PauseMenu = B.Window<BaseWindow>("PauseMenu", ui, out var root);
			w.CloseOnEsc = false;
			level.PauseLabel = B.Text("Title", root);
			level.LevelName = B.Text("LevelName", root);
			B.Button("Resume", root, "Resume", level.ButtonResume);
			B.Button("Restart", root, "Restart", level.ButtonRestart);
			B.Button("Exit", root, "Exit", level.ButtonExit);
			level.LevelMute = B.Toggle("Sound", root, false, level.SetLevelMute);
		}

		static void End(Level level, Canvas ui, GameObject hud, GameObject curtain) {
			var w = B.Window<BaseWindow>("EndLevel", ui, out var root);
			w.CloseOnEsc = false;
			w.gameObject.AddComponent<Animator>();
			var e = level.EndLevel = w.gameObject.AddComponent<EndLevelWindow>();
			e.LevelName = B.Text("Title", root);
			e.Tabs = B.Panel("Tabs", root);
			e.Tab1 = Tab("Tab1", e.Tabs, e.OnTabsChanged, out e.Lock1);
			e.Tab2 = Tab("Tab2", e.Tabs, e.OnTabsChanged, out e.Lock2);
			e.Tab3 = Tab("Tab3", e.Tabs, e.OnTabsChanged, out e.Lock3);
			e.GemTab = B.Panel("GemTab", root);
			e.Gem = B.Image("Gem", e.GemTab);
			e.Star1 = Star("Star1", root); e.Star2 = Star("Star2", root); e.Star3 = Star("Star3", root);
			e.Shine1 = B.Panel("Shine1", root, false); e.Shine2 = B.Panel("Shine2", root, false); e.Shine3 = B.Panel("Shine3", root, false);
			e.X5 = B.Text("X5", root); e.X10 = B.Text("X10", root); e.X20 = B.Text("X20", root);
			e.Goal = B.Text("Goal", root);
			e.MessageRoot = B.Panel("Summary", root);
			e.Message = B.Text("Coins", e.MessageRoot);
			e.Line2 = B.Panel("Line2", e.MessageRoot);
			e.CandyBonus = B.Text("Candy", e.Line2);
			e.PlayButton = B.Button("Play", root, "Play", e.ButtonRestart);
			e.RePlayButton = B.Button("Replay", root, "Replay", e.ButtonRestart);
			B.Button("Map", root, "Map", e.ButtonExit);
			B.Button("Menu", root, "Menu", e.ButtonToMenu);
			e.InterfaceRoot = hud;
			e.Curtain = curtain;
			e.Confetti = new[] { B.Go("Confetti", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
		}

		/// <summary>A star image with its animator, as the level and end level windows have them.</summary>
		public static Image Star(string name, Object parent) {
			var s = B.Image(name, parent);
			s.gameObject.AddComponent<Animator>();
			return s;
		}

		/// <summary>A goal tab of a window: a toggle of the tabs' group telling the window of changes, with its lock.</summary>
		public static Toggle Tab(string name, GameObject tabs, UnityAction changed, out Image lockImage) {
			var t = B.Toggle(name, tabs, false, _ => changed());
			t.group = tabs.GetComponent<ToggleGroup>() ?? tabs.AddComponent<ToggleGroup>();
			lockImage = B.Image("Lock", t);
			B.Anim(lockImage.gameObject, "Remove Lock");
			return t;
		}

		public static StartPoint StartAt(Object root, Vector3 at, Vector3 walkTo) {
			var s = B.Go("Start", at, B.Tr(root), typeof(StartPoint)).GetComponent<StartPoint>();
			s.WalkTo = B.Go("WalkTo", walkTo - at, s.transform).transform;
			return s;
		}

		public static FinishPoint FinishAt(Object root, Vector3 at, Vector3 walkTo) {
			var f = B.Go("Finish", at, B.Tr(root), typeof(FinishPoint)).GetComponent<FinishPoint>();
			Box(f, new Vector3(0.6f, 2, 2), true);
			f.WalkTo = B.Go("Exit", walkTo - at, f.transform).transform;
			return f;
		}

		public static Collectable Pickup(Object root, CollectableType kind, Vector3 at) {
			var go = B.Go(kind.ToString(), at, B.Tr(root), typeof(MeshRenderer));
			go.tag = "Collectable";
			go.AddComponent<SphereCollider>().With(c => { c.isTrigger = true; c.radius = 0.3f; c.center = new Vector3(0, 0.5f, 0); });
			return go.AddComponent<Collectable>().With(c => { c.Kind = kind; c.PickupEffect = Prefabs.PickupBurst; });
		}

		/// <summary>The exit gate: a leaf that blocks the way until opened, and a zone before it opening it when the character comes.</summary>
		public static AnimationHandler KeyDoor(Object root, Vector3 at) {
			var door = B.Go("Door", at, B.Tr(root), typeof(Animator), typeof(AnimationHandler)).GetComponent<AnimationHandler>();
			door.KeyRequired = true;
			door.DoorCollider = Box(B.Go("Leaf", door, typeof(MeshRenderer)), new Vector3(0.2f, 2, 2), false);
			var zone = B.Go("Zone", new Vector3(-0.6f, 0, 0), door.transform, typeof(Zone));
			Box(zone, new Vector3(0.6f, 2, 2), true);
			zone.GetComponent<Zone>().OnZoneEnter.AddListener(_ => door.DoOpen());
			return door;
		}

		public static BoxCollider Box(Object on, Vector3 size, bool trigger) {
			var c = B.Tr(on).gameObject.AddComponent<BoxCollider>();
			c.size = size; c.center = new Vector3(0, size.y / 2, 0); c.isTrigger = trigger;
			return c;
		}

		public static Tile Tile(Object floor, Vector3 at, StepSound sound = StepSound.Grass) =>
			B.Go("Tile", at, B.Tr(floor), typeof(Tile)).GetComponent<Tile>().With(t => t.ForceSound = sound);
	}
}
