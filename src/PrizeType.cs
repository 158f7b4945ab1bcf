/// <summary>
/// What a prize gives: a case, gold or coins.
/// </summary>
public enum PrizeType
{
	CASE,
	GOLD,
	COIN
}
