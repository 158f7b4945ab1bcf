/// <summary>
/// Inventory item kinds; BLUEPRINT and DRAW share names with CardTypes values.
/// </summary>
public enum InventoryItemType
{
	ALL,
	CASE,
	BLUEPRINT,
	UPGRADE,
	CUSTOMIZATION,
	DRAW
}
