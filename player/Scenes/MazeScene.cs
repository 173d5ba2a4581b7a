// Placeholder: filled by the scene's owner.
using UnityEngine;

namespace Player {
	public static class MazeScene {
		public static void Build(LevelDef level) { }
		public static void BuildSquirrels(LevelDef level) { }
		public static void BuildCthulhu() { }
	}
}
