// Scene "mainmenu", continued: the home hub, the race menu (gangs, a gang's races on a line, a race's info
// with the cars to pick) and its item prefabs, and the loading screen with a slot for each racer.
// MenuController shows one screen at a time; the screens' and the race menu's references are wired as the
// scene would (the scene's only instance of each).
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

static partial class MainMenu
{
    static void Home(GameObject canvas)
    {
        // The hub is a RaceMapManager on "Home"; its buttons call the hub's own methods, which Btn
        // stores as persistent calls.
        var hub = Obj("Home", canvas).AddComponent<RaceMapManager>();
        Btn(hub.gameObject, "gangs", "GANGS", hub.GangsButtonClicked);
        Btn(hub.gameObject, "series", "SERIES", hub.SeriesButtonClicked);
        // A lambda's target is not a UnityEngine.Object, so this is a runtime listener.
        // MapController.instance is read only on click, after Build has gone on to build the map.
        Btn(hub.gameObject, "map", "MAP", () => { MapController.instance.display(false); hub.Hide(); });
        Btn(hub.gameObject, "showroom", "SHOWROOM", hub.ShowRoomButtonClicked);
        Btn(hub.gameObject, "garage", "GARAGE", hub.GarageButtonClicked);
        // The race menu and the loading screen hang on the canvas beside Home, built straight
        // after it.
        RaceMenu(canvas);
        Loading(canvas);
    }

    static void RaceMenu(GameObject canvas)
    {
        // The whole race menu starts inactive. Inside it, gangs, gang races and race info start
        // active, while series and serie races start hidden.
        var menu = Obj("RaceMenu", canvas, false).AddComponent<RaceMenuManager>();
        var go = menu.gameObject;

        menu.gangsGO = Obj("gangs", go);
        Label(menu.gangsGO, "title", "GANGS");
        menu.gangsScroll = Obj("scroll", menu.gangsGO).AddComponent<ScrollRect>();
        menu.gangsListParent = Obj("list", menu.gangsScroll.gameObject);
        menu.seriesGO = Obj("series", go, false);
        menu.seriesListParent = Obj("list", menu.seriesGO);

        menu.gangRacesGO = Obj("gangRaces", go);
        Label(menu.gangRacesGO, "title", "RACES");
        menu.racesScroll = Obj("scroll", menu.gangRacesGO).AddComponent<ScrollRect>();
        // This GetComponent<RectTransform>, and the ones after it, find a RectTransform because
        // every parent up to the canvas is a UI object. The races scroll area is 1400 by 600.
        menu.racesScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(1400f, 600f);
        menu.mapBg = Obj("map", menu.racesScroll.gameObject).GetComponent<RectTransform>();
        menu.mapRing = Obj("ring", menu.mapBg.gameObject).GetComponent<RectTransform>();
        menu.gangRacesParent = Obj("races", menu.mapBg.gameObject);
        menu.serieRacesGO = Obj("serieRaces", go, false);
        menu.serieRacesParent = Obj("races", menu.serieRacesGO);

        var info = menu.raceInfoGO = Obj("raceInfo", go);
        menu.raceInfoTitle = Label(info, "title");
        menu.raceInfoDesc = Label(info, "desc");
        // The fuel label is the "value" child of a "fuelPerRace" holder; only the label is kept.
        menu.raceInfoFuel = Label(Obj("fuelPerRace", info), "value");
        menu.rewardsGO = Obj("rewards", info);
        // The reward card, coin and xp parts are built under rewardsGO but are not stored on the
        // menu.
        Picture(Obj("card", menu.rewardsGO), "icon");
        Label(Obj("coin", menu.rewardsGO), "value");
        Label(Obj("xp", menu.rewardsGO), "value");
        menu.carListParent = Obj("cars", info);
        // The race button starts visible and the fuel button inactive. The completed and locked
        // labels are kept as GameObjects.
        menu.raceInfoRaceButton = Btn(info, "race", "RACE", menu.RaceButtonClicked).gameObject;
        menu.raceInfoFuelButton = Btn(info, "fuel", "FUEL", menu.FuelButtonClicked, false).gameObject;
        menu.raceInfoComplated = Label(info, "completed", "COMPLETED").gameObject;
        menu.raceInfoLocked = Label(info, "locked", "LOCKED").gameObject;

        // The gang item gets three labels, a prize holder, an avatar, a hidden "done" label and a
        // lock whose Image, not its object, is disabled.
        menu.gangItemPrefab = Item("GangItem");
        foreach (var name in new[] { "progress", "gang", "title" }) Label(menu.gangItemPrefab, name);
        var prize = Obj("prize", menu.gangItemPrefab);
        Label(prize, "caseName");
        Picture(prize, "caseIcon");
        Picture(menu.gangItemPrefab, "avatar");
        Label(menu.gangItemPrefab, "done", "DONE").gameObject.SetActive(false);
        Picture(menu.gangItemPrefab, "lock").enabled = false;

        // Race and boss items share "bg" and "line". The boss shows an avatar inside a "mask"
        // child where the race item has an "icon".
        menu.gangRaceItemPrefab = Item("RaceItem");
        Picture(menu.gangRaceItemPrefab, "bg");
        Picture(menu.gangRaceItemPrefab, "icon");
        Picture(menu.gangRaceItemPrefab, "line");
        menu.gangBossItemPrefab = Item("BossItem");
        Picture(menu.gangBossItemPrefab, "bg");
        Picture(Obj("mask", menu.gangBossItemPrefab), "avatar");
        Picture(menu.gangBossItemPrefab, "line");

        menu.carItemPrefab = Item("CarItem");
        Label(menu.carItemPrefab, "Name");
        Label(Obj("PRank", menu.carItemPrefab), "value");
        Label(Obj("Fuel", menu.carItemPrefab), "value");
        Picture(menu.carItemPrefab, "Class");
        Obj("Car", menu.carItemPrefab).AddComponent<RawImage>();
        var stars = Obj("Stars", Obj("Bottom", menu.carItemPrefab));
        // Six star pictures, Star1 to Star6, under Bottom/Stars.
        for (int i = 1; i <= 6; i++) Picture(stars, "Star" + i);
        Label(menu.carItemPrefab, "Selection", "SELECTED").gameObject.SetActive(false);
    }

    /// <summary>A list item prefab: a UI object with an Image and a Button.</summary>
    static GameObject Item(string name)
    {
        // The prefab has no parent, so Kit.Obj would not give it a RectTransform. Adding one here
        // makes every child that Obj builds under it a UI object too.
        var item = Engine.NewAsset(name);
        item.AddComponent<RectTransform>();
        item.AddComponent<Image>();
        item.AddComponent<Button>();
        return item;
    }

    static void Loading(GameObject canvas)
    {
        var loading = Obj("Loading", canvas).AddComponent<LoadingController>();
        loading.container = Obj("container", loading.gameObject, false);
        Label(loading.container, "label", "LOADING...");
        loading.racersContainer = Obj("racers", loading.container);
        // Three racer slots, racer1 to racer3. Each RacerLoadingUI holds name, level and pr labels
        // plus stars, photo, flag and car pictures.
        loading.racers = Many(3, i => {
            var slot = Obj("racer" + (i + 1), loading.racersContainer);
            return new RacerLoadingUI {
                container = slot, name = Label(slot, "name"), level = Label(slot, "level"), pr = Label(slot, "pr"),
                stars = Picture(slot, "stars"), photo = Picture(slot, "photo"), flag = Picture(slot, "flag"), car = Picture(slot, "car"),
            };
        });
    }
}
