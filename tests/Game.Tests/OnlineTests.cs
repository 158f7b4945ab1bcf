/*
 * Drives the game through scripted command lists and checks the printed screens for the online
 * race: the room list, the opponent search, the replay of a stored run, restarts, a saved win and
 * an absence from the app. StoreRun writes one opponent run into online_games.json in the game's
 * data folder before a search. The run is built from a float track and from 11-byte event records
 * made by Event. Stored reads the file back so a test can inspect what the game appended.
 * OpenRooms and Race are shared command prefixes, and Race extends OpenRooms up to pressing the
 * gas.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

/// <summary>The online race against a recorded opponent, from the map's rooms to the results.</summary>
public class OnlineTests
{
    /// <summary>
    /// Path prefix of the room detail panel; every assertion about a room's title, bet, distance,
    /// lock or search state is built on it.
    /// </summary>
    const string Room = "Canvas/Map/container/roomInfo/";

    /// <summary>
    /// Opens the map after a short wait and switches on the multiplayer mode so the online rooms
    /// are listed; every online test starts from these three commands.
    /// </summary>
    static readonly string[] OpenRooms = { "wait 0.1", "call MapController display false", "toggle Canvas/Map/container/modes/Multiplayer on" };

    /// <summary>Searches in the first room, waits for the answer, the scene and the countdown, and drives off.</summary>
    static readonly string[] Race = OpenRooms.Concat(new[] { "click Canvas/Map/container/online/room1", "click " + Room + "room/find",
        "wait 3.5", "wait 2.5", "wait 4", "key UpArrow down" }).ToArray();

    /// <summary>
    /// Keeps on the server a run of another player in the first room, as a race records it: the car
    /// track five floats a sample (time, x, z, steering, score), a countdown standing still and then
    /// the race at a steady speed, and its events as 11-byte records.
    /// </summary>
    static void StoreRun(HostRun game, float unitsPerSecond, params byte[][] events)
    {
        var track = new MemoryStream();
        var writer = new BinaryWriter(track);
        // Countdown part: 30 samples 0.1 s apart (0 to 2.9 s), all at x 1.75 and z 0.7 with
        // steering and score 0, so the opponent stands still.
        for (int i = 0; i < 30; i++) foreach (var value in new[] { i * 0.1f, 1.75f, 0.7f, 0f, 0f }) writer.Write(value);
        // Race part: 400 samples whose times run again from 0 to 39.9 s, with z growing at the
        // given speed; at 50 a second, sample 100 (10 s) is at 0.7 + 500 = 500.7 and the last at
        // 1995.7.
        for (int i = 0; i < 400; i++) foreach (var value in new[] { i * 0.1f, 1.75f, 0.7f + unitsPerSecond * i * 0.1f, 0f, 0f }) writer.Write(value);
        // The run as JSON, marked player 1, finished and not a win, with the opponent's profile
        // and bike; the track bytes and the concatenated event records are stored as Base64 text.
        var run = new JObject {
            ["IsPlayer1"] = true,
            ["Player"] = new JObject { ["Name"] = "Deniz", ["Country"] = "TR", ["Level"] = 7, ["CarData"] = new JObject { ["CarModel"] = "enduro_250", ["CarPR"] = 180 } },
            ["Track"] = Convert.ToBase64String(track.ToArray()), ["Events"] = Convert.ToBase64String(events.SelectMany(e => e).ToArray()),
            ["IsWin"] = false, ["Finished"] = true,
        };
        // Overwrites the file with an array of one entry for the Rookie room, so a run stored
        // earlier in the same data folder is dropped.
        File.WriteAllText(Path.Combine(game.DataFolder, "online_games.json"), new JArray(new JObject { ["room"] = "Rookie", ["run"] = run }).ToString());
    }

    /// <summary>
    /// One 11-byte record: a kind byte, the time as the 4 bytes of a float in the machine's byte
    /// order, then the values padded with zeros to 6 bytes. Event(4, 5f, 1) gives 4, the bytes of
    /// 5f, 1 and five zeros; with more than 6 values the padding length is negative and the array
    /// creation throws.
    /// </summary>
    static byte[] Event(int kind, float time, params byte[] values) =>
        new[] { (byte)kind }.Concat(BitConverter.GetBytes(time)).Concat(values).Concat(new byte[6 - values.Length]).ToArray();

    /// <summary>
    /// Parses the whole file as a JSON array; the win test takes its last entry as the run appended
    /// after the race.
    /// </summary>
    static JArray Stored(HostRun game) => JArray.Parse(File.ReadAllText(Path.Combine(game.DataFolder, "online_games.json")));

    [Fact]
    public void TheOnlineModeListsTheRoomsInTheUnitSetAndRefusesARoomAboveTheVipLevel()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Each show yields one screen: [0] the room list, [1] room 1 in kilometres, [2] room 1
        // again after the saved unit is switched to miles, [3] room 2.
        var screens = game.Screens(OpenRooms.Concat(new[] { "show", "click Canvas/Map/container/online/room1", "show",
            "call DataController set_speedUnitKMH false", "call MapController buttonBackClicked", "click Canvas/Map/container/online/room1", "show",
            "call MapController buttonBackClicked", "click Canvas/Map/container/online/room2", "show" }).ToArray());
        Assert.Contains("Canvas/Map/container/online/room3/label: ROOM 3", screens[0]);
        Assert.Contains(Room + "title: Rookie", screens[1]);
        Assert.Contains(Room + "bet: 100", screens[1]);
        Assert.Contains(Room + "online: 214", screens[1]);
        Assert.Contains(Room + "distance: 1 KM", screens[1]);
        Assert.Contains(Room + "room/find/label: FIND OPPONENT", screens[1]);
        // The same 1 km distance converted with 1 × 0.6213712 and printed with all seven digits.
        Assert.Contains(Room + "distance: 0.6213712 MI", screens[2]);
        Assert.Contains(Room + "title: Pro", screens[3]);
        Assert.Contains(Room + "bet: 1,000", screens[3]);
        // Room 2 is locked for this player, so the lock label takes the place of the find button,
        // and the next line checks that no find path is left on that screen.
        Assert.Contains(Room + "vipLock/label: Requires VIP level 3", screens[3]);
        Assert.DoesNotContain("room/find", screens[3]);
    }

    [Fact]
    public void ASearchWithNoStoredRunEndsNotFoundCanBeCancelledAndWithOneStoredLoadsTheRace()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // The prefix that opens room 1 and presses find; both halves of the test reuse it, the
        // first before StoreRun has been called.
        var search = OpenRooms.Concat(new[] { "click Canvas/Map/container/online/room1", "click " + Room + "room/find" });
        // The first show comes 1 s into the search and the second 4 s in, after the not-found
        // popup. The popup's first button then closes it, a new search is cancelled after 1 s, and
        // a show 4 s later must find neither popup nor search panel, so the cancel also stopped
        // the not-found result.
        var screens = game.Screens(search.Concat(new[] { "wait 1", "show", "wait 3", "show",
            "click Canvas/Popup/container/buttons/button1", "click " + Room + "room/find", "wait 1", "click " + Room + "searching/cancel", "wait 4", "show" }).ToArray());
        Assert.Contains(Room + "searching/label: SEARCHING...", screens[0]);
        Assert.Contains("Canvas/Popup/container/message: No opponent was found. Please try again.", screens[1]);
        Assert.Contains(Room + "room/find/label: FIND OPPONENT", screens[1]);
        Assert.DoesNotContain("Canvas/Popup", screens[2]);
        Assert.DoesNotContain("searching", screens[2]);

        // With a run stored at 36 a second, the same search finds it: 3.5 s in, the loading screen
        // shows the opponent's profile, and 2.5 s later its bike is in the race scene.
        StoreRun(game, 36f);
        screens = game.Screens(search.Concat(new[] { "wait 3.5", "show", "wait 2.5", "where enduro_250(Clone)" }).ToArray());
        Assert.Contains("Canvas/Loading/container/racers/racer2/name: Deniz", screens[0]);
        Assert.Contains("Canvas/Loading/container/racers/racer2/level: Level 7", screens[0]);
        Assert.Contains("Canvas/Loading/container/racers/racer2/pr: 180", screens[0]);
        // Single checks that the opponent's enduro_250 is spawned exactly once; the player's own
        // bike is FreeRide's default sport_600.
        Assert.Single(RaceTests.Where(screens[1], "enduro_250(Clone)"));
    }

    [Fact]
    public void TheOpponentReplaysItsTrackAndEventsAndFinishesAtItsRecordedTime()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // At 50 a second, with events read below as follows: kind 4 with value 1 at 5 s and with 0
        // at 7 s as nitro on and off, kind 1 at 9 s as a crash, kind 2 at 12 s as a multiplier
        // lasting to 16 s, and kind 3 at 20 s as the finish.
        StoreRun(game, 50f, Event(4, 5f, 1), Event(4, 7f, 0), Event(1, 9f, 0, 0, 0, 0, 3, 1), Event(2, 12f, 2, 0, 0, 0), Event(3, 20f));
        var commands = Race.ToList();
        // Fourteen rounds, each a second of waiting, then the opponent's position, exhaust fire,
        // crash particle, multiplier time left, progress points and a show, so each round ends one
        // screen.
        for (int i = 0; i < 14; i++) commands.AddRange(new[] { "wait 1", "where enduro_250(Clone)", "where enduro_250(Clone)/muzzle/exhaust(Clone)/fire",
            "where crashParticle(Clone)", "call GameController getOpponentScoreMultiplierTimeLeftPercent", "where Canvas/Online/racing/progress/point(Clone)", "show" });
        // 20 s later the race is over and screens[14] holds the results.
        commands.AddRange(new[] { "wait 20", "show" });
        var screens = game.Screens(commands.ToArray());
        // Where returns x, y, z and then the rotation, so index 2 is the opponent's z in each of
        // the 14 rounds.
        var ghost = screens.Take(14).Select(s => RaceTests.Where(s, "enduro_250(Clone)")[0][2]).ToList();
        // Each round of commands runs 67 frames, 67/60 s of the race at 50 a second.
        Assert.All(ghost.Zip(ghost.Skip(1)), p => Assert.InRange(p.Second - p.First, 54.8f, 56.8f));
        // The race time of each round, from where the opponent stands on its track.
        var time = ghost.Select(z => (z - 0.7f) / 50f).ToList();
        // Checks a state only in rounds where expected gives the same answer 0.1 s before and
        // after the round's time, so frames near a change are not judged. At 6.0 s nitro is
        // expected at both 5.9 and 6.1, so fire must be playing; a round at 5.05 s is skipped
        // because 4.95 and 5.15 differ.
        void Seen(string what, Func<float, bool> expected, Func<string, bool> seen)
        {
            for (int i = 0; i < 14; i++) if (expected(time[i] - 0.1f) == expected(time[i] + 0.1f)) Assert.True(expected(time[i]) == seen(screens[i]), what + " at " + time[i]);
        }
        Seen("nitro", t => t >= 5f && t < 7f, s => Regex.IsMatch(s, @"exhaust\(Clone\)/fire: .* playing"));
        Seen("crash", t => t >= 9f, s => Regex.IsMatch(s, @"crashParticle\(Clone\): .* playing"));
        // A screen with a line ending in "= 1" counts as no multiplier running; any other value
        // counts as one between 12 s and 16 s.
        Seen("multiplier", t => t >= 12f && t < 16f, s => !s.Contains("= 1\n"));
        // At least one round must fall well inside the nitro window, so the nitro check cannot
        // pass with every round skipped.
        Assert.Contains(time, t => t > 5.2f && t < 6.8f);
        // This is the first round after 9.2 s. Its crash particle must lie within 1 of where the
        // opponent was at 9 s: 0.7 + 50 × 9 = 450.7.
        int crash = time.FindIndex(t => t > 9.2f);
        Assert.InRange(RaceTests.Where(screens[crash], "crashParticle(Clone)")[0][2], 0.7f + 50f * 9f - 1f, 0.7f + 50f * 9f + 1f);
        // Round 5 is about 6 s into the race; the progress bar has a point for each of the two
        // racers, and the player is second.
        Assert.Equal(2, RaceTests.Where(screens[5], "Canvas/Online/racing/progress/point(Clone)").Count);
        Assert.Contains("Canvas/Online/racing/position: 2", screens[5]);
        Assert.Contains("Canvas/Online/raceEnd/loser/label: YOU LOSE!", screens[14]);
        // The opponent's time comes from its kind-3 event at 20 s, printed as 00:20:0 or 00:19:9
        // depending on the frame; the player finishes later, in the twenties.
        Assert.Matches(@"result2/time: 00:(19:9|20:0)", screens[14]);
        Assert.Matches(@"result1/time: 00:2[1-9]", screens[14]);
    }

    [Fact]
    public void ARestartFromPauseOrFromTheResultsReplaysTheOpponentFromItsStartToTheResultsAgain()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        // Nitro from 5 s to 7 s and the finish at 20 s, with no crash or multiplier.
        StoreRun(game, 50f, Event(4, 5f, 1), Event(4, 7f, 0), Event(3, 20f));
        // After the 3 s countdown, 1 s and then 5.6 s of the race.
        var restarted = new[] { "key UpArrow up", "key UpArrow down", "wait 4", "where enduro_250(Clone)", "where enduro_250(Clone)/muzzle/exhaust(Clone)/fire",
            "where MultiPlayerTrafficController(Clone)/sedan(Clone)", "wait 4.6", "where enduro_250(Clone)/muzzle/exhaust(Clone)/fire", "wait 30", "show" };
        // Paused while the opponent's nitro is on.
        var screens = game.Screens(Race.Concat(new[] { "wait 4", "call InputController pauseButtonClicked", "click Canvas/Pause/container/restart",
            "click Canvas/Popup/container/buttons/button2" }).Concat(restarted)
            .Concat(new[] { "click Canvas/Online/raceEnd/continue", "wait 1", "click Canvas/GameOver/container/restart" }).Concat(restarted).ToArray());
        // screens[0] follows the restart from pause and screens[1] the restart from the game-over
        // screen; each ends with the same restarted commands, so both are checked alike.
        foreach (var screen in screens.Take(2))
        {
            // One second after the countdown, the opponent should be near 0.7 + 50 × 1 = 50.7; the
            // range 40.7 to 65.7 allows for frames but rules out a replay resumed from its paused
            // time.
            Assert.InRange(RaceTests.Where(screen, "enduro_250(Clone)")[0][2], 0.7f + 50f * 0.8f, 0.7f + 50f * 1.3f);
            // Fire is off at 1 s and on at 5.6 s, inside the 5 to 7 s nitro, so the nitro that was
            // on at the pause did not carry into the restart.
            Assert.Equal(new[] { false, true }, Regex.Matches(screen, @"exhaust\(Clone\)/fire: .*").Select(m => m.Value.EndsWith("playing")));
            Assert.Contains("Canvas/Online/raceEnd/loser/label: YOU LOSE!", screen);
            Assert.Matches(@"result2/time: 00:(19:9|20:0)", screen);
        }
        // The traffic starts again as at the race's start, each time.
        Assert.Equal(RaceTests.Where(screens[0], "sedan(Clone)"), RaceTests.Where(screens[1], "sedan(Clone)"));
    }

    [Fact]
    public void AWinShowsBothRacersCountsAndIsSavedForTheNextSearch()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        game.Save("playerName", "Ayla");
        // Stored at 36 a second, the opponent is slow enough that the player wins.
        StoreRun(game, 36f);
        // After 40 s both racers have finished; the result card's car is printed before the show.
        // Continue, home and a new search in room 1 follow, and its loading screen is screens[1].
        var screens = game.Screens(Race.Concat(new[] { "wait 40", "where Canvas/Online/raceEnd/racers/result1/car", "show", "click Canvas/Online/raceEnd/continue", "wait 1",
            "click Canvas/GameOver/container/home", "wait 1", "click Canvas/Map/container/online/room1", "click " + Room + "room/find", "wait 3.5", "show" }).ToArray());
        Assert.Contains("Canvas/Online/raceEnd/winner/label: YOU WIN!", screens[0]);
        foreach (var line in new[] { "result1/name: Ayla", "result1/info/level: Level 1", "result1/pr: 270", "result2/name: Deniz", "result2/info/level: Level 7", "result2/pr: 180" })
            Assert.Contains("Canvas/Online/raceEnd/racers/" + line, screens[0]);
        Assert.Matches(@"result1/time: 00:2\d:\d\d", screens[0]);
        Assert.Matches(@"result1/car: .* texture .* 247x174", screens[0]);
        // The win is counted in the saved wins.
        Assert.Equal(1, (int)game.Saved["wins"]);
        // The game appended the player's run to the file. Unlike the stored run, it is marked not
        // player 1, a win, and with the player's sport_600.
        var saved = Stored(game).Last()["run"];
        Assert.Equal("Ayla", (string)saved["Player"]["Name"]);
        Assert.Equal("sport_600", (string)saved["Player"]["CarData"]["CarModel"]);
        Assert.True((bool)saved["IsWin"]);
        Assert.False((bool)saved["IsPlayer1"]);
        Assert.NotNull((string)saved["Track"]);
        var events = Convert.FromBase64String((string)saved["Events"]);
        // Splits the events into 11-byte records and takes each one's first byte as its kind; the
        // winning run recorded at least one kind-2 event.
        Assert.Contains((byte)2, Enumerable.Range(0, events.Length / 11).Select(i => events[i * 11]));
        // The next search loads the run just saved, so the opponent shown is the player's own race
        // with pr 270.
        Assert.Contains("Canvas/Loading/container/racers/racer2/name: Ayla", screens[1]);
        Assert.Contains("Canvas/Loading/container/racers/racer2/pr: 270", screens[1]);
    }

    [Fact]
    public void LeavingTheAppForMoreThanThreeSecondsEndsTheRaceAShorterAbsenceGoesOn()
    {
        using var game = RaceTests.FreeRide(gameType: 0);
        StoreRun(game, 36f);
        // The two pauses sit on either side of the three seconds in the test name: 2 s keeps the
        // race, and 4 s ends it with a popup whose first button leads back to the map.
        var screens = game.Screens(Race.Concat(new[] { "wait 2", "where enduro_250(Clone)", "pause 2", "wait 0.1", "where enduro_250(Clone)", "show",
            "pause 4", "wait 0.1", "show", "click Canvas/Popup/container/buttons/button1", "wait 3", "where Canvas/Map/container/online" }).ToArray());
        // Both opponent reads come before the first show, so both are in screens[0].
        var ghost = RaceTests.Where(screens[0], "enduro_250(Clone)").Select(p => p[2]).ToList();
        // Between the reads, the opponent covers the 2 s away plus the 0.1 s wait: 2.1 × 36 =
        // 75.6. The range 68.04 to 98.28 allows for frames, and an opponent halted during the
        // absence would fall below it.
        Assert.InRange(ghost[1] - ghost[0], 2.1f * 36f * 0.9f, 2.1f * 36f * 1.3f);
        Assert.DoesNotContain("Canvas/Popup", screens[0]);
        Assert.Contains("Canvas/Popup/container/title: CONNECTION LOST", screens[1]);
        // Index 6 is 1 for an object printed active and 0 for one printed inactive, so the online
        // room list is active again.
        Assert.Equal(1f, RaceTests.Where(screens[2], "Canvas/Map/container/online")[0][6]);
    }
}
