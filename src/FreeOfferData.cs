using System;

/// <summary>
/// One free-coins offer of the store: its kind, the coins it pays and, for an app, its name and icon
/// URL.
/// </summary>
[Serializable]
public class FreeOfferData
{
	public FreeOfferType offerType;
	public bool offerStarted;
	public string appName;
	public string appIcon;
	public int coins;
}
