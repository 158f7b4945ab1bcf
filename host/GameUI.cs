// Scene "game", continued.
using UnityEngine;
using static Kit;

static partial class GameScene
{
    static void InGameUI()
    {
    }
}
