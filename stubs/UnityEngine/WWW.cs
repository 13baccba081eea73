// Stand-in for Unity's WWW (not the real UnityEngine): an http(s) address is served from the stand-in servers'
// files, copied to servers/<host>/<path> beside the program; a host with no folder there fails as with no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        public readonly string url;
        public readonly string error;
        public readonly byte[] bytes;
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { error = "Malformed URL"; return; }
            string host = Path.Combine(AppContext.BaseDirectory, "servers", uri.Host);
            string file = Path.Combine(host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            if (!Directory.Exists(host)) error = "Cannot resolve destination host";
            else if (!File.Exists(file)) error = "404 Not Found";
            else bytes = File.ReadAllBytes(file);
        }

        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

        /// <summary>A PNG's size is read from its header; other data gives no texture.</summary>
        public Texture2D texture
        {
            get
            {
                if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
                return new Texture2D(BigEndian(16), BigEndian(20)) { name = url };
            }
        }

        int BigEndian(int offset) { return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3]; }
    }
}
