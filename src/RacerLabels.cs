/// <summary>
/// The player and six racers; a race lists its racers by these.
/// </summary>
public enum RacerLabels
{
	Player,
	Racer1,
	Racer2,
	Racer3,
	Racer4,
	Racer5,
	Racer6
}
