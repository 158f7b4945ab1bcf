using System;
using UnityEngine;

/// <summary>
/// A weather of a region: its art, its coin price and whether the player has unlocked it.
/// </summary>
[Serializable]
public class LevelWeatherData
{
	public WeatherType type;
	public Sprite sprite;
	public int price;
	[NonSerialized]
	public bool isUnlocked;
}
