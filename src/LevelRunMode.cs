/// <summary>
/// Names the modes a level can be run in, with Unknown as 0.
/// </summary>
public enum LevelRunMode {
	Unknown,
	Star1,
	Star2,
	Star3,
	Daily,
	Home,
	Special,
}
