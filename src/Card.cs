using System;

/// <summary>
/// An upgrade, customization or blueprint card in the player's inventory; count is how many the
/// player holds.
/// </summary>
[Serializable]
public class Card
{
	public CardTypes type;
	public CarGroups carGroup;
	public int stage;
	public int count;
}
