/// <summary>
/// Two labels; PLAYER is zero and so the default value, and OPPONENT is one.
/// </summary>
public enum CarType
{
	PLAYER,
	OPPONENT
}
