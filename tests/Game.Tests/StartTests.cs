/// <summary>The start, push rewards, the daily login bonus, the popup and the exit dialog.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartGrantsTheFirstCarOnce()
    {
        // Each Run of the same HostRun counts as one launch. The first prints FIRST_LAUNCH and
        // grants scooter_50_1. The second does not print it and raises launchCount to 2, and the
        // car stays in the saved list.
        using var game = new HostRun();
        Assert.Contains("FIRST_LAUNCH", game.Run());
        Assert.Contains("\"uniqueId\":\"scooter_50_1\"", (string)game.Saved["myCarIds"]);
        Assert.DoesNotContain("FIRST_LAUNCH", game.Run());
        Assert.Equal(2, (int)game.Saved["launchCount"]);
        Assert.Contains("\"uniqueId\":\"scooter_50_1\"", (string)game.Saved["myCarIds"]);
    }

    [Fact]
    public void PushRewardsArePaidSavedAndShown()
    {
        using var game = new HostRun();
        // The push payload is JSON, and both freeTicket and freeCoin are credited and announced
        // with a popup.
        var shown = game.Run("call ApplicationController pushNotificationReceived {\"freeTicket\":3,\"freeCoin\":500}", "show");
        Assert.Contains("Canvas/Popup/container/title: CONGRATULATIONS", shown);
        Assert.Contains("Canvas/Popup/container/message: Coins have been added to your account.", shown);
        Assert.Equal(3, (int)game.Saved["tickets"]);
        Assert.Equal(500, (int)game.Saved["coins"]);

        // Taken before the pushes, so the saved expiry, now plus 7200 seconds, must land between
        // 10 seconds before and 100 seconds after that mark.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        shown = game.Run("call ApplicationController pushNotificationReceived {\"freeCar\":\"enduro_250\"}",
            "call ApplicationController pushNotificationReceived {\"freeCar\":\"enduro_250\",\"freeDuration\":7200}", "show");
        // 7200 seconds is shown as 2 hours.
        Assert.Contains("Canvas/FreeCarPopup/container/message: 2 hours of free driving with this car!", shown);
        Assert.InRange((long)game.Saved["CarFree_enduro_250"], now + 7190, now + 7300);
    }

    [Fact]
    public void DailyBonusPaysOncePerDay()
    {
        using var game = new HostRun();
        // The first claim pays 1000 coins, records day 1 and stores tomorrow as a short date
        // string.
        var shown = game.Run("call DailyLoginBonusController display", "show", "call DailyLoginBonusController buttonClaimNowClicked");
        Assert.Contains("Canvas/DailyLoginBonus/containerBonus/days/day28/reward: X1", shown);
        Assert.Contains("Canvas/DailyLoginBonus/containerBonus/collect/label: CLAIM", shown);
        Assert.Equal(1000, (int)game.Saved["coins"]);
        Assert.Equal(1, (int)game.Saved["lastClaimedDailyLoginBonusDayNumber"]);
        Assert.Equal(DateTime.Now.Date.AddDays(1).ToShortDateString(), (string)game.Saved["nextLoginBonusDate"]);

        // A second claim on the same day pays nothing. After display and a 1.1-second wait the
        // claim button is gone and an hh:mm:ss countdown is shown instead.
        shown = game.Run("call DailyLoginBonusController buttonClaimNowClicked", "call DailyLoginBonusController display", "wait 1.1", "show");
        Assert.Equal(1000, (int)game.Saved["coins"]);
        Assert.DoesNotContain("collect/label", shown);
        Assert.Matches(@"containerBonus/waitTime: \d\d:\d\d:\d\d", shown);

        // A missed day falls back to the start of the last claimed day's week.
        game.Save("lastClaimedDailyLoginBonusDayNumber", 12);
        // A due date two days back means a day was skipped. With seven-day weeks, day 12 lies in
        // days 8 to 14, so the claim records 8.
        game.Save("nextLoginBonusDate", DateTime.Now.Date.AddDays(-2).ToShortDateString());
        game.Run("call DailyLoginBonusController buttonClaimNowClicked");
        Assert.Equal(8, (int)game.Saved["lastClaimedDailyLoginBonusDayNumber"]);
    }

    [Fact]
    public void PopupButtonClosesThePopup()
    {
        using var game = new HostRun();
        // button1 is labelled OK, and clicking it removes every Canvas/Popup line from the next
        // screen.
        var screens = game.Screens("call ApplicationController pushNotificationReceived {\"freeCoin\":10}", "show",
            "click Canvas/Popup/container/buttons/button1", "show");
        Assert.Contains("Canvas/Popup/container/buttons/button1/label: OK", screens[0]);
        Assert.DoesNotContain("Canvas/Popup", screens[1]);
    }

    [Fact]
    public void ExitDialogShowsTheAppsWhoseIconsLoad()
    {
        using var game = new HostRun();
        // The test expects City Drift listed and Truck Loader left out. After Exit is clicked, a
        // freeCoin push pays nothing, so no coins key is saved.
        var screens = game.Screens("call ExitController display", "show", "call ExitController buttonCancelClicked", "show",
            "call ExitController display", "call ExitController buttonExitClicked", "call ApplicationController pushNotificationReceived {\"freeCoin\":10}");
        Assert.Contains("Canvas/Exit/container/apps/app1/name: City Drift", screens[0]);
        Assert.DoesNotContain("Truck Loader", screens[0]);
        Assert.DoesNotContain("Canvas/Exit", screens[1]);
        Assert.False(game.Saved.ContainsKey("coins"));
    }

    [Fact]
    public void AppIconsAreReadFromTheCacheFirst()
    {
        using var game = new HostRun();
        // After the short wait, the image cache holds exactly one file.
        game.Run("wait 0.1");
        var cache = Directory.GetFiles(Path.Combine(game.DataFolder, "imagecache"));
        Assert.Single(cache);
        string missingIcon = "file://Services/icons/truckloader.png";
        // The test relies on cache files being named by the uppercase hex MD5 of the icon URL in
        // UTF-8. Copying the one cached image under the missing icon's name makes Truck Loader
        // appear as app2.
        string name = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(missingIcon)));
        File.Copy(cache[0], Path.Combine(game.DataFolder, "imagecache", name));
        Assert.Contains("apps/app2/name: Truck Loader", game.Run("call ExitController display", "show"));
    }
}
