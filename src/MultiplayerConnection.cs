using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerConnection {
	public class Room { public string Name; public Color Color; public int Online; public int Bet; public float TargetDistance; public int VipLevel; }
	public class Car { public string CarModel; public int CarPR; public int BodyColorID, TireColorID, WindowColorID, BodyDecalID, TireDecalID, WindowDecalID, TireID; }
	public class Player { public string Name; public string Country; public int Level; public Car CarData; }
	public class Recorded { public bool HasIngameDataLeft; public IngameData GetNextIngameData() { return null; } }
	public class Game { public bool IsPlayer1; public bool SelfFinished; public Recorded MultiplayerData; public Player Opponent; }
	public static Room SelectedRoomType; public static Car CarData; public static Car OpponentCarData; public static Game GameData;
	public static Texture2D OpponentCarPicture; public static bool isConnected, isSearching;
	public static MultiplayerConnection Instance;
	public void SaveGame(byte[] car, byte[] events, bool isWin, bool finished) {}
}
