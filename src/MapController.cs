/*
 * Drives the map menu: picking a map, a game mode, a weather, a race point or an online room, and
 * then leaving for the game scene. Toggle handlers (buttonMapClicked, buttonModeClicked,
 * buttonRaceClicked, buttonWeatherClicked) write the choice into the shared static state of
 * ApplicationController, DataController and RacingController, then redraw the matching popup.
 * currentMap and currentMapId pick which LevelData, race points and weather list are used, so each
 * map change must run showCurrentMap before any popup is filled. Update eases the horizontal
 * scroll toward mapScrollPos, which the scroll helpers set. OnEnable and OnDisable tie the screen
 * to VIP-level, localization and multiplayer events.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System;

public class MapController : MonoBehaviour {

	public GameObject containerGO;
	public Material desaturatedLevelMaterial;
	/// <summary>
	/// Map data indexed by currentMapId; getCurrentMapId assumes Forest, Desert, Winter and City
	/// sit at indexes 0 to 3, while showCurrentMap finds the index by matching each racePoints
	/// object's name to the map name.
	/// </summary>
	public LevelData[] levels;

	[HideInInspector]
	public int currentMapId;

	/// <summary>
	/// Map currently shown. It is first read from DataController.selectedLevel and then replaced by
	/// each map toggle click.
	/// </summary>
	private LevelType currentMap;

	[Header ("Map")]
	public GameObject modesContainer;
	public ScrollRect mapScroll;
	public RectTransform mapRing;
	public Image mapGarageButton;
	public GameObject mapGarageUpgrade;
	public Image mapImage;
	public Text mapTitle;
	public Image mapBossPhoto;
	public Image mapBossBg;
	public Slider mapRacesProgress;
    public Toggle[] mapToggles;

    public Image freeModeIcon;
    public Image policeModeIcon;
    public Image onlineModeIcon;
    public Image caseOpenIcon;
    public Image customizableModeIcon;

    [Header ("Game Modes")]
	public Toggle racesToggle;
    public Toggle dailyToggle;
    public Toggle missionsToggle;
	public Toggle policeToggle;
    public Toggle onlineToggle;
    public Toggle customizableToggle;

	[Header ("Popups")]
	public GameObject racesContainer;
	public GameObject weathersContainer;
    public GameObject onlineContainer;
    public GameObject dailyContainer;
    public GameObject customizableContainer;
    public Text customizableVipLock;
    
    [Header ("Races Popup")]
	public Image racesBossPhoto;
	public Image racesBossBg;
	public Text racesTitle;
	public Text racesProgress;
	public Text racesMessage;

    [Header ("Race Info Popup")]
	public GameObject raceInfoContainer;
	public GameObject iconsContainer;
	public Image raceIcon;
	public Image raceIconBg;
	public Text raceMode;
	public Text raceComment;
	/// <summary>
	/// racerBg and racerPhoto are indexed up to 2 by the fixed three-slot loop in
	/// setCurrentRaceInfo, so each needs at least three entries.
	/// </summary>
	public Image[] racerBg;
	public Image[] racerPhoto;
	public Text bossName;
	public Image bossBg;
	public Image bossPhoto;
	public Image bossStars;
	public GameObject timedBg;
	public Text timedLabel;

	/// <summary>
	/// Icons looked up by child name under iconsContainer in Init and switched on or off per race
	/// in setCurrentRaceInfo.
	/// </summary>
	private GameObject iconNight;
	private GameObject iconEvening;
	private GameObject iconDay;
	private GameObject iconSunny;
	private GameObject iconSnow;
	private GameObject iconRain;
	private GameObject iconPolice;
	private GameObject iconNoPolice;
	private GameObject iconTraffic;
	private GameObject iconNoTraffic;
	
	public Slider difficultyBar;
	public Text distanceLabel;
	public Text distance;
	public Text prizeCoin;
    public Text bonusComment;
    public Text bonusCoin;
	public GameObject raceLocked;
	public GameObject raceDone;
	public GameObject raceButton;
	public Image raceButtonBg;

	[Header ("Room Info Popup")]
	public GameObject roomInfoContainer;
	public GameObject searchingGO;
	public GameObject roomGO;
	public GameObject roomLockGO;
    public GameObject vipLockGO;
	public GameObject findButtonGO;
	public Image onlineBg;
	public Image roomBg;
	public Text roomTitle;
	public Text roomOnline;
	public Text roomPrize;	
	public Text roomDistance;
	public Text roomLockedLabel;

	[Header ("Weathers Popup")]
	public WeatherUI[] weathers;
	public GameObject weatherBuyButton;
	public GameObject weatherNextButton;
	//weather item sprites
	public Sprite weatherScoreSprite;
	public Sprite weatherCoinSprite;
	public Text weatherTitle;
	public Text weatherComment;

	[Header ("Sprites")]
	public Sprite raceNormalSprite;
	public Sprite raceNoNitroSprite;
	public Sprite raceNoTrafficSprite;
	public Sprite raceNoCrashSprite;
	public Sprite raceTimedSprite;
	public Sprite raceEliminationSprite;
	public Sprite raceBossSprite;
	public Sprite buttonRedSprite;
	public Sprite buttonYellowSprite;

	/// <summary>
	/// Guards Init so display can run before Start without doing the lookups twice.
	/// </summary>
	bool isInit;

	private static MapController _instance;
    /// <summary>
    /// Target for the eased scroll in Update, on the 0 to 1 scale of horizontalNormalizedPosition;
    /// -1 means no scroll is running.
    /// </summary>
    private float mapScrollPos = -1f;

    /// <summary>
    /// Returns the instance registered in Start, or else searches the scene once and caches what it
    /// finds, which is null if no MapController exists.
    /// </summary>
    public static MapController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MapController>() as MapController;
			}
			return _instance;
		}
	}

    void Start()
    {
        _instance = this;
        Init();
    }

    /// <summary>
    /// Copies the saved level and game type into the live state and caches the icon children.
    /// GetChild.Object resolves them by name, so renaming a child under iconsContainer breaks the
    /// matching icon.
    /// </summary>
    void Init()
    {
        currentMap = DataController.instance.selectedLevel;

        iconNight = GetChild.Object(iconsContainer, "night");
        iconEvening = GetChild.Object(iconsContainer, "evening");
        iconDay = GetChild.Object(iconsContainer, "day");
        iconSunny = GetChild.Object(iconsContainer, "sunny");
        iconSnow = GetChild.Object(iconsContainer, "snow");
        iconRain = GetChild.Object(iconsContainer, "rain");
        iconPolice = GetChild.Object(iconsContainer, "police");
        iconNoPolice = GetChild.Object(iconsContainer, "noPolice");
        iconTraffic = GetChild.Object(iconsContainer, "traffic");
        iconNoTraffic = GetChild.Object(iconsContainer, "noTraffic");

        ApplicationController.currentGameType = DataController.instance.selectedGameType;

        updateVipLockLabel();

        isInit = true;
    }

    void updateVipLockLabel() {
        // Fills the "{0}" placeholder of the translated text with a fixed value; it is subscribed
        // to the localize event so the label follows language changes.
        customizableVipLock.text = LocalizationManager.GetTranslation("requirevip").Replace("{0}", "5");
    }

    /// <summary>
    /// Each frame moves the scroll a share of the gap to the target: at 60 fps the factor is about
    /// 0.083, so a gap of 0.5 drops to about 0.46. Once the gap is below 0.001 the target is
    /// cleared, and the user can drag freely again.
    /// </summary>
    void Update() {
        if (mapScrollPos > -1) {
            mapScroll.horizontalNormalizedPosition = Mathf.Lerp(mapScroll.horizontalNormalizedPosition, mapScrollPos, Time.deltaTime * 5f);
            if (Mathf.Abs(mapScroll.horizontalNormalizedPosition - mapScrollPos) < 0.001f) {
                mapScrollPos = -1;
            }
        }
    }

	/// <summary>
	/// Opens the map screen. With gotoRaces it jumps to the race list of the gang in play,
	/// otherwise it may show one onboarding trainer. The map toggle is then selected so the map,
	/// mode and weathers get redrawn.
	/// </summary>
	public void display (bool gotoRaces = false) {
        MenuController.menuState = MenuState.MAP;
        containerGO.SetActive (true);
		if (!isInit) {
			Init();
        }
        if (gotoRaces) {
            // When the current gang has finished every race (lastRaceId at or past races.Length),
            // the screen moves on to the next map in the order Forest, Desert, Winter, City. If
            // that map's gang has not started (lastRaceId below 0), the new-map trainer is shown
            // instead of jumping to the race list.
            if (RacingController.instance.currentGang.levelType == LevelType.Forest && RacingController.instance.currentGang.lastRaceId >= RacingController.instance.currentGang.races.Length) {
                currentMap = LevelType.Desert;
                if (RacingController.instance.gangsRaces[1].lastRaceId < 0) {
                    gotoRaces = false;
                    TrainerController.display(TrainingTypes.NewMap);
                }
            }
            else if (RacingController.instance.currentGang.levelType == LevelType.Desert && RacingController.instance.currentGang.lastRaceId >= RacingController.instance.currentGang.races.Length) {
                currentMap = LevelType.Winter;
                if (RacingController.instance.gangsRaces[2].lastRaceId < 0) {
                    gotoRaces = false;
                    TrainerController.display(TrainingTypes.NewMap);
                }
            }
            else if (RacingController.instance.currentGang.levelType == LevelType.Winter && RacingController.instance.currentGang.lastRaceId >= RacingController.instance.currentGang.races.Length) {
                currentMap = LevelType.City;
                if (RacingController.instance.gangsRaces[3].lastRaceId < 0) {
                    gotoRaces = false;
                    TrainerController.display(TrainingTypes.NewMap);
                }
            }
            // Saves the map that is chosen, which may be the advanced one, so later screens open
            // on it.
            DataController.instance.selectedLevel = currentMap;
        }
        else if (DataController.instance.shouldDisplayTrainerForCaseOpen && DataController.playCount > 4) {
            TrainerController.display(TrainingTypes.CaseOpen, caseOpenIcon);
        }
        else if (DataController.instance.shouldDisplayTrainerForOnlineMode && DataController.playCount > 8 && ApplicationController.instance.syncedData.multiplayerEnabled) {
            TrainerController.display(TrainingTypes.OnlineMode, onlineModeIcon);
        }
        else if (DataController.instance.shouldDisplayTrainerForPoliceMode && DataController.playCount > 12) {
            TrainerController.display(TrainingTypes.PoliceMode, policeModeIcon);
        }
        else if (DataController.instance.shouldDisplayTrainerForFreeMode && DataController.playCount > 16) {
            TrainerController.display(TrainingTypes.FreeMode, freeModeIcon);
        }
        else if (DataController.instance.shouldDisplayTrainerForCustomizableMode && DataController.playCount > 20) {
            TrainerController.display(TrainingTypes.CustomizableMode, customizableModeIcon);
        }

        // Maps currentMap to its index so the right toggle can be selected below; a map type
        // outside the four cases leaves the old index.
        getCurrentMapId() ;
        // Unity's Toggle raises its change event only when the value changes, so a toggle that is
        // already on gets its handler called directly to force the redraw.
        if (mapToggles[currentMapId].isOn) {
            buttonMapClicked(mapToggles[currentMapId].gameObject);
        }
        else {
            mapToggles[currentMapId].isOn = true;
        }

        // Race-list jump and map trainer exclude each other; the map trainer only shows when no
        // jump was requested or the jump was dropped above.
        if (gotoRaces) {
            scrollToRaceList();
        }
        else if (DataController.instance.shouldDisplayTrainerForMap) {
            TrainerController.display(TrainingTypes.Map, mapBossBg, 100);
        }
    }

	public void hide () {
        // A running matchmaking search is cancelled first so it cannot find a game after the
        // screen has closed.
        if (MultiplayerConnection.isSearching) {
            buttonCancelSearchClicked();
        }
		containerGO.SetActive (false);
	}

    /// <summary>
    /// Sets the index without changing currentMap; only the map sprite is swapped.
    /// </summary>
    public void setCurrentMapId(int id)
    {
        currentMapId = id;
        mapImage.sprite = levels[currentMapId].mapSprite;
    }

    /// <summary>
    /// Only the four listed map types change the index.
    /// </summary>
    public void getCurrentMapId() {
        if (currentMap == LevelType.City)
        {
            currentMapId = 3;
        }
        else if (currentMap == LevelType.Winter)
        {                    
            currentMapId = 2;
        }
        else if (currentMap == LevelType.Desert)
        {                  
            currentMapId = 1;
        }
        else if (currentMap == LevelType.Forest)
        {
            currentMapId = 0;
        }
    }

	/// <summary>
	/// Switches on only the race points whose object name equals the map name and takes their index
	/// as currentMapId, then points RacingController at that gang. Races and weathers are refreshed
	/// only after that, because both read currentMapId and the current gang.
	/// </summary>
	void showCurrentMap () {
        for (int i = 0; i < levels.Length; i++)
        {
			if (levels[i].racePoints.name == currentMap.ToString() ) {
				levels[i].racePoints.SetActive(true);
                currentMapId = i;
            }
            else {
				levels[i].racePoints.SetActive(false);
            }
        }

        RacingController.instance.setCurrentGang(currentMapId);
   
		mapTitle.text = LocalizationManager.GetTranslation ( currentMap.ToString().ToLower() );

		refreshMapRaces ();

        updateWeathers();

        // Selects the mode toggle that matches the live game type; Racing and any other type fall
        // through to the races toggle.
        if (ApplicationController.currentGameType == GameType.Missions) {
            missionsToggle.isOn = true;
        }
        else if (ApplicationController.currentGameType == GameType.Police) {
            policeToggle.isOn = true;
        }
        else if (ApplicationController.currentGameType == GameType.Customizable) {
            customizableToggle.isOn = true;
        }
        else if (ApplicationController.currentGameType == GameType.Multiplayer) {
            onlineToggle.isOn = true;
        }
        else {
            racesToggle.isOn = true;
        }
    }

	/// <summary>
	/// Colours every race point of the current map by how far its gang has come, sets each point's
	/// mode icon, and for the boss point also fills the map header and races popup with the boss
	/// photo and progress.
	/// </summary>
	void refreshMapRaces () {
        // Parks the ring off view; it only comes back if a point below matches lastRaceId.
        mapRing.anchoredPosition = new Vector2 (0f, 1000f);
        int racePointCount =  levels[currentMapId].racePoints.transform.childCount;

        for (int i = 0; i < racePointCount; i++)
        {
            GameObject go = levels[currentMapId].racePoints.transform.GetChild(i).gameObject;
            // Only children tagged "Race" are race points, and their names must parse as integer
            // race ids, since Int32.Parse throws on any other name.
            if (go.tag == "Race")
            {
                int raceId = Int32.Parse(go.name);
                RaceData tempRaceData = RacingController.instance.getRaceData(raceId);
                if (tempRaceData != null) {
                    Image bg = GetChild.Image(go, "bg");
                    Image selected = GetChild.Image(go, "selected");
                    Image line = GetChild.Image(go, "line");

                    // With lastRaceId 3, for example, points 0 to 2 are done, point 3 is current
                    // and holds the ring, and points 4 and up are locked.
                    if (RacingController.instance.currentGang.lastRaceId < raceId) {
                        bg.color = GameColors.racePointLocked;
                        selected.color = GameColors.racePointLocked;
                        line.color = GameColors.racePointLine;
                    } else if (RacingController.instance.currentGang.lastRaceId == raceId) {
                        bg.color = GameColors.racePointCurrent;
                        selected.color = GameColors.racePointCurrent;
                        mapRing.anchoredPosition = go.GetComponent<RectTransform>().anchoredPosition;
                        line.color = GameColors.racePointLine;
                    } else {
                        bg.color = GameColors.racePointDone;
                        selected.color = GameColors.racePointDone;
                        line.color = GameColors.racePointDone;
                    }

                    Image raceIcon = GetChild.Image(go, "icon");
                    // RaceMode.Nitro uses raceNoNitroSprite, the same pairing used in
                    // setCurrentRaceInfo.
                    if (tempRaceData.raceMode == RaceMode.Nitro) {
                        raceIcon.sprite = raceNoNitroSprite;
                    } else if (tempRaceData.raceMode == RaceMode.NoCrash) {
                        raceIcon.sprite = raceNoCrashSprite;
                    } else if (tempRaceData.raceMode == RaceMode.NoTraffic) {
                        raceIcon.sprite = raceNoTrafficSprite;
                    } else if (tempRaceData.raceMode == RaceMode.Timed) {
                        raceIcon.sprite = raceTimedSprite;
                    } else if (tempRaceData.raceMode == RaceMode.Elimination) {
                        raceIcon.sprite = raceEliminationSprite;
                    } else if (tempRaceData.raceMode == RaceMode.Boss) {

                        RacerData bossData = (RacingController.instance.getRacerDataFromName(tempRaceData.racers[0]));

                        //son boss farklı
                        if (RacingController.instance.currentGang.levelType == LevelType.City && RacingController.instance.currentGang.lastRaceId == RacingController.instance.currentGang.races.Length) {
                            bossData = RacingController.instance.getRacerDataFromName(RacerLabels.Player);
                        }

                        Image raceBossPhoto = GetChild.Image(go, "mask", "avatar");
                        raceBossPhoto.sprite = bossData.avatar.avatar;
                        raceBossPhoto.SetNativeSize();

                        mapBossPhoto.sprite = bossData.avatar.avatar;
                        mapBossPhoto.SetNativeSize();
                        racesBossPhoto.sprite = bossData.avatar.avatar;
                        racesBossPhoto.SetNativeSize();
                        racesBossBg.sprite = levels[currentMapId].mapBossBgSprite;
                        onlineBg.sprite = levels[currentMapId].mapBossBgSprite;
                        roomBg.sprite = levels[currentMapId].mapBossBgSprite;
                        racesTitle.text = LocalizationManager.GetTranslation(RacingController.instance.currentGang.levelType.ToString().ToLower() + "CrewName");


                        // The avatar named "avatar20" is drawn in black until the gang reaches its
                        // last race: with 10 races, a lastRaceId of 8 gives black and 9 gives
                        // white.
                        if (bossData.avatar.avatar.name == "avatar20" && RacingController.instance.currentGang.lastRaceId < RacingController.instance.currentGang.races.Length - 1) {
                            raceBossPhoto.color = Color.black;
                            mapBossPhoto.color = Color.black;
                            racesBossPhoto.color = Color.black;
                        }
                        else {
                            raceBossPhoto.color = Color.white;
                            mapBossPhoto.color = Color.white;
                            racesBossPhoto.color = Color.white;
                        }

                        if (RacingController.instance.currentGang.lastRaceId > 0) {
                            // Progress is races cleared over races in the gang: lastRaceId 3 of 10
                            // gives 0.3 on the slider and "%30". Any value of 0 or below shows
                            // zero.
                            float progress = ( (float) RacingController.instance.currentGang.lastRaceId / (float) RacingController.instance.currentGang.races.Length);
                            mapRacesProgress.value = progress;
                            racesProgress.text = "%" + (int)(progress * 100);
                        }
                        else {
                            mapRacesProgress.value = 0;
                            racesProgress.text = "%0";
                        }
                    } else {
                        raceIcon.sprite = raceNormalSprite;
                    }
                    raceIcon.SetNativeSize();
                }
            }
        }
	}

	public void buttonMapClicked (GameObject mapButtonObj) {
        // Toggle groups also raise the change event when a toggle turns off; only the toggle being
        // turned on acts.
        if (mapButtonObj.GetComponent<Toggle>().isOn)
        {
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            // The button's object name must match a LevelType name, ignoring case, or Enum.Parse
            // throws.
            currentMap = (LevelType)Enum.Parse(typeof(LevelType), mapButtonObj.name, true);
            ApplicationController.currentLevelType = currentMap;
            DataController.instance.selectedLevel = currentMap;
            // A search started for the old map is cancelled before the map changes.
            if (MultiplayerConnection.isSearching) {
                buttonCancelSearchClicked();
            }
            showCurrentMap();
            scrollToModes();
        }
	}

	/// <summary>
	/// Closes every mode popup, opens the one named by the button, and makes that mode the live
	/// game type.
	/// </summary>
	public void buttonModeClicked (GameObject modeButtonObj) {
        if (modeButtonObj.GetComponent<Toggle>().isOn)
        {
            MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            hideAllModeInfo();
            showModeInfo(modeButtonObj.name);
            // For a locked Customizable mode, showModeInfo does not update selectedGameType, so
            // this line is what makes Customizable the live type. The "Daily" button leaves it as
            // showModeInfo set it.
            if (modeButtonObj.name != "Daily") {
                ApplicationController.currentGameType = gameTypeFromName(modeButtonObj.name);
            }
        }
    }

	public void buttonWeatherClicked (Toggle weatherButtonObj) {
        if (weatherButtonObj.GetComponent<Toggle>().isOn)
        {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            WeatherType tempWeather = weatherTypeFromName(weatherButtonObj.name);
            // The tapped weather becomes current even when it is locked, so buttonBuyWeather knows
            // which one to buy; only an unlocked weather is saved as the map's selection.
            ApplicationController.currentWeatherType = tempWeather;
            if (weatherForLevel(tempWeather).isUnlocked)
            {
                DataController.instance.setSelectedWeatherForLevel(currentMap, ApplicationController.currentWeatherType);
                weatherNextButton.SetActive(true);
                weatherBuyButton.SetActive(false);
            }
            else
            {
				weatherNextButton.SetActive(false);
                weatherBuyButton.SetActive(true);
            }
        }
	}

	public void buttonRaceClicked (GameObject raceObj) {
        if (raceObj.GetComponent<Toggle>().isOn)
        {
			MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
            RacingController.instance.currentRacingType = RacingType.NormalRacing;
            // The race id comes from the race point's object name and must be set before
            // setCurrentRaceInfo, which reads RacingController.currentRace.
            RacingController.instance.currentGang.currentRaceId = Int32.Parse(raceObj.name);
            setCurrentRaceInfo();
            scrollToRacePoint(raceObj);
        }
	}

	/// <summary>
	/// Buys the weather held in currentWeatherType for the current map when coins cover its price,
	/// then saves it as selected and redraws the weather cards. When coins fall short, a popup
	/// offers to open the gold store.
	/// </summary>
	public void buttonBuyWeather () {
		
		LevelWeatherData selectedWeather = weatherForLevel( ApplicationController.currentWeatherType );
		if (DataController.instance.coins >= selectedWeather.price) {
			DataController.instance.removeCoins(selectedWeather.price, CoinTransactionType.LEVELPURCHASE);
			DataController.instance.unlockWeatherForLevel(currentMap, selectedWeather.type);
			DataController.instance.setSelectedWeatherForLevel(currentMap, ApplicationController.currentWeatherType);
			updateWeathers ();
			MenuSoundController.instance.playFromPool(AudioType.UI_PURCHASE);
		}else {
			PopupController.display(LocalizationManager.GetTranslation("warning"), LocalizationManager.GetTranslation("notenoughcoinsforitem"));
			PopupController.addButton(LocalizationManager.GetTranslation("no"), null, PopupButtonColor.GRAY);
			PopupController.addButton(LocalizationManager.GetTranslation("yes"), delegate {ShopManager.instance.Display(StoreTypes.Gold);}, PopupButtonColor.YELLOW);
		}
	}

	/// <summary>
	/// Shared teardown before a scene load: hides this screen and the top menu, shows the loading
	/// screen and stops the menu music.
	/// </summary>
	private void hideMenu (bool isRace) {
		hide ();
		TopMenuController.instance.Hide ();
		LoadingController.instance.display (isRace);
		MenuSoundController.stopMenuMusic();
	}

	/// <summary>
	/// Saves the chosen mode and starts it. Customizable opens the customize screen instead of
	/// loading a scene, and the other modes clear their onboarding flag first.
	/// </summary>
	public void gotoGame () {
        DataController.instance.selectedGameType = ApplicationController.currentGameType;

        if (ApplicationController.currentGameType == GameType.Customizable)
        {
            CustomizeUIController.instance.display();
        }
        else {
            if (ApplicationController.currentGameType == GameType.Missions)
            {
                // Missions clears the free-mode flag, the one display uses for the trainer on
                // freeModeIcon.
                DataController.instance.shouldDisplayTrainerForFreeMode = false;
            }
            else if (ApplicationController.currentGameType == GameType.Police)
            {
                DataController.instance.shouldDisplayTrainerForPoliceMode = false;
            }
            else if (ApplicationController.currentGameType == GameType.Multiplayer)
            {
                DataController.instance.shouldDisplayTrainerForOnlineMode = false;
            }

            hideMenu(false);
            ApplicationController.currentLaneType = LaneType.Oneway;
            LoadingController.instance.display(false);
            // Non-race modes load the game scene right away, while the race paths wait two seconds
            // through loadSceneDelayed.
            UnityEngine.SceneManagement.SceneManager.LoadScene("game");
        }
	}

	/// <summary>
	/// Fills the live level, weather and lane state from the gang and race in play before the
	/// delayed scene load, so the game scene starts with them.
	/// </summary>
	public void gotoRace() {
        hideMenu(true);
        RacingController.instance.currentRacingType = RacingType.NormalRacing;
        DataController.instance.selectedGameType = GameType.Racing;
        ApplicationController.currentGameType = GameType.Racing;
        ApplicationController.currentLevelType = RacingController.instance.currentGang.levelType;
		ApplicationController.currentWeatherType = RacingController.instance.currentRace.weatherType;
		ApplicationController.currentLaneType = LaneType.Oneway;
		// Invoke finds the method by its name string, so renaming loadSceneDelayed breaks this
		// call without a compile error.
		Invoke ("loadSceneDelayed", 2);
	}

	public void gotoDailyRace() {
        // Same as gotoRace, but in daily mode and with the current bonus day copied into
        // RacingController first.
        RacingController.instance.currentBonusDay = DailyBonusController.currentBonusDay;
        RacingController.instance.currentRacingType = RacingType.DailyRacing;
        DataController.instance.selectedGameType = GameType.Racing;
        hideMenu(true);
        ApplicationController.currentGameType = GameType.Racing;
        ApplicationController.currentLevelType = RacingController.instance.currentGang.levelType;
        ApplicationController.currentWeatherType = RacingController.instance.currentRace.weatherType;
        ApplicationController.currentLaneType = LaneType.Oneway;
        Invoke("loadSceneDelayed", 2);
    }

    public void tryCustomizableMode() {
        CustomizeUIController.instance.display();
    }

    private void loadSceneDelayed () {
		UnityEngine.SceneManagement.SceneManager.LoadScene ("game");
	}

	public void buttonBackClicked () {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // From a race or room detail panel, Back returns to the mode panel; from anywhere else it
        // leaves for the home screen.
        if (raceInfoContainer.activeSelf || roomInfoContainer.activeSelf ) {
            scrollToModes(true);
        } else {
			hide ();
			MenuController.instance.DisplayScreen(MenuState.HOME, true, StoreTypes.Cases);
        }
	}

    /// <summary>
    /// Selects the race point of the gang's next race. Clamping keeps the id a real point:
    /// lastRaceId -1 gives 0, and 10 in a 10-race gang gives 9.
    /// </summary>
    public void buttonGoRaceList ()
    {
        int raceId = RacingController.instance.currentGang.lastRaceId;

        raceId = Mathf.Clamp(raceId, 0, RacingController.instance.currentGang.races.Length - 1);
        GameObject racePoint = GetChild.Object(levels[currentMapId].racePoints, raceId.ToString());
        // Same forced-handler pattern as the map toggle in display, because re-setting a toggle
        // that is on raises no event.
        if (racePoint.GetComponent<Toggle>().isOn)
        {
            buttonRaceClicked(racePoint);
        }
        else
        {
            racePoint.GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// Applies the scroll target from selecting the race point at once instead of easing to it,
    /// then clears the target so Update does nothing more.
    /// </summary>
    void scrollToRaceList()
    {
        buttonGoRaceList();
        mapScroll.horizontalNormalizedPosition = mapScrollPos;
        mapScrollPos = -1;
    }

    /// <summary>
    /// Turns a race point's x position into a scroll target that centres it. Example: image width
    /// 3000 on a 16:9 screen gives clampScale 3000 / (3000 − 1280) ≈ 1.744; a point at x 2250 (0.75
    /// of the width) gives 0.5 + 0.25 × 1.744 ≈ 0.936.
    /// </summary>
    void scrollToRacePoint(GameObject racePoint) {
        if (racePoint != null) {
            RectTransform racePointRt = racePoint.GetComponent<RectTransform>();
            float imageWidth = mapImage.rectTransform.rect.width;
            float screenAspect = (float)Screen.width / (float)Screen.height;
            float clampScale = imageWidth / (imageWidth - screenAspect * 720f);
            float racePointPos = racePointRt.anchoredPosition.x / mapImage.rectTransform.rect.width;
            mapScrollPos = 0.5f + (racePointPos - 0.5f) * clampScale;
        }
    }

    /// <summary>
    /// Eases back to the left edge, where the mode buttons are. Racing and Multiplayer always
    /// reopen their panel; the other modes do so only when returning from a detail panel.
    /// </summary>
    void scrollToModes(bool comeBack = false) {
        mapScrollPos = 0f;
        bool clickMenuButton = comeBack;
        if (ApplicationController.currentGameType == GameType.Racing || ApplicationController.currentGameType == GameType.Multiplayer) {
            clickMenuButton = true;
        }

        if (clickMenuButton) {
            if (ApplicationController.currentGameType == GameType.Racing) {
                if (racesToggle.isOn) {
                    buttonModeClicked(racesToggle.gameObject);
                }
                else {
                    racesToggle.isOn = true;
                }
            }
            else if (ApplicationController.currentGameType == GameType.Multiplayer) {
                if (onlineToggle.isOn) {
                    buttonModeClicked(onlineToggle.gameObject);
                }
                else {
                    onlineToggle.isOn = true;
                }
            }
        }
        // The daily toggle is cleared each time the screen returns to the modes.
        if (dailyToggle.isOn) {
            dailyToggle.isOn = false;
        }
    }

    /// <summary>
    /// Dragging by hand cancels any eased scroll so Update does not pull against the user.
    /// </summary>
    public void scrollBeginDrag() {
        mapScrollPos = -1;
    }

    /// <summary>
    /// Opens the popup for a mode name and records the matching selected game type. An empty name
    /// instead turns on the toggle for the saved game type, leaving that toggle's handler to open
    /// the popup.
    /// </summary>
    void showModeInfo (string mode = "") {
        if (mode != string.Empty)
        {
            if (mode == GameType.Racing.ToString())
            {
                racesContainer.SetActive(true);
                DataController.instance.selectedGameType = GameType.Racing;
            }
            else if (mode == GameType.Missions.ToString() ||
                     mode == GameType.Police.ToString() ||
                   (mode == GameType.Customizable.ToString() && !DataController.instance.customizableModeLocked)) {
                weathersContainer.SetActive(true);

                if (mode == GameType.Missions.ToString()) {
                    DataController.instance.selectedGameType = GameType.Missions;
                }
                else if (mode == GameType.Police.ToString()) {
                    DataController.instance.selectedGameType = GameType.Police;
                }
                else if (mode == GameType.Customizable.ToString()) {
                    DataController.instance.selectedGameType = GameType.Customizable;
                }

                // Translation keys are built from the lowercased mode name, for example
                // "modepolicetitle" for Police.
                weatherTitle.text = LocalizationManager.GetTranslation("mode" + mode.ToLower() + "title");
                weatherComment.text = LocalizationManager.GetTranslation("mode" + mode.ToLower() + "comment");

                // Loads the weather and lane saved for the level before updateWeathers draws the
                // cards.
                getLevelSelections(DataController.instance.selectedLevel);
                updateWeathers();
            }
            else if (mode == GameType.Customizable.ToString()) {
                customizableContainer.SetActive(true);
            }
            else if (mode == GameType.Multiplayer.ToString()) {
                onlineContainer.SetActive(true);
                DataController.instance.selectedGameType = GameType.Multiplayer;
            }
            else if (mode == "Daily") {
                dailyContainer.SetActive(true);
            }
        }
        else {
            if (DataController.instance.selectedGameType == GameType.Missions) {
                missionsToggle.isOn = true;
            }
            else if (DataController.instance.selectedGameType == GameType.Police) {
                policeToggle.isOn = true;
            }
            else if (DataController.instance.selectedGameType == GameType.Customizable) {
                customizableToggle.isOn = true;
            }
            else if (DataController.instance.selectedGameType == GameType.Multiplayer) {
                onlineToggle.isOn = true;
            }
            else {
                racesToggle.isOn = true;
            }
        }


        // Keeps the live game type equal to the saved one after every path above.
        ApplicationController.currentGameType = DataController.instance.selectedGameType;
    }

	/// <summary>
	/// Closes every mode and detail panel; a running search is cancelled first because the room
	/// panel that shows it is about to close.
	/// </summary>
	void hideAllModeInfo () {
        if (MultiplayerConnection.isSearching) {
            cancelFindOpponent();
        }
        racesContainer.SetActive (false);
		weathersContainer.SetActive (false);
        customizableContainer.SetActive(false);
        onlineContainer.SetActive (false);
        dailyContainer.SetActive(false);
        raceInfoContainer.SetActive(false);
        roomInfoContainer.SetActive(false);
    }

	/// <summary>
	/// Fills the race detail panel for RacingController.currentRace: mode icon and text,
	/// conditions, distance, prize, racers or boss, the lock, done or race button, and any trainers
	/// due for this race.
	/// </summary>
	void setCurrentRaceInfo () {
		// Panels are only reset when this panel is not already open, so picking another race point
		// refreshes the panel in place.
		if (!raceInfoContainer.activeSelf) {
			hideAllModeInfo();
			raceInfoContainer.SetActive(true);
        }

		RaceData tempRaceData = RacingController.instance.currentRace;

		//show why race is locked
		bool isLocked = ( RacingController.instance.currentGang.currentRaceId > RacingController.instance.currentGang.lastRaceId);
		bool prizeClaimed = false;
        bool isDone = false;

        //set icon bg color
        if ( isLocked ) {
			//icon bg
			raceIconBg.color = GameColors.racePointLocked;
		}
		else {
			//icon bg
			raceIconBg.color = GameColors.racePointActive;
		}

		distanceLabel.text = LocalizationManager.GetTranslation("distance");
        if (DataController.instance.speedUnitKMH)
        {
            // Race distance is divided by 1000 for KM or by 1609.344 for MI: 2500 shows "2.5 KM"
            // or about "1.553 MI", with unrounded float text.
            distance.text = (tempRaceData.distance) / 1000f + " KM";
        }
        else
        {
            distance.text = (tempRaceData.distance) / 1609.344f + " MI";
        }

        if (tempRaceData.raceMode == RaceMode.Normal) {
			raceIcon.sprite = raceNormalSprite;
		}
		else if (tempRaceData.raceMode == RaceMode.NoTraffic) {
			raceIcon.sprite = raceNoTrafficSprite;
		}
		else if (tempRaceData.raceMode == RaceMode.Nitro) {
			raceIcon.sprite = raceNoNitroSprite;
		}
		else if (tempRaceData.raceMode == RaceMode.NoCrash) {
			raceIcon.sprite = raceNoCrashSprite;
		}
		else if (tempRaceData.raceMode == RaceMode.Elimination) {
			raceIcon.sprite = raceEliminationSprite;

			// Elimination races replace the distance line with their time in seconds.
			distanceLabel.text = LocalizationManager.GetTranslation("time");
			distance.text = tempRaceData.time + " " + LocalizationManager.GetTranslation("seconds");
		}
		else if (tempRaceData.raceMode == RaceMode.Timed) {
			raceIcon.sprite = raceTimedSprite;
		}
		else if (tempRaceData.raceMode == RaceMode.Boss) {
			raceIcon.sprite = raceBossSprite;
		}

		// Race ids are 0-based, so id 0 is shown as "1.".
		raceMode.text = (tempRaceData.id + 1) + ". " + LocalizationManager.GetTranslation("race_opt_" + tempRaceData.raceMode.ToString().ToLower());
		raceComment.text = LocalizationManager.GetTranslation("race_comment_" + tempRaceData.raceMode.ToString().ToLower());

        iconDay.SetActive(tempRaceData.weatherType == WeatherType.Day);
        iconEvening.SetActive(tempRaceData.weatherType == WeatherType.Evening);
        iconNight.SetActive(tempRaceData.weatherType == WeatherType.Night);
        iconSunny.SetActive(!tempRaceData.rain && !tempRaceData.snow);
        iconSnow.SetActive(tempRaceData.snow);
        iconRain.SetActive(tempRaceData.rain);
        iconPolice.SetActive(tempRaceData.policeRate > 0);
        iconNoPolice.SetActive(tempRaceData.policeRate == 0);
        iconTraffic.SetActive(tempRaceData.trafficRate > 0);
        iconNoTraffic.SetActive( tempRaceData.trafficRate == 0);

        // Difficulty is scaled by 10 for the slider, so 0.5 fills a slider of range 0 to 10
        // halfway.
        difficultyBar.value = tempRaceData.difficulty * 10;
		// Races before the gang's lastRaceId have paid out their prize, so the prize shows zero
		// and they count as done.
		if (RacingController.instance.currentRace.id < RacingController.instance.currentGang.lastRaceId) {
			prizeCoin.text = "0©";
			prizeClaimed = true;
		}
		else	prizeCoin.text = tempRaceData.prizeCoin + "©";
        isDone = prizeClaimed;

		mapGarageUpgrade.SetActive (false);

		if (tempRaceData.raceMode == RaceMode.Boss) {
			bossBg.gameObject.SetActive (true);
			timedBg.SetActive (false);
			for (int i = 0; i < racerBg.Length; i++) {
				racerBg[i].gameObject.SetActive(false);
			}
            RacerData bossData = (RacingController.instance.getRacerDataFromName(tempRaceData.racers[0]));

			//son boss farklı
			if (RacingController.instance.currentGang.levelType == LevelType.City && RacingController.instance.currentGang.lastRaceId == RacingController.instance.currentGang.races.Length) {
				bossData = RacingController.instance.getRacerDataFromName(RacerLabels.Player);
            }
            bossPhoto.sprite = bossData.avatar.avatar;
			bossPhoto.SetNativeSize();
            bossName.text = bossData.avatar.name;

            if (bossData.avatar.avatar.name == "avatar20" && isLocked) {
                bossPhoto.color = Color.black;
            }
            else {
                bossPhoto.color = Color.white;
            }
		}
		else if (tempRaceData.raceMode == RaceMode.Timed) {
			timedBg.SetActive (true);
			bossBg.gameObject.SetActive(false);
			for (int i = 0; i < racerBg.Length; i++) {
				racerBg[i].gameObject.SetActive(false);
			}
			timedLabel.text = timeToString(tempRaceData.time);
		}
		else {
			//normal racers
			bossBg.gameObject.SetActive (false);
			timedBg.SetActive (false);
			for (int i = 0; i < racerBg.Length; i++) {
				racerBg[i].gameObject.SetActive(true);
            }
            // Three racer slots are always filled; slots past the race's racer list are hidden and
            // tinted empty, so a two-racer race hides slot 2.
            for (int i = 0; i < 3; i++) {
                if (i < tempRaceData.racers.Length) {
                    RacerData racerData = RacingController.instance.getRacerDataFromName(tempRaceData.racers[i]);
                    racerPhoto[i].gameObject.SetActive(true);
                    racerPhoto[i].sprite = racerData.avatar.avatar;
                    racerPhoto[i].SetNativeSize();
                }
                else {
                    racerPhoto[i].gameObject.SetActive(false);
                    racerBg[i].color = GameColors.racerBgEmpty;
                }
            }
        }

		// A locked race wins over done, so a race past lastRaceId never shows the done tick.
		if (isLocked) {
			//show locked sign
			raceLocked.SetActive (true);
			raceButton.SetActive (false);
			raceDone.SetActive (false);
		}
		else if (isDone) {
			//show tick
			raceDone.SetActive (true);
			raceLocked.SetActive (false);
			raceButton.SetActive (false);
		}
		else {
			//show race button
			raceButton.SetActive (true);
			raceDone.SetActive (false);
			raceLocked.SetActive (false);
			if (prizeClaimed) {
				raceButtonBg.sprite = buttonYellowSprite;
			}
			else {
				raceButtonBg.sprite = buttonRedSprite;
			}
		}

		// Trainers for the gang's last race: the boss intro when it is the next race to play (the
		// final-race one on City), or the end trainer on City once the gang has no races left.
		if (RacingController.instance.currentGang.currentRaceId == RacingController.instance.currentGang.races.Length - 1 ) {
			if (RacingController.instance.currentGang.lastRaceId == RacingController.instance.currentGang.currentRaceId ) {
				
				if (RacingController.instance.currentGang.levelType == LevelType.City) {
                    if (DataController.instance.shouldDisplayTrainerForFinalRace)
                    {
                        TrainerController.display(TrainingTypes.FinalRace, bossBg, 100, false);
                    }
                }
				else {
                    TrainerController.display(TrainingTypes.Boss, bossBg, 100, false);
                }
			}
			else if (RacingController.instance.currentGang.lastRaceId >= RacingController.instance.currentGang.races.Length) {
                if (DataController.instance.shouldDisplayTrainerForTheEnd && RacingController.instance.currentGang.levelType == LevelType.City)
                {
                    TrainerController.display(TrainingTypes.TheEnd, bossBg, 100, false);
                }
			}
		}

		// Forest, the first map, shows a police trainer on the next race when it has police, and
		// an upgrade trainer with the garage marker when that next race is race 2.
		if (RacingController.instance.currentGang.levelType == LevelType.Forest) {
			if (DataController.instance.shouldDisplayTrainerForPolice && RacingController.instance.currentGang.currentRaceId == RacingController.instance.currentGang.lastRaceId && tempRaceData.policeRate > 0) {
                TrainerController.display(TrainingTypes.Police, iconPolice.GetComponent<Image>(), 60, false);
            }
			if (DataController.instance.shouldDisplayTrainerForUpgrade && RacingController.instance.currentGang.currentRaceId == RacingController.instance.currentGang.lastRaceId && RacingController.instance.currentGang.currentRaceId == 2) {
				mapGarageUpgrade.SetActive (true);
                TrainerController.display(TrainingTypes.Upgrade, mapGarageButton, 80, false);
            }
		}
	}

	/// <summary>
	/// Draws one card per entry of weathers, pairing card i with levels[currentMapId].weathers[i],
	/// so both arrays must use the same order and the level list needs at least as many entries.
	/// </summary>
	void updateWeathers () {
		//parse level for weathers

		for (int i = 0; i < weathers.Length; i++) {
			WeatherUI w = weathers[i];
			// The saved unlock state is copied into the shared LevelWeatherData, which
			// buttonWeatherClicked later reads through weatherForLevel.
			levels[currentMapId].weathers[i].isUnlocked = DataController.instance.isWeatherUnlockedForLevel(currentMap, w.type);

			w.image.sprite = levels[currentMapId].weathers[i].sprite;

			if (levels[currentMapId].weathers[i].isUnlocked) {
				w.image.material = null;
				w.lockGO.SetActive(false);
				w.icon.sprite = weatherScoreSprite;
				// Unlocked cards show the high score for this map, weather and lane, and locked
				// cards show the price; "N0" adds digit grouping, so 12345 shows as "12,345" in
				// English culture settings.
				w.score.text = DataController.instance.getHighScore(currentMap, w.type, DataController.instance.selectedLaneType).ToString("N0");
			} else {
				w.image.material = desaturatedLevelMaterial;
				w.lockGO.SetActive(true);
				w.icon.sprite = weatherCoinSprite;
				w.score.text = levels[currentMapId].weathers[i].price.ToString("N0");
			}

			// Only the saved weather's toggle is switched on, and its lock state decides whether
			// Next or Buy is shown.
			if (w.type == DataController.instance.getSelectedWeatherForLevel(currentMap)) {

				w.containerGO.GetComponent<Toggle>().isOn = true;
				
				if (levels[currentMapId].weathers[i].isUnlocked) {
					weatherNextButton.SetActive(true);
					weatherBuyButton.SetActive(false);
				} else {
					weatherNextButton.SetActive(false);
					weatherBuyButton.SetActive(true);
				}

            }
            else {
				w.containerGO.GetComponent<Toggle>().isOn = false;
			}
		}
	}

	/// <summary>
	/// Fills the room panel from MultiplayerConnection.SelectedRoomType and picks one of three
	/// states: VIP lock, race lock or the find button.
	/// </summary>
	void setCurrentRoomInfo() {
		if (!roomInfoContainer.activeSelf) {
			hideAllModeInfo();
			roomInfoContainer.SetActive(true);
        }
		
		roomTitle.text = MultiplayerConnection.SelectedRoomType.Name;
        roomTitle.color = MultiplayerConnection.SelectedRoomType.Color;
        roomOnline.text = MultiplayerConnection.SelectedRoomType.Online.ToString();
		roomPrize.text = MultiplayerConnection.SelectedRoomType.Bet.ToString("N0");

        if (DataController.instance.speedUnitKMH)
        {
            roomDistance.text = MultiplayerConnection.SelectedRoomType.TargetDistance.ToString() + " KM";
        }
        else
        {
            // TargetDistance counts as kilometres here: 5 shows "5 KM" or about "3.107 MI".
            roomDistance.text = MultiplayerConnection.SelectedRoomType.TargetDistance * 1000f / 1609.344f + " MI";
        }

        roomBg.color = MultiplayerConnection.SelectedRoomType.Color;
        roomBg.sprite = levels[currentMapId].mapBossBgSprite;

        // The VIP check comes first, so a player with no races and too low a VIP level sees the
        // VIP lock.
        if (MultiplayerConnection.SelectedRoomType.VipLevel > DataController.instance.playerVipLevel)
        {
            roomLockedLabel.text = LocalizationManager.GetTranslation ("roomnotunlockedshort").Replace ("{0}", MultiplayerConnection.SelectedRoomType.VipLevel.ToString());
            vipLockGO.SetActive(true);
            roomLockGO.SetActive(false);
            findButtonGO.SetActive(false);
        }
		else if (RacingController.instance.currentGang.lastRaceId < 0) {
			roomLockGO.SetActive(true);
			findButtonGO.SetActive(false);
            vipLockGO.SetActive(false);
        }
        else {
            findButtonGO.SetActive(true);
			roomLockGO.SetActive(false);
            vipLockGO.SetActive(false);
        }
    }

	/// <summary>
	/// A match was found: the shop is closed in case it is open over the map, then the scene load
	/// starts.
	/// </summary>
	void onMultiPlayerGameReady(GameData gameData) {
        ShopManager.instance.Hide();
        searchingGO.SetActive(false);
		startMultiPlayerGame();
	}

	/// <summary>
	/// Restores the room panel that buttonFindClicked hid and reports the failure in a popup.
	/// </summary>
	void onMultiPlayerGameNotFound() {
		roomGO.SetActive(true);
		searchingGO.SetActive(false);
		PopupController.display(LocalizationManager.GetTranslation("error"), LocalizationManager.GetTranslation("multiplayer_servererror"));
		PopupController.addButton (LocalizationManager.GetTranslation("ok"), null, PopupButtonColor.YELLOW);
    }

	void onMultiPlayerSettingsReceived() {
		setCurrentRoomInfo ();
    }

    /// <summary>
    /// Swaps the room panel for the searching view before matchmaking starts; the result arrives
    /// through the GameReady or GameNotFound events.
    /// </summary>
    public void buttonFindClicked() {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        searchingGO.SetActive(true);
		roomGO.SetActive(false);
        MultiplayerConnection.Instance.FindRandomOpponent();
    }

    public void buttonCancelSearchClicked() {
		roomGO.SetActive(true);
		searchingGO.SetActive(false);
		cancelFindOpponent();
    }

    public void cancelFindOpponent() {
        MultiplayerConnection.Instance.CancelFindRandomOpponent();
    }

    /// <summary>
    /// Hides the menus and loads the game scene after two seconds through the same delayed call as
    /// the race paths.
    /// </summary>
    public void startMultiPlayerGame() {
        MenuSoundController.stopMenuMusic();
        ApplicationController.currentGameType = GameType.Multiplayer;
        hide();
        TopMenuController.instance.Hide();
        LoadingController.instance.display(true);
        Invoke("loadSceneDelayed", 2);
    }
	
	/// <summary>
	/// A VIP change can lock or unlock Customizable, so its popup is rebuilt when it is the live
	/// mode; the map races are redrawn as well.
	/// </summary>
	void vipLevelChanged () {
		if (ApplicationController.currentGameType == GameType.Customizable) {
			hideAllModeInfo();
			showModeInfo(GameType.Customizable.ToString());
		}
		refreshMapRaces();
    }

    public void goToVIPPanel() {
        ShopManager.instance.Display(StoreTypes.BlackMarket);
    }

    /// <summary>
    /// These handlers hang on static events, so every subscription here has a matching removal in
    /// OnDisable to stop calls into a disabled or destroyed object.
    /// </summary>
    void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += updateVipLockLabel;
        DataController.vipLevelChanged += vipLevelChanged;
        MultiplayerConnection.GameReady += onMultiPlayerGameReady;
        MultiplayerConnection.GameNotFound += onMultiPlayerGameNotFound;
        MultiplayerConnection.MultiPlayerSettingsReceived += onMultiPlayerSettingsReceived;
    }

    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= updateVipLockLabel;
        DataController.vipLevelChanged -= vipLevelChanged;
        MultiplayerConnection.GameReady -= onMultiPlayerGameReady;
        MultiplayerConnection.GameNotFound -= onMultiPlayerGameNotFound;
        MultiplayerConnection.MultiPlayerSettingsReceived -= onMultiPlayerSettingsReceived;
    }

    /// <summary>
    /// Loads the saved weather and lane for a level into the live state; showModeInfo calls it
    /// before drawing the weather cards.
    /// </summary>
    public void getLevelSelections (LevelType levelType) {
        ApplicationController.currentLevelType = levelType;
        ApplicationController.currentWeatherType = DataController.instance.getSelectedWeatherForLevel(ApplicationController.currentLevelType);
        ApplicationController.currentLaneType = DataController.instance.selectedLaneType;
    }

    //helper functions
    public LevelData levelFromType (LevelType levelType) {

		// Linear search that returns the first level of that type, or null if none matches.
		foreach (LevelData level in levels) {
			if (level.type == levelType) {
				return level;
			}
		}

		return null;
	}

	public LevelType levelTypeFromName (string levelName) {

		// Names are matched ignoring case; an unknown name makes Enum.Parse throw, as in the two
		// helpers below.
		LevelType levelType = (LevelType) Enum.Parse(typeof(LevelType), levelName, true);

		return levelType;
	}

	public LevelWeatherData weatherForLevel (WeatherType weatherType) {

		// Looks the weather up in the current map's LevelData; it returns null if the map or the
		// weather is missing.
		LevelData level = levelFromType(currentMap);

        foreach (LevelWeatherData levelWeather in level.weathers) {
            if (levelWeather.type == weatherType) {
                return levelWeather;
            }
        }

        return null;
	}

	public WeatherType weatherTypeFromName (string weatherName) {

		WeatherType weatherType = (WeatherType) Enum.Parse(typeof(WeatherType), weatherName, true);

		return weatherType;
	}

	public GameType gameTypeFromName (string typeName) {

		GameType gameType = (GameType) Enum.Parse(typeof(GameType), typeName, true);

		return gameType;
	}

	//helper functions
	public string timeToString(float time) {
		TimeSpan t = TimeSpan.FromMilliseconds(time * 1000);
		return string.Format("{0:00}:{1:00}", t.Minutes,t.Seconds) ;
	}
}
