namespace Player {
	public static class MainScene { public static void Build() { } }
	public static class MapScene { public static void Build() { } }
	public static class CharactersScene { public static void Build() { } }
	public static class CardsScene { public static void Build() { } }
	public static class HomeScene { public static void Build() { } }
	public static class MazeScene { public static void Build(LevelDef l) { } public static void BuildSquirrels(LevelDef l) { } public static void BuildCthulhu() { } }
}
