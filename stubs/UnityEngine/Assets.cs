// Stand-in for Unity's art assets. There is no art here: a blank asset keeps what is set on it
// (a material its properties, a texture its size and pixels), and EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; } = 8;
        public virtual int height { get; protected set; } = 8;
        public override string ToString() { return name + " " + width + "x" + height; }
    }

    public enum TextureFormat { RGB24, ARGB32 }

    /// <summary>Pixels are kept (blank here, as nothing is rendered); EncodeToPNG writes a real PNG of them.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels = new Color32[64];
        public Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }

        /// <summary>
        /// Copies nothing here, so the texture's pixels stay as they were; in Unity this reads the
        /// given rectangle of the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { var p = pixels[y * width + x]; raw.Write(new[] { p.r, p.g, p.b, p.a }, 0, 4); }
            }
            var packed = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(System.IO.Stream png, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public enum RenderTextureFormat { ARGB32 }

    /// <summary>A render target; cameras render nothing into it, so its pixels stay blank.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int antiAliasing = 1;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        /// <summary>
        /// Always makes a new texture and ignores depth and format; Unity's GetTemporary hands back
        /// a pooled render texture when one matches, and ReleaseTemporary, empty here, returns it
        /// to that pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) { return new RenderTexture(width, height, depth, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class GL
    {
        /// <summary>
        /// Does nothing here; Unity clears the active render target with these settings.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Shader : Object
    {
        static readonly List<string> ids = new List<string>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        /// <summary>
        /// Any name gives a shader here, made on first request and kept for later ones; Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        /// <summary>
        /// Only ids handed out by PropertyToID are accepted here and in Material.SetFloat and
        /// SetVector: any other int throws from the list lookup in NameOf, while Unity takes any
        /// id.
        /// </summary>
        public static void SetGlobalFloat(int id, float value) { globals[NameOf(id)] = value; }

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

        public int renderQueue;
        public Color color { get { return properties.TryGetValue("_Color", out var c) ? (Color)c : Color.white; } set { properties["_Color"] = value; } }
        public void SetFloat(int id, float value) { properties[Shader.NameOf(id)] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetVector(int id, Vector4 value) { properties[Shader.NameOf(id)] = value; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_Scale"] = value; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here unless this field is set; in Unity length is read-only
        /// and comes from the clip's audio data.
        /// </summary>
        public float length = 1f;
    }
}
