public enum StepSound : byte {
	None = 0,
	Sand = 1,
	Grass = 2,
	Wood = 3,
	Stone = 4,
	Carpet = 5,
	Puddle = 6,
	StoneCracked = 7,
	WoodCracked = 8,
	Chess = 9,
	Mute = 127,
}
