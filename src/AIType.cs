/// <summary>
/// Four labels, TRAFFIC, POLICE, SPORT and RACER, valued zero to three in order.
/// </summary>
public enum AIType
{
	TRAFFIC,
	POLICE,
	SPORT,
	RACER
}
