/// <summary>
/// Numbers the characters from 0, with None at -1 and the second variants after the first set.
/// </summary>
public enum Protagonist
{
	None = -1,

	Mila = 0,
	Max,
	Leena,
	Kleo,
	Bloop,
	Olly,
	Mark,
	Iris,
	Akio,
	Mila2,
    Max2,
    Leena2,
    Kleo2,
    Bloop2,
    Olly2,
    Mark2,
    Iris2,
    Akio2,

	Ruslan, 
	Ruslan2,
	
	Fake1,
	Fake2
}
