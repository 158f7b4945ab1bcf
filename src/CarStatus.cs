/// <summary>
/// Four car states; NORMAL is zero and the default, followed by CRASHED, BLINKING and SMALL_HIT.
/// </summary>
public enum CarStatus
{
	NORMAL,
	CRASHED,
	BLINKING,
	SMALL_HIT
}
