/// <summary>
/// Which side of the battle a player fights on.
/// </summary>
public enum PlayerSide
{
	User,
	Enemy
}
