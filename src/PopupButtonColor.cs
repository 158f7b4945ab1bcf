/// <summary>
/// The two colours a popup's button can take.
/// </summary>
public enum PopupButtonColor
{
	YELLOW,
	GRAY
}
