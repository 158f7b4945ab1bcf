// Stand-in for the rendering components that the scripts touch. Nothing is drawn; they keep their state.
namespace UnityEngine
{
    /// <summary>As in Unity, reading materials gives this renderer its own copies, named "… (Instance)".</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool instanced;

        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active. Unity's
        /// isVisible is true only while some camera actually renders it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    sharedMaterials = System.Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
    }

    /// <summary>Emits nothing; it keeps whether it is playing and its settings.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startSpeed = 5f, emissionRate = 10f;
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored here and in Stop, so child particle systems keep their state.
        /// Unity plays or stops the children too.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public static class LayerMask
    {
        static readonly System.Collections.Generic.List<string> layers = new System.Collections.Generic.List<string> { "Default" };

        /// <summary>
        /// An unknown name is added as a new layer and gets the next index, so it never fails.
        /// Unity's NameToLayer returns -1 for a name that has no layer.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    /// <summary>Editor drawing; there is no editor here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    /// <summary>Renders nothing; it projects points as a perspective camera (or an orthographic UI camera) would.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;
        public void Render() { }
        public bool orthographic;
        /// <summary>
        /// This stub starts with a default of 360, while Unity's cameras start with an orthographic
        /// size of 5.
        /// </summary>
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
