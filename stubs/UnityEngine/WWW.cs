// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP GET/POST with HttpClient on a worker thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWW derives from CustomYieldInstruction and so exposes keepWaiting. This class has
    /// neither.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static int inFlightCount;
        internal static int inFlight { get { return Volatile.Read(ref inFlightCount); } }

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        string errorValue;
        byte[] bytesValue = new byte[0];
        string textValue;
        Dictionary<string, string> headersValue = new Dictionary<string, string>();

        public string url { get; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? errorValue : null; } }
        public byte[] bytes { get { return done ? bytesValue : new byte[0]; } }
        public string text { get { return done ? (textValue ?? (textValue = Decode(bytesValue))) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return done ? headersValue : new Dictionary<string, string>(); } }

        public WWW(string url) { this.url = url; Start(HttpMethod.Get, null, null); }
        public WWW(string url, WWWForm form) { this.url = url; Start(HttpMethod.Post, form.data, form.headers); }
        public WWW(string url, byte[] postData) { this.url = url; Start(postData == null ? HttpMethod.Get : HttpMethod.Post, postData, null); }
        public WWW(string url, byte[] postData, Hashtable headers) { this.url = url; Start(postData == null ? HttpMethod.Get : HttpMethod.Post, postData, headers); }

        static string Decode(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        void Start(HttpMethod method, byte[] body, IDictionary headers)
        {
            Interlocked.Increment(ref inFlightCount);
            var request = new HttpRequestMessage(method, url);
            string contentType = method == HttpMethod.Post ? "application/x-www-form-urlencoded" : null;
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    var k = h.Key.ToString(); var v = h.Value == null ? "" : h.Value.ToString();
                    if (k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = v;
                    else request.Headers.TryAddWithoutValidation(k, v);
                }
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                if (contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            ThreadPool.QueueUserWorkItem(_ => Run(request));
        }

        void Run(HttpRequestMessage request)
        {
            try
            {
                using (var response = client.Send(request, cancel.Token))
                {
                    var ms = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(ms);
                    bytesValue = ms.ToArray();
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    hs["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headersValue = hs;
                    if (!response.IsSuccessStatusCode) errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested) { errorValue = "Aborted"; }
            catch (Exception e) { errorValue = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally
            {
                done = true;
                Interlocked.Decrement(ref inFlightCount);
            }
        }

        public void Dispose() { if (!done) cancel.Cancel(); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Hashtable headers
        {
            get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
