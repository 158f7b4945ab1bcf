using System;
using UnityEngine;

/// <summary>
/// One region of the map: its level, map art, race points and the weathers it can be played in.
/// </summary>
[Serializable]
public class LevelData
{
	public LevelType type;
	public Sprite mapSprite;
	public Sprite mapBossBgSprite;
	public GameObject racePoints;
	public LevelWeatherData[] weathers;
}
