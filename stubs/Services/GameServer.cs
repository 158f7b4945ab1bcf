// Stand-in for the game's online race server. The rooms come from rooms.json beside the program.
// Each saved run is kept in online_games.json beside the prefs; a search answers after 3 s of the
// game's clock with the latest kept run of the room that has a car track, else with not found.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Services
{
    public static class GameServer
    {
        const float SearchSeconds = 3f;
        static Action search;

        static string GamesFile { get { return Path.Combine(Application.persistentDataPath, "online_games.json"); } }

        public static void Connect(Action<string> rooms)
        {
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Services", "rooms.json"));
            Engine.NextFrame(() => rooms(json));
        }

        public static void SaveGame(string room, string run)
        {
            JArray games = File.Exists(GamesFile) ? JArray.Parse(File.ReadAllText(GamesFile)) : new JArray();
            games.Add(new JObject { ["room"] = room, ["run"] = JObject.Parse(run) });
            File.WriteAllText(GamesFile, games.ToString());
            Engine.Log("game server: saved a run in " + room);
        }

        public static void FindOpponent(string room, Action<string> found, Action notFound)
        {
            CancelFindOpponent();
            float answerAt = Time.realtimeSinceStartup + SearchSeconds;
            search = () => {
                if (Time.realtimeSinceStartup < answerAt) return;
                CancelFindOpponent();
                JToken game = File.Exists(GamesFile) ? JArray.Parse(File.ReadAllText(GamesFile))
                    .LastOrDefault(g => (string)g["room"] == room && g["run"]["Track"].Type == JTokenType.String) : null;
                if (game != null) found(game["run"].ToString());
                else notFound();
            };
            Engine.tickers.Add(search);
        }

        public static void CancelFindOpponent()
        {
            if (search != null) Engine.tickers.Remove(search);
            search = null;
        }
    }
}
