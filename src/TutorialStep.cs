/// <summary>
/// Three tutorial steps, numbered 0 to 2: FRONTLIFT, NITRO, HIGHSPEED.
/// </summary>
public enum TutorialStep
{
	FRONTLIFT,
	NITRO,
	HIGHSPEED
}
