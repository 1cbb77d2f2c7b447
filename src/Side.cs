/// <summary>
/// The two sides of a battle: side 0 is the player's, side 1 the enemy's.
/// </summary>
public enum Side
{
	PLAYER = 0,
	ENEMY = 1,
}
