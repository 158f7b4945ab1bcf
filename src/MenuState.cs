/// <summary>
/// The main menu's screens; MenuController keeps the current one and a history of earlier ones.
/// </summary>
public enum MenuState
{
	HOME,
	GANGS,
	RACES,
	RACEINFO,
	MAP,
	GARAGE
}
