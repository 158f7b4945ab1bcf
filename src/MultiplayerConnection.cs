using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Services;

/// <summary>
/// The client of the online race server, kept across scenes. It connects at start and receives the
/// rooms; a room picked in the map's online mode becomes SelectedRoomType. A search asks the server
/// for an opponent in that room and hands the game it finds to the race, whose opponent replays a
/// run recorded in another game; at the end of a race the player's own run (car, car track, events,
/// result) is saved on the server.
/// </summary>
public class MultiplayerConnection : MonoBehaviour {

	public class Room {
		public string Name;
		public Color Color;
		public int Online;
		public int Bet;
		/// <summary>In km.</summary>
		public float TargetDistance;
		public int VipLevel;
	}

	public class Player {
		public string Name;
		public string Country;
		public int Level;
		public MultiPlayerCarData CarData;
	}

	/// <summary>
	/// A run as the server keeps it: the car track is the floats that CarController.RecordData
	/// samples, and the events are IngameData records, both as the race end packs them.
	/// </summary>
	public class Run {
		public bool IsPlayer1;
		public Player Player;
		public byte[] Track;
		public byte[] Events;
		public bool IsWin;
		public bool Finished;
	}

	/// <summary>
	/// The opponent's recorded run, read in time order: its car track five floats a sample (time, x,
	/// z along the road, steering, score) and its events.
	/// </summary>
	public class Recorded {
		private float[] track;
		private byte[] events;
		private int firstSample;
		private int nextSample;
		private int nextEvent;

		public Recorded(byte[] trackBytes, byte[] eventBytes) {
			track = new float[trackBytes.Length / sizeof(float)];
			System.Buffer.BlockCopy(trackBytes, 0, track, 0, track.Length * sizeof(float));
			events = eventBytes ?? new byte[0];
			// The race's time starts again when the countdown ends, so the track is read from
			// its last start on.
			for (int i = 5; i < track.Length; i += 5) {
				if (track[i] < track[i - 5]) {
					nextSample = firstSample = i / 5;
				}
			}
		}

		/// <summary>Reads the run again from its start, for a restart of the race.</summary>
		public void Rewind() {
			nextSample = firstSample;
			nextEvent = 0;
		}

		public bool HasIngameDataLeft {
			get { return (nextEvent + 1) * IngameData.Size <= events.Length; }
		}

		public IngameData GetNextIngameData() {
			return IngameData.Deserialize(events, IngameData.Size * nextEvent++);
		}

		public bool HasCarPositionDataLeft {
			get { return (nextSample + 1) * 5 <= track.Length; }
		}

		public CarPositionData GetNextCarPositionData() {
			int i = 5 * nextSample++;
			return new CarPositionData { time = track[i], position = new Vector3(track[i + 1], 0f, track[i + 2]), steeringAngle = track[i + 3] };
		}
	}

	public delegate void gameReadyHandler(GameData data);
	public delegate void connectionHandler();
	public static event gameReadyHandler GameReady;
	public static event connectionHandler GameNotFound;
	public static event connectionHandler MultiPlayerSettingsReceived;

	public static MultiplayerConnection Instance;
	public static List<Room> RoomTypes = new List<Room>();
	public static Room SelectedRoomType;
	public static MultiPlayerCarData CarData;
	public static MultiPlayerCarData OpponentCarData;
	public static GameData GameData;
	public static Texture2D OpponentCarPicture;
	public static bool isConnected;
	public static bool isSearching;

	void Awake() {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
		} else {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start() {
		GameServer.Connect(settingsReceived);
	}

	void settingsReceived(string rooms) {
		RoomTypes = JsonConvert.DeserializeObject<List<Room>>(rooms);
		SelectedRoomType = RoomTypes[0];
		isConnected = true;
	}

	/// <summary>
	/// A room button of the online mode: the room's settings become the selected ones.
	/// </summary>
	public void SelectRoom(int index) {
		SelectedRoomType = RoomTypes[index];
		if (MultiPlayerSettingsReceived != null) {
			MultiPlayerSettingsReceived();
		}
	}

	/// <summary>
	/// The player races with the current car, which the server keeps with the run.
	/// </summary>
	public void FindRandomOpponent() {
		isSearching = true;
		CarData car = AllCarsController.currentMyCarData;
		CarData = new MultiPlayerCarData {
			CarModel = car.model, CarPR = car.currentPR,
			BodyColorID = car.currentBodyColor.index, TireColorID = car.currentTireColor.index, WindowColorID = car.currentWindowColor.index,
			BodyDecalID = car.currentBodyDecal.index, TireDecalID = car.currentTireDecal.index, WindowDecalID = car.currentWindowDecal.index,
			TireID = car.currentTire.index,
		};
		GameServer.FindOpponent(SelectedRoomType.Name, opponentFound, opponentNotFound);
	}

	public void CancelFindRandomOpponent() {
		isSearching = false;
		GameServer.CancelFindOpponent();
	}

	/// <summary>
	/// The found run's player is the opponent and takes the other side of the road.
	/// </summary>
	void opponentFound(string json) {
		isSearching = false;
		Run run = JsonConvert.DeserializeObject<Run>(json);
		OpponentCarData = run.Player.CarData;
		OpponentCarPicture = CarRenderController.instance.getCarTexture(OpponentCarData);
		AllCarsController.playerCarPhoto = CarRenderController.instance.getCarTexture(CarData);
		GameData = new GameData { IsPlayer1 = !run.IsPlayer1, Opponent = run.Player, MultiplayerData = new Recorded(run.Track, run.Events) };
		if (GameReady != null) {
			GameReady(GameData);
		}
	}

	void opponentNotFound() {
		isSearching = false;
		if (GameNotFound != null) {
			GameNotFound();
		}
	}

	/// <summary>
	/// A run left before its end comes without track and events. A player who has not picked a
	/// country races under the one that the settings gave, as the profile editor shows it.
	/// </summary>
	public void SaveGame(byte[] carData, byte[] events, bool isWin, bool finished) {
		string country = DataController.instance.playerCountry == string.Empty ? ApplicationController.instance.syncedData.countryCode : DataController.instance.playerCountry;
		Player self = new Player { Name = DataController.instance.playerName, Country = country, Level = DataController.instance.playerLevel, CarData = CarData };
		GameServer.SaveGame(SelectedRoomType.Name, JsonConvert.SerializeObject(new Run { IsPlayer1 = GameData.IsPlayer1, Player = self, Track = carData, Events = events, IsWin = isWin, Finished = finished }));
	}
}
