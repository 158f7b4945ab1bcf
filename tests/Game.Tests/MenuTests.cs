/// <summary>Issue 6: the menus that lead into a race.</summary>
public class MenuTests
{
    [Fact]
    public void ProfileEditorSuggestsANameSavesOnOkAndDropsOnCancel()
    {
        using var game = new HostRun();
        var screens = game.Screens("wait 0.1", "call ProfileEditorController display", "show", "text Canvas/ProfileEditor/container/name Ayla",
            "click Canvas/ProfileEditor/container/country", "click Canvas/list/mask/contents/item(Clone)#3", "call ProfileEditorController buttonOkClicked",
            "call ProfileMenuManager Display", "show");
        Assert.Matches(@"Canvas/ProfileEditor/container/name/text: Rider \d{4,5}", screens[0]);
        Assert.Contains("Canvas/ProfileEditor/container/country/label: Türkiye", screens[0]);
        Assert.Contains("Canvas/Profile/panelProfile/playerName: Ayla", screens[1]);
        Assert.Equal("GB", (string)game.Saved["playerCountry"]);

        screens = game.Screens("wait 0.1", "call ProfileEditorController display", "show", "text Canvas/ProfileEditor/container/name Bora",
            "click Canvas/ProfileEditor/container/country", "click Canvas/list/mask/contents/item(Clone)#4", "call ProfileEditorController buttonCancelClicked");
        Assert.Contains("Canvas/ProfileEditor/container/name/text: Ayla", screens[0]);
        Assert.Contains("Canvas/ProfileEditor/container/country/label: United Kingdom", screens[0]);
        Assert.Equal("Ayla", (string)game.Saved["playerName"]);
        Assert.Equal("GB", (string)game.Saved["playerCountry"]);
    }

    [Fact]
    public void PromotionShowsItsPricesAndCountdownAndBuyingGoesToTheStore()
    {
        using var game = new HostRun();
        var screens = game.Screens("wait 0.1", "call PromotionController pickPromotion", "call PromotionController display", "wait 3", "show",
            "call PromotionController buttonBuyClicked", "show", "call PromotionController display", "wait 1", "show");
        Assert.Contains("Canvas/Promotion/container/box/price: $1.99", screens[0]);
        Assert.Contains("Canvas/Promotion/container/box/oldPrice: $4.99", screens[0]);
        Assert.Contains("Canvas/Promotion/container/box/timeLeft: 01:27", screens[0]);
        Assert.Contains("open URL https://example.com/store/bike-pack", screens[1]);
        Assert.DoesNotContain("Canvas/Promotion", screens[1]);
        Assert.DoesNotContain("Canvas/Promotion", screens[2]);
        Assert.False(game.Saved.ContainsKey("golds"));
    }

    [Fact]
    public void MapSwitchesRegionsBuysWeathersAndStartsTheChosenGame()
    {
        using var game = new HostRun();
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/regions/Desert on",
            "where Canvas/Map/container/scroll/map/Desert", "where Canvas/Map/container/scroll/map/Forest", "show",
            "toggle Canvas/Map/container/regions/Winter on", "toggle Canvas/Map/container/modes/Police on", "toggle Canvas/Map/container/weathers/Night on",
            "click Canvas/Map/container/weathers/buy", "show", "click Canvas/Popup/container/buttons/button2", "show");
        Assert.Equal(1f, RaceTests.Where(screens[0], "Canvas/Map/container/scroll/map/Desert")[0][6]);
        Assert.Equal(0f, RaceTests.Where(screens[0], "Canvas/Map/container/scroll/map/Forest")[0][6]);
        Assert.Contains("Canvas/Map/container/title: DESERT", screens[0]);
        Assert.Contains("Canvas/Map/container/weathers/Night/score: 3,000", screens[1]);
        Assert.Contains("Canvas/Popup/container/title: WARNING", screens[1]);
        Assert.Contains("Canvas/Store/GoldPackages/title: GOLD", screens[2]);
        Assert.Equal(2, (int)game.Saved["selectedGameType"]);

        game.Save("coins", 5000);
        screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/regions/Winter on",
            "toggle Canvas/Map/container/modes/Police on", "toggle Canvas/Map/container/weathers/Night on", "click Canvas/Map/container/weathers/buy",
            "click Canvas/Map/container/weathers/play", "wait 3", "where Rain(Clone)", "where Canvas/Police/container");
        Assert.Equal(2000, (int)game.Saved["coins"]);
        Assert.Equal(1, (int)game.Saved["weatherUnlocked_Winter_Night"]);
        Assert.Equal(2, (int)game.Saved["selectedWeather_Winter"]);
        Assert.Single(RaceTests.Where(screens[0], "Rain(Clone)"));
        Assert.Equal(1f, RaceTests.Where(screens[0], "Canvas/Police/container")[0][6]);
    }

    [Fact]
    public void CustomizableModeStartsTheGameWithItsSettings()
    {
        using var game = new HostRun();
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Customizable on", "show",
            "click Canvas/Map/container/customizable/try", "toggle Canvas/Customize/container/racing on", "toggle Canvas/Customize/container/rain on",
            "slide Canvas/Customize/container/police 0.4", "click Canvas/Customize/container/start", "wait 3", "where Rain(Clone)", "show");
        Assert.Contains("Canvas/Map/container/customizable/vipLock: Requires VIP level 5", screens[0]);
        Assert.Single(RaceTests.Where(screens[1], "Rain(Clone)"));
        Assert.Contains("Canvas/Racing/hud/position/value: 3/3", screens[1]);
        Assert.Equal(1, (int)game.Saved["customizableModeIsRacing"]);
        Assert.Equal(0.4, (double)game.Saved["customizableModePoliceRate"], 3);
        Assert.Equal("rain", (string)game.Saved["customizableModeWeatherMode"]);
    }

    [Fact]
    public void HomeHubOpensTheScreensAndBackReturns()
    {
        using var game = new HostRun();
        float Active(string output, string path) => RaceTests.Where(output, path).Last()[6];
        var output = game.Run("wait 0.1", "click Canvas/Home/gangs", "where Canvas/RaceMenu/gangs", "where Canvas/Home", "click Canvas/TopMenu/container/back",
            "where Canvas/RaceMenu", "click Canvas/Home/map", "where Canvas/Map/container", "click Canvas/Map/container/back", "where Canvas/Map/container",
            "click Canvas/Home/garage", "where Canvas/Inventory", "click Canvas/TopMenu/container/back", "where Canvas/Inventory", "where Canvas/Home",
            "click Canvas/Home/showroom", "where Canvas/Home");
        var home = RaceTests.Where(output, "Canvas/Home");
        Assert.Equal(new[] { 0f, 1f }, home.Select(p => p[6]));
        Assert.Equal(1f, RaceTests.Where(output, "Canvas/RaceMenu/gangs")[0][6]);
        Assert.Equal(0f, Active(output, "Canvas/RaceMenu"));
        Assert.Equal(new[] { 1f, 0f }, RaceTests.Where(output, "Canvas/Map/container").Select(p => p[6]));
        Assert.Equal(new[] { 1f, 0f }, RaceTests.Where(output, "Canvas/Inventory").Select(p => p[6]));
        Assert.EndsWith("error: nothing at Canvas/Home\n", output);
    }
}
