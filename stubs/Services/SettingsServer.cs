// Stand-in for the game's settings server: its answer is read from remote_settings.json beside the
// program and arrives in the next frame; what the game sends it is printed.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace Services
{
    public static class SettingsServer
    {
        public static void FetchSettings(Action<string> answer)
        {
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Services", "remote_settings.json"));
            Engine.NextFrame(() => answer(json));
        }

        public static void Send(string kind, string json)
        {
            Engine.Log("settings server: received " + kind + " " + json);
        }
    }
}
