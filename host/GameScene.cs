// Scene "game" (RaceMenuManager loads it as "village_day"): the race. The traffic, the level with its sound
// and weather, and the in-game UI are built in GameTraffic.cs, GameLevel.cs and GameUI.cs.
using UnityEngine;
using static Kit;

static partial class GameScene
{
    public static void Build()
    {
        TrafficPrefabs();
        Level();
        InGameUI();
        World();
    }

    static void World()
    {
    }
}
