// Placeholder: filled by the scene's owner.
using UnityEngine;

namespace Player {
	public static class MapScene {
		public static void Build() { }
	}
}
