/// <summary>
/// The four regions a LevelData can be, from Forest to City.
/// </summary>
public enum LevelType
{
	Forest,
	Desert,
	Winter,
	City
}
