// Scene "game", continued: the in-game canvas (the HUD with its countdown and notifications, the results, the
// pause menu with the control settings, the extra-life dialog, the race, police and online HUDs, the fuel and
// message popups, the store with the inventory it fills, the loading screen) and the tutorial prefab UI/Tutorial. The controllers that GameController
// enables in carReady start disabled; the race, police and online HUDs too, so their Start runs once the car
// and the traffic exist.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

static partial class GameScene
{
    static void InGameUI()
    {
        var canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        // The InputController lives on the canvas, and each panel wires its buttons to this one
        // instance's handlers.
        var input = canvas.AddComponent<InputController>();
        Hud(canvas, input);
        Results(canvas, input);
        Pause(canvas, input);
        ExtraLife(canvas);
        // The fuel manager that MainMenu builds is kept so that the race HUD can share it.
        var fuel = MainMenu.Fuel(canvas);
        Racing(canvas, input, fuel);
        Police(canvas);
        Online(canvas);
        MainMenu.Popup(canvas);
        MainMenu.Store(canvas);
        // Inventory takes no canvas argument, unlike the Popup and Store calls before it.
        MainMenu.Inventory();
        var loading = Obj("Loading", canvas).AddComponent<LoadingController>();
        // The loading screen's container is created with false and holds only its label.
        loading.container = Obj("container", loading.gameObject, false);
        Label(loading.container, "label", "LOADING...");
        // The tutorial is registered as a prefab and is not placed on the canvas.
        Tutorial();
    }

    static void Hud(GameObject canvas, InputController input)
    {
        var go = Obj("InGame", canvas);
        var hud = go.AddComponent<InGameController>();
        hud.enabled = false;
        // c is the HUD container, and all the labels, bars and buttons below are its children.
        var c = hud.container = Obj("hud", go);
        hud.speedLabel = Label(c, "speed");
        hud.speedUnitLabel = Label(c, "speedUnit");
        hud.distanceLabel = Label(c, "distance");
        hud.scoreLabel = Label(c, "score");
        hud.multiplierLabel = Label(c, "multiplier");
        hud.multiplierFG = Picture(c, "multiplierFG");
        hud.nitroLabel = Label(c, "nitro");
        hud.nitroFG = Picture(c, "nitroFG");
        // A null text leaves the pause and camera buttons without a label.
        Btn(c, "pause", null, input.pauseButtonClicked);
        Btn(c, "camera", null, input.cameraButtonClicked);
        // The timer and both broken-glass images are created with false, apart from the container.
        hud.timerContainer = Obj("timer", go, false);
        hud.timerLabel = Label(hud.timerContainer, "label");
        hud.brokenGlassLeft = Obj("brokenGlassLeft", go, false);
        hud.brokenGlassRight = Obj("brokenGlassRight", go, false);
        hud.brokenGlassLeft.AddComponent<Image>();
        hud.brokenGlassRight.AddComponent<Image>();
        var notifications = Obj("notifications", go);
        // Creates two notification widgets, named notification1 and notification2, each a disabled
        // component with its own image, background and label.
        hud.notificationWidgets = Many(2, i => {
            var widget = Obj("notification" + (i + 1), notifications).AddComponent<NotificationWidget>();
            widget.enabled = false;
            widget.widget = widget.gameObject.AddComponent<Image>();
            widget.notificationBG = Picture(widget.gameObject, "bg");
            widget.notificationLabel = Label(widget.gameObject, "label");
            // The chained assignment switches off the background and the label together.
            widget.notificationBG.enabled = widget.notificationLabel.enabled = false;
            return widget;
        });
    }

    static void Results(GameObject canvas, InputController input)
    {
        var go = Obj("GameOver", canvas);
        var over = go.AddComponent<GameOverController>();
        over.enabled = false;
        // Every results row, label and button is placed under this one container.
        var c = over.container = Obj("container", go, false);
        Label(c, "title", "RESULTS");
        // Row returns the value label, and its out parameter passes the coins label out. Score,
        // total and best discard their coins labels.
        over.distanceLabel = Row(c, "distance", "DISTANCE", out over.distanceCoinsLabel);
        over.scoreLabel = Row(c, "score", "SCORE", out _);
        over.nearPassLabel = Row(c, "nearPass", "NEAR PASS", out over.nearPassCoinsLabel);
        over.highSpeedLabel = Row(c, "highSpeed", "HIGH SPEED", out over.highSpeedCoinsLabel);
        over.wrongLaneLabel = Row(c, "wrongLane", "WRONG LANE", out over.wrongLaneCoinsLabel);
        over.eliminateLabel = Row(c, "eliminated", "ELIMINATED", out over.eliminateCoinsLabel);
        // The value label's parent is the row itself, so eliminateGO is the whole "eliminated"
        // row.
        over.eliminateGO = over.eliminateLabel.transform.parent.gameObject;
        Row(c, "prize", "PRIZE", out over.prizeCoinsLabel);
        // The prize row's value label is discarded, and only its coins label and the row object
        // are kept.
        over.prizeGO = over.prizeCoinsLabel.transform.parent.gameObject;
        over.totalCoinsLabel = Row(c, "total", "TOTAL", out _);
        over.xpLabel = Label(c, "xp");
        over.highScoreLabel = Row(c, "highScore", "BEST", out _);
        // newHighScoreGO is the wrapper object, not its Text.
        over.newHighScoreGO = Label(Obj("newHighScore", c, false), "label", "NEW HIGH SCORE!").transform.parent.gameObject;
        Btn(c, "restart", "RESTART", input.restartButtonClicked);
        Btn(c, "home", "HOME", input.homeButtonClicked);
        Btn(c, "garage", "GARAGE", input.garageButtonClicked);
        Btn(c, "settings", null, input.settingsButtonClicked);
        // Only the next button's object is kept. The other four are wired and then left alone.
        over.nextButtonGO = Btn(c, "next", "NEXT", input.nextButtonClicked).gameObject;
    }

    /// <summary>A results row: its title, the value and the coins it earns; returns the value.</summary>
    static Text Row(GameObject parent, string name, string title, out Text coins)
    {
        // A row holds three children: title, value and coins. Only the title gets fixed text here.
        var row = Obj(name, parent);
        Label(row, "title", title);
        var value = Label(row, "value");
        coins = Label(row, "coins");
        return value;
    }

    static void Pause(GameObject canvas, InputController input)
    {
        var go = Obj("Pause", canvas);
        var pause = go.AddComponent<PauseController>();
        // Pause has no enabled = false line, unlike most controllers in this file.
        pause.container = Obj("container", go, false);
        Label(pause.container, "title", "PAUSED");
        Btn(pause.container, "resume", "RESUME", input.resumeButtonClicked);
        Btn(pause.container, "restart", "RESTART", input.restartButtonClicked);
        Btn(pause.container, "home", "HOME", input.homeButtonClicked);
        // The controls button calls the pause controller's handler, not the InputController's.
        Btn(pause.container, "controls", "CONTROLS", pause.ButtonControlsClicked);

        var settings = Obj("ControlSettings", canvas).AddComponent<ControlSettingsController>();
        // Links pause to the settings panel that its controls button opens.
        pause.controlSettingsController = settings;
        var c = settings.container = Obj("container", settings.gameObject, false);
        Label(c, "title", "CONTROLS");
        // The control toggles are named after ControlMode.Tilt and ControlMode.Buttons, with tilt
        // on at the start.
        settings.controlToggles = Group(Option(c, ControlMode.Tilt.ToString(), "TILT", true), Option(c, ControlMode.Buttons.ToString(), "BUTTONS", false));
        // Each toggle passes its own object to controlChanged on every change, whether it turned
        // on or off.
        foreach (var toggle in settings.controlToggles) toggle.onValueChanged.AddListener(on => settings.controlChanged(toggle.gameObject));
        settings.sensitivitySlider = Obj("sensitivity", c).AddComponent<Slider>();
        // Sensitivity starts at the midpoint, 0.5.
        settings.sensitivitySlider.value = 0.5f;
        settings.sensitivitySlider.onValueChanged.AddListener(settings.sensitivityChanged);
        // Only the KM/H toggle reports to speedUnitChanged. Choosing MPH reaches it through Group,
        // which switches KM/H off.
        Group(settings.speedUnitKMHToggle = Option(c, "kmh", "KM/H", true), settings.speedUnitMPHToggle = Option(c, "mph", "MPH", false));
        settings.speedUnitKMHToggle.onValueChanged.AddListener(settings.speedUnitChanged);
        Btn(c, "close", null, settings.ButtonCloseClicked);
    }

    static Toggle Option(GameObject parent, string name, string label, bool isOn)
    {
        // Each option is a Toggle with a "label" child and its starting state.
        var toggle = Obj(name, parent).AddComponent<Toggle>();
        toggle.isOn = isOn;
        Label(toggle.gameObject, "label", label);
        return toggle;
    }

    /// <summary>Toggles in one ToggleGroup: turning one on turns the others off.</summary>
    static Toggle[] Group(params Toggle[] toggles)
    {
        // Each listener holds the whole array. Turning a toggle on switches all the others off.
        // Turning one off changes nothing else, so every toggle in a group can end up off.
        foreach (var toggle in toggles)
            toggle.onValueChanged.AddListener(on => { if (on) foreach (var other in toggles) if (other != toggle) other.isOn = false; });
        return toggles;
    }

    static void ExtraLife(GameObject canvas)
    {
        var go = Obj("ExtraLife", canvas);
        var life = go.AddComponent<ExtraLifeUIController>();
        life.enabled = false;
        // The Animator sits on the dialog's own object, and AnimatorClip reads its state from
        // there.
        life.animator = go.AddComponent<Animator>();
        var panel = Obj("panel", go, false);
        life.timerProgressFG = Picture(panel, "timer");
        life.messageLabel = Label(panel, "message");
        life.ticketLabel = Label(panel, "tickets");
        life.lifeIcon = Obj("lifeIcon", panel);
        life.skipIcon = Obj("skipIcon", panel);
        Btn(panel, "continue", "CONTINUE", life.buttonContinueClicked);
        Btn(panel, "cancel", "NO THANKS", life.buttonCancelClicked);
        // While the animator is enabled, AnimatorClip shows the panel only in the
        // "extraLifeAppear" state.
        var clip = go.AddComponent<AnimatorClip>();
        clip.animator = life.animator;
        clip.state = "extraLifeAppear";
        clip.target = panel;
    }

    static void Racing(GameObject canvas, InputController input, FuelManager fuel)
    {
        var racing = Obj("Racing", canvas).AddComponent<RacingUIController>();
        racing.enabled = false;
        var end = racing.raceEndContainer = Obj("raceEnd", racing.gameObject, false);
        racing.raceEndTitle = Label(end, "title");
        racing.racersGO = Obj("racers", end);
        // Creates four result rows, result1 to result4, created with false. Each row has four
        // pictures and five labels.
        racing.raceResults = Many(4, i => {
            var row = Obj("result" + (i + 1), racing.racersGO, false);
            foreach (var name in new[] { "bg", "numberBg", "timeBg", "photo" }) Picture(row, name);
            foreach (var name in new[] { "number", "name", "carName", "pr", "time" }) Label(row, name);
            return row;
        });
        racing.raceEndButtons = Obj("buttons", end);
        Btn(racing.raceEndButtons, "restart", "RETRY", input.restartButtonClicked);
        Btn(racing.raceEndButtons, "next", "MAP", input.nextButtonClicked);
        // The fuel button calls FullFuel on the race HUD, and only its object is kept.
        racing.fuelButton = Btn(racing.raceEndButtons, "fuel", "FUEL", racing.FullFuel).gameObject;
        racing.fuelLabel = Label(racing.raceEndButtons, "fuelLabel");
        // Continue is placed directly on the race-end container, outside the buttons group.
        racing.raceEndContinue = Btn(end, "continue", "CONTINUE", racing.ButtonContinueClicked).gameObject;
        racing.fuelManager = fuel;
        var hud = Obj("hud", racing.gameObject);
        racing.racingProgress = Obj("progress", hud, false);
        racing.progressPoint = Picture(racing.racingProgress, "point").gameObject;
        racing.progressEnd = Obj("end", racing.racingProgress, false);
        // The cursor is a template with a photo, and the race HUD clones it per racer.
        racing.racerCursor = Cursor(hud);
        Picture(racing.racerCursor, "photo");
        racing.positionGO = Obj("position", hud, false);
        racing.playerPosition = Label(racing.positionGO, "value");
        racing.distanceGO = Obj("distance", hud, false);
        racing.leftTimerGO = Obj("leftTimer", hud, false);
        racing.leftTimerLabel = Label(racing.leftTimerGO, "value");
        racing.rightTimerGO = Obj("rightTimer", hud, false);
        racing.rightTimerLabel = Label(racing.rightTimerGO, "value");
        racing.messageLabel = Label(hud, "message");
        racing.playerPointer = Art("playerPointer");
    }

    /// <summary>A racer's marker over its car: a template that the race HUDs clone.</summary>
    static GameObject Cursor(GameObject parent)
    {
        var cursor = Obj("cursor", parent);
        cursor.AddComponent<RectTransform>();
        cursor.AddComponent<CanvasGroup>();
        return cursor;
    }

    static void Police(GameObject canvas)
    {
        var police = Obj("Police", canvas).AddComponent<PoliceUIController>();
        police.enabled = false;
        var c = police.policeContainer = Obj("container", police.gameObject, false);
        // The police lights are a CanvasGroup, so the whole group shares one alpha.
        police.policeLights = Obj("lights", c).AddComponent<CanvasGroup>();
        police.difficultyFG = Picture(c, "difficultyFG");
        police.difficultyLabel = Label(c, "difficulty");
        // Each police entry keeps both its object and its "value" label.
        police.police1Value = Label(police.police1 = Obj("police1", c, false), "value");
        police.police2Value = Label(police.police2 = Obj("police2", c, false), "value");
        police.police3Value = Label(police.police3 = Obj("police3", c, false), "value");
        police.eliminatedValueLabel = Label(c, "eliminated");
    }

    static void Online(GameObject canvas)
    {
        var online = Obj("Online", canvas).AddComponent<MultiPlayerUIController>();
        online.enabled = false;
        var end = online.raceEndContainer = Obj("raceEnd", online.gameObject, false);
        // The race-end container gets an Animator of its own.
        end.AddComponent<Animator>();
        online.particles = Obj("particles", end, false);
        online.winnerLabel = Label(Obj("winner", end, false), "label", "YOU WIN!").transform.parent.gameObject;
        online.loserLabel = Label(Obj("loser", end, false), "label", "YOU LOSE!").transform.parent.gameObject;
        online.vsGO = Obj("vs", end, false);
        online.racersGO = Obj("racers", end);
        // Creates two result rows for the two online players. Each row gets pictures, labels, an
        // "info" group, a RawImage for the car, and three win, lose and glow markers created with
        // false.
        online.raceResults = Many(2, i => {
            var row = Obj("result" + (i + 1), online.racersGO, false);
            foreach (var name in new[] { "photo", "number", "numberbg", "frame" }) Picture(row, name);
            foreach (var name in new[] { "name", "time", "pr" }) Label(row, name);
            var info = Obj("info", row);
            Picture(info, "stars");
            Picture(info, "flag");
            Label(info, "level");
            Obj("car", row).AddComponent<RawImage>();
            foreach (var name in new[] { "youwin", "youlose", "glow" }) Obj(name, row, false);
            return row;
        });
        // Two number sprites, number1 and number2, one for each place.
        online.numberSprites = Many(2, i => Art("number" + (i + 1)));
        online.starSprite = Art("star");
        Btn(end, "continue", "CONTINUE", online.buttonContinueClicked);
        var c = online.racingContainer = Obj("racing", online.gameObject, false);
        online.titleLabel = Label(c, "title");
        online.playerPosition = Label(c, "position");
        online.racingProgress = Obj("progress", c, false);
        // The progress bar's RectTransform is added to the progress object itself.
        online.progressBar = online.racingProgress.AddComponent<RectTransform>();
        online.progressPoint = Picture(online.racingProgress, "point").gameObject;
        online.racerCursor = Cursor(c);
        var list = Obj("racers", c);
        // listItem is the racer-list entry template, with a LayoutElement, three pictures and two
        // labels.
        online.listItem = Obj("racer", list);
        online.listItem.AddComponent<LayoutElement>();
        foreach (var name in new[] { "left_bg", "right_bg", "photo" }) Picture(online.listItem, name);
        Label(online.listItem, "name");
        Label(online.listItem, "position");
        online.playerPointer = Art("playerPointer");
    }

    /// <summary>
    /// The prefab UI/Tutorial: the two-step controls panel and the one-time panels, each button wired to its handler.
    /// </summary>
    static void Tutorial()
    {
        var go = Engine.NewAsset("Tutorial");
        var tutorial = go.AddComponent<TutorialController>();
        // The controls panel is created with false, along with the brake background and car icon.
        // The gas background is not.
        var c = tutorial.controlsGO = Obj("controls", go, false);
        tutorial.bgGO = Obj("bg", c);
        tutorial.gasBGGO = Obj("gasBg", c);
        tutorial.gasLabel = Label(c, "gas", "GAS");
        tutorial.gasLabelGO = tutorial.gasLabel.gameObject;
        tutorial.brakeBGGO = Obj("brakeBg", c, false);
        tutorial.brakeLabel = Label(c, "brake", "BRAKE");
        tutorial.brakeLabelGO = tutorial.brakeLabel.gameObject;
        tutorial.descriptionLabel = Label(c, "description");
        tutorial.phoneTransform = Obj("phone", c).transform;
        tutorial.carIconGO = Obj("carIcon", c, false);
        tutorial.buttonGO = Btn(c, "next", "NEXT", tutorial.buttonClicked, false).gameObject;
        // Each one-time panel gets its description text and an OK button wired to its own handler.
        tutorial.highSpeedGO = Panel(go, "highSpeed", "Ride above 100 km/h for a high speed bonus!", tutorial.highSpeedButtonClicked);
        tutorial.frontLiftGO = Panel(go, "frontLift", "Lift the front wheel for a bonus!", tutorial.frontLiftButtonClicked);
        tutorial.nitroGO = Panel(go, "nitro", "Near passes fill your nitro. Press nitro to boost!", tutorial.nitroButtonClicked);
        Resources.Register("UI/Tutorial", go);
    }

    static GameObject Panel(GameObject parent, string name, string text, Action onClick)
    {
        // A panel holds a "description" label and an "OK" button, and is created with false.
        var panel = Obj(name, parent, false);
        Label(panel, "description", text);
        Btn(panel, "ok", "OK", onClick);
        return panel;
    }
}
