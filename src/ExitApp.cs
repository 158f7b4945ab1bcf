using System;

/// <summary>
/// One app that the exit dialog offers: its name, icon URL and store URL.
/// </summary>
[Serializable]
public class ExitApp
{
	public string name;
	public string icon;
	public string url;
}
