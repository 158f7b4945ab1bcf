/// <summary>
/// Notification kinds, of which there is only OPPOSITE_DIRECTION.
/// </summary>
public enum NotificationType
{
	OPPOSITE_DIRECTION
}
