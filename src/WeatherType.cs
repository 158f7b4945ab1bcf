/// <summary>
/// Tags the WeatherData and WeatherUI entries of each weather: Day, Evening or Night.
/// </summary>
public enum WeatherType
{
	Day,
	Evening,
	Night
}
