/*
 * Stores every saved setting and progress value of the player behind properties that read from and
 * write to ObscuredPrefs on each access, so nothing is cached in fields and a getter returns its
 * default until its key is first written. Enum values are stored as their ints and many keys are
 * built by joining enum names, so renaming or reordering enum members detaches values already
 * saved. Setters of coins, golds, tickets, level, XP, VIP level, quality, camera and SFX volume
 * raise static events after the write. Dates are kept as round-trip strings and the coin ledger as
 * a JSON list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// Persistent singleton holding the player's saved state. Every value lives under its own key in
/// ObscuredPrefs, so it is read back on the next start; a change of coins, golds, tickets, level or VIP level raises its event.
/// </summary>
public class DataController : MonoBehaviour
{
	/// <summary>
	/// Change events carry no value; a listener reads the property again, which already holds the
	/// new value because every setter writes before it raises.
	/// </summary>
	public delegate void valueChangedDelegate();
	public static event valueChangedDelegate coinsChanged;
	public static event valueChangedDelegate ticketsChanged;
	public static event valueChangedDelegate goldsChanged;
	public static event valueChangedDelegate levelChanged;
	public static event valueChangedDelegate vipLevelChanged;
	/// <summary>
	/// Unlike the other events, volume and quality changes pass the new value along.
	/// </summary>
	public delegate void sfxVolumeChangedDelegate(float volume);
	public static event sfxVolumeChangedDelegate sfxVolumeChanged;
	public delegate void qualityChangedDelegate(int level);
	public static event qualityChangedDelegate qualityChanged;
	public static event valueChangedDelegate cameraChanged;

	private static DataController _instance;
	/// <summary>
	/// Lazy lookup: a caller that runs before this object's Awake still gets the scene's
	/// DataController, and gets null when the loaded scenes have none.
	/// </summary>
	public static DataController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<DataController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Keeps the first instance across scene loads; any later copy destroys its whole GameObject,
	/// so any other component placed on that object goes with it.
	/// </summary>
	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Static, like playCount, so it can be read and written without a scene instance.
	/// </summary>
	public static int launchCount {
		get { return ObscuredPrefs.GetInt("launchCount", 0); }
		set { ObscuredPrefs.SetInt("launchCount", value); }
	}

	/// <summary>
	/// Defaults to 2 before the player first picks a quality; the event hands listeners the new
	/// level.
	/// </summary>
	public int qualityLevel {
		get { return ObscuredPrefs.GetInt("qualityLevel", 2); }
		set {
			ObscuredPrefs.SetInt("qualityLevel", value);
			if (qualityChanged != null) {
				qualityChanged(value);
			}
		}
	}

	public static int playCount {
		get { return ObscuredPrefs.GetInt("playCount", 0); }
		set { ObscuredPrefs.SetInt("playCount", value); }
	}

	public GameType selectedGameType {
		// A stored int is cast back without a range check, so an int no longer named in GameType
		// comes back as an unnamed enum value.
		get { return (GameType)ObscuredPrefs.GetInt("selectedGameType", (int)GameType.Racing); }
		set { ObscuredPrefs.SetInt("selectedGameType", (int)value); }
	}

	public LevelType selectedLevel {
		get { return (LevelType)ObscuredPrefs.GetInt("selectedLevel", (int)LevelType.Forest); }
		set { ObscuredPrefs.SetInt("selectedLevel", (int)value); }
	}

	public LaneType selectedLaneType {
		get { return (LaneType)ObscuredPrefs.GetInt("selectedLaneType", (int)LaneType.Oneway); }
		set { ObscuredPrefs.SetInt("selectedLaneType", (int)value); }
	}

	public WeatherType getSelectedWeatherForLevel(LevelType level) {
		// The key ends with the enum member's name, e.g. selectedWeather_Forest, so each level
		// keeps its own weather, Day until one is chosen.
		return (WeatherType)ObscuredPrefs.GetInt("selectedWeather_" + level, (int)WeatherType.Day);
	}

	public void setSelectedWeatherForLevel(LevelType level, WeatherType weather) {
		ObscuredPrefs.SetInt("selectedWeather_" + level, (int)weather);
	}

	/// <summary>
	/// Every level can be played by day; the other weathers are bought.
	/// </summary>
	public bool isWeatherUnlockedForLevel(LevelType level, WeatherType weather) {
		// The default decides weathers never bought: true for Day, false for any other until
		// unlockWeatherForLevel writes true; nothing in this class writes false back.
		return ObscuredPrefs.GetBool("weatherUnlocked_" + level + "_" + weather, weather == WeatherType.Day);
	}

	public void unlockWeatherForLevel(LevelType level, WeatherType weather) {
		ObscuredPrefs.SetBool("weatherUnlocked_" + level + "_" + weather, true);
	}

	public bool customizableModeIsRacing {
		get { return ObscuredPrefs.GetBool("customizableModeIsRacing", false); }
		set { ObscuredPrefs.SetBool("customizableModeIsRacing", value); }
	}

	/// <summary>
	/// Defaults to 0 before the customizable panel is first started.
	/// </summary>
	public float customizableModePoliceRate {
		get { return ObscuredPrefs.GetFloat("customizableModePoliceRate", 0f); }
		set { ObscuredPrefs.SetFloat("customizableModePoliceRate", value); }
	}

	/// <summary>
	/// "snow", "rain" or empty for the level's own weather.
	/// </summary>
	public string customizableModeWeatherMode {
		get { return ObscuredPrefs.GetString("customizableModeWeatherMode", string.Empty); }
		set { ObscuredPrefs.SetString("customizableModeWeatherMode", value); }
	}

	/// <summary>
	/// Traffic drives on the right, in lanes 2 and 3.
	/// </summary>
	public bool trafficDirRight {
		get { return ObscuredPrefs.GetBool("trafficDirRight", true); }
		set { ObscuredPrefs.SetBool("trafficDirRight", value); }
	}

	public CameraMode cameraMode {
		// Defaults to the BACK camera; the setter raises cameraChanged after the write so
		// listeners can react.
		get { return (CameraMode)ObscuredPrefs.GetInt("cameraMode", (int)CameraMode.BACK); }
		set {
			ObscuredPrefs.SetInt("cameraMode", (int)value);
			if (cameraChanged != null) {
				cameraChanged();
			}
		}
	}

	public ControlMode controlMode {
		get { return (ControlMode)ObscuredPrefs.GetInt("controlMode", (int)ControlMode.Tilt); }
		set { ObscuredPrefs.SetInt("controlMode", (int)value); }
	}

	public float sensitivity {
		get { return ObscuredPrefs.GetFloat("sensitivity", 0.5f); }
		set { ObscuredPrefs.SetFloat("sensitivity", value); }
	}

	public bool speedUnitKMH {
		// When false the HUD converts km/h to mph by multiplying by 0.621371.
		get { return ObscuredPrefs.GetBool("speedUnitKMH", true); }
		set { ObscuredPrefs.SetBool("speedUnitKMH", value); }
	}

	public int wins {
		get { return ObscuredPrefs.GetInt("wins", 0); }
		set { ObscuredPrefs.SetInt("wins", value); }
	}

	/// <summary>
	/// The best score on a level in a weather and lane type; 0 before the first game there.
	/// </summary>
	public int getHighScore(LevelType level, WeatherType weather, LaneType lane) {
		// One score is kept per combination, under a key such as highScore_Forest_Day_Oneway.
		return ObscuredPrefs.GetInt("highScore_" + level + "_" + weather + "_" + lane, 0);
	}

	public void setHighScore(LevelType level, WeatherType weather, LaneType lane, int score) {
		ObscuredPrefs.SetInt("highScore_" + level + "_" + weather + "_" + lane, score);
	}

	public void addLoseRaceForRace(LevelType level, int raceId) {
		// Read, add one, write: the first loss of a race turns the absent count 0 into 1; counts
		// are kept per level and race id.
		ObscuredPrefs.SetInt("lostRaces_" + level + "_" + raceId, getLoseRaceCountForRace(level, raceId) + 1);
	}

	public int getLoseRaceCountForRace(LevelType level, int raceId) {
		return ObscuredPrefs.GetInt("lostRaces_" + level + "_" + raceId, 0);
	}

	public int lastClaimedDailyBonusDayNumber {
		// 0 means no daily race won yet; DailyBonusController lifts it to day 1 with Mathf.Max.
		get { return ObscuredPrefs.GetInt("lastClaimedDailyBonusDayNumber", 0); }
		set { ObscuredPrefs.SetInt("lastClaimedDailyBonusDayNumber", value); }
	}

	public DateTime nextBonusDate {
		// A never-saved date reads as DateTime.MinValue, which is before today, so
		// DailyBonusController reports day 1.
		get { return getDate("nextBonusDate"); }
		set { setDate("nextBonusDate", value); }
	}

	public bool adFree {
		get { return ObscuredPrefs.GetBool("adFree", false); }
		set { ObscuredPrefs.SetBool("adFree", value); }
	}

	public string playerCountry {
		get { return ObscuredPrefs.GetString("playerCountry", string.Empty); }
		set { ObscuredPrefs.SetString("playerCountry", value); }
	}

	public string playerName {
		get { return ObscuredPrefs.GetString("playerName", string.Empty); }
		set { ObscuredPrefs.SetString("playerName", value); }
	}

	public int playerLevel {
		// Levels start at 1; the setter raises levelChanged.
		get { return ObscuredPrefs.GetInt("playerLevel", 1); }
		set {
			ObscuredPrefs.SetInt("playerLevel", value);
			if (levelChanged != null) {
				levelChanged();
			}
		}
	}

	/// <summary>
	/// XP earned within the current level.
	/// </summary>
	public int playerXP {
		get { return ObscuredPrefs.GetInt("playerXP", 0); }
		set {
			ObscuredPrefs.SetInt("playerXP", value);
			// XP changes raise levelChanged too; GameOverController writes the level before the
			// XP, so a level-up raises the event twice.
			if (levelChanged != null) {
				levelChanged();
			}
		}
	}

	public int getMaxXpForLevel(int forLevel) {
		// Each level needs 1000 XP times its number: level 3 takes 3000 XP to finish.
		return 1000 * forLevel;
	}

	/// <summary>
	/// The level with the progress into the next one, e.g. 4.35.
	/// </summary>
	public float level {
		// The float cast keeps the division from truncating: level 4 with 1400 of 4000 XP gives 4
		// + 0.35 = 4.35, where integer division would give 4.
		get { return playerLevel + (float)playerXP / getMaxXpForLevel(playerLevel); }
	}

	/// <summary>
	/// VIP levels start at 1.
	/// </summary>
	public int playerVipLevel {
		get { return ObscuredPrefs.GetInt("playerVipLevel", 1); }
		set {
			ObscuredPrefs.SetInt("playerVipLevel", value);
			if (vipLevelChanged != null) {
				vipLevelChanged();
			}
		}
	}

	/// <summary>
	/// The customizable mode needs VIP level 5.
	/// </summary>
	public bool customizableModeLocked {
		// VIP levels 1 to 4 keep it locked; level 5 and above unlock it.
		get { return playerVipLevel < 5; }
	}

	public int vipPoint {
		get { return ObscuredPrefs.GetInt("vipPoint", 0); }
		set { ObscuredPrefs.SetInt("vipPoint", value); }
	}

	public int getMaxVipPointForVipLevel(int vipLevel) {
		// Each VIP level needs 100 points times its number, e.g. 200 at VIP level 2.
		return 100 * vipLevel;
	}

	public float sfxVolume {
		get { return ObscuredPrefs.GetFloat("sfxVolume", 1f); }
		set {
			ObscuredPrefs.SetFloat("sfxVolume", value);
			if (sfxVolumeChanged != null) {
				sfxVolumeChanged(value);
			}
		}
	}

	public float musicVolume {
		// Unlike sfxVolume, a music volume change raises no event.
		get { return ObscuredPrefs.GetFloat("musicVolume", 1f); }
		set { ObscuredPrefs.SetFloat("musicVolume", value); }
	}

	public bool rejectedSignIn {
		get { return ObscuredPrefs.GetBool("rejectedSignIn", false); }
		set { ObscuredPrefs.SetBool("rejectedSignIn", value); }
	}

	/// <summary>
	/// When the quests were last opened, in seconds since the Unix epoch.
	/// </summary>
	public int featureUsageQuests {
		get { return ObscuredPrefs.GetInt("featureUsageQuests", 0); }
		set { ObscuredPrefs.SetInt("featureUsageQuests", value); }
	}

	public int golds {
		// Golds have no ledger: any change goes straight through this setter.
		get { return ObscuredPrefs.GetInt("golds", 0); }
		set {
			ObscuredPrefs.SetInt("golds", value);
			if (goldsChanged != null) {
				goldsChanged();
			}
		}
	}

	/// <summary>
	/// Every trainer and tutorial flag below defaults to true, so each reads true until code writes
	/// false; the customizable panel's start button does so for its own flag.
	/// </summary>
	public bool shouldDisplayTrainerForScenario {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForScenario", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForScenario", value); }
	}

	public bool shouldDisplayTrainerForMap {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForMap", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForMap", value); }
	}

	public bool shouldDisplayTrainerForFreeMode {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForFreeMode", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForFreeMode", value); }
	}

	public bool shouldDisplayTrainerForPoliceMode {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForPoliceMode", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForPoliceMode", value); }
	}

	public bool shouldDisplayTrainerForCustomizableMode {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForCustomizableMode", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForCustomizableMode", value); }
	}

	public bool shouldDisplayTrainerForOnlineMode {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForOnlineMode", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForOnlineMode", value); }
	}

	public bool shouldDisplayTrainerForPolice {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForPolice", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForPolice", value); }
	}

	public bool shouldDisplayTrainerForUpgrade {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForUpgrade", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForUpgrade", value); }
	}

	public bool shouldDisplayTrainerForFinalRace {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForFinalRace", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForFinalRace", value); }
	}

	public bool shouldDisplayTrainerForTheEnd {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForTheEnd", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForTheEnd", value); }
	}

	public bool shouldDisplayTutorialForControls {
		get { return ObscuredPrefs.GetBool("shouldDisplayTutorialForControls", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTutorialForControls", value); }
	}

	public bool shouldDisplayTutorialForNitro {
		get { return ObscuredPrefs.GetBool("shouldDisplayTutorialForNitro", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTutorialForNitro", value); }
	}

	public bool shouldDisplayTutorialForHighSpeed {
		get { return ObscuredPrefs.GetBool("shouldDisplayTutorialForHighSpeed", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTutorialForHighSpeed", value); }
	}

	public bool shouldDisplayTutorialForFrontLift {
		get { return ObscuredPrefs.GetBool("shouldDisplayTutorialForFrontLift", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTutorialForFrontLift", value); }
	}

	public bool shouldDisplayTrainerForCaseOpen {
		get { return ObscuredPrefs.GetBool("shouldDisplayTrainerForCaseOpen", true); }
		set { ObscuredPrefs.SetBool("shouldDisplayTrainerForCaseOpen", value); }
	}

	public DateTime nextFreeStandardCaseDate {
		// Like every date here, a free case date never saved reads as DateTime.MinValue.
		get { return getDate("nextFreeStandardCaseDate"); }
		set { setDate("nextFreeStandardCaseDate", value); }
	}

	public DateTime nextFreePremiumCaseDate {
		get { return getDate("nextFreePremiumCaseDate"); }
		set { setDate("nextFreePremiumCaseDate", value); }
	}

	/// <summary>
	/// A date never saved is long past.
	/// </summary>
	DateTime getDate(string key) {
		// An absent key returns the empty string, which here stands for no date.
		string saved = ObscuredPrefs.GetString(key, string.Empty);
		// RoundtripKind restores the Kind written by the "o" format, so a saved DateTime.Now reads
		// back as a local time; a stored string that is not a date makes Parse throw.
		return saved.Length == 0 ? DateTime.MinValue : DateTime.Parse(saved, null, System.Globalization.DateTimeStyles.RoundtripKind);
	}

	void setDate(string key, DateTime value) {
		// The "o" format writes the ISO 8601 round-trip form with full ticks and offset,
		// independent of the device culture.
		ObscuredPrefs.SetString(key, value.ToString("o"));
	}

	public int standardCaseOpenCount {
		get { return ObscuredPrefs.GetInt("standardCaseOpenCount", 0); }
		set { ObscuredPrefs.SetInt("standardCaseOpenCount", value); }
	}

	public int premiumCaseOpenCount {
		get { return ObscuredPrefs.GetInt("premiumCaseOpenCount", 0); }
		set { ObscuredPrefs.SetInt("premiumCaseOpenCount", value); }
	}

	public bool isGarageItemPurchased(string carModel, GarageItem item) {
		// One flag per car model, item type and item index, false until written under the same
		// key.
		return ObscuredPrefs.GetBool("garageItem_" + carModel + "_" + item.type + "_" + item.index, false);
	}

	public string referrer {
		get { return ObscuredPrefs.GetString("referrer", string.Empty); }
		set { ObscuredPrefs.SetString("referrer", value); }
	}

	public string pushToken {
		get { return ObscuredPrefs.GetString("pushToken", string.Empty); }
		set { ObscuredPrefs.SetString("pushToken", value); }
	}

	public int coins {
		// The raw setter records no transaction; addCoins and removeCoins change coins through it
		// and also log the amount.
		get { return ObscuredPrefs.GetInt("coins", 0); }
		set {
			ObscuredPrefs.SetInt("coins", value);
			if (coinsChanged != null) {
				coinsChanged();
			}
		}
	}

	public int tickets {
		get { return ObscuredPrefs.GetInt("tickets", 0); }
		set {
			ObscuredPrefs.SetInt("tickets", value);
			if (ticketsChanged != null) {
				ticketsChanged();
			}
		}
	}

	/// <summary>
	/// Each coin movement is kept in a saved ledger of StoredTransaction records with its type.
	/// </summary>
	public void addCoins(int amount, CoinTransactionType type) {
		// The compound assignment reads the saved value, adds and writes it back through the
		// setter, which raises coinsChanged before the ledger entry is stored.
		coins += amount;
		storeTransaction(type, amount);
	}

	public void removeCoins(int amount, CoinTransactionType type) {
		coins -= amount;
		// The ledger keeps a removal as a negative amount: removing 50 logs -50.
		storeTransaction(type, -amount);
	}

	void storeTransaction(CoinTransactionType type, int amount) {
		// The whole ledger is parsed and written back on every transaction; with no saved ledger
		// the empty string deserializes to null and a new list starts.
		List<StoredTransaction> transactions = JsonConvert.DeserializeObject<List<StoredTransaction>>(ObscuredPrefs.GetString("coinTransactions", string.Empty)) ?? new List<StoredTransaction>();
		// The entry's time is the device's local time.
		transactions.Add(new StoredTransaction() { transactionType = type, date = DateTime.Now, coins = amount });
		ObscuredPrefs.SetString("coinTransactions", JsonConvert.SerializeObject(transactions));
	}

	/// <summary>
	/// The store's price text for a SKU, or null while the store knows no such item.
	/// </summary>
	public string getPriceOf(string sku) {
		StoreItem item = ApplicationController.getSKUInfo(sku);
		if (item == null) {
			return null;
		}
		// Two decimals with the currency code, e.g. 4.99 and USD give "4.99 USD"; the decimal mark
		// follows the current culture.
		return item.price.ToString("0.00") + " " + item.currencyCode;
	}
}
