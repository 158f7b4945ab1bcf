// Scene "mainmenu", continued: the racing data that RacingController keeps for the whole run (a gang a
// region with its races and boss, the daily races, the racers).
using System.Linq;
using UnityEngine;
using static Kit;

static partial class MainMenu
{
    /// <summary>
    /// Fills a new RacingController with seven racers, four gangs of races and six daily races;
    /// every race is built by Race below.
    /// </summary>
    static void Racing()
    {
        var racing = Obj("RacingController").AddComponent<RacingController>();
        // Racer i gets label (RacerLabels)i. Racer 0 gets empty rider and bike names, even indices
        // get sport_600 and odd ones enduro_250, and PR is 150 + 40 * i, so racer 3 has 270. For
        // racer 6 the colour is red 0.2 * (6 % 5) = 0.2 and blue 0.9 - 0.6 = 0.3.
        racing.racers = Enumerable.Range(0, 7).Select(i => new RacerData {
            label = (RacerLabels)i, avatar = new AvatarData { name = i == 0 ? "" : "Rider " + i, photo = Art("photo" + i), avatar = Art("avatar" + i) },
            vehicleName = i == 0 ? "" : "Bike " + i, vehicleModel = i % 2 == 0 ? "sport_600" : "enduro_250", vehiclePR = 150 + 40 * i,
            vehicleColor = new Color(0.2f * (i % 5), 0.3f, 0.9f - 0.1f * i), vehicleTexture = "body",
        }).ToArray();
        // Each gang's last race is in Boss mode and lists the gang's boss among its racers. The
        // first gang sets no levelLock, and the others set 3, 5 and 8. Prize coins rise race by
        // race within each gang.
        racing.gangsRaces = new[] {
            new Gangs { name = "Forest Riders", boss = RacerLabels.Racer3, levelType = LevelType.Forest, fuelPerRace = 1, prizeCase = CaseTypes.SILVER, races = new[] {
                Race(0, RaceMode.Normal, 2000, 600, RacerLabels.Racer1, RacerLabels.Racer2),
                Race(1, RaceMode.Elimination, 0, 1000, RacerLabels.Racer1, RacerLabels.Racer2),
                Race(2, RaceMode.Timed, 1500, 1200),
                Race(3, RaceMode.Boss, 2500, 2000, RacerLabels.Racer3),
            } },
            new Gangs { name = "Desert Wolves", boss = RacerLabels.Racer6, levelType = LevelType.Desert, levelLock = 3, fuelPerRace = 1, prizeCase = CaseTypes.GOLD, races = new[] {
                Race(0, RaceMode.NoCrash, 2000, 1500, RacerLabels.Racer4),
                Race(1, RaceMode.Nitro, 1500, 1800),
                Race(2, RaceMode.Boss, 3000, 3000, RacerLabels.Racer5, RacerLabels.Racer6),
            } },
            new Gangs { name = "Ice Breakers", boss = RacerLabels.Racer4, levelType = LevelType.Winter, levelLock = 5, fuelPerRace = 1, prizeCase = CaseTypes.GOLD, races = new[] {
                Race(0, RaceMode.Normal, 2500, 2000, RacerLabels.Racer1, RacerLabels.Racer5), Race(1, RaceMode.Boss, 3000, 4000, RacerLabels.Racer4),
            } },
            new Gangs { name = "City Kings", boss = RacerLabels.Racer5, levelType = LevelType.City, levelLock = 8, fuelPerRace = 1, prizeCase = CaseTypes.GOLD, races = new[] {
                Race(0, RaceMode.NoCrash, 3000, 3000, RacerLabels.Racer2, RacerLabels.Racer6), Race(1, RaceMode.Boss, 3500, 6000, RacerLabels.Racer5),
            } },
        };
        // The level type cycles with i % 4, so days 4 and 5 reuse the first two types. Coins are
        // 500 * (i + 1) on both the day and its race, and day 5 has distance 1500 + 1250 = 2750
        // and pays 3000.
        racing.dailyRaces = Enumerable.Range(0, 6).Select(i => new Weekdays {
            levelType = (LevelType)(i % 4), prizeCoin = 500 * (i + 1), raceData = Race(0, RaceMode.Normal, 1500 + 250 * i, 500 * (i + 1)),
        }).ToArray();
        // Race always marks its result as GangRacing, so the daily races must be relabelled after
        // they are built; without this loop they would count as gang races.
        foreach (var daily in racing.dailyRaces) daily.raceData.racingType = RacingType.DailyRacing;
    }

    /// <summary>
    /// Difficulty grows with id: id 3 gives 0.3 + 0.3 = 0.6. NoTraffic alone gets trafficRate 0,
    /// and Elimination alone gets 20 seconds instead of 90. prizeXP is half the coins in integer
    /// division, so 1500 gives 750 and an odd sum drops its half. The prize card is always ENGINE.
    /// </summary>
    static RaceData Race(int id, RaceMode mode, float distance, int prizeCoin, params RacerLabels[] racers)
    {
        return new RaceData {
            id = id, racingType = RacingType.GangRacing, raceMode = mode, weatherType = WeatherType.Day, difficulty = 0.3f + 0.1f * id,
            distance = distance, trafficRate = mode == RaceMode.NoTraffic ? 0f : 0.5f, trafficMobility = 0.3f, time = mode == RaceMode.Elimination ? 20f : 90f,
            racers = racers, prizeCard = CardTypes.ENGINE, prizeCoin = prizeCoin, prizeXP = prizeCoin / 2,
        };
    }
}
