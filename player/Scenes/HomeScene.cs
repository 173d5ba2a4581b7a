// Placeholder: filled by the scene's owner.
using UnityEngine;

namespace Player {
	public static class HomeScene {
		public static void Build() { }
	}
}
