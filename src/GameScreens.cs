public enum GameScreens
{
	Init = 0,
	Level,
	MainMenu,
	Map,
	Character,
	Cards,
	Home,
	Cthulhu,
}
