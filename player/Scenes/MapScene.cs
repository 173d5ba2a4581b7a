// The level map: the level window (goals, stars, tabs with locks, gem tab, Play), the camera, the ground that scrolls it
// with its "Coming soon" label, a marker per level Database names (named by scene, its stars labelled "<scene> *" so a
// look shows them), and the menu and library buttons. The window wakes before Map, so Map's Escape handler runs first.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class MapScene {
		static readonly string[] Regions = { "Garden", "Park", "Desert", "Oasis", "Swamp", "Pond" };

		public static void Build() {
			var ui = B.Canvas("UI");
			var win = Window(ui);
			B.Go("Camera", new Vector3(0, 0, -1), null, typeof(Camera)).tag = "MainCamera";
			var map = B.Go("Map", (Transform)null, typeof(Map)).GetComponent<Map>();
			map.Win = win;
			var ground = B.Go("Ground", map, typeof(BoxCollider), typeof(MapGround)).GetComponent<MapGround>();
			ground.Label1 = B.Go("ComingSoon", ground, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
			var i = 0;
			foreach (var region in Regions)
				for (var n = 1; n <= 11; n++) Marker(map, $"{region}_{n:D3}", i++);
			B.Button("Menu", ui, "Menu", map.ReturnToMenu);
			map.HomeShine = B.Panel("Shine", B.Button("Library", ui, "Library", map.GoHome), false);
		}

		static void Marker(Map map, string scene, int i) {
			var m = B.Go(scene, new Vector3(1f + 0.15f * i, 0, 0), map.transform, typeof(BoxCollider), typeof(Animator), typeof(LevelMarker)).GetComponent<LevelMarker>();
			m.LevelName = scene;
			m.Anim = m.GetComponent<Animator>();
			m.Star1 = Star(m, 1); m.Star2 = Star(m, 2); m.Star3 = Star(m, 3);
		}

		static GameObject Star(LevelMarker m, int n) {
			var s = B.Go("Star" + n, m, typeof(SpriteRenderer), typeof(TextMeshPro));
			s.GetComponent<TextMeshPro>().text = m.LevelName + " *";
			return s;
		}

		static LevelWindow Window(Canvas ui) {
			var lw = B.Window<BaseWindow>("LevelWindow", ui, out var root).gameObject.AddComponent<LevelWindow>();
			lw.gameObject.AddComponent<Image>();
			lw.Title = B.Text("Title", root);
			lw.Star1 = MazeScene.Star("Star1", root); lw.Star2 = MazeScene.Star("Star2", root); lw.Star3 = MazeScene.Star("Star3", root);
			lw.Tabs = B.Panel("Tabs", root);
			lw.Mode1 = MazeScene.Tab("Mode1", lw.Tabs, lw.OnTabChanged, out lw.Lock1);
			lw.Mode2 = MazeScene.Tab("Mode2", lw.Tabs, lw.OnTabChanged, out lw.Lock2);
			lw.Mode3 = MazeScene.Tab("Mode3", lw.Tabs, lw.OnTabChanged, out lw.Lock3);
			lw.Text1 = B.Text("Goal1", root); lw.Text2 = B.Text("Goal2", root); lw.Text3 = B.Text("Goal3", root);
			lw.GemTab = B.Panel("GemTab", root);
			lw.Gem = B.Image("Gem", lw.GemTab);
			lw.PlayButton = B.Button("Play", root, "Play", lw.StartLevel);
			return lw;
		}
	}
}
