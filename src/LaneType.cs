/// <summary>
/// Whether a road's traffic runs one way or both ways.
/// </summary>
public enum LaneType
{
	Oneway,
	Twoway
}
