using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour {
	public static LevelController instance;
	public float levelLength; public AnimationCurve shakingCurve;
	public float getPosY(float z) { return 0; }
	public WeatherData getWeatherForType(WeatherType type) { return null; }
}
