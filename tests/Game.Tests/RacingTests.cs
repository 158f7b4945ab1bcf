/*
 * Drives the game through scripted text commands and checks each racing mode from menu to results.
 * StartRace builds the shared opening for gang races: it goes from Home through the race menu to a
 * numbered gang and race, starts it, waits out the countdown and then appends each test's own
 * commands. Tests run these scripts through Screens or Run, then assert on the captured text and
 * on game.Saved. Progress such as Racer3_currentRace is stored zero-based, so a test that starts
 * race n of a gang first saves n - 1 under that gang's key.
 */
using System.Text.RegularExpressions;

/// <summary>Races against the gangs, the daily race, police and customizable games, from the menu to the results and back.</summary>
public class RacingTests
{
    /// <summary>Opens a gang's race (both counted from 1) in the race menu, starts it and waits out the countdown.</summary>
    static List<string> StartRace(int gang, int race, params string[] then)
    {
        // The #n suffix picks the nth cloned gang or race item, and the closing wait 4 covers the
        // countdown, so the appended commands act on a running race.
        var commands = new List<string> { "wait 0.1", "click Canvas/Home/gangs", "click Canvas/RaceMenu/gangs/scroll/list/GangItem(Clone)#" + gang,
            "click Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)#" + race, "wait 0.1", "click Canvas/RaceMenu/raceInfo/race", "wait 4" };
        commands.AddRange(then);
        return commands;
    }

    [Fact]
    public void WinningAGangRaceShowsThePositionsPaysThePrizeAndOpensTheNextRace()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // The test reads screens[1] for both the progress points queried before the second show
        // and the race end title, and screens[3] for the ring and race items queried after the
        // last show.
        var screens = game.Screens(StartRace(1, 1, "key UpArrow down", "wait 10", "show", "where Canvas/Racing/hud/progress/point(Clone)",
            "wait 10", "key Space down", "wait 40", "show", "click Canvas/Racing/raceEnd/continue", "wait 1", "show",
            "click Canvas/GameOver/container/next", "wait 1", "where Canvas/RaceMenu/gangRaces/scroll/map/ring",
            "where Canvas/RaceMenu/gangRaces/scroll/map/races/RaceItem(Clone)").ToArray());
        Assert.Matches(@"Canvas/Racing/hud/position/value: [123]/3", screens[0]);
        var points = RaceTests.Where(screens[1], "Canvas/Racing/hud/progress/point(Clone)");
        Assert.Equal(3, points.Count);
        // Three points match the three racers in the position readout, and each has a first
        // coordinate from 30 to 127.
        Assert.All(points, p => Assert.InRange(p[0], 30f, 127f));
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU WIN!", screens[1]);
        Assert.Contains("result1/number: 1", screens[1]);
        Assert.Contains("result2/name: Rider 1", screens[1]);
        Assert.Contains("result3/name: Rider 2", screens[1]);
        Assert.Contains("Canvas/GameOver/container/prize/coins: 600", screens[2]);
        // The regex accepts thousands separators, so a readout of 1,600 is stripped to 1600 before
        // it is compared with the saved coins.
        int total = int.Parse(Regex.Match(screens[2], @"total/value: ([\d,]+)").Groups[1].Value.Replace(",", ""));
        Assert.Equal(total, (int)game.Saved["coins"]);
        // Winning the first race stores 1, the zero-based index of the next race.
        Assert.Equal(1, (int)game.Saved["Racer3_currentRace"]);
        Assert.Equal(1, (int)game.Saved["wins"]);
        // After Next, the ring has the same first coordinate as RaceItem(Clone) at index 1, the
        // second race.
        Assert.Equal(RaceTests.Where(screens[3], "RaceItem(Clone)")[1][0], RaceTests.Where(screens[3], "Canvas/RaceMenu/gangRaces/scroll/map/ring")[0][0]);
    }

    [Fact]
    public void LosingAGangRaceCountsTheLossAndOffersARetry()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Unlike the winning test, Space is never pressed, and fifty seconds of holding UpArrow
        // ends in a loss.
        var screens = game.Screens(StartRace(1, 1, "key UpArrow down", "wait 50", "show").ToArray());
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU LOSE!", screens[0]);
        Assert.Contains("result1/number: 2", screens[0]);
        Assert.Contains("Canvas/Racing/raceEnd/buttons/restart/label: RETRY", screens[0]);
        Assert.DoesNotContain("raceEnd/continue", screens[0]);
        // The loss key ends in the zero-based race index, 0 for race 1, and the expected nulls
        // show that neither progress nor coins were stored.
        Assert.Equal(1, (int)game.Saved["lostRaces_Forest_0"]);
        Assert.Null(game.Saved["Racer3_currentRace"]);
        Assert.Null(game.Saved["coins"]);
    }

    [Fact]
    public void EliminationDropsTheLastRacerEachTimeItsTimerRunsOut()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        game.Save("Racer3_currentRace", 1);
        var screens = game.Screens(StartRace(1, 2, "key UpArrow down", "wait 19", "show", "wait 22", "show").ToArray());
        Assert.Contains("Canvas/Racing/hud/message: Rider 1 Eliminated!", screens[0]);
        // Nineteen seconds after the countdown the right timer reads 00:19 and the first
        // elimination has been announced. Twenty-two seconds later the race is over, with result
        // times of 00:20 and 00:40, twenty seconds apart.
        Assert.Contains("Canvas/Racing/hud/rightTimer/value: 00:19", screens[0]);
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU LOSE!", screens[1]);
        Assert.Contains("result1/number: 2", screens[1]);
        Assert.Contains("result3/number: 1", screens[1]);
        Assert.Contains("result2/time: 00:20", screens[1]);
        Assert.Contains("result1/time: 00:40", screens[1]);
    }

    [Fact]
    public void ATimedRaceIsLostWhenItsTimeRunsOut()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        game.Save("Racer3_currentRace", 2);
        // No key is pressed. The race has not ended at 88 seconds but has been lost by 91 with the
        // left timer at zero, so the limit falls between those marks.
        var screens = game.Screens(StartRace(1, 3, "wait 88", "show", "wait 3", "show").ToArray());
        Assert.DoesNotContain("raceEnd", screens[0]);
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU LOSE!", screens[1]);
        Assert.Contains("Canvas/Racing/hud/leftTimer/value: 00:00:00", screens[1]);
        Assert.Equal(1, (int)game.Saved["lostRaces_Forest_2"]);
    }

    [Fact]
    public void ANoCrashRaceIsLostOnTheFirstCrash()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Gang 2 keeps its progress under Racer6 and its losses under the Desert key, with suffix
        // _0 for race 1.
        game.Save("Racer6_currentRace", 0);
        var screens = game.Screens(StartRace(2, 1, "key UpArrow down", "wait 21", "show").ToArray());
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU LOSE!", screens[0]);
        Assert.Contains("result1/time: 00:00:00", screens[0]);
        Assert.Equal(1, (int)game.Saved["lostRaces_Desert_0"]);
    }

    [Fact]
    public void TheDailyRaceFromTheMapPaysTheDaysTicketsAndHomeReturnsToTheMap()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Hiding the map controller and toggling Daily starts the daily race from the map instead
        // of the race menu, so StartRace is not used.
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Daily on",
            "click Canvas/Map/container/daily/race", "wait 4", "key UpArrow down", "wait 10", "show", "wait 40", "show",
            "click Canvas/Racing/raceEnd/continue", "wait 1", "show", "click Canvas/GameOver/container/home", "wait 1", "show", "where Canvas/Map/container");
        Assert.Contains("Canvas/Racing/hud/position/value: 1/1", screens[0]);
        Assert.Contains("Canvas/Racing/raceEnd/title: YOU WIN!", screens[1]);
        Assert.Contains("Canvas/GameOver/container/prize/coins: 500", screens[2]);
        Assert.Contains("Canvas/TopMenu/container/tickets: 1", screens[3]);
        Assert.Equal(1, (int)game.Saved["tickets"]);
        Assert.Equal(1, (int)game.Saved["lastClaimedDailyBonusDayNumber"]);
        // Only the date part is compared, so the next bonus must fall on the following calendar
        // day whatever the time.
        Assert.Equal(DateTime.Today.AddDays(1), ((DateTime)game.Saved["nextBonusDate"]).Date);
        // Index 6 of the map container's entry is 1 after Home. The Active helper below reads the
        // same field.
        Assert.Equal(1f, RaceTests.Where(screens[4], "Canvas/Map/container")[0][6]);
    }

    [Fact]
    public void AfterARaceHomeReturnsToTheRacesAndGarageOpensTheGarageAndEachRaceTookFuel()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Active takes index 6 of the last entry for a path, so if a path is listed more than once
        // the latest entry counts.
        float Active(string output, string path) => RaceTests.Where(output, path).Last()[6];
        string[] Race(string button) => StartRace(1, 3, "key UpArrow down", "wait 40", "click Canvas/Racing/raceEnd/continue", "wait 1",
            "click Canvas/GameOver/container/" + button, "wait 1", "where Canvas/RaceMenu/gangRaces", "where Canvas/Inventory").ToArray();
        game.Save("Racer3_currentRace", 2);
        var home = game.Run(Race("home"));
        Assert.Equal(1f, Active(home, "Canvas/RaceMenu/gangRaces"));
        Assert.Equal(0f, Active(home, "Canvas/Inventory"));
        // Both runs share one game and its saved data, so fuel falls by one per race: 4 after the
        // first run, 3 after the second.
        Assert.Equal(4, (int)game.Saved["fuel_sport_600_1"]);
        // Resets gang 1's progress so the second run starts from the same state as the first.
        game.Save("Racer3_currentRace", 2);
        var garage = game.Run(Race("garage"));
        Assert.Equal(1f, Active(garage, "Canvas/Inventory"));
        Assert.Equal(3, (int)game.Saved["fuel_sport_600_1"]);
    }

    [Fact]
    public void PoliceChaseThePlayerAndTheResultsCountTheEliminatedOnes()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Police on",
            "click Canvas/Map/container/weathers/play", "wait 5", "key UpArrow down", "wait 5", "where sport_600(Clone)", "where TrafficController(Clone)/police(Clone)",
            "show", "wait 20", "show");
        // Two police cars must have a third coordinate less than 100 below the bike's. With the
        // bike at 500, a car at 450 counts, but cars at 390 or 510 do not.
        float bike = RaceTests.Where(screens[0], "sport_600(Clone)")[0][2];
        Assert.Equal(2, RaceTests.Where(screens[0], "police(Clone)").Count(p => p[2] < bike && p[2] > bike - 100f));
        Assert.Contains("Canvas/Police/container/police1/value: 2", screens[0]);
        Assert.Contains("Canvas/Police/container/eliminated: 0", screens[0]);
        Assert.Contains("Canvas/Police/container/difficulty: 0", screens[0]);
        // Twenty seconds later one police car is eliminated, and the result screen pays 100 coins
        // for it.
        Assert.Contains("Canvas/Police/container/eliminated: 1", screens[1]);
        Assert.Contains("Canvas/GameOver/container/eliminated/value: 1", screens[1]);
        Assert.Contains("Canvas/GameOver/container/eliminated/coins: 100", screens[1]);
    }

    [Fact]
    public void ACustomizableFreeRideWithPoliceIsAPoliceGameWithItsRateAndWeather()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        var screens = game.Screens("wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Customizable on",
            "click Canvas/Map/container/customizable/try", "toggle Canvas/Customize/container/snow on", "slide Canvas/Customize/container/police 0.5",
            "click Canvas/Customize/container/start", "wait 4", "key UpArrow down", "wait 6", "where Snow(Clone)", "show");
        // With the slider at 0.5 one police car chases, against two in the Police mode test. No
        // race position readout appears, and the saved game type is 3.
        Assert.Single(RaceTests.Where(screens[0], "Snow(Clone)"));
        Assert.Contains("Canvas/Police/container/police1/value: 1", screens[0]);
        Assert.DoesNotContain("Canvas/Racing/hud/position", screens[0]);
        Assert.Equal(3, (int)game.Saved["selectedGameType"]);
    }
}
