// Scene "mainmenu": the app-wide controllers, the car catalogue, the menu's screens and popups, with the
// inspector values that the jobs need; each popup's container starts hidden.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static partial class MainMenu
{
    /// <summary>
    /// Builds the scene top-down: parentless controllers first, then the catalogue and inventory,
    /// then a Canvas whose children are the screens and popups. Order matters where one builder
    /// looks up another's output. Map finds a RacingController with FindObjectOfType and reads its
    /// races. Profile finds the button at "TopMenu/container/profile". So a RacingController must
    /// exist before Map runs, and TopMenu must be built before Profile.
    /// </summary>
    public static void Build()
    {
        var app = Obj("ApplicationController").AddComponent<ApplicationController>();
        Countries(app);
        StorePacks(app);
        Obj("DataController").AddComponent<DataController>();
        Obj("MultiplayerConnection").AddComponent<MultiplayerConnection>();
        Obj("MenuController").AddComponent<MenuController>();
        Racing();
        Catalogue();
        CarPrefabs.Renderer();
        Inventory();
        var sound = Obj("MenuSoundController").AddComponent<MenuSoundController>();
        // One clip per AudioType value, with clip i named after (AudioType)i. The names match the
        // enum only while its values run from 0 to its count minus one; any other int casts to a
        // bare number string.
        sound.uiSounds = Many(Enum.GetValues(typeof(AudioType)).Length, i => new AudioClip { name = ((AudioType)i).ToString() });
        // Both music sources sit on the sound controller's own object and are set to loop in one
        // assignment.
        sound.menuMusic = sound.gameObject.AddComponent<AudioSource>();
        sound.miniGameMusic = sound.gameObject.AddComponent<AudioSource>();
        sound.menuMusic.loop = sound.miniGameMusic.loop = true;
        var canvas = Obj("Canvas");
        // Adding a Canvas gives the object a RectTransform, so each Kit.Obj child built under it
        // gets a RectTransform as well.
        canvas.AddComponent<Canvas>();
        Home(canvas);
        Map(canvas);
        // Fuel is built here and its result is stored on the object TopMenu returns, which links
        // the two without a scene search.
        TopMenu(canvas).fuelManager = Fuel(canvas);
        Store(canvas);
        InventoryScreens(canvas);
        Wheel(canvas);
        Profile(canvas);
        ProfileEditor(canvas);
        Promotion(canvas);
        PlayCenter(canvas);
        Trainer(canvas);
        Popup(canvas);
        FreeCarPopup(canvas);
        DailyLoginBonus(canvas);
        Exit(canvas);
    }

    static void Catalogue()
    {
        var all = Obj("AllCarsController").AddComponent<AllCarsController>();
        // Three cars, in groups A, B and E; Car fills in every field they share.
        all.cars = new List<CarData> {
            Car("Scooter 50", "scooter_50", CarGroups.A, 120, 20, 10, 4, 10000, 1),
            Car("Enduro 250", "enduro_250", CarGroups.B, 150, 30, 15, 5, 25000, 3),
            Car("Sport 600", "sport_600", CarGroups.E, 200, 45, 25, 6, 60000, 8),
        };
        all.tires = new List<CarTire> { new CarTire { folder = "street" }, new CarTire { folder = "offroad" } };
        all.allBodyColors = new[] {
            new CarBodyColor { baseColor = new Color(0.8f, 0.1f, 0.1f) },
            new CarBodyColor { baseColor = new Color(0.1f, 0.2f, 0.8f) },
            new CarBodyColor { baseColor = Color.black },
        };
        // The first tire colour and the first paint colour are default-constructed entries.
        all.allTireColors = new[] { new CarTireColor(), new CarTireColor { baseColor = Color.black } };
        all.allColors = new[] { new CarColor(), new CarColor { color = Color.black }, new CarColor { color = Color.yellow } };
        all.allBodyDecals = new[] { new CarDecal { folder = "0" }, new CarDecal { folder = "flames" } };
        all.allTireDecals = new[] { new CarDecal { folder = "0" } };
        all.allWindowDecals = new[] { new CarDecal { folder = "0" } };
        // Five class icons: icon i is named "class_" followed by (CarGroups)i.
        all.classIcons = Many(5, i => Art("class_" + (CarGroups)i));
    }

    /// <summary>
    /// Only name, model, group, the three base stats, gear count, price and level lock vary. Every
    /// car gets stage 1 of 6, fuel 5, five slots of each part kind and the same size. draws is
    /// price / 2500 in integer division: 10000 gives 4, 25000 gives 10, 60000 gives 24, and a price
    /// under 2500 gives 0. engineSound is "engine_" plus the model, e.g. "engine_scooter_50".
    /// </summary>
    static CarData Car(string name, string model, CarGroups group, float topSpeed, float acceleration, float nitro, int gears, int price, int levelLock)
    {
        return new CarData {
            name = name, model = model, group = group, baseTopSpeed = topSpeed, baseAcceleration = acceleration, baseNitro = nitro,
            baseStage = 1, maxStage = 6, maxFuel = 5, draws = price / 2500, price = price, levelLock = levelLock, isVisible = true,
            engineSlotCount = 5, ecuSlotCount = 5, gearboxSlotCount = 5, tireSlotCount = 5, chipSlotCount = 5, nitroSlotCount = 5,
            maxEngineGear = gears, engineSound = "engine_" + model, size = new Vector2(0.8f, 2.1f),
        };
    }

    /// <summary>
    /// buttonCloseClicked is a method of a component, so Btn stores it as a persistent call rather
    /// than a runtime listener.
    /// </summary>
    internal static void Popup(GameObject canvas)
    {
        var go = Obj("Popup", canvas);
        var popup = go.AddComponent<PopupController>();
        popup.container = Obj("container", go, false);
        popup.titleLabel = Label(popup.container, "title");
        popup.messageLabel = Label(popup.container, "message");
        popup.yellowSprite = Art("button_yellow");
        popup.graySprite = Art("button_gray");
        Btn(popup.container, "close", null, popup.buttonCloseClicked);
        var buttons = Obj("buttons", popup.container);
        // Three inactive buttons, button1 to button3. Btn gets no label text, so it adds no label.
        // Each button is wrapped in a PopupButton that holds its GameObject, its Image and a
        // "label" child added here.
        popup.usableButtons = new List<PopupButton>(Many(3, i => {
            var button = Btn(buttons, "button" + (i + 1), null, null, false);
            return new PopupButton { gameObject = button.gameObject, buttonSprite = button.GetComponent<Image>(), buttonLabel = Label(button.gameObject, "label") };
        }));
    }

    static void FreeCarPopup(GameObject canvas)
    {
        var go = Obj("FreeCarPopup", canvas);
        var popup = go.AddComponent<FreeCarPopupController>();
        popup.container = Obj("container", go, false);
        popup.messageLabel = Label(popup.container, "message");
        popup.carTexture = Obj("car", popup.container).AddComponent<RawImage>();
        Btn(popup.container, "close", null, popup.buttonCloseClicked);
    }

    static void DailyLoginBonus(GameObject canvas)
    {
        var go = Obj("DailyLoginBonus", canvas);
        // The root's Image is added but disabled.
        go.AddComponent<Image>().enabled = false;
        var bonus = go.AddComponent<DailyLoginBonusController>();
        bonus.containerBonus = Obj("containerBonus", go, false);
        bonus.container = Obj("days", bonus.containerBonus);
        // 28 day cells, day1 to day28. Each has day and reward labels, a reward icon, and one
        // picture for each of the next, current and past states plus a completed icon.
        for (int i = 1; i <= 28; i++)
        {
            var day = Obj("day" + i, bonus.container);
            Label(day, "day");
            Label(day, "reward");
            Picture(day, "rewardIcon");
            foreach (var state in new[] { "next_day", "current_day", "past_day", "completedIcon" }) Picture(day, state);
        }
        bonus.collectDescription = Label(bonus.containerBonus, "description", "Collect today's bonus!");
        bonus.waitTimeLeftLabel = Label(bonus.containerBonus, "waitTime");
        // Only the claim button's GameObject is kept; its click is already wired to
        // buttonClaimNowClicked.
        bonus.collectButton = Btn(bonus.containerBonus, "collect", "CLAIM", bonus.buttonClaimNowClicked).gameObject;
        Btn(bonus.containerBonus, "close", null, bonus.buttonCloseClicked);
        // Eight reward sprite entries: entry i is named after (DailyRewardType)i, and all are at
        // scale 1.
        bonus.bonusRewardSprites = Many(8, i => new DailyBonusSprites { icon = Art(((DailyRewardType)i).ToString()), scale = 1f });
    }

    static void Exit(GameObject canvas)
    {
        var go = Obj("Exit", canvas);
        var exit = go.AddComponent<ExitController>();
        exit.container = Obj("container", go, false);
        Label(exit.container, "title", "Do you want to quit?");
        exit.exitAppsContainer = Obj("apps", exit.container);
        // Two app slots, inactive and without handlers. Each ExitAppUI points at the slot's
        // button, its name label and a RawImage icon.
        exit.exitAppsUI = Many(2, i => {
            var app = Btn(exit.exitAppsContainer, "app" + (i + 1), null, null, false);
            return new ExitAppUI { container = app.gameObject, button = app, name = Label(app.gameObject, "name"), icon = Obj("icon", app.gameObject).AddComponent<RawImage>() };
        });
        Btn(exit.container, "exit", "EXIT", exit.buttonExitClicked);
        Btn(exit.container, "cancel", "CANCEL", exit.buttonCancelClicked);
    }
}
