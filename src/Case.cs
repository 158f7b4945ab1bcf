using System;

/// <summary>
/// A case in the player's inventory, how it was obtained and when (seconds since the Unix epoch).
/// </summary>
[Serializable]
public class Case
{
	public CaseTypes type;
	public CaseObtainingTypes optaining;
	public double loadTime;
}
