using System;

/// <summary>
/// A timed offer from the remote settings: its picture, prices and how long it runs, in seconds.
/// </summary>
[Serializable]
public class Promotion
{
	public string SKU;
	public string marketURL;
	public string imageURL;
	public string price;
	public string oldPrice;
	public float duration;
	[NonSerialized]
	public bool isPromoted;

	public string getPrice { get { return price; } }
	public string getOldPrice { get { return oldPrice; } }
}
