// The host: loads the scene "mainmenu", runs one frame, then runs one typed command a line and one frame
// after each, until the input ends, "quit" or Application.Quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

static class Program
{
    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("mainmenu");
        Engine.RunFrame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Commands.Run(line);
            if (!Engine.QuitRequested) Engine.RunFrame();
        }
        PlayerPrefs.Save();
    }
}
