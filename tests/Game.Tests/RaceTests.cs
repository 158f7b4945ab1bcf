/*
 * Runs free-mode races through scripted commands and checks the printed screens: the start,
 * driving and nitro, near passes, crash and results, pause and restart, the camera, tutorials, and
 * weather with scenery. FreeRide prepares a HostRun with one owned bike and a chosen game type,
 * and the online tests reuse it with game type 0. Hud reads a number from a HUD label. Where turns
 * each printed where line into seven numbers: x, y, z, three rotation values, and 1, or 0 when the
 * line ends in inactive. The assertions rest on these two readers.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>The race scene in free mode, from the start to the results.</summary>
public class RaceTests
{
    /// <summary>A player in free mode with the given bike, the tutorials done unless asked.</summary>
    internal static HostRun FreeRide(string model = "sport_600", bool tutorials = false, int gameType = 1)
    {
        var game = new HostRun();
        // Game type 1 is the default here; the online tests pass 0.
        game.Save("selectedGameType", gameType);
        // Saves a one-bike garage as JSON; for sport_600 the bike's uniqueId is sport_600_1, the
        // id in the fuel_sport_600_1 key of the pause test.
        game.Save("myCarIds", JsonConvert.SerializeObject(new[] { new { uniqueId = model + "_1", model, name = model } }));
        // Marks the three tutorials as seen by saving 0 for each flag; with tutorials true, the
        // flags are left unsaved.
        if (!tutorials)
            foreach (var tutorial in new[] { "Controls", "Nitro", "HighSpeed" }) game.Save("shouldDisplayTutorialFor" + tutorial, 0);
        // The caller owns the HostRun and disposes of it, as each test does with using.
        return game;
    }

    /// <summary>
    /// Takes the number after a HUD label, allowing a minus sign, thousands commas and a point. It
    /// drops the commas and parses with the invariant culture, so "1,234.5" gives 1234.5; a missing
    /// label leaves an empty group, and float.Parse throws.
    /// </summary>
    internal static float Hud(string screen, string name) =>
        float.Parse(Regex.Match(screen, "Canvas/InGame/hud/" + name + @": (-?[\d,.]+)").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

    /// <summary>The positions that "where" printed for a path, in order.</summary>
    internal static List<float[]> Where(string output, string path) =>
        Regex.Matches(output, Regex.Escape(path) + @": position \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\) rotation \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)( inactive)?")
            .Select(m => Enumerable.Range(1, 6).Select(g => float.Parse(m.Groups[g].Value, CultureInfo.InvariantCulture)).Append(m.Groups[7].Success ? 0f : 1f).ToArray()).ToList();

    [Fact]
    public void StartPutsTheBikeInItsLaneWithTrafficAheadAndCountsDown()
    {
        using var game = FreeRide();
        // Shows right after load, during the countdown. Then it prints the bike, its front wheel
        // and the traffic, waits 4 s for the countdown to end, and shows again.
        var screens = game.Screens("load game", "show", "where sport_600(Clone)", "where frontAxle/wheel/model(Clone)/orbit",
            "where TrafficController(Clone)/sedan(Clone)", "where TrafficController(Clone)/truck(Clone)", "wait 4", "show");
        Assert.Contains("Canvas/InGame/timer/label: 3", screens[0]);
        var bike = Where(screens[1], "sport_600(Clone)")[0];
        // The bike starts at x 1.875, one of the four lane centres listed below, compared to one
        // decimal.
        Assert.Equal(1.875f, bike[0], 1);
        Assert.Single(Where(screens[1], "frontAxle/wheel/model(Clone)/orbit"));
        // Only traffic between the bike and 300 ahead of it along z is counted.
        var traffic = Where(screens[1], "TrafficController(Clone)/sedan(Clone)").Concat(Where(screens[1], "TrafficController(Clone)/truck(Clone)"))
            .Where(p => p[2] > bike[2] && p[2] < bike[2] + 300).ToList();
        Assert.True(traffic.Count >= 3);
        // Each car lies within 0.2 of a lane centre; the centres are 3.75 apart.
        Assert.All(traffic, p => Assert.Contains(new[] { -5.625f, -1.875f, 1.875f, 5.625f }, x => Math.Abs(x - p[0]) < 0.2f));
        Assert.DoesNotContain("Canvas/InGame/timer", screens[1]);
        Assert.True(Hud(screens[1], "distance") > 0);
    }

    [Fact]
    public void DrivingAcceleratesBrakesSteersFiresNitroAndLoopsTheRoad()
    {
        using var game = FreeRide();
        // Gas for 6 s, brake for 1.5 s, and gas for 3 s. A 0.1 s tap right and a 0.2 s tap left
        // are each read 0.3 s later. Then 2 s of nitro, and 36 s of gas with right held to cover
        // distance.
        var screens = game.Screens("load game", "wait 4", "show", "key UpArrow down", "wait 6", "show", "key UpArrow up", "key DownArrow down", "wait 1.5", "show",
            "key DownArrow up", "key UpArrow down", "wait 3", "where sport_600(Clone)", "key RightArrow down", "wait 0.1", "key RightArrow up", "wait 0.3", "where sport_600(Clone)",
            "key LeftArrow down", "wait 0.2", "key LeftArrow up", "wait 0.3", "where sport_600(Clone)", "key Space down", "wait 2", "key Space up", "show",
            "key RightArrow down", "wait 36", "show", "where sport_600(Clone)");
        // The HUD speed rises by more than 30 in 6 s of gas, and 1.5 s of braking brings it to
        // exactly 0.
        Assert.True(Hud(screens[1], "speed") > Hud(screens[0], "speed") + 30);
        Assert.Equal(0f, Hud(screens[2], "speed"));
        var x = Where(screens[3], "sport_600(Clone)").Select(p => p[0]).ToList();
        // The right tap moves x up by more than 1, and the left tap moves it back down by more
        // than 1.
        Assert.True(x[1] > x[0] + 1 && x[2] < x[1] - 1);
        Assert.True(Hud(screens[3], "nitro") < 24f);
        Assert.True(Hud(screens[4], "distance") > 1.2f);
        // After more than 1.2 of distance, the bike's z must lie over 1000 below 1000 × distance;
        // a distance of 1.3 requires z under 300, so the bike's position is moved back as the road
        // loops.
        Assert.True(Where(screens[5], "sport_600(Clone)")[0][2] < 1000f * Hud(screens[4], "distance") - 1000f);
    }

    [Fact]
    public void NearPassesScoreWithAMultiplierThatFallsBackAndRefillNitro()
    {
        using var game = FreeRide();
        // Gas with 2 s of nitro and 5.5 s of riding, then a quick right and left weave, then 14
        // screens one second apart.
        var commands = new List<string> { "load game", "wait 4", "key UpArrow down", "key Space down", "wait 2", "key Space up", "wait 5.5",
            "key RightArrow down", "wait 0.1", "key RightArrow up", "key LeftArrow down", "wait 0.1", "key LeftArrow up", "wait 1" };
        for (int i = 0; i < 14; i++) commands.AddRange(new[] { "wait 1", "show" });
        var screens = game.Screens(commands.ToArray());
        // The multiplier number on each screen; int.Parse throws if a screen lacks the label.
        var multipliers = screens.Take(14).Select(s => int.Parse(Regex.Match(s, @"multiplier: x(\d+)").Groups[1].Value)).ToList();
        var nitro = screens.Take(14).Select(s => Hud(s, "nitro")).ToList();
        // IndexOf gives the first screen with the highest multiplier.
        int best = multipliers.IndexOf(multipliers.Max());
        Assert.True(multipliers[best] >= 3);
        Assert.Equal(1, multipliers.Last());
        // The peak must be at index 2 or later for screens[best - 2] to exist; the score must have
        // risen by at least 300 over the two seconds before it.
        Assert.True(Hud(screens[best], "score") >= Hud(screens[best - 2], "score") + 300);
        Assert.True(nitro[best] > nitro[0]);
    }

    [Fact]
    public void CrashOffersAContinueForATicketThenTheResultsPay()
    {
        using var game = FreeRide();
        game.Save("tickets", 1);
        // 22 s of gas ends in a crash. Continuing spends the one ticket, puts the bike back at x
        // 1.875, and closes the panel.
        var screens = game.Screens("load game", "wait 4", "key UpArrow down", "wait 22", "show", "call ExtraLifeUIController buttonContinueClicked", "wait 1",
            "where sport_600(Clone)", "show");
        Assert.Contains("Canvas/ExtraLife/panel/message: Continue the ride for a ticket?", screens[0]);
        Assert.Contains("Canvas/ExtraLife/panel/tickets: 1®", screens[0]);
        Assert.Equal(1.875f, Where(screens[1], "sport_600(Clone)")[0][0], 1);
        Assert.DoesNotContain("Canvas/ExtraLife", screens[1]);
        Assert.Equal(0, (int)game.Saved["tickets"]);

        // In a second race with no tickets, the offer is shown and then, after 6 s, gives way to
        // the results.
        screens = game.Screens("load game", "wait 4", "key UpArrow down", "wait 22", "show", "wait 6", "show");
        Assert.Contains("Canvas/ExtraLife/panel/message", screens[0]);
        Assert.DoesNotContain("Canvas/ExtraLife", screens[1]);
        foreach (var row in new[] { "distance/value: ", "score/value: ", "nearPass/value: ", "highSpeed/value: ", "wrongLane/value: ", "total/value: " })
            Assert.Contains("Canvas/GameOver/container/" + row, screens[1]);
        // Reads a results number and drops thousands commas; the pattern needs digits, so a
        // missing row throws.
        int Value(string row) => int.Parse(Regex.Match(screens[1], "GameOver/container/" + row + @": ([\d,]+)").Groups[1].Value.Replace(",", ""));
        // The total is the sum of the four coin rows; the score row is not part of it.
        int total = Value("distance/coins") + Value("nearPass/coins") + Value("highSpeed/coins") + Value("wrongLane/coins");
        Assert.True(total > 0);
        Assert.Equal(total, Value("total/value"));
        // The first race never reached the results, so the saved coins are this race's total.
        Assert.Equal(total, (int)game.Saved["coins"]);
        // XP is the score times 33, divided by 10000 in integer division; a score of 25000 gives
        // 825000 / 10000 = 82.
        Assert.Equal(Value("score/value") * 33 / 10000, (int)game.Saved["playerXP"]);
        Assert.Equal(Value("score/value"), (int)game.Saved["highScore_Forest_Day_Oneway"]);
    }

    [Fact]
    public void PauseResumeRestartControlsAndHome()
    {
        using var game = FreeRide();
        // One fuel on the bike: the restarts below spend it, the saved fuel becomes 0, and a later
        // restart shows the fuel screen at 0/5.
        game.Save("fuel_sport_600_1", 1);
        var screens = game.Screens("load game", "wait 4", "key UpArrow down", "wait 2", "call InputController pauseButtonClicked", "where sport_600(Clone)", "wait 2",
            "where sport_600(Clone)", "show", "click Canvas/Pause/container/controls", "toggle Canvas/ControlSettings/container/Buttons on",
            "slide Canvas/ControlSettings/container/sensitivity 0.8", "toggle Canvas/ControlSettings/container/mph on", "click Canvas/ControlSettings/container/close",
            "click Canvas/Pause/container/resume", "wait 1", "show", "wait 3", "where sport_600(Clone)", "call InputController pauseButtonClicked",
            "click Canvas/Pause/container/restart", "click Canvas/Popup/container/buttons/button1", "click Canvas/Pause/container/restart", "show",
            "click Canvas/Popup/container/buttons/button1", "wait 0.5", "where sport_600(Clone)",
            "call InputController pauseButtonClicked", "click Canvas/Pause/container/restart", "show", "call InputController homeButtonClicked", "show");
        var paused = Where(screens[0], "sport_600(Clone)");
        // While paused, 2 s of waiting leave the bike's z unchanged.
        Assert.Equal(paused[0][2], paused[1][2]);
        Assert.Contains("Canvas/Pause/container/title: PAUSED", screens[0]);
        // After resume the countdown runs again and shows 2 a second later, with the MPH unit
        // chosen in the controls panel.
        Assert.Contains("Canvas/InGame/timer/label: 2", screens[1]);
        Assert.Contains("Canvas/InGame/hud/speedUnit: MPH", screens[1]);
        Assert.True(Where(screens[2], "sport_600(Clone)")[0][2] > paused[0][2] + 20);
        Assert.Contains("Canvas/Popup/container/title: PLEASE CONFIRM", screens[2]);
        Assert.Contains("Canvas/Popup/container/buttons/button1/label: YES", screens[2]);
        // After the confirmed restart, the bike is back near the start, below z 10.
        Assert.True(Where(screens[3], "sport_600(Clone)")[0][2] < 10);
        Assert.Equal(0, (int)game.Saved["fuel_sport_600_1"]);
        Assert.Contains("Canvas/Fuel/container/currentFuel: 0/5", screens[3]);
        Assert.Contains("Canvas/TopMenu/container/fuels: 10/10", screens[4]);
        // Choosing Buttons, sensitivity 0.8 and mph in the controls panel saves controlMode 1, 0.8
        // and speedUnitKMH 0.
        Assert.Equal(1, (int)game.Saved["controlMode"]);
        Assert.Equal(0.8, (double)game.Saved["sensitivity"], 3);
        Assert.Equal(0, (int)game.Saved["speedUnitKMH"]);

        // A restart while a gear change runs, and the controls showing the saved unit.
        game.Save("fuel_sport_600_1", 1);
        // The restart is declined with the second button 0.9 s into the race, so the race goes on
        // and the bike passes z 100 after the gas is pressed again; choosing kmh saves
        // speedUnitKMH 1.
        var output = game.Run("load game", "wait 4", "key UpArrow down", "wait 0.9", "call InputController pauseButtonClicked",
            "click Canvas/Pause/container/controls", "toggle Canvas/ControlSettings/container/kmh on", "click Canvas/ControlSettings/container/close",
            "click Canvas/Pause/container/restart", "click Canvas/Popup/container/buttons/button2", "key UpArrow up", "wait 4", "key UpArrow down", "wait 3",
            "where sport_600(Clone)");
        Assert.True(Where(output, "sport_600(Clone)")[0][2] > 100);
        Assert.Equal(1, (int)game.Saved["speedUnitKMH"]);
    }

    [Fact]
    public void CameraFollowsTheBikeSwitchesViewsAndAScrapeSlowsIt()
    {
        using var game = FreeRide();
        // Three reads 3 s into the race: the default view, 0.5 s after one switch, and 0.5 s after
        // a second switch, when the camera sits under the bike's head pivot. Then right is held
        // for 1.5 s to scrape the side.
        var screens = game.Screens("load game", "wait 4", "key UpArrow down", "wait 3", "where sport_600(Clone)", "where Main Camera",
            "call InputController cameraButtonClicked", "wait 0.5", "where sport_600(Clone)", "where Main Camera", "call InputController cameraButtonClicked",
            "wait 0.5", "where sport_600(Clone)", "where sport_600(Clone)/body/headPivot/Main Camera", "show", "key RightArrow down", "wait 1.5", "show", "where sport_600(Clone)/Sparkles(Clone)");
        // Where matches any printed path ending in Main Camera, so the third entry is the
        // head-pivot camera.
        var cameras = Where(screens[0], "Main Camera");
        float Behind(int i) => Where(screens[0], "sport_600(Clone)")[i][2] - cameras[i][2];
        // The default view is 5 to 8 behind, the first switch pulls back further but within 9, and
        // the second is within 1 of the bike at a height of 1.2 to 1.7.
        Assert.InRange(Behind(0), 5f, 8f);
        Assert.InRange(Behind(1), Behind(0) + 0.5f, 9f);
        Assert.InRange(Behind(2), -1f, 1f);
        Assert.InRange(cameras[2][1], 1.2f, 1.7f);
        Assert.Equal(1, (int)game.Saved["cameraMode"]);
        // The 1.5 s scrape creates one Sparkles effect on the bike and lowers the HUD speed.
        Assert.Single(Where(screens[2], "sport_600(Clone)/Sparkles(Clone)"));
        Assert.True(Hud(screens[1], "speed") < Hud(screens[0], "speed"));
    }

    [Fact]
    public void TutorialsStopTimeAndShowOnceEach()
    {
        using var game = FreeRide(tutorials: true);
        // The controls tutorial stops time over 3.1 s, the high speed tutorial appears after 8 s
        // of gas and also stops time, and a near pass brings up the nitro tutorial.
        var screens = game.Screens("load game", "show", "where sport_600(Clone)", "wait 3.1", "where sport_600(Clone)", "click Tutorial(Clone)/controls/next", "show",
            "wait 4.1", "click Tutorial(Clone)/controls/next", "wait 4.5", "key UpArrow down", "wait 8", "show", "where sport_600(Clone)", "wait 1", "where sport_600(Clone)",
            "click Tutorial(Clone)/highSpeed/ok", "wait 4", "call GameController playerMadeNearPass 1", "show", "click Tutorial(Clone)/nitro/ok", "wait 1", "show");
        Assert.Contains("Tutorial(Clone)/controls/gas: GAS", screens[0]);
        var stopped = Where(screens[1], "sport_600(Clone)");
        Assert.Equal(stopped[0][2], stopped[1][2]);
        Assert.Contains("Tutorial(Clone)/controls/description: You can steer the car by rotating your phone", screens[1]);
        Assert.Contains("Tutorial(Clone)/highSpeed/description", screens[2]);
        stopped = Where(screens[3], "sport_600(Clone)");
        Assert.Equal(stopped[0][2], stopped[1][2]);
        Assert.Contains("Tutorial(Clone)/nitro/description", screens[3]);
        Assert.DoesNotContain("Tutorial(Clone)", screens[4]);
        // Once dismissed, each tutorial's flag is saved as 0.
        foreach (var tutorial in new[] { "Controls", "Nitro", "HighSpeed" }) Assert.Equal(0, (int)game.Saved["shouldDisplayTutorialFor" + tutorial]);

        // A second race with gas and a near pass shows no tutorial, since every flag is now 0.
        screens = game.Screens("load game", "show", "wait 4", "key UpArrow down", "wait 12", "call GameController playerMadeNearPass 1", "show");
        Assert.DoesNotContain("Tutorial(Clone)", screens[0] + screens[1]);
    }

    [Fact]
    public void WeatherSceneryCaptureAndTheKeyboardCar()
    {
        using var game = FreeRide();
        game.Save("selectedLevel", 2);
        // On level 2, snow appears, and the train, the windmill and the PlayerCar driven by the up
        // arrow move over 3 s; the R key leaves screenshot-0.png in the data folder.
        var output = game.Run("load game", "wait 2", "where Snow(Clone)", "where Main Camera/snowDrops", "where Train", "where Windmill", "where PlayerCar",
            "key UpArrow down", "key R down", "wait 3", "where Train", "where Windmill", "where PlayerCar");
        Assert.Single(Where(output, "Snow(Clone)"));
        // Index 6 is 1, so the snow drops on the camera are active.
        Assert.Equal(1f, Where(output, "Main Camera/snowDrops")[0][6]);
        Assert.True(Where(output, "Train")[1][2] > Where(output, "Train")[0][2] + 30);
        Assert.NotEqual(Where(output, "Windmill")[0][4], Where(output, "Windmill")[1][4]);
        Assert.True(Where(output, "PlayerCar")[1][2] > Where(output, "PlayerCar")[0][2] + 20);
        Assert.True(File.Exists(Path.Combine(game.DataFolder, "screenshot-0.png")));

        // With Winter weather set to 2 and quality 0, rain spawns but the camera's water drops are
        // inactive.
        game.Save("selectedWeather_Winter", 2);
        game.Save("qualityLevel", 0);
        output = game.Run("load game", "wait 1", "where Rain(Clone)", "where Main Camera/waterDrops");
        Assert.Single(Where(output, "Rain(Clone)"));
        Assert.Equal(0f, Where(output, "Main Camera/waterDrops")[0][6]);
    }
}
