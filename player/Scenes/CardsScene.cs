// The Cards scene: the code has no script for it, so it is just its back button to the library.
namespace Player {
	public static class CardsScene {
		public static void Build() => B.Button("Back", B.Canvas("Cards"), "Library").gameObject.AddComponent<BackButton>();
	}
}
