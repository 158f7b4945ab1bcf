// Stand-in for UnityEngine.SceneManagement: a load destroys all but the DontDestroyOnLoad objects and runs
// the host's builder for that scene (StandIn/Engine.cs).
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
