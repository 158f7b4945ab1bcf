/// <summary>
/// The side of a crash; online crash records carry it as one byte.
/// </summary>
public enum CollisionType
{
	NONE,
	FRONT,
	BACK,
	RIGHT,
	LEFT
}
