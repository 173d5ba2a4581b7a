/// <summary>
/// Lists bonus pickups, with None as 0 and Trophy as 9.
/// </summary>
public enum BonusAnimal {
	None,
	Key,
	Squirrel,
	Rabbit,
	Chest,
	Lizard, // 5
	Mouse,
	Frog,
	Duck,
	Trophy	// 9
}
