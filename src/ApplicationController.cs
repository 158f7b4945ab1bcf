/*
 * Runs app-wide startup and routes callbacks that arrive from outside the scene. The first
 * instance persists across scenes and calls syncedData.Init in Awake. On the first Start in the
 * process it applies the quality level, frame rate and launch count. Push payloads, referrers and
 * push tokens come in through public methods; referrers and tokens are stored on DataController
 * and then trigger a user sync. StoreData looks up gold and ticket packs and fills in prices from
 * DataController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;
using Newtonsoft.Json;


public class ApplicationController : MonoBehaviour
{
	public static GameType currentGameType = GameType.Racing;

	public SyncedData syncedData;
	public StoreData storedata;
	public CountryData[] countries;

	public GameObject menuSoundControllerPrefab;

	public static event profileChangedDelegate profileChanged;
	public delegate void profileChangedDelegate();

	public static bool shouldForwardToRooms;
	public static bool shouldForwardToStore;
	public static bool shouldForwardToRaces;
	public static bool shouldForwardToMap;
   
    public static bool shouldForwardToGarage;
	public static bool didInitExecute = false;
	public static bool inventoryReady = false;
	public static LevelType currentLevelType;
	public static WeatherType currentWeatherType;
	public static LaneType currentLaneType;
	public static float lastAuthenticationAttempt = 0f;
	public static event pricesChangedDelegate pricesChanged;
	public delegate void pricesChangedDelegate();

	public static List<StoreItem> storeItems;
	public static Texture2D playerImageTexture;
	public static bool isLoggedIn;
	public static bool isFirstLaunch = false;


	/// <summary>
	/// A public static field set only in Awake. Unlike the other singletons here it is not filled
	/// by a search, so it stays null until Awake runs.
	/// </summary>
	public static ApplicationController instance;

	void Awake() {
		// Any later copy destroys itself; the surviving object keeps instance and its syncedData.
		if (instance) {
			DestroyObject(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;
			syncedData.Init();
			settingsReady();
		}
	}

	void Start() {
		// didInitExecute is static, so init runs once per process even if another
		// ApplicationController reaches Start.
		if (!didInitExecute) {
			didInitExecute = true;
			init();
		}
	}

	void OnEnable() {
		// Paired with the removal in OnDisable, so a disabled object receives no skusChanged
		// calls.
		SyncedData.skusChanged += queryInventory;
	}

	void OnDisable() {
		SyncedData.skusChanged -= queryInventory;
	}

    private void trackFailedPurchase(string message, int i)
    {
    }

    public static void userProfileChanged(){
		if (profileChanged != null) {
			profileChanged();
		}
	}

	void queryInventory() {
		if (syncedData.skus.Count > 0) {
		}
	}

	public static StoreItem getSKUInfo(string sku) {
		// Returns null when the store list is not loaded yet or holds no item with that sku.
		if (storeItems != null && storeItems.Exists(i => i.sku == sku)) {
			return storeItems.Find(i => i.sku == sku);
		} else {
			return null;
		}


	}

	public bool checkIfInventoryReady() {
		if (inventoryReady) {
			return true;
		}
		return false;
	}


	void settingsReady() {
	}

	void firstLaunch(){
		isFirstLaunch = true;
		Debug.Log("FIRST_LAUNCH");
	}

	public static void displayBanner(){
		if (DataController.instance.adFree) {
			return;
		}
	}

	public static void hideBanner(){
	}

	public static void cacheInterstitial(){
		if (DataController.instance.adFree) {
			return;
		}

	}

	public static void displayInterstitial(){
		if (DataController.instance.adFree) {
			return;
		}
	}

	public CountryData getCountryFromCode(string code) {
		foreach (var country in countries) {
			if (country.code == code) {
				return country;
			}
		}
		return null;
	}

	void init() {

		QualitySettings.SetQualityLevel(DataController.instance.qualityLevel);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// A persisted count; it equals 1 only on the first launch, which triggers firstLaunch.
		DataController.launchCount++;

		if (DataController.launchCount == 1) {
			firstLaunch();
		}

		// Quality level 0 caps the frame rate at 30; any higher level targets 60.
		if (DataController.instance.qualityLevel > 0) {
			Application.targetFrameRate = 60;
		} else {
			Application.targetFrameRate = 30;
		}
		registerForPushNotifications();

		setupLocalNotifications();
		queryInventory();
	}

	void openedFromNotification(string extraData) {
		
	}

	void setupLocalNotifications() {
       
	}

	public void pushNotificationReceived(string jsonData) {
		
		Dictionary<string, object> data = Extensions.dictionaryFromJson(jsonData);

		// Each key is handled on its own, so one payload can grant tickets, coins and a car and
		// show a popup for each.
		if (data.ContainsKey("freeTicket")) {
			// Convert.ToInt32 throws on a non-numeric value, which stops the remaining keys from
			// being handled.
			int ticketAmount = Convert.ToInt32(data["freeTicket"]);
			DataController.instance.tickets += ticketAmount;
			// The translated text carries a " % 1" placeholder, which is replaced with the ticket
			// amount.
			PopupController.display(LocalizationManager.GetTranslation("congratulations"), LocalizationManager.GetTranslation("pushfreeticket").Replace(" % 1", ticketAmount.ToString()));
			PopupController.addButton(LocalizationManager.GetTranslation("ok"));
		}

		if (data.ContainsKey("freeCoin")) {
			int coinAmount = Convert.ToInt32(data["freeCoin"]);
			DataController.instance.addCoins(coinAmount, CoinTransactionType.PUSH);
			PopupController.display(LocalizationManager.GetTranslation("congratulations"), LocalizationManager.GetTranslation("coinsadded"));
			PopupController.addButton(LocalizationManager.GetTranslation("ok"));
		}

		// A free car needs both keys; freeDuration is given in seconds.
		if (data.ContainsKey("freeCar") && data.ContainsKey("freeDuration")) {
			string carModel = (string)data["freeCar"];
			int freeDuration = Convert.ToInt32(data["freeDuration"]);
			int currentTimeStamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
			// For 7200 s received at stamp T, the car is free until T + 7200 and the popup shows 2
			// hours.
			int freeUntil = freeDuration + currentTimeStamp;
			int freeDurationHour = Mathf.RoundToInt(freeDuration / 3600f);
			AllCarsController.instance.SetCarFreeUntil(carModel, freeUntil);
			FreeCarPopupController.display(carModel, freeDurationHour);
		}
	}

	public void referrerReceived(string referrer) {
		DataController.instance.referrer = referrer;
		syncedData.SyncWithWeb(SyncType.USER);
	}

	public void pushRegistrationComplete(string token) {
		DataController.instance.pushToken = token;
		syncedData.SyncWithWeb(SyncType.USER);
	}

	void registerForPushNotifications() {
		if (!DataController.instance.pushToken.Equals(string.Empty) && Application.platform == RuntimePlatform.IPhonePlayer) {
			return;
		}
	}
}

[System.Serializable]
public class StoreData {
	public List<GoldPackData> goldPacks;
	public List<TicketPackData> ticketPacks;

	/// <summary>
	/// Matches by sku. When DataController has a price for it, that price overwrites the price on
	/// the pack held in goldPacks itself. Returns null if no pack matches.
	/// </summary>
	public GoldPackData getGoldPackWithID(string id) {
		GoldPackData goldToReturn = null;
		if (goldPacks.Exists(i => i.sku == id)) {
			goldToReturn = goldPacks.Find(i => i.sku == id);
			if (DataController.instance.getPriceOf(goldToReturn.sku) != null) {
				goldToReturn.price = DataController.instance.getPriceOf(goldToReturn.sku);
			}
		}
		return goldToReturn;
	}

	/// <summary>
	/// Works like getGoldPackWithID but is keyed by id.
	/// </summary>
	public TicketPackData getTicketPackWithID(string id) {
		TicketPackData ticketToReturn = null;
		if (ticketPacks.Exists(i => i.id == id)) {
			ticketToReturn = ticketPacks.Find(i => i.id == id);
			if (DataController.instance.getPriceOf(ticketToReturn.id) != null) {
				ticketToReturn.price = DataController.instance.getPriceOf(ticketToReturn.id);
			}
		}
		return ticketToReturn;
	}
}

/// <summary>
/// One entry of storeItems, found by sku in getSKUInfo.
/// </summary>
public class StoreItem {
	public string name;
	public string sku;
	public double price;
	public string currencyCode;
  
}

[Serializable]
public class GoldPackData {
	public string sku;
	public int golds;
	public int discount;
	public int vipPoint;
	/// <summary>
	/// Kept as a string and replaced by getGoldPackWithID when DataController has a price.
	/// </summary>
	public string price;
	public bool adFree;
    
}

[Serializable]
public class TicketPackData {
	public string id;
	public int ticket;
	public int discount;
	public int vipPoint;
	public string price;
	public bool adFree;
    
}
