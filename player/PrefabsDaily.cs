// The daily challenge's prefab: the treasure chest Level places at a collectable's spot in Daily mode (Level.DailyChestPrefab),
// a trigger Collectable of kind Chest with the maze's pickup burst.
using UnityEngine;

namespace Player {
	public static partial class Prefabs {
		public static GameObject DailyChest;

		static partial void BuildDaily() {
			DailyChest = Host.MakeAsset(B.Go("DailyChest", (Transform)null, typeof(MeshRenderer)));
			DailyChest.tag = "Collectable";
			DailyChest.AddComponent<BoxCollider>().isTrigger = true;
			DailyChest.AddComponent<Collectable>().With(c => { c.Kind = CollectableType.Chest; c.PickupEffect = PickupBurst; });
		}
	}
}
