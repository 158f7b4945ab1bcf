/// <summary>
/// SyncWithWeb sends this value's name; USER carries the referrer and push token.
/// </summary>
public enum SyncType
{
	USER
}
