using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerConnection {
	public class Room { public string Name; public Color Color; public int Online; public int Bet; public float TargetDistance; public int VipLevel; }
	public class Player { public string Name; public string Country; public int Level; public MultiPlayerCarData CarData; }
	public class Recorded { public bool HasIngameDataLeft; public IngameData GetNextIngameData() { return null; } }
	public static Room SelectedRoomType; public static MultiPlayerCarData CarData; public static MultiPlayerCarData OpponentCarData; public static GameData GameData;
	public static Texture2D OpponentCarPicture; public static bool isConnected, isSearching;
	public static MultiplayerConnection Instance;
	public delegate void gameReadyHandler(GameData data);
	public delegate void connectionHandler();
	public static event gameReadyHandler GameReady;
	public static event connectionHandler GameNotFound, MultiPlayerSettingsReceived;
	public void SaveGame(byte[] car, byte[] events, bool isWin, bool finished) {}
	public void FindRandomOpponent() {}
	public void CancelFindRandomOpponent() {}
}
