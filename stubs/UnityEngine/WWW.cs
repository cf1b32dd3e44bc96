// Stand-in for Unity's WWW: a real HTTP GET in the background; isDone turns true when it ends.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        long received, total;
        byte[] data = new byte[0];

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        /// <summary>The data as an asset bundle: bundles start with Unity's "UnityFS" signature; other data is none.</summary>
        public AssetBundle assetBundle { get { return done && error == null && text.StartsWith("UnityFS") ? new AssetBundle { name = url } : null; } }
        public float progress { get { return done ? 1f : total > 0 ? (float)received / total : 0f; } }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage resp = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    total = resp.Content.Headers.ContentLength ?? 0;
                    var buffer = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        var chunk = new byte[8192];
                        int n;
                        while ((n = await s.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            received += n;
                        }
                    }
                    data = buffer.ToArray();
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            finally { done = true; }
        }

        /// <summary>
        /// Spaces come out as %20 here, unlike Unity's EscapeURL, which gives +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        public void Dispose() { cancel.Cancel(); }
    }

    /// <summary>
    /// Empty here beyond a name, unlike Unity's AssetBundle, which loads and serves assets.
    /// </summary>
    public class AssetBundle : Object { }
}
