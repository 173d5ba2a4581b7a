/// <summary>
/// Names the collectable kinds, coins, keys and chests, numbered from 0.
/// </summary>
public enum CollectableType
{
	Coin = 0,
	Key,
	Chest
}
