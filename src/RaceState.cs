/// <summary>
/// A race's result, None when it is neither won nor lost.
/// </summary>
public enum RaceState
{
	None,
	Win,
	Lost
}
