// The scenes that the game loads, by name.
using UnityEngine.StandIn;

static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("mainmenu", MainMenu.Build);
        Engine.RegisterScene("game", GameScene.Build);
        Engine.RegisterScene("village_day", GameScene.Build);
        Engine.RegisterScene("showroom", Showroom.Build);
        Engine.RegisterScene("tirestudio", TireStudioScene.Build);
    }
}
