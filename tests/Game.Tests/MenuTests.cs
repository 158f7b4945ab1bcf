/// <summary>The menus that lead into a race.</summary>
public class MenuTests
{
    [Fact]
    public void ProfileEditorSuggestsANameSavesOnOkAndDropsOnCancel()
    {
        using var game = new HostRun();
        // The editor first suggests a Rider name with four or five digits and Türkiye as country;
        // the third clone in the country list is expected to be the United Kingdom, saved as GB
        // once OK is pressed.
        var screens = game.Screens("wait 0.1", "call ProfileEditorController display", "show", "text Canvas/ProfileEditor/container/name Ayla",
            "click Canvas/ProfileEditor/container/country", "click Canvas/list/mask/contents/item(Clone)#3", "call ProfileEditorController buttonOkClicked",
            "call ProfileMenuManager Display", "show");
        Assert.Matches(@"Canvas/ProfileEditor/container/name/text: Rider \d{4,5}", screens[0]);
        Assert.Contains("Canvas/ProfileEditor/container/country/label: Türkiye", screens[0]);
        Assert.Contains("Canvas/Profile/panelProfile/playerName: Ayla", screens[1]);
        Assert.Equal("GB", (string)game.Saved["playerCountry"]);

        // A second start on the same prefs opens the editor with the saved name and country;
        // picking another country and cancelling leaves both prefs as they were.
        screens = game.Screens("wait 0.1", "call ProfileEditorController display", "show", "text Canvas/ProfileEditor/container/name Bora",
            "click Canvas/ProfileEditor/container/country", "click Canvas/list/mask/contents/item(Clone)#4", "call ProfileEditorController buttonCancelClicked");
        Assert.Contains("Canvas/ProfileEditor/container/name/text: Ayla", screens[0]);
        Assert.Contains("Canvas/ProfileEditor/container/country/label: United Kingdom", screens[0]);
        Assert.Equal("Ayla", (string)game.Saved["playerName"]);
        Assert.Equal("GB", (string)game.Saved["playerCountry"]);
    }

    [Fact]
    public void PromotionShowsOnTheHomeHubUntilClosedAndBuyingGoesToTheStore()
    {
        using var game = new HostRun();
        // The promotion pops up on the home hub after the first wait; once closed it does not
        // return when the hub is left and entered again, but a direct display call shows it again.
        var screens = game.Screens("wait 3", "show", "click Canvas/Promotion/container/box/close", "show",
            "click Canvas/Home/garage", "click Canvas/TopMenu/container/back", "wait 3", "show", "call PromotionController display", "wait 1", "show");
        Assert.Contains("Canvas/Promotion/container/box/price: $1.99", screens[0]);
        Assert.Contains("Canvas/Promotion/container/box/oldPrice: $4.99", screens[0]);
        Assert.Contains("Canvas/Promotion/container/box/timeLeft: 01:27", screens[0]);
        Assert.DoesNotContain("Canvas/Promotion", screens[1]);
        Assert.Contains("Canvas/Home/garage", screens[2]);
        Assert.DoesNotContain("Canvas/Promotion", screens[2]);
        Assert.Contains("Canvas/Promotion/container/box/price: $1.99", screens[3]);

        // On a fresh start, buying from the promotion opens the store link, closes the popup and
        // writes no golds.
        screens = game.Screens("wait 3", "click Canvas/Promotion/container/box/buy", "show");
        Assert.Contains("open URL https://example.com/store/bike-pack", screens[0]);
        Assert.DoesNotContain("Canvas/Promotion", screens[0]);
        Assert.False(game.Saved.ContainsKey("golds"));
    }

    [Fact]
    public void MapSwitchesRegionsBuysWeathersAndStartsTheChosenGame()
    {
        using var game = new HostRun();
        // Desert is selected, so its map is active and Forest's is not; buying Winter's Night
        // weather, priced 3,000, with no coins raises a WARNING, and the popup's second button
        // leads to the gold tab of the store.
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/regions/Desert on",
            "where Canvas/Map/container/scroll/map/Desert", "where Canvas/Map/container/scroll/map/Forest", "show",
            "toggle Canvas/Map/container/regions/Winter on", "toggle Canvas/Map/container/modes/Police on", "toggle Canvas/Map/container/weathers/Night on",
            "click Canvas/Map/container/weathers/buy", "show", "click Canvas/Popup/container/buttons/button2", "show");
        // Element 6 of a Where entry is read in these tests as active (1) or inactive (0).
        Assert.Equal(1f, RaceTests.Where(screens[0], "Canvas/Map/container/scroll/map/Desert")[0][6]);
        Assert.Equal(0f, RaceTests.Where(screens[0], "Canvas/Map/container/scroll/map/Forest")[0][6]);
        Assert.Contains("Canvas/Map/container/title: DESERT", screens[0]);
        Assert.Contains("Canvas/Map/container/weathers/Night/score: 3,000", screens[1]);
        Assert.Contains("Canvas/Popup/container/title: WARNING", screens[1]);
        Assert.Contains("Canvas/Store/GoldPackages/title: GOLD", screens[2]);
        // Choosing the Police mode is already saved as game type 2, though no race was started.
        Assert.Equal(2, (int)game.Saved["selectedGameType"]);

        // With 5000 coins the same buy succeeds: 5000 - 3000 leaves 2000, the weather is marked
        // unlocked and saved as choice 2, and playing starts a race with one rain clone and the
        // police panel active.
        game.Save("coins", 5000);
        screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/regions/Winter on",
            "toggle Canvas/Map/container/modes/Police on", "toggle Canvas/Map/container/weathers/Night on", "click Canvas/Map/container/weathers/buy",
            "click Canvas/Map/container/weathers/play", "wait 3", "where Rain(Clone)", "where Canvas/Police/container");
        Assert.Equal(2000, (int)game.Saved["coins"]);
        Assert.Equal(1, (int)game.Saved["weatherUnlocked_Winter_Night"]);
        Assert.Equal(2, (int)game.Saved["selectedWeather_Winter"]);
        Assert.Single(RaceTests.Where(screens[0], "Rain(Clone)"));
        Assert.Equal(1f, RaceTests.Where(screens[0], "Canvas/Police/container")[0][6]);

        // Selecting race 0 on the Forest map fills the race info with its RACE button.
        screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/regions/Forest on",
            "toggle Canvas/Map/container/scroll/map/Forest/0 on", "show");
        Assert.Contains("Canvas/Map/container/raceInfo/race/label: RACE", screens[0]);
    }

    [Fact]
    public void CustomizableModeStartsTheGameWithItsSettings()
    {
        using var game = new HostRun();
        // Without a saved VIP level the customizable mode shows its level 5 lock, yet try still
        // opens the settings; starting from there gives rain, a race position of 3 of 3, and each
        // chosen setting in the prefs.
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Customizable on", "show",
            "click Canvas/Map/container/customizable/try", "toggle Canvas/Customize/container/racing on", "toggle Canvas/Customize/container/rain on",
            "slide Canvas/Customize/container/police 0.4", "click Canvas/Customize/container/start", "wait 3", "where Rain(Clone)", "show");
        Assert.Contains("Canvas/Map/container/customizable/vipLock: Requires VIP level 5", screens[0]);
        Assert.Single(RaceTests.Where(screens[1], "Rain(Clone)"));
        Assert.Contains("Canvas/Racing/hud/position/value: 3/3", screens[1]);
        Assert.Equal(1, (int)game.Saved["customizableModeIsRacing"]);
        // The slider value is stored as a float, so it is compared to 0.4 at three decimals.
        Assert.Equal(0.4, (double)game.Saved["customizableModePoliceRate"], 3);
        Assert.Equal("rain", (string)game.Saved["customizableModeWeatherMode"]);
    }

    [Fact]
    public void HomeHubOpensTheScreensAndBackReturns()
    {
        using var game = new HostRun();
        // Reads the active flag of the last Where entry for a path.
        float Active(string output, string path) => RaceTests.Where(output, path).Last()[6];
        // Each where runs after the click before it, so the entries for one path show it opened
        // and then closed again.
        var output = game.Run("wait 0.1", "click Canvas/Home/gangs", "where Canvas/RaceMenu/gangs", "where Canvas/Home", "click Canvas/TopMenu/container/back",
            "where Canvas/RaceMenu", "click Canvas/Home/map", "where Canvas/Map/container", "click Canvas/Map/container/back", "where Canvas/Map/container",
            "click Canvas/Home/garage", "where Canvas/Inventory", "click Canvas/TopMenu/container/back", "where Canvas/Inventory", "where Canvas/Home",
            "click Canvas/Home/showroom", "where Canvas/Home");
        var home = RaceTests.Where(output, "Canvas/Home");
        // The hub is hidden while the race menu is open and shows again after leaving the
        // inventory; the third where on it yields no entry.
        Assert.Equal(new[] { 0f, 1f }, home.Select(p => p[6]));
        Assert.Equal(1f, RaceTests.Where(output, "Canvas/RaceMenu/gangs")[0][6]);
        Assert.Equal(0f, Active(output, "Canvas/RaceMenu"));
        Assert.Equal(new[] { 1f, 0f }, RaceTests.Where(output, "Canvas/Map/container").Select(p => p[6]));
        Assert.Equal(new[] { 1f, 0f }, RaceTests.Where(output, "Canvas/Inventory").Select(p => p[6]));
        // After the showroom click nothing answers at Canvas/Home, so the last where prints an
        // error as the final line; Run only fails on "exception:" text, so this passes.
        Assert.EndsWith("error: nothing at Canvas/Home\n", output);
    }

    [Fact]
    public void RaceMenuListsGangsRacesAndCarsAndStartsARaceWithItsFuel()
    {
        using var game = new HostRun();
        // Saving 2 as the current race makes the gang show 2 of 4 done, puts the ring at the x of
        // the third race item and marks the first item completed.
        game.Save("Racer3_currentRace", 2);
        var screens = game.Screens("wait 0.1", "click Canvas/Home/gangs", "show", "click Canvas/RaceMenu/gangs/scroll/list/GangItem(Clone)",
            "where Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)", "where Canvas/RaceMenu/gangRaces/scroll/map/ring",
            "click Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)", "wait 0.1", "show",
            "click Canvas/RaceMenu/gangRaces/scroll/map/races/BossItem(Clone)", "wait 0.1", "show",
            "click Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)#3", "wait 0.1", "show",
            "click Canvas/RaceMenu/raceInfo/race", "wait 0.5", "show");
        Assert.Contains("GangItem(Clone)/gang: Forest Riders", screens[0]);
        Assert.Contains("GangItem(Clone)/title: Rider 3", screens[0]);
        Assert.Contains("GangItem(Clone)/progress: 2/4", screens[0]);
        var races = RaceTests.Where(screens[1], "Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)");
        Assert.Equal(3, races.Count);
        Assert.Equal(races[2][0], RaceTests.Where(screens[1], "Canvas/RaceMenu/gangRaces/scroll/map/ring")[0][0]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/completed: COMPLETED", screens[1]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/rewards/coin/value: 120", screens[1]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/locked: LOCKED", screens[2]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/title: TIMED RACE", screens[3]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/cars/scooter_50_1/PRank/value: 150", screens[3]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/cars/scooter_50_1/Fuel/value: 5", screens[3]);
        Assert.Contains("Canvas/RaceMenu/raceInfo/race/label: RACE", screens[3]);
        Assert.Contains("Canvas/Racing/hud/message: <color=#FF0000>TIMED RACE</color>", screens[4]);
        // Starting the race takes the saved fuel from 5 down to 4.
        Assert.Equal(4, (int)game.Saved["fuel_scooter_50_1"]);

        // With an empty tank the race button rejects the click, the fuel button opens the refill
        // at 0/5, and the loading screen lists racer1 at 150.
        game.Save("fuel_scooter_50_1", 0);
        screens = game.Screens("wait 0.1", "click Canvas/Home/gangs", "click Canvas/RaceMenu/gangs/scroll/list/GangItem(Clone)",
            "click Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)#3", "wait 0.1", "click Canvas/RaceMenu/raceInfo/race",
            "click Canvas/RaceMenu/raceInfo/fuel", "show", "call MenuController ShowLoadingScreen", "show");
        Assert.Contains("error: Canvas/RaceMenu/raceInfo/race is not interactable", screens[0]);
        Assert.Contains("Canvas/Fuel/container/currentFuel: 0/5", screens[0]);
        Assert.Contains("Canvas/Loading/container/racers/racer1/pr: 150", screens[1]);
    }

    [Fact]
    public void ShowroomListsSelectsGetsWithBlueprintsAndViews()
    {
        using var game = new HostRun();
        // A saved tire choice of 1 makes the enduro's front wheel show its offroad model.
        game.Save("carCurrentTires_enduro_250", 1);
        // Seeded blueprint stacks of 7 and 5; the screen is expected to count 10, one Get leaves 2
        // and a second Get is refused.
        game.Save("inventoryCards", "[{\"type\":13,\"carGroup\":1,\"stage\":1,\"count\":7},{\"type\":12,\"carGroup\":1,\"stage\":1,\"count\":5}]");
        // Clicking the car area enters the close view: element 2 of the camera's first entry reads
        // -2.5 there and -4 after Escape leaves it; back then returns to the home hub.
        var screens = game.Screens("wait 0.1", "click Canvas/Home/showroom", "show", "click Canvas/CarList/list/enduro_250", "show",
            "where CarContainer/enduro_250(Clone)/frontAxle/wheel/model(Clone)/offroad", "click Canvas/GetButton", "show", "click Canvas/GetButton",
            "click Canvas/CarArea", "show", "wait 1", "where Main Camera", "key Escape down", "key Escape up", "wait 1", "where Main Camera", "show",
            "click Canvas/back", "show");
        Assert.Contains("Canvas/CarList/list/sport_600/Name: Sport 600", screens[0]);
        Assert.Contains("Canvas/CarList/list/sport_600/PRank/value: 270", screens[0]);
        Assert.Contains("Canvas/CarProperties/Name: Scooter 50", screens[0]);
        Assert.Contains("Canvas/CarProperties/MaxSpeed: 150", screens[1]);
        Assert.Contains("Canvas/GetButton/count: Mevcut Çizim : 10", screens[1]);
        Assert.Single(RaceTests.Where(screens[2], "CarContainer/enduro_250(Clone)/frontAxle/wheel/model(Clone)/offroad"));
        Assert.Contains("Canvas/GetButton/count: Mevcut Çizim : 2", screens[2]);
        // After the one paid Get the prefs list two owned cars.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches((string)game.Saved["myCarIds"], "uniqueId").Count);
        Assert.Contains("Çizim Yetersiz !!", screens[3]);
        Assert.Equal("Canvas/back/label: BACK", screens[3].Split('\n').Last(l => l.StartsWith("Canvas/")));
        var cameras = RaceTests.Where(screens[4], "Main Camera");
        Assert.Equal(-2.5f, cameras[0][2], 1);
        Assert.Equal(-4f, cameras[1][2], 1);
        Assert.Contains("Canvas/CarProperties/Name: Enduro 250", screens[4]);
        Assert.Contains("Canvas/Home/gangs/label: GANGS", screens[5]);

        // The new copy takes the first free number, whatever the order of the owned copies.
        game.Save("myCarIds", "[{\"uniqueId\":\"enduro_250_2\",\"model\":\"enduro_250\",\"name\":\"Enduro 250\"},{\"uniqueId\":\"enduro_250_1\",\"model\":\"enduro_250\",\"name\":\"Enduro 250\"}]");
        // Resets the blueprints so the Get can be paid again; with numbers 2 and 1 taken, the new
        // copy is expected as enduro_250_3.
        game.Save("inventoryCards", "[{\"type\":13,\"carGroup\":1,\"stage\":1,\"count\":7},{\"type\":12,\"carGroup\":1,\"stage\":1,\"count\":5}]");
        game.Run("wait 0.1", "click Canvas/Home/showroom", "click Canvas/CarList/list/enduro_250", "click Canvas/GetButton");
        Assert.Contains("\"uniqueId\":\"enduro_250_3\"", (string)game.Saved["myCarIds"]);
    }

    [Fact]
    public void CarThumbnailsAndTheTireStudio()
    {
        using var game = new HostRun();
        // The thumbnail call prints a 247x174 size; in the tire studio RightArrow swaps the street
        // tire for offroad, and Space writes an icon file.
        var output = game.Run("wait 0.1", "call CarRenderController getCarTexture scooter_50_1", "load tirestudio", "where carPos/model(Clone)/street",
            "key RightArrow down", "key RightArrow up", "where carPos/model(Clone)/offroad", "key Space down", "key Space up", "wait 0.1");
        Assert.Contains("=  247x174", output);
        Assert.Single(RaceTests.Where(output, "carPos/model(Clone)/street"));
        Assert.Single(RaceTests.Where(output, "carPos/model(Clone)/offroad"));
        // The host runs in the test's temporary folder, so the relative icon path lands under
        // DataFolder.
        Assert.True(File.Exists(Path.Combine(game.DataFolder, "Assets", "Resources", "Tires", "offroad", "icon.png")));
    }
}
