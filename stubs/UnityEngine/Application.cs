// Stand-in for UnityEngine.Application, Screen and QualitySettings. OpenURL prints the address and Quit
// ends the host; the data folder is the folder of the prefs file.
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath { get { return Path.GetDirectoryName(PlayerPrefs.FilePath); } }
        public static void OpenURL(string url) { Engine.Log("open URL " + url); }
        public static void Quit() { Engine.Quit(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }
}
