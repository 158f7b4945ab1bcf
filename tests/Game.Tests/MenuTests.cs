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
}
