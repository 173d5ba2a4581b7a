/// <summary>
/// Names the kinds of level, with Tristar as the zero value.
/// </summary>
public enum LevelType {
	Tristar,
	Squirrels,
	Home,
	Special
}
