/// <summary>
/// Kinds of free-coins offer; FreeOfferData carries an app name and icon for APP.
/// </summary>
public enum FreeOfferType
{
	FBLIKE,
	SIGNIN,
	RATE,
	MAIL,
	APP,
	TWITTER
}
