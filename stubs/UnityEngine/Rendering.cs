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

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    /// <summary>Renders nothing; it projects points as a perspective camera (or an orthographic UI camera) would.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 360f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)pixelWidth / pixelHeight;
            float halfHeight = orthographic ? orthographicSize : Mathf.Abs(p.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfHeight == 0f) halfHeight = 1e-5f;
            return new Vector3(0.5f + p.x / (2f * halfHeight * aspect), 0.5f + p.y / (2f * halfHeight), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    /// <summary>Plays no animation; it keeps the state that was asked for last.</summary>
    public class Animator : Behaviour
    {
        public string currentState { get; private set; } = "";
        public void Play(string stateName) { currentState = stateName; }
    }
}
