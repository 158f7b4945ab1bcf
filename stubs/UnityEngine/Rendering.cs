// Stand-in for the rendering components that the scripts touch. Nothing is drawn; they keep their state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    /// <summary>Plays no animation; it keeps the state that was asked for last.</summary>
    public class Animator : Behaviour
    {
        public string currentState { get; private set; } = "";
        public void Play(string stateName) { currentState = stateName; }
    }
}
