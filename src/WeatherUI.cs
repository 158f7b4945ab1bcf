using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map's widgets for one weather: its toggle, picture, lock and the score or price below it.
/// </summary>
[Serializable]
public class WeatherUI
{
	public WeatherType type;
	public GameObject containerGO;
	public Image image;
	public Image icon;
	public GameObject lockGO;
	public Text score;
}
