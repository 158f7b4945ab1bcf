public class GameData { public bool IsPlayer1; public bool SelfFinished; public MultiplayerConnection.Recorded MultiplayerData; public MultiplayerConnection.Player Opponent; }
