/// <summary>
/// Five group labels, A to E, valued zero to four in order.
/// </summary>
public enum CarGroups
{
	A,
	B,
	C,
	D,
	E
}
