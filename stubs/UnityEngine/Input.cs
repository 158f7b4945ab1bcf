// Stand-in for UnityEngine.Input: the keys that the host's "key" command holds down or lets go. The axes
// follow the arrow keys.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape, R, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Keyboard.held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return Keyboard.changedAt.TryGetValue(key, out var f) && f == Time.frameCount && GetKey(key); }

        public static bool GetKeyUp(KeyCode key) { return Keyboard.changedAt.TryGetValue(key, out var f) && f == Time.frameCount && !GetKey(key); }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            return 0f;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The keys held; a change counts as "down" or "up" in the frame that follows it.</summary>
    public static class Keyboard
    {
        internal static readonly System.Collections.Generic.HashSet<KeyCode> held = new System.Collections.Generic.HashSet<KeyCode>();
        internal static readonly System.Collections.Generic.Dictionary<KeyCode, int> changedAt = new System.Collections.Generic.Dictionary<KeyCode, int>();

        public static void Set(KeyCode key, bool down)
        {
            if (down ? !held.Add(key) : !held.Remove(key)) return;
            changedAt[key] = Time.frameCount + 1;
        }
    }
}
