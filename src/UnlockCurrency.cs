/// <summary>
/// Lists unlock currencies with explicit codes, where no member takes the values 2 or 3.
/// </summary>
public enum UnlockCurrency
{
	Free = 0,
	Coins = 1,
	Cog = 4,
	Special = 5,
	Bow = 6,
	Nox = 7,
	Phone = 8,
	Barrettes = 9,
	Yoyo = 10,
	Gems = 11
}
