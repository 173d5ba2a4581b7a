// The prefabs the game instantiates, built once in code at boot and kept as assets (Host.MakeAsset): LinkManager's
// named prefabs (a character per CharDef.PrefabKey, the mobs) and those the scenes' components hold.
using System.Collections.Generic;
using UnityEngine;

namespace Player {
	public static partial class Prefabs {
		/// <summary>Every named prefab LinkManager hands out, by its own name.</summary>
		public static readonly List<GameObject> All = new List<GameObject>();

		public static void Build() {
			All.Clear();
			BuildMaze();
			BuildBonus();
			BuildHome();
			BuildDaily();
		}

		static partial void BuildMaze();
		static partial void BuildBonus();
		static partial void BuildHome();
		static partial void BuildDaily();
	}
}
