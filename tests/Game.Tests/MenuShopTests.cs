/*
 * Drives the menu screens through HostRun: each test seeds the prefs file with Save, runs one
 * start of the host with typed commands, then checks the printed screens and the prefs the host
 * wrote back. Screens splits the output on blank lines, so screens[i] holds everything printed up
 * to the i-th "show", and text after the last show forms one more entry. Runs within one test
 * share the prefs file, so a later run starts from what the earlier one saved.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

/// <summary>The top bar, fuel, the store, the inventory and the case wheel.</summary>
public class MenuShopTests
{
    [Fact]
    public void TopBarShowsThePlayerAndFollowsCoins()
    {
        using var game = new HostRun();
        game.Save("playerName", "Ayla");
        game.Save("golds", 12);
        game.Save("playerVipLevel", 3);
        // The push message adds 1500 coins to a balance of 0, which the top bar prints with a
        // thousands separator in the second screen.
        var screens = game.Screens("show", "call ApplicationController pushNotificationReceived {\"freeCoin\":1500}", "show");
        foreach (var line in new[] { "name: Ayla", "coins: 0", "golds: 12", "tickets: 0", "fuels: 10/10", "level: 1", "vipLevel: 3" })
            Assert.Contains("Canvas/TopMenu/container/" + line, screens[0]);
        Assert.Contains("Canvas/TopMenu/container/coins: 1,500", screens[1]);
    }

    [Fact]
    public void FuelIsBoughtWithCoinsOrRefused()
    {
        using var game = new HostRun();
        game.Save("fuel_scooter_50_1", 2);
        game.Save("coins", 1000);
        // The tank holds 2 of 5 and the refill is expected to cost 900, so 1000 coins leave 100
        // and the tank is saved as 5.
        var screens = game.Screens("call FuelManager Display scooter_50_1", "show", "call FuelManager FullWithCoin", "show");
        Assert.Contains("Canvas/Fuel/container/currentFuel: 2/5", screens[0]);
        Assert.Contains("Canvas/Fuel/container/price: 900", screens[0]);
        Assert.Contains("Canvas/Fuel/container/currentFuel: 5/5", screens[1]);
        Assert.Contains("Canvas/Fuel/container/full: FULL", screens[1]);
        Assert.Equal(5, (int)game.Saved["fuel_scooter_50_1"]);
        Assert.Equal(100, (int)game.Saved["coins"]);

        // With 500 coins the 900 refill is refused with a SORRY popup, and neither the fuel nor
        // the coins change; only one show is sent, so screens[0] holds all output of this run.
        game.Save("fuel_scooter_50_1", 2);
        game.Save("coins", 500);
        screens = game.Screens("call FuelManager Display scooter_50_1", "call FuelManager PlusButtonClicked", "call FuelManager FullWithCoin", "show");
        Assert.Contains("Canvas/Popup/container/title: SORRY", screens[0]);
        Assert.Equal(2, (int)game.Saved["fuel_scooter_50_1"]);
        Assert.Equal(500, (int)game.Saved["coins"]);
    }

    [Fact]
    public void StoreTabsCaseInfoAndPurchases()
    {
        using var game = new HostRun();
        game.Save("coins", 1500);
        // Shows 0 to 3 are the four store tabs, show 4 the case cards, show 5 follows two buys of
        // the same case, and the text after the last show holds the pack purchase answer, printed
        // within the final wait.
        var screens = game.Screens("call ShopManager Display Gold", "show", "call ShopManager Display Cases", "show",
            "call ShopManager Display Packages", "show", "call ShopManager Display BlackMarket", "show", "call ShopManager ShowCaseCards 3", "show",
            "call ShopManager CaseButtonOnClick 0", "call ShopManager CaseButtonOnClick 0", "show", "call ShopManager PackButtonOnClick gold_pack_large", "wait 0.1");
        string[] titles = { "GoldPackages/title: GOLD", "Cases/title: CASES", "Packages/title: SPECIAL PACKAGES", "BlackMarket/title: BLACK MARKET" };
        // Each tab screen must carry its own title and none of the other three.
        for (int tab = 0; tab < 4; tab++)
            for (int other = 0; other < 4; other++)
                Assert.Equal(tab == other, screens[tab].Contains("Canvas/Store/" + titles[other]));
        Assert.Contains("Canvas/Store/CaseInfo/selected/cardDesc: 5 kart düşürür", screens[4]);
        Assert.Equal(5, screens[4].Split('\n').Count(l => l.StartsWith("Canvas/Store/CaseInfo/cards/") && l.Contains("/Name: ")));
        // The first case buy takes 1500 down to 500; the second cannot be paid, so SORRY shows and
        // the inventory keeps a single case.
        Assert.Contains("Canvas/Popup/container/title: SORRY", screens[5]);
        Assert.Equal(500, (int)game.Saved["coins"]);
        Assert.Single(JArray.Parse((string)game.Saved["inventoryCases"]));
        Assert.Contains("app store: gold_pack_large was not paid", screens[6]);
        Assert.False(game.Saved.ContainsKey("golds"));
    }

    [Fact]
    public void InventoryListsFiltersAndOpensCases()
    {
        using var game = new HostRun();
        // Seeds one case and three card stacks holding 3 + 1 + 1 = 5 cards.
        game.Save("inventoryCases", "[{\"type\":1,\"optaining\":0,\"loadTime\":0}]");
        game.Save("inventoryCards", "[{\"type\":0,\"carGroup\":1,\"stage\":2,\"count\":3},{\"type\":6,\"carGroup\":0,\"stage\":1,\"count\":1},{\"type\":13,\"carGroup\":2,\"stage\":1,\"count\":1}]");
        // The ALL tab clears the blueprint-only filter before the case is clicked, and the wait
        // lets the opening finish before the last show.
        var screens = game.Screens("call InventoryManager Display", "show", "call InventoryManager FilterInventory 2", "show",
            "click Canvas/Inventory/Tabs/ALL", "click Canvas/Inventory/Container/CASE", "wait 2.2", "show");
        Assert.Contains("Canvas/Inventory/Container/CASE/Name: SILVER", screens[0]);
        Assert.Contains("Canvas/Inventory/Container/UPGRADE/Count/value: x3", screens[0]);
        Assert.Contains("Canvas/Inventory/Container/CUSTOMIZATION/Name: PAINT", screens[0]);
        Assert.Contains("Canvas/Inventory/Container/BLUEPRINT/Name: BLUEPRINT", screens[0]);
        Assert.DoesNotContain("Inventory/Container/UPGRADE", screens[1]);
        Assert.DoesNotContain("Inventory/Container/CASE", screens[1]);
        Assert.DoesNotContain("Inventory/Container/CUSTOMIZATION", screens[1]);
        Assert.Contains("Canvas/Inventory/Container/BLUEPRINT/Name: BLUEPRINT", screens[1]);

        var cards = JArray.Parse((string)game.Saved["inventoryCards"]);
        // Opening the case adds its three shown cards to the five seeded ones, 8 in all, and
        // empties the case list.
        Assert.Equal(3 + 3 + 1 + 1, cards.Sum(c => (int)c["count"]));
        Assert.Empty(JArray.Parse((string)game.Saved["inventoryCases"]));
        Assert.Equal(3, screens[2].Split('\n').Count(l => l.StartsWith("Canvas/CaseOpening/CaseInbox/Cards/") && l.Contains("/Name: ")));
        Assert.DoesNotContain("Inventory/Container/CASE", screens[2]);
        Assert.True(screens[2].Split('\n').Count(l => l.StartsWith("Canvas/Inventory/Container/") && l.Contains("/Name: ")) >= 3);
    }

    [Fact]
    public void WheelSpinsPaysAndHandsTheCardOn()
    {
        using var game = new HostRun();
        // The free standard spin is an hour away, so its timer starts between 00:59:50 and
        // 00:59:59 and a standard spin costs 100, taking 150 down to 50.
        game.Save("coins", 150);
        game.Save("nextFreeStandardCaseDate", DateTime.Now.AddHours(1).ToString("o"));
        // The real-time sleep runs only after the first screen is printed, so the timer text must
        // differ by the second screen.
        var screens = game.Screens("call CaseController display", "show", "sleep 1.2", "wait 1.1", "show",
            "call CaseController buttonStandartCaseClicked", "wait 30", "call InventoryManager Display", "show");
        Assert.Matches(@"standardTimerBalloon/time: 00:59:5\d", screens[0]);
        Assert.Contains("Canvas/Wheel/container/standard/price: © 100", screens[0]);
        Assert.Contains("Canvas/Wheel/container/premium/price: FREE", screens[0]);
        Assert.NotEqual(Line(screens[0], "standardTimerBalloon/time"), Line(screens[1], "standardTimerBalloon/time"));
        Assert.Equal(50, (int)game.Saved["coins"]);
        // Takes the first wheel piece whose group label line contains ": C", reads that piece's
        // title and expects an inventory entry with the same name.
        string piece = Line(screens[2], "/groupLabel: C").Split("/groupLabel")[0];
        string title = Line(screens[2], piece + "/titleLabel: ").Split(": ")[1];
        Assert.Matches("Canvas/Inventory/Container/\\w+/Name: " + title, screens[2]);

        // Seven spins in a row, the free ones first; each reveals the piece that stopped under the pin (x 0).
        game.Save("nextFreeStandardCaseDate", DateTime.Now.AddHours(-1).ToString("o"));
        game.Save("coins", 350);
        game.Save("tickets", 25);
        game.Save("playerVipLevel", 3);
        // Each spin gives one screen, 0 to 6; the two extra clicks give screens 7 and 8, and the
        // inventory gives screen 9.
        var spins = new[] { "standard", "standard", "premium", "premium", "standard", "premium", "standard" }.SelectMany(button => new[] { "click Canvas/Wheel/container/" + button, "wait 16" }
            .Concat(Enumerable.Range(1, 8).Select(i => "where Canvas/Wheel/container/piece" + i)).Append("show").Append("wait 9"));
        screens = game.Screens(spins.Prepend("call CaseController display").Concat(new[] { "click Canvas/Wheel/container/standard", "show",
            "click Canvas/Wheel/container/premium", "show", "click Canvas/Wheel/container/back", "call InventoryManager Display", "show" }).ToArray());
        for (int spin = 0; spin < 7; spin++)
        {
            // The first piece position line in a spin's screen must have an x within 124, and that
            // piece's title must appear in the inventory.
            var revealed = Regex.Match(screens[spin], @"container/(piece\d): position \((-?[\d.]+),");
            Assert.InRange(float.Parse(revealed.Groups[2].Value, CultureInfo.InvariantCulture), -124f, 124f);
            string card = Line(screens[spin], "container/" + revealed.Groups[1].Value + "/titleLabel: ").Split(": ")[1];
            Assert.Matches("Canvas/Inventory/Container/\\w+/Name: " + card, screens[9]);
        }
        // Rounded to whole minutes, the next free premium spin must be 50 minutes away.
        Assert.Equal(50, (DateTime.Parse((string)game.Saved["nextFreePremiumCaseDate"]) - DateTime.Now).TotalMinutes, 0);
        Assert.Contains("Canvas/Popup/container/message: You don't have enough coins for this item.", screens[7]);
        Assert.Contains("Canvas/Popup/container/message: You don't have enough tickets.", screens[8]);
        // Four standard spins with the first free cost 3 x 100, so 350 falls to 50 and the next
        // standard click is refused; premium spins spend 20 of the 25 tickets.
        Assert.Equal(50, (int)game.Saved["coins"]);
        Assert.Equal(5, (int)game.Saved["tickets"]);
        Assert.DoesNotContain("Canvas/Wheel/container", screens[9]);
    }

    /// <summary>
    /// Returns the first line containing the part; First throws when no line does, which fails the
    /// test.
    /// </summary>
    static string Line(string screen, string part) => screen.Split('\n').First(l => l.Contains(part));
}
