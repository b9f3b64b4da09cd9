// Stands in for the Unity engine: WWW and WWWForm. file:// URLs read the file; http(s) goes only to
// loopback (127.0.0.1, localhost, ::1) with HttpClient in the background; any other host is refused
// at once with `error` set. Yielding a WWW waits until isDone. While one is in flight the frame loop
// runs in real time (Engine.Step), as Unity does, so a reply can arrive before a simulated timeout.
// The last one made is Engine.LastRequest, for the host to show what a call sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The constructor settles each request: a file or a refused host finishes at once, and a
    /// loopback URL starts Send on a worker thread. Send fills the bytes, headers and error and
    /// then sets _done. Until _done is set, every getter returns empty results.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient _client = new HttpClient();
        internal static int _inFlight;

        volatile bool _done;
        byte[] _bytes = new byte[0];
        string _error;
        Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            StandIn.Engine.LastRequest = this;
            Uri uri;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(7);
                if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
                if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
                else _error = "Couldn't open file " + path;
                _done = true;
            }
            else if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https") && IsLoopback(uri.Host))
            {
                System.Threading.Interlocked.Increment(ref _inFlight);
                Task.Run(() => Send(uri, postData, headers));
            }
            else
            {
                _error = "Cannot connect to destination host";
                _done = true;
            }
        }

        static bool IsLoopback(string host)
        {
            return host == "127.0.0.1" || host == "localhost" || host == "[::1]" || host == "::1";
        }

        async Task Send(Uri uri, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = await _client.SendAsync(request))
                {
                    Dictionary<string, string> rh = new Dictionary<string, string>();
                    rh["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    _responseHeaders = rh;
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            _done = true;
            System.Threading.Interlocked.Decrement(ref _inFlight);
        }

        public string url { get; private set; }
        public bool isDone { get { return _done; } }
        /// <summary>
        /// This is only 0 or 1 here, while Unity reports fractional transfer progress.
        /// </summary>
        public float progress { get { return _done ? 1f : 0f; } }
        public float uploadProgress { get { return _done ? 1f : 0f; } }
        public string error { get { return _done ? _error : null; } }
        public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public Dictionary<string, string> responseHeaders { get { return _done ? _responseHeaders : new Dictionary<string, string>(); } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// A texture holding the loaded bytes (the image is not decoded).
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public override bool keepWaiting { get { return !_done; } }

        /// <summary>
        /// This does nothing in this stub, while Unity aborts and releases the request.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, while Unity's EscapeURL writes it as '+'.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// application/x-www-form-urlencoded body.
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in _fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
