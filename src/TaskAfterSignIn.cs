/// <summary>
/// Has one value, NONE, which is 0 and so the enum's default.
/// </summary>
public enum TaskAfterSignIn
{
	NONE
}
