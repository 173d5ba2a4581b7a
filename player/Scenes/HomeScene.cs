// The Home scene, the library: a Level in Home run mode (the maze's level root and camera) where the character walks
// among the usable objects, each with its aura, and the trophy shelves. The layout (x right, z up), three apart:
//   Book (-3,3)      Cards (0,3)      Site (3,3)
//   Characters (-3,0) start (0,0)     Map (3,0)
//   DesertShelf (-3,-3) Exit (0,-3)   ParkShelf (3,-3)
//   OrientShelf (-3,6)                JewelShelf (3,6)
// Coming back from Map, Characters, Cards or the book, the character stands halfway to that object.
// Keys: hold D 1 reaches the map, hold A 1 the mirror, hold W 1 the cards, hold S 1 the exit door.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Player {
	public static class HomeScene {
		public static void Build() {
			var level = MazeScene.Level();
			level.HideShopAtStart = level.EnablePause = level.EnableCandy = level.EnableGuide = false;
			var ui = level.PauseMenu.transform.parent;
			B.Button("Back", ui, "Menu").gameObject.AddComponent<BackButton>().ToMainMenu = true;

			var room = B.Go("Library");
			var home = room.AddComponent<HomeLibrary>();
			home.Banner = Fade("Banner", ui);
			room.AddComponent<TimedUnlock>().Fade = Fade("Notice", ui);

			var start = B.Go("Start", room, typeof(StartPoint)).GetComponent<StartPoint>();
			start.LibFromMenu = start.transform;
			start.LibFromMap = Point("FromMap", room, 1.5f, 0);
			start.LibFromChars = Point("FromChars", room, -1.5f, 0);
			start.LibFromCards = Point("FromCards", room, 0, 1.5f);
			start.LibFromCthulhu = Point("FromBook", room, -1.5f, 1.5f);

			Item(home, room, "Map", 3, 0, "map", home.LoadMap);
			home.MirrorShine = B.Text("Shine", Item(home, room, "Characters", -3, 0, "chars", home.LoadCharacters), "a character waits").gameObject;
			Item(home, room, "Cards", 0, 3, "cards", home.LoadCards);
			Item(home, room, "Site", 3, 3, "site", home.LoadSite);
			Item(home, room, "Exit", 0, -3, "leave", home.LeaveLibrary);
			home.CthulhuBook = Item(home, room, "Book", -3, 3, "book", home.LoadCthulhu);

			string[] park = { "Cart", "Shell", "Snail", "Turtle", "Mushroom" }, desert = { "Anubis", "Clock", "Sphinx", "Column", "Chest" }, orient = { "Bonsai", "Chess", "Dragon", "Fan", "Pagoda" };
			home.Artifact = Shelf(room, "ParkShelf", 3, -3, park)
				.Concat(Shelf(room, "DesertShelf", -3, -3, desert)).Concat(Shelf(room, "OrientShelf", -3, 6, orient)).ToArray();
			home.JewelAnimal = Shelf(room, "JewelShelf", 3, 6, Database.AnimalLevels.Keys.Select(a => a.ToString()).ToArray());
		}

		static Transform Point(string name, GameObject room, float x, float z) => B.Go(name, new Vector3(x, 0, z), room.transform).transform;

		static FadeText Fade(string name, Transform ui) {
			var f = B.Ui<FadeText>(name, ui);
			f.Target = B.Ui<CanvasGroup>("Panel", f);
			f.Alpha = AnimationCurve.Linear(0, 1, 1, 0);
			f.Message = B.Text(name, f.Target);
			return f;
		}

		/// <summary>A usable object: its clicker (EventTrigger calling use) and its aura naming it to the library.</summary>
		static GameObject Item(HomeLibrary home, GameObject room, string name, float x, float z, string msg, Action use) {
			var go = B.Go(name, new Vector3(x, 0, z), room.transform, typeof(MeshRenderer));
			var entry = new EventTrigger.Entry();
			entry.callback.AddListener(_ => use());
			go.AddComponent<EventTrigger>().triggers.Add(entry);
			var aura = B.Go("Aura", go, typeof(ObjectAura)).GetComponent<ObjectAura>();
			MazeScene.Box(aura, new Vector3(1.6f, 2, 1.6f), true);
			aura.Home = home; aura.Clicker = go; aura.MsgId = msg;
			aura.Highlight = B.Go("Highlight", aura, typeof(MeshRenderer));
			return go;
		}

		/// <summary>A shelf with its trigger and its pieces: the two of each artifact, or one jewel per bonus animal.</summary>
		static ShelvedTrophy[] Shelf(GameObject room, string name, float x, float z, string[] kinds) {
			var shelf = B.Go(name, new Vector3(x, 0, z), room.transform, typeof(LibraryShelf)).GetComponent<LibraryShelf>();
			MazeScene.Box(shelf, new Vector3(1.6f, 2, 1.6f), true);
			var jewels = kinds.Length == 6;
			var names = jewels ? kinds : kinds.SelectMany(k => new[] { k + 1, k + 2 }).ToArray();
			shelf.Targets = names.Select(n => {
				var t = Object.Instantiate(Prefabs.Shelved, shelf.transform);
				t.name = n;
				t.Variant = jewels ? PartialItem.Variant.Animal : Enum.Parse<PartialItem.Variant>(n);
				if (jewels) t.Animal = Enum.Parse<BonusAnimal>(n);
				t.Shine.GetComponent<TextMeshProUGUI>().text = n + " shines";
				return t;
			}).ToArray();
			return shelf.Targets;
		}
	}
}
