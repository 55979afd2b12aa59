// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// WWW reads "file:///<absolute path>" (a query string is ignored) and http(s):// URLs on a worker thread; the frame goes on meanwhile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;
        long m_Total = -1, m_Read;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                string u = url ?? "";
                if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string p = u.Substring(7); int q = p.IndexOf('?'); if (q >= 0) p = p.Substring(0, q);
                    p = Uri.UnescapeDataString(p);
                    if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
                    if (!File.Exists(p)) { m_Error = "Couldn't open file " + p; return; }
                    using (FileStream fs = File.OpenRead(p)) { m_Total = fs.Length; m_Bytes = await ReadAll(fs); }
                }
                else if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
                    if (post != null) req.Content = new ByteArrayContent(post);
                    if (headers != null) foreach (KeyValuePair<string, string> h in headers) if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage resp = await s_Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                    {
                        m_Headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var h in resp.Headers) m_Headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        foreach (var h in resp.Content.Headers) m_Headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        m_Total = resp.Content.Headers.ContentLength ?? -1;
                        using (Stream s = await resp.Content.ReadAsStreamAsync()) m_Bytes = await ReadAll(s);
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                else m_Error = "<url> malformed";
            }
            catch (OperationCanceledException) { m_Error = "Aborted"; }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally { m_Done = true; }
        }

        async Task<byte[]> ReadAll(Stream s)
        {
            MemoryStream ms = new MemoryStream(); byte[] buf = new byte[65536]; int n;
            while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref m_Read, n); }
            return ms.ToArray();
        }

        public override bool keepWaiting { get { return !m_Done; } }
        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes ?? new byte[0] : new byte[0]; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Read); } }
        public int size { get { return m_Done && m_Bytes != null ? m_Bytes.Length : 0; } }
        public float progress { get { return m_Done ? 1 : m_Total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Read) / m_Total) : 0; } }
        public float uploadProgress { get { return m_Done ? 1 : 0; } }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
        public string text { get { return m_Done ? TextAsset.Text(m_Bytes) ?? "" : ""; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (m_Done) t.LoadImage(m_Bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D t) { if (m_Done) t.LoadImage(m_Bytes); }
        public AssetBundle assetBundle { get { return m_Done && m_Error == null ? AssetBundle.LoadFromMemory(m_Bytes) : null; } }
        public AudioClip audioClip { get { return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(url), m_Bytes); } }
        public AudioClip GetAudioClip(bool threeD = false, bool stream = false) { return audioClip; }
        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
        public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
    }

    public partial class WWWForm
    {
        MemoryStream m_Body = new MemoryStream();
        public Dictionary<string, string> headers { get; private set; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data { get { return m_Body.ToArray(); } }
        public void AddField(string name, string value) { byte[] b = Encoding.UTF8.GetBytes((m_Body.Length > 0 ? "&" : "") + WWW.EscapeURL(name) + "=" + WWW.EscapeURL(value ?? "")); m_Body.Write(b, 0, b.Length); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public void AddBinaryData(string name, byte[] contents) { AddField(name, Convert.ToBase64String(contents)); }
    }
}
