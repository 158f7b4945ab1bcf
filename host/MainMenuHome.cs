// Scene "mainmenu", continued.
using UnityEngine;
using static Kit;

static partial class MainMenu
{
    static void Home(GameObject canvas)
    {
    }
}
