/*
 * Drives the race menu: a row of gangs, a map of one gang's races, and a race info page where a
 * car is picked before loading the race scene. Gang and race choices are written into
 * RacingController's current gang and race first, and the builders that run after them read those
 * values back. Each builder clears and recreates its prefab items and wires click listeners whose
 * closures capture per-item values. Car selection and the fuel check happen in CarClicked, which
 * runs again one frame after each info rebuild and whenever the fuel manager reports a fuel
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RaceMenuManager : MonoBehaviour {

    public FuelManager fuelManager;

    /// <summary>
    /// Page roots toggled by Display and HideAllPages; rewardsGO is filled by UpdateRaceInfo and is
    /// never hidden here.
    /// </summary>
    public GameObject gangsGO, seriesGO, gangRacesGO, serieRacesGO, raceInfoGO, rewardsGO;
    public GameObject gangsListParent, seriesListParent, gangRacesParent, serieRacesParent, carListParent;
    public GameObject gangInfoGO, serieInfoGO;
    public GameObject gangItemPrefab, gangRaceItemPrefab, gangBossItemPrefab, serieItemPrefab, serieRaceItemPrefab, carItemPrefab;

    public ScrollRect gangsScroll, racesScroll;
    public Text raceInfoTitle, raceInfoDesc, raceInfoFuel;

    public GameObject raceInfoRaceButton;
    public GameObject raceInfoFuelButton;
    public GameObject raceInfoComplated;
    public GameObject raceInfoLocked;
    
    /// <summary>
    /// mapBg is the scrolling content of the race map and is resized to fit the races; mapRing
    /// marks the current race.
    /// </summary>
    public RectTransform mapBg;
    public RectTransform mapRing;
    [Header("Sprites")]
    public Sprite raceNormalSprite,
                raceNoNitroSprite,
                raceNoTrafficSprite,
                raceNoCrashSprite,
                raceTimedSprite,
                raceEliminationSprite,
                raceBossSprite;
    public Sprite raceLineNormal,
                raceLineDotted;

    public Material desaturated;

    /// <summary>
    /// Last highlighted car item and its data; they survive list rebuilds, so the previous choice
    /// is reselected when the race info is rebuilt.
    /// </summary>
    GameObject selectedCarItem;
    CarData     selectedCarData;

    /// <summary>
    /// Flags of the race shown on the info page, kept so FuelChanged can rebuild the page the same
    /// way.
    /// </summary>
    bool currentRaceIsLocked;
    bool currentRaceIsComplated;
    
    void Start () {

    }

    /// <summary>
    /// RACEINFO also turns on the races page, so the map stays behind the info panel.
    /// </summary>
    public void Display(MenuState state)
    {
        gameObject.SetActive(true);
        // Every page is hidden first, so only the pages of the requested state end up visible.
        HideAllPages();
        switch (state)
        {
            case MenuState.GANGS:
                gangsGO.SetActive(true);
                UpdateGangList();
                break;
            case MenuState.RACES:
                gangRacesGO.SetActive(true);
                break;
            case MenuState.RACEINFO:
                gangRacesGO.SetActive(true);
                raceInfoGO.SetActive(true);
                break;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void HideAllPages()
    {
        gangsGO.SetActive(false);
        seriesGO.SetActive(false);
        gangRacesGO.SetActive(false);
        serieRacesGO.SetActive(false);
        raceInfoGO.SetActive(false);
    }
    
    void UpdateGangList()
    {
        // The gang list is built only once; later visits only scroll it, so gang open or done
        // changes made afterwards do not show in the already built items.
        if (gangsListParent.transform.childCount > 0)
        {
            ScrollToCurrentGang();
            return;
        }

        Utilities.ClearChilds(gangsListParent);
        for (int i = 0; i < RacingController.instance.gangsRaces.Length; i++)
        {
            Gangs       gangData    = RacingController.instance.gangsRaces[i];
            RacerData   bossData    = RacingController.instance.getRacerDataFromName(gangData.boss);
            GameObject  gangItem    = Utilities.AddChild(gangsListParent, gangItemPrefab);

            // Progress is clamped to the race count, e.g. lastRaceId 7 in a 5-race gang shows
            // "5/5".
            GetChild.Text(gangItem, "progress").text       = Mathf.Clamp(gangData.lastRaceId, 0, gangData.races.Length) + "/" + gangData.races.Length;
            GetChild.Text(gangItem, "gang").text                    = gangData.name;
            GetChild.Text(gangItem, "title").text                   = bossData.avatar.name;

            GetChild.Text(gangItem, "prize","caseName").text        = gangData.prizeCase.ToString() + " CASE";
            GetChild.Image(gangItem, "prize", "caseIcon").sprite    = InventoryController.instance.caseSmallIcons[(int)gangData.prizeCase];

            Image avatar = GetChild.Image(gangItem, "avatar");
            avatar.sprite = bossData.avatar.avatar;
            avatar.SetNativeSize();

            bool isDone = gangData.isDone;
            GetChild.Object(gangItem, "done").SetActive(isDone);
            // The prize panel is filled in but always hidden.
            GetChild.Object(gangItem, "prize").SetActive(false);

            // Only open gangs get a click listener; locked ones are greyed with the desaturated
            // material and show the lock.
            if (gangData.isOpen)
            {
                if (isDone)
                {
                    GetChild.Image(gangItem).color = GameColors.racePointDone;
                    // gangData is declared inside the loop, so each listener captures its own
                    // gang.
                    GetChild.Button(gangItem).onClick.AddListener(() => GangClicked(gangData.id));
                }
                else
                {
                    GetChild.Image(gangItem).color = GameColors.racePointCurrent;
                    GetChild.Button(gangItem).onClick.AddListener(() => GangClicked(gangData.id));
                }
            }
            else
            {
                avatar.material = desaturated;
                GetChild.Image(gangItem, "lock").enabled = true;
                GetChild.Image(gangItem).color = GameColors.racePointLocked;
            }
        }

        // Scrolling waits a frame so the new items have their layout positions before they are
        // read.
        StartCoroutine(ScrollToCurrentGangCoroutine());
    }

    IEnumerator ScrollToCurrentGangCoroutine()
    {
        yield return new WaitForEndOfFrame();
        ScrollToCurrentGang();
    }

    /// <summary>
    /// Centres the list on the last gang that is open and not done; if there is none, xPos stays 0
    /// and the list scrolls as far left as ScrollToPosition allows.
    /// </summary>
    void ScrollToCurrentGang()
    {
        float xPos = 0;
        for (int i = 0; i < RacingController.instance.gangsRaces.Length; i++)
        {
            Gangs gangData = RacingController.instance.gangsRaces[i];
            if (gangData.isOpen && !gangData.isDone)
                xPos = GetChild.RectTransform(gangsListParent.transform.GetChild(i).gameObject).anchoredPosition.x;
        }

        gangsScroll.horizontalNormalizedPosition = ScrollToPosition(xPos, gangsListParent.GetComponent<RectTransform>().sizeDelta);
    }

    public void UpdateGangRaces(Gangs gang)
    {
        Utilities.ClearChilds(gangRacesParent);

        // Parks the ring far above the map; it is moved onto the current race if the loop finds
        // one.
        mapRing.anchoredPosition = new Vector2(0,1000);

        // Seeding with the gang id gives the same vertical offsets each time a gang's map is
        // shown.
        Random.seed = gang.id;
        GameObject  lastRaceItem    = null;
        Rect        parentRect      = mapBg.transform.parent.GetComponent<RectTransform>().rect;
        // width begins with the 200 px left margin, grows by one step per gap and gets the 200 px
        // right margin after the loop, e.g. 5 races at 250 give 200 + 4*250 + 200 = 1400.
        float       width           = 200;
        float       ringXPos        = 0;

        // Spreads the races across the visible width less 200 px margins on each side, with a
        // floor of 250 px. With 5 races in a 1400 px parent: (1400-400)/4 = 250. A gang with a
        // single race divides by one.
        float widthIncrease = Mathf.Max((parentRect.width - 400) / Mathf.Max(gang.races.Length - 1, 1), 250);

        for (int i = 0; i < gang.races.Length; i++)
        {
            bool isDone = false;
            bool isLocked = false;
            RaceData raceData = gang.races[i];
            // A null race is skipped but its index still counts, leaving an empty slot, and the
            // line of the previous item is then stretched to the next race that is drawn.
            if (raceData == null) continue;

            GameObject raceItem;
            // If it is boss races
            if (raceData.raceMode == RaceMode.Boss)
                raceItem = Utilities.AddChild(gangRacesParent, gangBossItemPrefab);
            else
                raceItem = Utilities.AddChild(gangRacesParent, gangRaceItemPrefab);

            // UI positions and sizes
            GetChild.RectTransform(raceItem).anchoredPosition = new Vector2(widthIncrease * i + 200, Random.Range(-100f, 100f));
            if((i+1) < gang.races.Length)
            {
                width += widthIncrease;
            }
            
            if (raceData.raceMode == RaceMode.Boss)
            {
                // A boss race shows the avatar of its first racer and gets no icon or line sprite.
                RacerData boss = RacingController.instance.getRacerDataFromName(raceData.racers[0]);
                GetChild.Image(raceItem, "mask","avatar").sprite = boss.avatar.avatar;
            }
            else
            {
                Image raceIcon = GetChild.Image(raceItem, "icon");
                if (raceData.raceMode == RaceMode.Nitro)
                    raceIcon.sprite = raceNoNitroSprite;
                else if (raceData.raceMode == RaceMode.NoCrash)
                    raceIcon.sprite = raceNoCrashSprite;
                else if (raceData.raceMode == RaceMode.NoTraffic)
                    raceIcon.sprite = raceNoTrafficSprite;
                else if (raceData.raceMode == RaceMode.Timed)
                    raceIcon.sprite = raceTimedSprite;
                else if (raceData.raceMode == RaceMode.Elimination)
                    raceIcon.sprite = raceEliminationSprite;
                else
                    raceIcon.sprite = raceNormalSprite;

                raceIcon.SetNativeSize();

                // An item's line runs from that item to the next one, so races at or after the
                // current one get a dotted line to the next race and earlier races get a solid
                // done line.
                Image raceLine = GetChild.Image(raceItem, "line");
                // Line colors
                if (RacingController.instance.currentGang.lastRaceId < i)
                {
                    raceLine.sprite = raceLineDotted;
                    raceLine.color = GameColors.racePointLine;
                }
                else if (RacingController.instance.currentGang.lastRaceId == i)
                {
                    raceLine.sprite = raceLineDotted;
                    raceLine.color = GameColors.racePointLine;
                }
                else
                {
                    raceLine.sprite = raceLineNormal;
                    raceLine.color = GameColors.racePointDone;
                }
            }


            // Background colors and ring position
            if (RacingController.instance.currentGang.lastRaceId < i)
            {
                GetChild.Image(raceItem, "bg").color = GameColors.racePointLocked;
                isLocked = true;
            }
            else if (RacingController.instance.currentGang.lastRaceId == i)
            {
                GetChild.Image(raceItem, "bg").color = GameColors.racePointCurrent;
                mapRing.anchoredPosition = GetChild.RectTransform(raceItem).anchoredPosition;
                ringXPos = mapRing.anchoredPosition.x;
            }
            else
            {
                GetChild.Image(raceItem, "bg").color = GameColors.racePointDone;
                isDone = true;
            }

            // Draw line between races
            if (lastRaceItem != null)
            {
                RectTransform   lineTransform   = GetChild.RectTransform(lastRaceItem, "line");
                Vector3         fromTo          = GetChild.RectTransform(raceItem).anchoredPosition - GetChild.RectTransform(lastRaceItem).anchoredPosition;

                lineTransform.sizeDelta = new Vector2(fromTo.magnitude, 2);
                lineTransform.pivot = new Vector2(0, 0.5f);
                lineTransform.localPosition = new Vector2(0, 0);

                float angle = Mathf.Atan2(fromTo.y, fromTo.x) * Mathf.Rad2Deg;
                lineTransform.localRotation = Quaternion.Euler(0, 0, angle);
            }else
            {
                RectTransform lineTransform = GetChild.RectTransform(raceItem, "line");
                // The first race has no previous item, so its line is collapsed; the last line is
                // resized only if a later race is drawn.
                lineTransform.sizeDelta = new Vector2(0, 0);
            }

            // Set onclick callback
            GetChild.Button(raceItem).onClick.AddListener(() => GangRaceClicked(gang.id, raceData.id, isDone, isLocked));
            
            lastRaceItem = raceItem;
        }
        width += 200;
        
        mapBg.sizeDelta = new Vector2(width, parentRect.height);
        // Scrolls so the current race is in view; if no race is current, ringXPos is 0.
        racesScroll.horizontalNormalizedPosition = ScrollToPosition(ringXPos, mapBg.sizeDelta);
    }

    void UpdateRaceInfo(RaceData race, bool isDone, bool isLocked)
    {
        // Rebuilds the car list, naming each item by the car's uniqueId so CarClicked can find it
        // with Find.
        Utilities.ClearChilds(carListParent);

        // Cars
        for (int i = 0; i < AllCarsController.instance.myCars.Count; i++)
        {
            CarData carData = AllCarsController.instance.myCars[i];

            GameObject carItem = Utilities.AddChild(carListParent, carItemPrefab);
            carItem.name = carData.uniqueId;

            GetChild.Text(carItem, "Name").text             = carData.name;
            GetChild.Text(carItem, "PRank", "value").text   = carData.currentPR.ToString();
            GetChild.Text(carItem, "Fuel", "value").text    = carData.currentFuel.ToString(); ;

            GetChild.Image(carItem, "Class").sprite = AllCarsController.instance.classIcons[(int)carData.group];
            GetChild.RawImage(carItem, "Car").texture = CarRenderController.instance.getCarTexture(carData);

            GameObject Stars = GetChild.Object(carItem, "Bottom", "Stars");
            SetCarStageStars(Stars, carData.baseStage, carData.maxStage);

            carItem.GetComponent<Button>().onClick.AddListener(() => CarClicked(carData.uniqueId));
        }

        // Race infos
        raceInfoTitle.text = RacingController.instance.raceModes[RacingController.instance.currentRace.raceMode.ToString().ToLower()];
        raceInfoDesc.text = RacingController.instance.raceComments[RacingController.instance.currentRace.raceMode.ToString().ToLower()];
        raceInfoFuel.text = RacingController.instance.currentGang.fuelPerRace.ToString();
        
        currentRaceIsComplated = isDone;
        currentRaceIsLocked = isLocked;

        GetChild.Image(rewardsGO, "card", "icon").sprite = InventoryController.instance.cardIcons[(int)race.prizeCard];
        GetChild.Image(rewardsGO, "card", "icon").SetNativeSize();
        // A completed race shows a fifth of the coin prize, e.g. 1000 shows as 200; "N0" adds
        // group separators and drops decimals.
        if (currentRaceIsComplated)
            GetChild.Text(rewardsGO, "coin", "value").text = (race.prizeCoin / 5).ToString("N0");
        else
            GetChild.Text(rewardsGO, "coin", "value").text = (race.prizeCoin).ToString("N0");
        GetChild.Text(rewardsGO, "xp", "value").text = race.prizeXP.ToString("N0");

        raceInfoComplated.SetActive(currentRaceIsComplated);
        // Locked races hide the race button and show the lock; CarClicked then decides whether the
        // button is interactable.
        raceInfoRaceButton.SetActive(!currentRaceIsLocked);
        raceInfoLocked.SetActive(currentRaceIsLocked);

        // Reselecting the car is left until the end of the frame.
        StartCoroutine(CarClickedDelayed());
    }

    /// <summary>
    /// Turns a content x into a ScrollRect normalized position. The viewport width is estimated as
    /// the screen aspect times the content height. stretchFactor is content/(content - viewport), which
    /// stretches the offset from center so that pos = content/2 gives 0.5. Example: content 2000,
    /// height 500 and aspect 2 give viewport 1000 and stretchFactor = 2. Then pos 1500 gives 0.5 + 0.25*2 =
    /// 1.0. If the content is no wider than the viewport, the result is inverted or infinite.
    /// </summary>
    float ScrollToPosition(float pos, Vector2 size)
    {
        float contentWidth = size.x;
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float stretchFactor = (contentWidth / (contentWidth - screenAspect*size.y));
        float rate = pos / size.x;
        return 0.5f + (rate - 0.5f) * stretchFactor;
    }

    /// <summary>
    /// Reselects the car picked earlier; if none was picked yet, it uses the car stored in
    /// AllCarsController.currentCarId.
    /// </summary>
    IEnumerator CarClickedDelayed()
    {
        yield return new WaitForEndOfFrame();
        if (selectedCarData != null)
            CarClicked(selectedCarData.uniqueId);
        else
            CarClicked(AllCarsController.currentCarId);
    }

    // Events
    public void GangClicked(int gangId)
    {
        // Shows the races screen, stores the current gang and only then builds the map, because
        // UpdateGangRaces reads the current gang.
        GGAnalytics.instance.SendUIEvent("Gang " + gangId, "Gang Select");
        MenuController.instance.DisplayScreen(MenuState.RACES, true, StoreTypes.Cases);
        RacingController.instance.setCurrentGang(gangId);
        UpdateGangRaces(RacingController.instance.gangsRaces[gangId]);
    }

    public void GangRaceClicked(int gangId, int raceId, bool isDone, bool isLocked)
    {
        GGAnalytics.instance.SendUIEvent("Gang " + gangId + " - " + raceId, "Race Select");

        MenuController.instance.DisplayScreen(MenuState.RACEINFO, true, StoreTypes.Cases);
        // The gang and race ids are stored before UpdateRaceInfo, which reads the current gang and
        // race through RacingController.
        RacingController.instance.currentGangId = gangId;
        RacingController.instance.currentGang.currentRaceId = raceId;
        RacingController.instance.currentRacingType = RacingType.Race;
        UpdateRaceInfo(RacingController.instance.gangsRaces[gangId].races[raceId], isDone, isLocked);
    }

    public void CarClicked(string carId)
    {
        // Analytics are sent only when the picked car differs from the one currently in use.
        if (AllCarsController.currentMyCarData.uniqueId != AllCarsController.GetMyCarWithId(carId).uniqueId)
        {
            GGAnalytics.instance.SendUIEvent("Car " + carId, "Race Info");
        }

        selectedCarData = AllCarsController.GetMyCarWithId(carId);
        
        // Clears the old highlight before the new car item is found by name and highlighted.
        if (selectedCarItem != null)
            GetChild.Object(selectedCarItem, "Selection").SetActive(false);
        

        Transform carItem = carListParent.transform.Find(carId);
        if (carItem != null)
        {
            selectedCarItem = carItem.gameObject;
            GetChild.Object(selectedCarItem, "Selection").SetActive(true);
        }

        if (!currentRaceIsLocked)
        {
            // Fuel
            if (selectedCarData.currentFuel >= RacingController.instance.currentGang.fuelPerRace)
            {
                GetChild.Button(raceInfoRaceButton).interactable = true;
                raceInfoFuelButton.SetActive(false);
                AllCarsController.currentCarId = carId;
            }
            else
            {
                // Without enough fuel, the refuel button appears and the race button is disabled
                // while staying visible.
                raceInfoFuelButton.SetActive(true);
                GetChild.Button(raceInfoRaceButton).interactable = false;
            }
        }else
        {
            // The race button of a locked race is already hidden by UpdateRaceInfo, so only the
            // fuel button needs hiding.
            raceInfoFuelButton.SetActive(false);
        }
    }

    public void RaceButtonClicked()
    {
        GGAnalytics.instance.SendUIEvent("Race", "Race Info");
        // Fuel is taken from the current car before the game type, level, weather and lane are set
        // and the race scene is loaded.
        AllCarsController.currentMyCarData.useFuel(RacingController.instance.currentGang.fuelPerRace);
        DataController.instance.selectedGameType = GameType.Racing;
        ApplicationController.currentLevelType = RacingController.instance.currentGang.levelType;
        ApplicationController.currentWeatherType = RacingController.instance.currentRace.weatherType;
        ApplicationController.currentLaneType = LaneType.Oneway;
        
        MenuController.instance.ShowLoadingScreen();
        MenuSoundController.stopMenuMusic();
        SceneManager.LoadScene("village_day");
    }

    public void FuelButtonClicked()
    {
        GGAnalytics.instance.SendUIEvent("Buy Fuel", "Race Info");
        fuelManager.Display(selectedCarData);
    }

    /// <summary>
    /// Stars are looked up by the names Star1, Star2 and so on for each child; e.g. baseStage 2 and
    /// maxStage 4 with 5 stars give active, active, passive, passive, invisible.
    /// </summary>
    void SetCarStageStars(GameObject stars, int currentStage, int maxStage)
    {
        for (int i = 0; i < stars.transform.childCount; i++)
        {
            if (i < currentStage)
                GetChild.Image(stars, "Star" + (i + 1)).color = GameColors.starActive; 
            else if(i < maxStage)
                GetChild.Image(stars, "Star" + (i + 1)).color = GameColors.starPassive;
            else
                GetChild.Image(stars, "Star" + (i + 1)).color = GameColors.starInvisible;
        }
    }

    /// <summary>
    /// Rebuilds the info page with the stored flags, so fuel values and buttons match the new fuel.
    /// </summary>
    void FuelChanged()
    {
        UpdateRaceInfo(RacingController.instance.currentRace, currentRaceIsComplated, currentRaceIsLocked);
    }

    void OnEnable()
    {
        // The handler is added on enable and removed on disable, so a hidden menu gets no fuel
        // events.
        FuelManager.fuelChanged += FuelChanged;
    }

    void OnDisable()
    {
        FuelManager.fuelChanged -= FuelChanged;
    }
}
