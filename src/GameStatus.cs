/// <summary>
/// Race phases; the HUD shows the opposite-direction warning only while INGAME.
/// </summary>
public enum GameStatus
{
	STARTING,
	INGAME,
	PAUSED,
	GAMEOVER,
	SCENARIO
}
