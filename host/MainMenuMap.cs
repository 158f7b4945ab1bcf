// Scene "mainmenu", continued: the map with its four regions (each with its gang's race points and three
// weathers, Day free and the others for coins), the game-mode toggles with their panels, the race info, and
// the customizable mode's panel, the online mode's room buttons and the room panel with its search.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static partial class MainMenu
{
    static void Map(GameObject canvas)
    {
        // The levels below read racing.gangsRaces[0] to [3], so the scene needs a RacingController
        // with at least four entries before this runs.
        var racing = UnityEngine.Object.FindObjectOfType<RacingController>();
        var go = Obj("Map", canvas);
        var map = go.AddComponent<MapController>();
        // Everything else of the map goes inside this container, which starts hidden.
        var c = map.containerGO = Obj("container", go, false);
        map.desaturatedLevelMaterial = new Material { name = "desaturated" };
        map.mapTitle = Label(c, "title");
        map.mapScroll = Obj("scroll", c).AddComponent<ScrollRect>();
        map.mapImage = Picture(map.mapScroll.gameObject, "map");
        // The map image is 2560 by 720; RacePoints places each region's points inside it.
        map.mapImage.rectTransform.sizeDelta = new Vector2(2560f, 720f);
        map.mapRing = Picture(map.mapImage.gameObject, "ring").rectTransform;
        // Level i has type (LevelType)i and takes its race points from gang i. Weather w costs
        // 1500 × w coins, giving 0, 1500 and 3000, and its sprite is named level, underscore,
        // weather.
        map.levels = Many(4, i => new LevelData {
            type = (LevelType)i, mapSprite = Art("map_" + (LevelType)i), mapBossBgSprite = Art("bossBg_" + (LevelType)i),
            racePoints = RacePoints(map, (LevelType)i, racing.gangsRaces[i]),
            weathers = Many(3, w => new LevelWeatherData { type = (WeatherType)w, sprite = Art((LevelType)i + "_" + (WeatherType)w), price = 1500 * w }),
        });
        // One region toggle per LevelType name; the handler passes the clicked toggle's GameObject
        // to buttonMapClicked.
        map.mapToggles = MapChoices(Obj("regions", c), Enum.GetNames(typeof(LevelType)), t => map.buttonMapClicked(t.gameObject));
        map.mapBossBg = Picture(c, "boss");
        map.mapBossPhoto = Picture(map.mapBossBg.gameObject, "photo");
        map.mapRacesProgress = Obj("progress", c).AddComponent<Slider>();
        // The lambda makes this a runtime listener, and MenuController.instance is read only on
        // click.
        var garage = Btn(c, "garage", null, () => MenuController.instance.GarageButtonClicked());
        map.mapGarageButton = garage.GetComponent<Image>();
        map.mapGarageUpgrade = Obj("upgrade", garage.gameObject, false);
        Btn(c, "back", null, map.buttonBackClicked);

        map.modesContainer = Obj("modes", c);
        // The toggles come back in the order of the names, so index 0 to 5 map to Racing, Daily,
        // Missions, Police, Multiplayer and Customizable. Changing the names means changing the
        // assignments below.
        var modes = MapChoices(map.modesContainer, new[] { "Racing", "Daily", "Missions", "Police", "Multiplayer", "Customizable" }, t => map.buttonModeClicked(t.gameObject));
        map.racesToggle = modes[0];
        map.dailyToggle = modes[1];
        map.missionsToggle = modes[2];
        map.policeToggle = modes[3];
        map.onlineToggle = modes[4];
        map.customizableToggle = modes[5];
        // freeModeIcon sits on the Missions toggle, and the other icons sit on their own mode's
        // toggle. The Racing and Daily toggles get no icon.
        map.freeModeIcon = Picture(modes[2].gameObject, "icon");
        map.policeModeIcon = Picture(modes[3].gameObject, "icon");
        map.onlineModeIcon = Picture(modes[4].gameObject, "icon");
        map.customizableModeIcon = Picture(modes[5].gameObject, "icon");

        var races = map.racesContainer = Obj("races", c, false);
        map.racesTitle = Label(races, "title");
        map.racesProgress = Label(races, "progress");
        map.racesBossBg = Picture(races, "boss");
        map.racesBossPhoto = Picture(map.racesBossBg.gameObject, "photo");
        Btn(races, "go", "RACES", map.buttonGoRaceList);

        var weathers = map.weathersContainer = Obj("weathers", c, false);
        map.weatherTitle = Label(weathers, "title");
        map.weatherComment = Label(weathers, "comment");
        // buttonWeatherClicked already takes a Toggle, so it is passed directly as the handler.
        var weatherToggles = MapChoices(weathers, Enum.GetNames(typeof(WeatherType)), map.buttonWeatherClicked);
        // Three WeatherUI records wrap the first three weather toggles. Record i has type
        // (WeatherType)i, and its lock, image, icon and score are added to that toggle.
        map.weathers = Many(3, i => {
            var t = weatherToggles[i].gameObject;
            return new WeatherUI { type = (WeatherType)i, containerGO = t, image = Picture(t, "image"), icon = Picture(t, "icon"), lockGO = Obj("lock", t), score = Label(t, "score") };
        });
        map.weatherBuyButton = Btn(weathers, "buy", "BUY", map.buttonBuyWeather).gameObject;
        map.weatherNextButton = Btn(weathers, "play", "PLAY", map.gotoGame).gameObject;

        map.onlineContainer = Obj("online", c, false);
        map.onlineBg = Picture(map.onlineContainer, "bg");
        // The copy is needed because the lambda captures a variable. Capturing i itself would make
        // all three buttons call SelectRoom(3), the loop's last value; room gives 0, 1 and 2.
        for (int i = 0; i < 3; i++) { int room = i; Btn(map.onlineContainer, "room" + (i + 1), "ROOM " + (i + 1), () => MultiplayerConnection.Instance.SelectRoom(room)); }
        var roomInfo = map.roomInfoContainer = Obj("roomInfo", c, false);
        map.roomBg = Picture(roomInfo, "bg");
        map.roomTitle = Label(roomInfo, "title");
        map.roomOnline = Label(roomInfo, "online");
        map.roomPrize = Label(roomInfo, "bet");
        map.roomDistance = Label(roomInfo, "distance");
        // The find button lives in "room". The searching panel, the region lock and the VIP lock
        // are hidden siblings within roomInfo.
        map.roomGO = Obj("room", roomInfo);
        map.findButtonGO = Btn(map.roomGO, "find", "FIND OPPONENT", map.buttonFindClicked).gameObject;
        map.searchingGO = Obj("searching", roomInfo, false);
        Label(map.searchingGO, "label", "SEARCHING...");
        Btn(map.searchingGO, "cancel", "CANCEL", map.buttonCancelSearchClicked);
        map.roomLockGO = Obj("lock", roomInfo, false);
        Label(map.roomLockGO, "label", "WIN A RACE OF THIS REGION FIRST");
        map.vipLockGO = Obj("vipLock", roomInfo, false);
        map.roomLockedLabel = Label(map.vipLockGO, "label");
        Btn(map.vipLockGO, "vip", "VIP", map.goToVIPPanel);
        // The daily and customizable panels start hidden. The customizable panel and the VIP lock
        // both reach goToVIPPanel.
        map.dailyContainer = Obj("daily", c, false);
        Btn(map.dailyContainer, "race", "RACE", map.gotoDailyRace);
        map.customizableContainer = Obj("customizable", c, false);
        map.customizableVipLock = Label(map.customizableContainer, "vipLock");
        Btn(map.customizableContainer, "try", "TRY", map.tryCustomizableMode);
        Btn(map.customizableContainer, "vip", "VIP", map.goToVIPPanel);

        var info = map.raceInfoContainer = Obj("raceInfo", c, false);
        map.iconsContainer = Obj("icons", info);
        // Ten named icon pictures under "icons"; none is stored on the map.
        foreach (var icon in new[] { "night", "evening", "day", "sunny", "snow", "rain", "police", "noPolice", "traffic", "noTraffic" }) Picture(map.iconsContainer, icon);
        map.raceIconBg = Picture(info, "iconBg");
        map.raceIcon = Picture(map.raceIconBg.gameObject, "icon");
        map.raceMode = Label(info, "mode");
        map.raceComment = Label(info, "comment");
        // racerBg and racerPhoto are index-matched: photo i is a child of background i.
        map.racerBg = Many(3, i => Picture(info, "racer" + (i + 1)));
        map.racerPhoto = Many(3, i => Picture(map.racerBg[i].gameObject, "photo"));
        map.bossBg = Picture(info, "boss");
        map.bossPhoto = Picture(map.bossBg.gameObject, "photo");
        map.bossName = Label(map.bossBg.gameObject, "name");
        map.timedBg = Obj("timed", info);
        map.timedLabel = Label(map.timedBg, "time");
        map.difficultyBar = Obj("difficulty", info).AddComponent<Slider>();
        // The difficulty slider runs up to 10.
        map.difficultyBar.maxValue = 10f;
        map.distanceLabel = Label(info, "distanceLabel");
        map.distance = Label(info, "distance");
        map.prizeCoin = Label(info, "prize");
        map.raceLocked = Obj("locked", info);
        map.raceDone = Obj("done", info);
        // Both the race button's GameObject and its Image are kept.
        var race = Btn(info, "race", "RACE", map.gotoRace);
        map.raceButton = race.gameObject;
        map.raceButtonBg = race.GetComponent<Image>();

        // The custom game panel hangs on the canvas, not inside the map's container, so hiding
        // that container leaves it alone.
        var custom = Obj("Customize", canvas).AddComponent<CustomizeUIController>();
        var p = custom.container = Obj("container", custom.gameObject, false);
        Label(p, "title", "CUSTOM GAME");
        custom.racingToggle = Obj("racing", p).AddComponent<Toggle>();
        Label(custom.racingToggle.gameObject, "label", "RACE");
        custom.policeRateSlider = Obj("police", p).AddComponent<Slider>();
        Label(custom.policeRateSlider.gameObject, "label", "POLICE");
        // The snow and rain toggles have an empty handler but still exclude each other through
        // MapChoices: turning snow on turns rain off.
        var effects = MapChoices(p, new[] { "snow", "rain" }, t => { });
        custom.snowToggle = effects[0];
        custom.rainToggle = effects[1];
        custom.race = Race(0, RaceMode.Normal, 2000, 0, RacerLabels.Racer1, RacerLabels.Racer2);
        Btn(p, "start", "START", custom.buttonStartClicked);
        Btn(p, "close", null, custom.hide);
    }

    /// <summary>A region's race points, named by race id and tagged "Race", the boss's with its avatar.</summary>
    static GameObject RacePoints(MapController map, LevelType type, Gangs gang)
    {
        // The holder is named after the region and placed on the map image, so all four regions'
        // points share that one image.
        var points = Obj(type.ToString(), map.mapImage.gameObject);
        // One toggle per race of the gang, named "0", "1" and so on. That naming is what lets the
        // loop below read each id back from its name.
        MapChoices(points, Many(gang.races.Length, i => i.ToString()), t => map.buttonRaceClicked(t.gameObject));
        foreach (Transform point in points.transform)
        {
            int id = int.Parse(point.name);
            point.tag = "Race";
            ((RectTransform)point).anchoredPosition = new Vector2(400f + 500f * id, id % 2 == 0 ? -100f : 100f);
            foreach (var part in new[] { "bg", "selected", "line", "icon" }) Picture(point.gameObject, part);
            // Only races whose mode is Boss get a mask with an avatar.
            if (gang.races[id].raceMode == RaceMode.Boss) Picture(Obj("mask", point.gameObject), "avatar");
        }
        return points;
    }

    /// <summary>
    /// Toggles in one ToggleGroup that allows none on: turning one on turns the others off first, then
    /// its handler gets it.
    /// </summary>
    static Toggle[] MapChoices(GameObject parent, string[] names, Action<Toggle> handler)
    {
        // One Toggle per name under parent, in the order of the names.
        var toggles = Many(names.Length, i => Obj(names[i], parent).AddComponent<Toggle>());
        foreach (var toggle in toggles)
            toggle.onValueChanged.AddListener(on => {
                // Setting isOn to false on another toggle that was on raises that toggle's own
                // onValueChanged. So the handler runs for it before it runs for this toggle. The
                // handler also runs whenever a toggle turns off.
                if (on) foreach (var other in toggles) if (other != toggle) other.isOn = false;
                handler(toggle);
            });
        return toggles;
    }
}
