// Builds each scene in code when the game asks for it by name, as the engine loaded the scene files.
using System;
using System.Linq;
using UnityEngine;

namespace Player {
	public static partial class Scenes {
		public static void Build(string name) {
			Console.WriteLine("[Scene] " + name);
			switch (name) {
				case "Main": MainScene.Build(); break;
				case "Map": MapScene.Build(); break;
				case "Characters": CharactersScene.Build(); break;
				case "Cards": CardsScene.Build(); break;
				case "Home": HomeScene.Build(); break;
				case "Cthulhu": MazeScene.BuildCthulhu(); break;
				default:
					var level = Database.GetLevel(name);
					if (level == null) throw new ArgumentException("No scene " + name);
					if (level.Type == LevelType.Squirrels) MazeScene.BuildSquirrels(level); else MazeScene.Build(level);
					break;
			}
		}
	}
}
