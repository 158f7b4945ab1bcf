/// <summary>
/// Game modes saved by int value, so reordering members changes saved selections.
/// </summary>
public enum GameType
{
	Racing,
	Missions,
	Police,
	Customizable,
	Multiplayer,
	Story
}
