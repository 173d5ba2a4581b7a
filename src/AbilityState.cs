/// <summary>
/// Lists the states an ability moves through, from Init to Cooldown.
/// </summary>
public enum AbilityState
{
	Init,
	Unavailable,
	Ready,
	Active,
	Cooldown
}
