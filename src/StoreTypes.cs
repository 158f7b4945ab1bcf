/// <summary>
/// Kinds of store, numbered 0 to 3 in declared order: Gold, Cases, Packages, BlackMarket.
/// </summary>
public enum StoreTypes
{
	Gold,
	Cases,
	Packages,
	BlackMarket
}
