/// <summary>
/// The kinds of racing, from normal and gang races to customized.
/// </summary>
public enum RacingType
{
	NormalRacing,
	GangRacing,
	DailyRacing,
	Customized,
	Race
}
