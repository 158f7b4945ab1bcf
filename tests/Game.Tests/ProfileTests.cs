/// <summary>The profile window, the trainer, the country dropdown, the social panel and the small controls.</summary>
public class ProfileTests
{
    [Fact]
    public void ProfileShowsThePlayerAndEachTabItsPanel()
    {
        using var game = new HostRun();
        game.Save("playerName", "Ayla");
        game.Save("playerXP", 250);
        game.Save("playerVipLevel", 2);
        game.Save("vipPoint", 40);
        // Opens the profile, then each tab in turn, achievements included, and the profile again;
        // screens[i] is the show after the i-th step.
        var screens = game.Screens("click Canvas/TopMenu/container/profile", "show", "call ProfileMenuManager OnMissionsButtonClick", "show",
            "call ProfileMenuManager OnDailyMissionsButtonClick", "show", "call ProfileMenuManager OnSettingsButtonClick", "show",
            "call ProfileMenuManager OnAchievementsButtonClick", "show", "call ProfileMenuManager OnProfileButtonClick", "show");
        foreach (var line in new[] { "playerName: Ayla", "level: SEVİYE 1", "levelXp: 250", "vipLevelCurrent: LEVEL 2", "vipLevelNext: LEVEL 3", "vipProgress: 40" })
            Assert.Contains("Canvas/Profile/panelProfile/" + line, screens[0]);
        string[] panels = { "panelProfile", "panelMissions", "panelDailyMissions", "panelSettings" };
        // The panel each screen should show, as an index into panels; -1 is the achievements tab,
        // where none of the four shows.
        int[] expected = { 0, 1, 2, 3, -1, 0 };
        // For every screen and panel, the panel's paths appear exactly when it is the expected
        // one, so only one of the four is shown at a time.
        for (int screen = 0; screen < expected.Length; screen++)
            for (int panel = 0; panel < panels.Length; panel++)
                Assert.Equal(expected[screen] == panel, screens[screen].Contains("Canvas/Profile/" + panels[panel] + "/"));
    }

    [Fact]
    public void MissionsListTheirPrizesAndACompletedOnePaysOnce()
    {
        using var game = new HostRun();
        const string missions = "Canvas/Profile/panelMissions/content/";
        // Collects on the first mission and on the clone with the #5 suffix, then opens the daily
        // missions and collects there, after the last show.
        var screens = game.Screens("call ProfileMenuManager Display", "call ProfileMenuManager OnMissionsButtonClick", "show",
            "click " + missions + "Mission(Clone)/buttonCollect", "click " + missions + "Mission(Clone)#5/buttonCollect", "show",
            "call ProfileMenuManager OnDailyMissionsButtonClick", "show", "click Canvas/Profile/panelDailyMissions/content/DailyMission(Clone)/buttonCollect");
        Assert.Contains(missions + "Mission(Clone)/title: EPIC JOURNEY I", screens[0]);
        Assert.Contains(missions + "Mission(Clone)/desc: Reach level 6", screens[0]);
        Assert.Contains(missions + "Mission(Clone)/prizeValue: 72500", screens[0]);
        // Five missions are listed before the collects and four after, so one was removed.
        Assert.Equal(5, screens[0].Split('\n').Count(l => l.Contains("/Mission(Clone)/title: ")));
        Assert.Equal(4, screens[1].Split('\n').Count(l => l.Contains("/Mission(Clone)/title: ")));
        Assert.DoesNotContain("EPIC JOURNEY V\n", screens[1]);
        Assert.Contains("Canvas/Profile/panelDailyMissions/content/DailyMission(Clone)/title: COMPLETE 10 RACE", screens[2]);
        Assert.Contains("Canvas/Profile/panelDailyMissions/content/DailyMission(Clone)/desc: 3/5", screens[2]);
        // The coins equal one prize of 72500 and no case reached the inventory, so only one
        // collect paid, and the daily mission at 3/5 paid nothing.
        Assert.Equal(72500, (int)game.Saved["coins"]);
        Assert.False(game.Saved.ContainsKey("inventoryCases"));

        // A new run on the same saved data still lists four missions and keeps the coins, so the
        // collected mission stays collected and is not paid again.
        screens = game.Screens("call ProfileMenuManager Display", "call ProfileMenuManager OnMissionsButtonClick", "show");
        Assert.Equal(4, screens[0].Split('\n').Count(l => l.Contains("/Mission(Clone)/title: ")));
        Assert.Equal(72500, (int)game.Saved["coins"]);
    }

    [Fact]
    public void SettingsSaveTheVolumesAndSwitchTheLanguage()
    {
        using var game = new HostRun();
        // Sets effects to 0.4 and music to 0.25, then picks Turkish and sends a free-coin push
        // notification, whose popup title then shows in Turkish.
        var screens = game.Screens("call ProfileMenuManager Display", "call ProfileMenuManager OnSettingsButtonClick",
            "slide Canvas/Profile/panelSettings/effectsSlider 0.4", "slide Canvas/Profile/panelSettings/musicSlider 0.25", "show",
            "call ProfileMenuManager OnLanguageSelected Turkish", "call ApplicationController pushNotificationReceived {\"freeCoin\":5}", "show");
        // Slider values are shown as percentages with the sign first, so 0.4 is %40.
        Assert.Contains("Canvas/Profile/panelSettings/effectsValue: %40", screens[0]);
        Assert.Contains("Canvas/Profile/panelSettings/musicValue: %25", screens[0]);
        Assert.Contains("Canvas/Profile/panelSettings/languages/Language(Clone)/TextLanguage: English", screens[0]);
        Assert.Contains("Canvas/Profile/panelSettings/languages/Language(Clone)/TextLanguage: Turkish", screens[0]);
        // The saved volumes are the slider values, compared to 3 decimal places.
        Assert.Equal(0.4, (double)game.Saved["sfxVolume"], 3);
        Assert.Equal(0.25, (double)game.Saved["musicVolume"], 3);
        Assert.Contains("Canvas/Popup/container/title: TEBRİKLER", screens[1]);
        // A separate run with the same notification still titles the popup in Turkish, so the
        // language choice was saved.
        Assert.Contains("Canvas/Popup/container/title: TEBRİKLER", game.Run("call ApplicationController pushNotificationReceived {\"freeCoin\":5}", "show"));
    }

    [Fact]
    public void TrainerTypesItsLinesAndClearsItsFlag()
    {
        using var game = new HostRun();
        game.Save("playerName", "Ayla");
        // Shows the Controls trainer, reads its first line mid-typing after 1.1 s and complete
        // after 2 s more, then steps to the next line twice.
        var screens = game.Screens("call TrainerController display Controls", "wait 1.1", "show", "wait 2", "show",
            "call TrainerController buttonNextClicked", "wait 0.1", "show", "call TrainerController buttonNextClicked", "show");
        string first = "Welcome, <color=#3366FF>Ayla</color>! I am your trainer.";
        // Substring(36) drops the 36 characters of "Canvas/Trainer/container/box/label: ", leaving
        // the text typed so far.
        var typing = screens[0].Split('\n').First(l => l.StartsWith("Canvas/Trainer/container/box/label: ")).Substring(36);
        // The partial text is a non-empty strict prefix of the full line, color tags included, so
        // the tags are typed as text.
        Assert.True(typing.Length > 0 && typing.Length < first.Length && first.StartsWith(typing));
        Assert.Contains("Canvas/Trainer/container/box/label: " + first, screens[1]);
        // 0.1 s after next, the following line shows at least its opening H.
        Assert.Contains("Canvas/Trainer/container/box/label: H", screens[2]);
        Assert.Contains("Canvas/Trainer/container/box/label: Hold the gas to speed up and the brake to slow down.", screens[3]);

        // For the Map trainer, one next shows its second line; after six in all the trainer is
        // closed and its flag is saved as 0.
        screens = game.Screens("call TrainerController display Map", "wait 1.1", "call TrainerController buttonNextClicked", "show",
            "call TrainerController buttonNextClicked", "call TrainerController buttonNextClicked", "call TrainerController buttonNextClicked",
            "call TrainerController buttonNextClicked", "call TrainerController buttonNextClicked", "wait 1", "show");
        Assert.Contains("Canvas/Trainer/container/box/label: This is the <color=#FF9933>map</color>. Every region has its own gang.", screens[0]);
        Assert.DoesNotContain("Canvas/Trainer", screens[1]);
        Assert.Equal(0, (int)game.Saved["shouldDisplayTrainerForMap"]);
        // Running the game again with no commands leaves the flag at 0, so the trainer will not
        // return.
        game.Run();
        Assert.Equal(0, (int)game.Saved["shouldDisplayTrainerForMap"]);

        // The FreeMode and PoliceMode trainers each show a line after one next; then the map shows
        // the Desert region's crew and the mode and comment of its race 1 toggle.
        screens = game.Screens("call TrainerController display FreeMode", "wait 1.1", "call TrainerController buttonNextClicked", "show",
            "call TrainerController buttonNextClicked", "wait 1", "call TrainerController display PoliceMode", "wait 1.1", "call TrainerController buttonNextClicked", "show",
            "call MapController display false", "toggle Canvas/Map/container/regions/Desert on", "show", "toggle Canvas/Map/container/scroll/map/Desert/1 on", "show");
        Assert.Contains("Canvas/Trainer/container/box/label: In <color=#FF9933>free ride</color> you ride as far as your fuel takes you.", screens[0]);
        Assert.Contains("Canvas/Trainer/container/box/label: In a <color=#3366FF>police chase</color> you must escape the police.", screens[1]);
        Assert.Contains("Canvas/Map/container/races/title: DESERT CREW", screens[2]);
        Assert.Contains("Canvas/Map/container/raceInfo/mode: 2. FULL NITRO RACE", screens[3]);
        Assert.Contains("Canvas/Map/container/raceInfo/comment: Every near pass fills your nitro", screens[3]);
    }

    [Fact]
    public void CountryDropdownListsAndSelectsRaisingItsEvent()
    {
        using var game = new HostRun();
        // Opens the profile editor and its country dropdown, picks the clone with the #2 suffix,
        // and confirms with OK.
        var screens = game.Screens("wait 0.1", "call ProfileEditorController display", "click Canvas/ProfileEditor/container/country", "show",
            "click Canvas/list/mask/contents/item(Clone)#2", "show", "call ProfileEditorController buttonOkClicked");
        foreach (var country in new[] { "Türkiye", "Germany", "United Kingdom", "United States" })
            Assert.Contains("Canvas/list/mask/contents/item(Clone)/label: " + country, screens[0]);
        // Picking Germany sets the label and closes the list; after OK, the country code DE is
        // saved.
        Assert.Contains("Canvas/ProfileEditor/container/country/label: Germany", screens[1]);
        Assert.DoesNotContain("Canvas/list/", screens[1]);
        Assert.Equal("DE", (string)game.Saved["playerCountry"]);
    }

    [Fact]
    public void SocialPanelSignInIsRefusedAndQuestsAreRecorded()
    {
        using var game = new HostRun();
        // While signed out, the leaderboard button can't be clicked, so the click prints an error;
        // sign-in is refused and the label stays SIGN IN.
        var screens = game.Screens("call PlayCenterController display", "show", "click Canvas/PlayCenter/container/leaderboard",
            "click Canvas/PlayCenter/container/login", "wait 0.1", "show", "call PlayCenterController buttonQuestsClicked");
        Assert.Contains("Canvas/PlayCenter/container/login/label: SIGN IN", screens[0]);
        Assert.DoesNotContain("signout", screens[0]);
        Assert.Contains("error: Canvas/PlayCenter/container/leaderboard is not interactable", screens[1]);
        Assert.Contains("sign-in: refused", screens[1]);
        Assert.Contains("Canvas/PlayCenter/container/login/label: SIGN IN", screens[1]);
        // The refusal is counted in rejectedSignIn.
        Assert.Equal(1, (int)game.Saved["rejectedSignIn"]);
        // The quests button saves its time of use in Unix seconds, within the last minute by the
        // test's own clock.
        Assert.InRange((long)game.Saved["featureUsageQuests"], DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    [Fact]
    public void CheckboxFlipsOnceAClickAndSwapsTheIcons()
    {
        using var game = new HostRun();
        // Two clicks on the switch from OFF: each flips it once, swaps the default and selection
        // labels, and prints one Notification changed line with the new state.
        var screens = game.Screens("call ProfileMenuManager Display", "call ProfileMenuManager OnSettingsButtonClick", "show",
            "click Canvas/Profile/panelSettings/notificationsSwitch", "show", "click Canvas/Profile/panelSettings/notificationsSwitch", "show");
        Assert.Contains("notificationsSwitch/label: OFF", screens[0]);
        Assert.Contains("notificationsToggle/default: DO NOT NOTIFY", screens[0]);
        Assert.DoesNotContain("notificationsToggle/selection", screens[0]);
        Assert.Contains("notificationsSwitch/label: ON", screens[1]);
        Assert.Contains("notificationsToggle/selection: NOTIFY ME", screens[1]);
        Assert.DoesNotContain("notificationsToggle/default", screens[1]);
        // Single rather than Contains, so a click that raised the event twice would fail.
        Assert.Single(screens[1].Split('\n'), l => l == "Notification changed:True");
        Assert.Contains("notificationsSwitch/label: OFF", screens[2]);
        Assert.Single(screens[2].Split('\n'), l => l == "Notification changed:False");
    }
}
