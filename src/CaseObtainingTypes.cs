/// <summary>
/// How a Case in the inventory was obtained; PURCHASECOIN is its only value.
/// </summary>
public enum CaseObtainingTypes
{
	PURCHASECOIN
}
