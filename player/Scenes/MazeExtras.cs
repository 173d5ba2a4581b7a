// The bonus parts of the maze scenes. On every normal maze (x right, z up; the walk-in spot is (0,0,1)): a trophy piece
// at (-3,0,1) on even levels, a puddle at (3,0,1) (quicksand with its sandworm in the desert) with its step sound, a portal
// pair in the region's colour at (0,0,-2) and (-6,0,-2), a door guarded by the block puzzle with its lock at (-2,0,4).
// Keys from the walk-in spot: hold A 1 the piece, hold D 1 the puddle, hold S 1 the portal, hold W 1 then hold A 1 the lock.
// The squirrel levels: one spawner per catch at (0,0,7), 6 north of the walk-in spot, its waypoints that spot and four
// points 3 around it, so that the animals keep away until the character walks to them, and the counter.
// The Cthulhu level: its camera, the win zone at (0,0,4.5) (hold W 1) and astray zones at (-3,0,1) and (3,0,1), the notice.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Player {
	public static partial class MazeExtras {
		static readonly string[] Regions = { "Garden", "Park", "Desert", "Oasis", "Swamp", "Pond" };

		public static void Decorate(LevelDef level, GameObject root) {
			var region = Array.IndexOf(Regions, level.Scene.Split('_')[0]);
			var n = int.Parse(level.Scene.Substring(level.Scene.Length - 3));
			var at = root.transform;
			if (n % 2 == 0) Piece((PartialItem.Variant)(region * 5 + n / 2), new Vector3(-3, 0, 1), at);
			Portal((PortalColor)region, new Vector3(0, 0, -2), at);
			Portal((PortalColor)region, new Vector3(-6, 0, -2), at);
			Puddle(new Vector3(3, 0, 1), at, region == 2);
			PuzzleDoor(new Vector3(-3, 0, 4), at);
		}

		public static void BuildSquirrels(LevelDef level) {
			var frame = Frame();
			var root = frame.transform;
			var key = Database.AnimalLevels.First(a => a.Value == level.Scene).Key.ToString();
			for (var i = 0; i < level.CatchCount; i++) {
				var s = B.Go("Spawner" + (i + 1), new Vector3(0, 0, 7), root).AddComponent<MobSpawner>();
				s.transform.rotation = Quaternion.Euler(0, i * 18, 0);
				s.MobKey = key;
				s.MaxMobs = 1;
				foreach (var p in new[] { Vector3.zero, Vector3.forward, Vector3.right, Vector3.back, Vector3.left }) {
					Trigger("Waypoint", p * 3, 0.15f, s).AddComponent<MobWaypoint>().SpawnMod = Vector3.right;
				}
			}
			var counter = B.Ui<SquirrelCounter>("SquirrelCounter", frame.InterfaceRoot);
			counter.SquirrelOff = Enumerable.Range(1, 5).Select(i => B.Image("Off" + i, counter)).ToArray();
			counter.SquirrelOn = Enumerable.Range(1, 5).Select(i => B.Image("On" + i, counter)).ToArray();
		}

		public static void BuildCthulhu() {
			var root = Frame().transform;
			var core = B.Go("Cthulhu", (Transform)null, typeof(CthulhuCore)).GetComponent<CthulhuCore>();
			var cam = B.Go("Camera", core, typeof(Camera), typeof(CameraFollow), typeof(CameraSight));
			cam.tag = "MainCamera";
			cam.SetActive(false);
			core.NewCamera = cam.GetComponent<Camera>();
			var win = Trigger("WinZone", new Vector3(0, 0, 4.5f), 2f, root).AddComponent<FailZone>();
			win.IsWin = true;
			win.Cthulhu = B.Go("Cthulhu", win);
			win.Chest = B.Go("Chest", win);
			Trigger("Astray", new Vector3(-3, 0, 1), 2f, root).AddComponent<FailZone>();
			Trigger("Astray", new Vector3(3, 0, 1), 2f, root).AddComponent<FailZone>();
			var notice = B.Ui<FailNotice>("FailNotice", B.Canvas("Notice", root));
			notice.Message = B.Text("Message", notice);
			notice.Continue = B.Text("Continue", notice);
		}

		/// <summary>The level root with its camera and interface, and the start walking in to (0, 0, 1) as in the plain maze.</summary>
		static Level Frame() {
			var level = MazeScene.Level();
			MazeScene.StartAt(level, Vector3.zero, Vector3.forward);
			return level;
		}

		static GameObject Trigger(string name, Vector3 at, float size, Object parent) {
			var go = B.Go(name, at, B.Tr(parent));
			var c = go.AddComponent<BoxCollider>();
			c.isTrigger = true;
			c.size = new Vector3(size, 1, size);
			return go;
		}

		static void Piece(PartialItem.Variant v, Vector3 at, Transform parent) {
			var go = Trigger("Trophy", at, 1f, parent);
			go.AddComponent<PartialItem>().With(p => {
				p.Current = v; p.PickupEffect = Prefabs.PickupBurst; p.Prefabs = Prefabs.Pieces; p.Anchor = B.Go("Anchor", go).transform;
			});
		}

		static void Portal(PortalColor c, Vector3 at, Transform parent) {
			var p = B.Go("Portal", at, parent, typeof(OffMeshLink)).AddComponent<Portal>();
			p.Variant = c;
			p.EffectPrefab = Prefabs.Flash;
			p.Rend = B.Go("Glow", p, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			Zone("Small", 0.6f, p, p.SmallZoneEnter, p.SmallZoneExit);
			Zone("Zone", 3f, p, p.ZoneEnter, p.ZoneExit);
		}

		static void Zone(string name, float size, Component parent, UnityAction<Collider> enter, UnityAction<Collider> exit) {
			var z = Trigger(name, Vector3.zero, size, parent).AddComponent<Zone>();
			z.OnZoneEnter.AddListener(enter);
			z.OnZoneExit.AddListener(exit);
		}

		static void Puddle(Vector3 at, Transform parent, bool sand) {
			var go = Trigger("Puddle", at, 2f, parent);
			go.AddComponent<Puddle>().With(p => {
				p.EffectPrefab = sand ? Prefabs.Sandworm : Prefabs.Ripple; p.EffectOnStep = !sand; p.EffectOnJump = sand;
			});
			go.AddComponent<StepSoundOverride>().OvrSound = sand ? StepSound.Sand : StepSound.Puddle;
		}

		static void PuzzleDoor(Vector3 at, Transform parent) {
			var door = B.Go("PuzzleDoor", at, parent, typeof(Animator)).AddComponent<AnimationHandler>();
			door.DoorCollider = door.gameObject.AddComponent<BoxCollider>();
			Trigger("Lock", Vector3.right, 1f, door).AddComponent<PuzzleLauncher>().Handler = door;
			var mini = B.Canvas("Minigame", parent).gameObject.AddComponent<MinigameRoot>();
			mini.Root = B.Panel("Puzzle", mini);
			var board = mini.Board = B.Ui<BlocksBoard>("Board", mini.Root);
			board.Root = B.Ui<RectTransform>("Blocks", board);
			board.Prefab3x1 = Prefabs.Block3x1;
			board.Prefab1x3 = Prefabs.Block1x3;
			board.Prefab2x1 = Prefabs.Block2x1;
			board.Prefab1x2 = Prefabs.Block1x2;
			board.PrefabKey = Prefabs.BlockKey;
			B.Text("Exit", board, "Key to 2 5");
		}
	}
}
