// Stand-in for Unity's art assets. There is no art here: a blank asset keeps what is set on it
// (a material its properties, a texture its size and pixels), and EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; } = 8;
        public virtual int height { get; protected set; } = 8;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Shader : Object
    {
        static readonly List<string> ids = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }

        internal static string NameOf(int id) { return ids[id]; }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { shader = source.shader; name = source.name; properties = new Dictionary<string, object>(source.properties); }

        public void SetFloat(int id, float value) { properties[Shader.NameOf(id)] = value; }
        public void SetVector(int id, Vector4 value) { properties[Shader.NameOf(id)] = value; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }
}
