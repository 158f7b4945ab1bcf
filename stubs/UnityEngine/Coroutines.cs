// Stand-in for Unity's yield instructions; StandIn/Engine.cs steps the coroutines that yield them.
namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { internal bool done; }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>Loads finish at once here; a coroutine that yields one goes on in the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
