// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// WWW reads "file:///<absolute path>" (a query string is ignored) and http(s):// URLs on a worker thread; the frame goes on meanwhile.
using System;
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
        long m_Read;
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        async Task Fetch()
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
                    using (FileStream fs = File.OpenRead(p)) m_Bytes = await ReadAll(fs);
                }
                else if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage resp = await s_Http.GetAsync(u, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                    {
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
        /// <summary>
        /// Decodes without the response's Content-Type charset, which this stub never keeps;
        /// Unity's WWW picks the text encoding from it.
        /// </summary>
        public string text { get { return m_Done ? TextAsset.Text(m_Bytes) ?? "" : ""; } }
        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
    }
}
