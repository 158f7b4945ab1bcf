/// <summary>
/// An online game as a search found it: the side of the road the player takes, the opponent and
/// the opponent's recorded run, and whether the player has reached the target.
/// </summary>
public class GameData {
	public bool IsPlayer1;
	public bool SelfFinished;
	public MultiplayerConnection.Player Opponent;
	public MultiplayerConnection.Recorded MultiplayerData;
}
