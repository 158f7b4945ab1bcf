/// <summary>
/// An enum with no named members, so each value is an unnamed integer.
/// </summary>
public enum Days
{
}
