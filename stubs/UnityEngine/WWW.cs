// Stand-in for Unity's WWW and WWWForm over real HTTP. The request is answered before isDone is first read
// (waiting at most ten seconds), so a frame never sees a request half done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
        public byte[] data
        {
            get
            {
                if (fields.Count == 0) return new byte[0];
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        bool finished;
        byte[] m_bytes;
        string m_error;
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    message.Content = new ByteArrayContent(postData);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null) foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                request = client.SendAsync(message);
            }
            catch (Exception e) { m_error = e.Message; finished = true; }
        }

        void Finish()
        {
            if (finished) return;
            finished = true;
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                foreach (var h in response.Headers.Concat(response.Content.Headers)) m_headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { m_error = (e.InnerException ?? e).Message; }
        }

        public bool isDone { get { Finish(); return true; } }
        public string error { get { Finish(); return m_error; } }
        public byte[] bytes { get { Finish(); return m_bytes; } }
        public string text { get { Finish(); return m_bytes == null ? null : Encoding.UTF8.GetString(m_bytes); } }
        public Dictionary<string, string> responseHeaders { get { Finish(); return m_headers; } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                return bytes != null && t.LoadImage(m_bytes) ? t : null;
            }
        }
        /// <summary>
        /// Empty in this stub, so disposing cancels nothing, unlike Unity, which aborts a download
        /// still in progress.
        /// </summary>
        public void Dispose() { }
        /// <summary>
        /// Only percent escapes are decoded here and '+' stays as is, unlike Unity, which also
        /// turns '+' into a space.
        /// </summary>
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
    }
}
