/// <summary>
/// The modes a race can run in, from Normal to Boss.
/// </summary>
public enum RaceMode
{
	Normal,
	NoCrash,
	Nitro,
	NoTraffic,
	Elimination,
	Timed,
	Boss
}
