using UnityEngine;

/// <summary>
/// The level's road, which loops: once the player is past levelLength everything moves back by
/// it. The road's height and its bumps are curves over the level, keyed from 0 at its start to 1
/// at its end. The height curve starts and ends at the same height, and z outside the level reads
/// the height of its nearer end, so the road meets itself where it loops.
/// </summary>
public class LevelController : MonoBehaviour {

	public int levelLength;
	public AnimationCurve roadCurve;
	public AnimationCurve shakingCurve;
	public WeatherData[] weathers;

	private static LevelController _instance;
	public static LevelController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<LevelController>();
			}
			return _instance;
		}
	}

	public float getPosY(float z) {
		return roadCurve.Evaluate(z / levelLength);
	}

	public WeatherData getWeatherForType(WeatherType type) {
		foreach (WeatherData weather in weathers) {
			if (weather.type == type) {
				return weather;
			}
		}
		return null;
	}
}
