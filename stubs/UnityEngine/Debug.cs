// Stand-in for UnityEngine.Debug: each log is a line on the host's output; drawing does nothing.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Engine.Log("warning: " + message); }
        public static void LogError(object message) { Engine.Log("error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
