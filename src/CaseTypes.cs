/// <summary>
/// The four case kinds a Case stores as its type, BRONZE through EXTREME.
/// </summary>
public enum CaseTypes
{
	BRONZE,
	SILVER,
	GOLD,
	EXTREME
}
