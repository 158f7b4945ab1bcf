/// <summary>
/// Two frequency grades, Uncommon and Epic, declared in that order.
/// </summary>
public enum CasePieceFrequency
{
	Uncommon,
	Epic
}
