/*
 * Holds the race configuration (gang race ladders, car series and daily races) and tracks the
 * player's progress through the gangs. It persists across scenes as a single instance. Awake
 * destroys duplicates, builds the display-text dictionaries keyed by lowercased RaceMode names,
 * and loads each gang's progress from ObscuredPrefs. For each gang, lastRaceId is the furthest
 * unlocked race: -1 means locked, and races.Length means finished. currentRaceId is that value
 * clamped to a playable index, and currentRace picks the race from currentRacingType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class RacingController : MonoBehaviour {
	public Gangs[] gangsRaces;
	public CarSeries[] groupRaces;
	public Weekdays[] dailyRaces;
	[HideInInspector]public RacerData[] racers;
	[HideInInspector]public int currentGangId;
	[HideInInspector]public int currentBonusDay;
	[HideInInspector]public RacingType currentRacingType;
	[HideInInspector]public RaceData customizedRace;
	[HideInInspector]public Dictionary<string, string> raceModes;
	[HideInInspector]public Dictionary<string, string> raceComments;
	[HideInInspector]public int prizeCoin;
	private static RacingController _instance;
	
	public Gangs currentGang { get { return gangsRaces[currentGangId]; } }
	public RaceData currentRace { get { 
			// currentBonusDay is 1-based, so day 1 reads dailyRaces[0].
			if(currentRacingType == RacingType.DailyRacing) return dailyRaces[currentBonusDay - 1].raceData;
			else if(currentRacingType == RacingType.Customized) return customizedRace;
			// Racing types other than daily and customized fall through to the current gang's
			// ladder.
			return currentGang.races[currentGang.currentRaceId];
		} }
	public static RacingController instance {
		get {
			if(_instance == null) _instance = GameObject.FindObjectOfType<RacingController>();
			return _instance;
		}
	}
	
	void Awake() {
		// The first instance is kept across scene loads, so copies found in later scenes are
		// destroyed before they can overwrite the singleton.
		if(_instance != null && _instance != this){
			DestroyObject(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		raceModes = new Dictionary<string, string>();
		// Keys are lowercased enum names, for example "nocrash" and "notraffic".
		raceModes.Add(RaceMode.Normal.ToString().ToLower(), "NORMAL RACE");
		raceModes.Add(RaceMode.NoCrash.ToString().ToLower(), "NO CRASH RACE");
		raceModes.Add(RaceMode.Nitro.ToString().ToLower(), "FULL NITRO RACE");
		raceModes.Add(RaceMode.NoTraffic.ToString().ToLower(), "NO TRAFFIC RACE");
		raceModes.Add(RaceMode.Elimination.ToString().ToLower(), "ELIMINATION RACE");
		raceModes.Add(RaceMode.Timed.ToString().ToLower(), "TIMED RACE");
		raceModes.Add(RaceMode.Boss.ToString().ToLower(), "BOSS RACE");

		raceComments = new Dictionary<string, string>();
		raceComments.Add(RaceMode.Normal.ToString().ToLower(), "The first one reaching the finish line wins");
		raceComments.Add(RaceMode.NoCrash.ToString().ToLower(), "The first one reaching the finish line without a crash wins");
		raceComments.Add(RaceMode.Nitro.ToString().ToLower(), "Reach the finish line before time runs out");
		raceComments.Add(RaceMode.NoTraffic.ToString().ToLower(), "The first one reaching the finish line without traffic wins");
		raceComments.Add(RaceMode.Elimination.ToString().ToLower(), "The last race gets eliminated when the time is up");
		raceComments.Add(RaceMode.Timed.ToString().ToLower(), "Reach the finish line before time runs out");
		raceComments.Add(RaceMode.Boss.ToString().ToLower(), "Eliminate the boss");

		int i = 0;
		// Ids follow array order, and SetToNextRace relies on id + 1 being the next gang.
		foreach(Gangs g in gangsRaces) {
			g.id = i;
			g.lastRaceId = getCurrentRaceIdForGang(g);
			// Clamping maps a locked gang (-1) to race 0 and a finished gang to its last race.
			// Example: with 5 races and lastRaceId 5, currentRaceId becomes 4.
			g.currentRaceId = Mathf.Clamp(g.lastRaceId, 0, g.races.Length - 1);
			i++;
		}
	}

	public void setCurrentGang(int id) {
		currentGangId = id;
		// Reloads saved progress each time a gang is selected, which also applies anything
		// SetToNextRace stored.
		currentGang.lastRaceId = getCurrentRaceIdForGang(currentGang);
		currentGang.currentRaceId = Mathf.Clamp(currentGang.lastRaceId, 0, currentGang.races.Length - 1);
	}

	/// <summary>
	/// Returns true when the gang has a further race. Only the saved value changes here, and
	/// currentRaceId is refreshed on the next setCurrentGang. Example: 3 races, current 1 equals
	/// last 1, so lastRaceId becomes 2 and is saved. Replaying race 0 with last 2 saves 2
	/// unchanged.
	/// </summary>
	public bool SetToNextRace() {
		if(currentGang.currentRaceId < currentGang.races.Length - 1) {
			if(currentGang.currentRaceId == currentGang.lastRaceId) {
				currentGang.lastRaceId ++;
			}

			SetCurrentRaceIdForGang(currentGang, currentGang.lastRaceId);
			return true;
		} else {
			// Winning the furthest final race pushes lastRaceId to races.Length, which marks the
			// gang done.
			if(currentGang.currentRaceId == currentGang.lastRaceId) {
				currentGang.lastRaceId ++;
				SetCurrentRaceIdForGang(currentGang, currentGang.lastRaceId);
			}
			if(currentGang.id + 1 < gangsRaces.Length) {
				Gangs nextGang = gangsRaces[currentGang.id + 1];
				// The next gang is unlocked only while still locked, so existing progress there is
				// never reset to 0.
				if(nextGang.lastRaceId == -1) {
					nextGang.lastRaceId = 0;
					SetCurrentRaceIdForGang(nextGang, nextGang.lastRaceId);
				}
			}
			return false;
		}
	}

	public RaceData getRaceData(int id) {
		return currentGang.races[id];
	}

	public RacerData getRacerDataFromName(RacerLabels name) {
		foreach(RacerData rd in racers)
			if(rd.label == name)
				return rd;
		return null;
	}

	public AIController getAiControllerForRacer(RacerLabels name) {
		RacerData rd = getRacerDataFromName(name);
		if(rd != null) {
			foreach(AIController ai in TrafficController.instance.activeAI) {
				// AI cars are matched by their GameObject name equalling the racer label's text.
				if(ai.transform.name == rd.label.ToString()) {
					return ai;
				}
			}
		}
		return null;
	}

	public Gangs getGangFromName(string name) {
		foreach(Gangs g in gangsRaces)
			if(g.name == name) return g;
		return null;
	}

	public RacerData getPlayerData() {
		// There must be a racer labelled Player. Each call refreshes that shared entry from the
		// saved name and the currently selected car.
		RacerData rd = getRacerDataFromName(RacerLabels.Player);
		rd.avatar.name = DataController.instance.playerName;
		rd.vehicleName = AllCarsController.currentMyCarData.name;
		rd.vehicleModel = AllCarsController.currentMyCarData.model;
		rd.vehiclePR = AllCarsController.currentMyCarData.currentPR;
		return rd;
	}

	public int getCurrentRaceIdForGang(Gangs gang) {
		// Keyed by the boss label plus "_currentRace". The first gang defaults to 0 (open) and
		// every other gang to -1 (locked).
		return ObscuredPrefs.GetInt(gang.boss.ToString() + "_currentRace", gang.id == 0 ? 0 : -1);
	}
	public void SetCurrentRaceIdForGang(Gangs gang, int id) {
		ObscuredPrefs.SetInt(gang.boss.ToString() + "_currentRace", id);
	}
}

[System.Serializable]
public class Gangs {
	/// <summary>
	/// Id and progress fields are not serialized; RacingController fills them at runtime from array
	/// order and saved prefs.
	/// </summary>
	[System.NonSerialized]public int id;
	public string name;
	public RacerLabels boss;
	public LevelType levelType;
	public int levelLock;
	public int fuelPerRace;
	public CaseTypes prizeCase;
	public RaceData[] races;
	[System.NonSerialized]public int currentRaceId;
	[System.NonSerialized]public int lastRaceId;
	public bool isOpen { get { return lastRaceId > -1; } }
	/// <summary>
	/// Done once progress passes the last race index.
	/// </summary>
	public bool isDone { get { return lastRaceId >= races.Length; } }
}
[System.Serializable]
public class CarSeries {
	public string name;
	public CarGroups carGroup;
	public LevelType levelType;
	public CaseTypes prizeCase;
	public int prizeGold;
	public int prizeXP;
	public RaceData[] races;
	[System.NonSerialized]public int currentRaceId;
	[System.NonSerialized]public int lastRaceId;
}
[System.Serializable]
public class Weekdays {
	public Days day;
	public CarGroups carGroup;
	public LevelType levelType;
	public CaseTypes prizeCase;
	public int prizeCoin;
	public RaceData raceData;
}
[System.Serializable]
public class RaceData {
	public int id;
	public RacingType racingType;
	public RaceMode raceMode;
	public WeatherType weatherType;
	public bool rain;
	public bool snow;
	[Range(0.0f, 1.0f)]
	public float difficulty;
	[Tooltip("Race Lenght (Meter)")]public float distance;
	[Range(0.0f, 1.0f)]
	public float trafficRate;
	[Range(0.0f, 1.0f)]
	public float trafficMobility;
	[Range(0.0f, 1.0f)]
	public float policeRate;
	public float time;
	public RacerLabels[] racers;
	public int requirePR;
	public CardTypes prizeCard;
	public int prizeCoin;
	public int prizeXP;
}
[System.Serializable]
public class RacerData {
	[System.NonSerialized]public int id;
	public RacerLabels label;
	public AvatarData avatar;
	[Tooltip("AI Car Name")]public string vehicleName;
	public string vehicleModel;
	public int vehiclePR;
	public Color vehicleColor;
	public string vehicleTexture;
	[System.NonSerialized]public Sprite vehiclePhoto;
}
[System.Serializable]
public class AvatarData {
	public string name;
	public Sprite photo;
	public Sprite avatar;
}
