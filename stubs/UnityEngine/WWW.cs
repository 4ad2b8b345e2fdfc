// Stand-in for the engine's WWW web request: a real HTTP request (HttpClient) sent to the server named
// by GAME_SERVER_URL, which replaces the scheme, host and port of every URL; no setting = no network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// A request gives up after ten seconds here and reports the exception message as its
        /// error; Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static int pending;
        static int generation;

        volatile bool done;
        string _text, _error;
        public readonly string url;

        public bool isDone => done;
        public string text => done ? _text : "";
        public string error => done ? _error : null;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server)) { Finish("", "Cannot resolve destination host"); return; }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url, server));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    else
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            int gen = generation;
            Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                string text = "", error;
                try
                {
                    using var response = await client.SendAsync(request);
                    text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
                    error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                Finish(text, error);
                if (gen == generation) Interlocked.Decrement(ref pending);
            });
        }

        void Finish(string text, string error)
        {
            _text = text;
            _error = error;
            done = true;
        }

        static Uri Redirect(string url, string server)
        {
            int start = url.IndexOf("://", StringComparison.Ordinal);
            string rest = start < 0 ? url : url.Substring(start + 3);
            int cut = rest.IndexOfAny(new[] { '/', '?' });
            rest = cut < 0 ? "/" : rest.Substring(cut);
            if (rest.StartsWith("?")) rest = "/" + rest;
            return new Uri(server.TrimEnd('/') + Escape(rest));
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder();
            const string keep = "-._~!$&'()*+,;=:@/?";
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c < 128 && (char.IsLetterOrDigit(c) || keep.IndexOf(c) >= 0)) sb.Append(c);
                else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) sb.Append(c);
                else
                {
                    int len = char.IsSurrogatePair(s, i) ? 2 : 1;
                    foreach (var b in Encoding.UTF8.GetBytes(s.Substring(i, len))) sb.Append('%').Append(b.ToString("X2"));
                    i += len - 1;
                }
            }
            return sb.ToString();
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        internal static void ResetAll()
        {
            Interlocked.Increment(ref generation);
            pending = 0;
        }
    }
}
