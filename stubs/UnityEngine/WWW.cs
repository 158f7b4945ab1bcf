// Stand-in for UnityEngine.WWW: a file:// address is read from disk (a relative path from the program's
// folder); any other goes over real HTTP, which fails here for lack of a network. It completes at once.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : AsyncOperation, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = url.Substring("file://".Length);
                    bytes = File.ReadAllBytes(Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path));
                }
                else bytes = http.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e) { error = e.Message; }
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A PNG's own size; other data gives Unity's 8x8 stand-in texture.</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }

        public void Dispose() { }
    }
}
