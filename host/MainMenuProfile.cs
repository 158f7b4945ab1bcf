// Scene "mainmenu", continued: the profile window with its missions and settings, the trainer's
// dialogue, the country dropdown of the profile editor and the social panel.
using System;
using System.Collections.Generic;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static partial class MainMenu
{
    static void Countries(ApplicationController app)
    {
        // Four countries; each flag sprite is named "flag_" plus the country code.
        app.countries = new[] {
            new CountryData { name = "Türkiye", code = "TR", flag = Art("flag_TR") },
            new CountryData { name = "Germany", code = "DE", flag = Art("flag_DE") },
            new CountryData { name = "United Kingdom", code = "GB", flag = Art("flag_GB") },
            new CountryData { name = "United States", code = "US", flag = Art("flag_US") },
        };
    }

    static void Profile(GameObject canvas)
    {
        // The profile window starts inactive and is opened through the top menu's profile button.
        var go = Obj("Profile", canvas, false);
        var profile = go.AddComponent<ProfileMenuManager>();
        // Transform.Find walks TopMenu/container/profile from the canvas, so TopMenu must already
        // be built. If it is not, Find returns null and GetComponent throws. Display is added as a
        // runtime listener to that button.
        canvas.transform.Find("TopMenu/container/profile").GetComponent<Button>().onClick.AddListener(profile.Display);
        var bar = Obj("bar", go);
        // tabs[i] pairs with ProfileWindowType value i + 1, so the handler order must follow the
        // enum. The first button is named and labelled after value 1 and calls
        // OnProfileButtonClick.
        Action[] tabs = { profile.OnProfileButtonClick, profile.OnMissionsButtonClick, profile.OnDailyMissionsButtonClick, profile.OnAchievementsButtonClick, profile.OnSettingsButtonClick };
        profile.barButtons = Many(5, i => Btn(bar, ((ProfileWindowType)(i + 1)).ToString(), ((ProfileWindowType)(i + 1)).ToString(), tabs[i]).gameObject);

        profile.panelProfile = Obj("panelProfile", go);
        profile.playerName = Label(profile.panelProfile, "playerName");
        profile.level = Label(profile.panelProfile, "level");
        profile.levelProgress = Picture(profile.panelProfile, "levelProgress");
        profile.levelXp = Label(profile.panelProfile, "levelXp");
        profile.vipLevelCurrent = Label(profile.panelProfile, "vipLevelCurrent");
        profile.vipLevelNext = Label(profile.panelProfile, "vipLevelNext");
        profile.vipProgressBar = Picture(profile.panelProfile, "vipProgressBar");
        profile.vipProgress = Label(profile.panelProfile, "vipProgress");

        profile.panelMissions = Obj("panelMissions", go);
        profile.scrollMissionsContent = Obj("content", profile.panelMissions);
        // Each mission list gets a content holder and a prefab carrying its list item component.
        profile.missionPrefab = UnityEngine.StandIn.Engine.NewAsset("Mission");
        profile.missionPrefab.AddComponent<MissionListItem>();
        profile.panelDailyMissions = Obj("panelDailyMissions", go);
        profile.scrollDailyMissionsContent = Obj("content", profile.panelDailyMissions);
        profile.dailyMissionPrefab = UnityEngine.StandIn.Engine.NewAsset("DailyMission");
        profile.dailyMissionPrefab.AddComponent<DailyMissionListItem>();

        var settings = profile.panelSettings = Obj("panelSettings", go);
        profile.effectsTitle = Label(settings, "effectsTitle", "EFFECTS");
        profile.effectsValue = Label(settings, "effectsValue");
        profile.effectsSlider = Obj("effectsSlider", settings).AddComponent<Slider>();
        // Both slider listeners drop the slider value and call their handler without it.
        profile.effectsSlider.onValueChanged.AddListener(v => profile.OnEffectsProgressValueChanged());
        profile.musicTitle = Label(settings, "musicTitle", "MUSIC");
        profile.musicValue = Label(settings, "musicValue");
        profile.musicSlider = Obj("musicSlider", settings).AddComponent<Slider>();
        profile.musicSlider.onValueChanged.AddListener(v => profile.OnMusicProgressValueChanged());
        // Btn gets no label text here, so the "label" child carrying the text is added separately
        // and kept as revertPurchasesTitle.
        profile.revertPurchasesTitle = Label(Btn(settings, "revertPurchases", null, profile.OnRevertPurchasesClick).gameObject, "label", "RESTORE PURCHASES");
        profile.notificationsTitle = Label(settings, "notificationsTitle", "NOTIFICATIONS");
        profile.notificationsButtonToggle = Obj("notificationsToggle", settings).AddComponent<Toggle>();
        // ToggleSelection switches between two children of the toggle: "NOTIFY ME" starts hidden
        // and "DO NOT NOTIFY" shown.
        var selection = profile.notificationsButtonToggle.gameObject.AddComponent<ToggleSelection>();
        selection.selection = Label(profile.notificationsButtonToggle.gameObject, "selection", "NOTIFY ME").gameObject;
        selection.defaultIcon = Label(profile.notificationsButtonToggle.gameObject, "default", "DO NOT NOTIFY").gameObject;
        selection.selection.SetActive(false);
        // Each change of the toggle reaches both selection.select and the profile's notifications
        // handler.
        profile.notificationsButtonToggle.onValueChanged.AddListener(selection.select);
        profile.notificationsButtonToggle.onValueChanged.AddListener(profile.OnNotificationsToggleButtonClick);
        // The switch drives the same setting. Its event sets the toggle's isOn, and when that
        // changes the value, the toggle's listeners above run.
        var checkbox = Obj("notificationsSwitch", settings).AddComponent<Checkbox>();
        checkbox.toggleTransform = Obj("knob", checkbox.gameObject).AddComponent<RectTransform>();
        checkbox.activeTransform = Obj("active", checkbox.gameObject).AddComponent<RectTransform>();
        checkbox.toggleLabel = Label(checkbox.gameObject, "label", "OFF");
        // The event object is created here so that a listener can be added to it.
        checkbox.eventListener = new Checkbox.CheckBoxEvent();
        checkbox.eventListener.AddListener(v => profile.notificationsButtonToggle.isOn = v);
        profile.LanguageTitle = Label(settings, "languageTitle", "LANGUAGE");
        profile.scrollLanguagesContent = Obj("languages", settings);
        // The language prefab is a button with a flag, a language text and a selected marker; two
        // language sprites follow.
        profile.languagePrefab = UnityEngine.StandIn.Engine.NewAsset("Language");
        profile.languagePrefab.AddComponent<Image>();
        profile.languagePrefab.AddComponent<Button>();
        Picture(profile.languagePrefab, "Flag");
        Label(profile.languagePrefab, "TextLanguage");
        Picture(profile.languagePrefab, "ImageSelected");
        profile.languageSprites = Many(2, i => Art("language_" + i));
        Btn(go, "close", null, profile.Hide);
    }

    static void Trainer(GameObject canvas)
    {
        var go = Obj("Trainer", canvas);
        var trainer = go.AddComponent<TrainerController>();
        // The trainer's container starts hidden, and its dialogue lives in a box with a
        // CanvasGroup.
        trainer.container = Obj("container", go, false);
        trainer.background = Picture(trainer.container, "background");
        trainer.boxGroup = Obj("box", trainer.container).AddComponent<CanvasGroup>();
        trainer.label = Label(trainer.boxGroup.gameObject, "label");
        // The TextTyper on the label reports each printed character, and the end of printing, to
        // the trainer's handlers.
        trainer.textTyper = trainer.label.gameObject.AddComponent<TextTyper>();
        trainer.textTyper.CharacterPrinted.AddListener(trainer.handleCharacterPrinted);
        trainer.textTyper.PrintCompleted.AddListener(trainer.handlePrintCompleted);
        Btn(trainer.boxGroup.gameObject, "next", "NEXT", trainer.buttonNextClicked);
        // The trainer gets its own orthographic camera object and a mask material.
        trainer.uiCamera = Obj("uiCamera", go).AddComponent<Camera>();
        trainer.uiCamera.orthographic = true;
        trainer.maskMaterial = new Material { name = "trainerMask" };
    }

    static void ProfileEditor(GameObject canvas)
    {
        var go = Obj("ProfileEditor", canvas);
        var editor = go.AddComponent<ProfileEditorController>();
        editor.container = Obj("container", go, false);
        editor.nameInput = Obj("name", editor.container).AddComponent<InputField>();
        // The input field's text component is its own "text" child, and each edit goes to
        // nameChanged.
        editor.nameInput.textComponent = Label(editor.nameInput.gameObject, "text");
        editor.nameInput.onValueChanged.AddListener(editor.nameChanged);
        editor.countrySelectBox = CountryBox(editor.container);
        // The country box's event object is created before countryChanged is added to it.
        editor.countrySelectBox.eventListener = new CountrySelectBox.CountrySelectBoxEvent();
        editor.countrySelectBox.eventListener.AddListener(editor.countryChanged);
        Btn(editor.container, "ok", "OK", editor.buttonOkClicked);
        Btn(editor.container, "cancel", "CANCEL", editor.buttonCancelClicked);
    }

    static void Promotion(GameObject canvas)
    {
        var go = Obj("Promotion", canvas);
        var promotion = go.AddComponent<PromotionController>();
        // The PromotionController is added disabled.
        promotion.enabled = false;
        promotion.container = Obj("container", go, false);
        promotion.box = Obj("box", promotion.container).AddComponent<RectTransform>();
        promotion.image = Obj("image", promotion.box.gameObject).AddComponent<RawImage>();
        promotion.oldPriceLabel = Label(promotion.box.gameObject, "oldPrice");
        promotion.priceLabel = Label(promotion.box.gameObject, "price");
        promotion.timeLeftLabel = Label(promotion.box.gameObject, "timeLeft");
        promotion.bottomGO = Obj("bottom", promotion.box.gameObject);
        Btn(promotion.box.gameObject, "buy", "BUY", promotion.buttonBuyClicked);
        Btn(promotion.box.gameObject, "close", null, promotion.hide);
        // An Animator sits on the root; an AnimatorClip ties it to state "popupOpen" and to the
        // container.
        promotion.popupAnimation = go.AddComponent<Animator>();
        var clip = go.AddComponent<AnimatorClip>();
        clip.animator = promotion.popupAnimation;
        clip.state = "popupOpen";
        clip.target = promotion.container;
    }

    /// <summary>The profile editor's dropdown of countries, with its hidden list and option template.</summary>
    static CountrySelectBox CountryBox(GameObject parent)
    {
        var go = Obj("country", parent);
        go.AddComponent<Image>();
        var box = go.AddComponent<CountrySelectBox>();
        // The country list's height is capped at 400.
        box.maxHeight = 400f;
        Label(go, "label");
        Picture(go, "flag");
        Obj("bg", go, false).AddComponent<Image>();
        var list = Obj("list", go);
        // The options sit at list/mask/contents, and contents points back at its box.
        var contents = Obj("contents", Obj("mask", list)).AddComponent<CountrySelectBoxContents>();
        contents.parentSelectBox = box;
        // A single "item" option, with a label and a flag, under contents.
        var item = Obj("item", contents.gameObject);
        item.AddComponent<CountrySelectBoxOption>();
        Label(item, "label");
        Picture(item, "flag");
        return box;
    }

    static void PlayCenter(GameObject canvas)
    {
        var go = Obj("PlayCenter", canvas);
        var center = go.AddComponent<PlayCenterController>();
        center.container = Obj("container", go, false);
        // The login button has no Btn label; its label and icon are added as children, and both
        // are kept.
        var login = Btn(center.container, "login", null, center.buttonLoginClicked);
        center.loginButtonGO = login.gameObject;
        center.loginLabel = Label(login.gameObject, "label");
        center.loginIcon = Picture(login.gameObject, "icon");
        // The signout button, labelled "SIGN OUT" by Btn, also carries the "connected" label.
        center.signoutIconGO = Btn(center.container, "signout", "SIGN OUT", center.buttonSignoutClicked).gameObject;
        center.logedLabel = Label(center.signoutIconGO, "connected");
        // The leaderboard and achievement buttons are kept as Buttons, each with an icon child.
        center.leaderbordButton = Btn(center.container, "leaderboard", "LEADERBOARD", center.buttonHighScoresClicked);
        center.leaderboardIcon = Picture(center.leaderbordButton.gameObject, "icon");
        center.achievementButton = Btn(center.container, "achievements", "ACHIEVEMENTS", center.buttonAchievementsClicked);
        center.achievementsIcon = Picture(center.achievementButton.gameObject, "icon");
        // The quests button is kept both as a Button and as its GameObject.
        center.missionButton = Btn(center.container, "quests", "QUESTS", center.buttonQuestsClicked);
        center.missionButtonGO = center.missionButton.gameObject;
        center.userPhoto = Obj("photo", center.container).AddComponent<RawImage>();
        center.userName = Label(center.container, "userName");
        Btn(center.container, "close", null, center.buttonCloseClicked);
    }
}
