/// <summary>
/// Lists a level's phases in declared order: Intro, Active, Outro, Finished.
/// </summary>
public enum LevelState {
	Intro,
	Active,
	Outro,
	Finished,
}
