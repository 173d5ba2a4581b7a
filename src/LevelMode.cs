/// <summary>
/// Gives level progress values, with Locked at -1, then Unlocked at 0 through Star3 at 3.
/// </summary>
public enum LevelMode
{
	Locked = -1,
	Unlocked,
	Star1,
	Star2,
	Star3,
}
