// Stand-in for java.net.HttpURLConnection: the request travels through .NET's HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace Java.Net
{
    public class HttpURLConnection : URLConnection
    {
        private static readonly HttpClient shared = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
        private MemoryStream output;
        private HttpResponseMessage response;

        protected internal HttpURLConnection(Uri url) : base(url) { }

        public string RequestMethod { get; set; } = "GET";
        public Stream OutputStream => output ??= new MemoryStream();
        public HttpStatus ResponseCode => (HttpStatus)(int)Response.StatusCode;
        /// <summary>
        /// Returns the body for any status; Java's getInputStream throws once the code is 400 or
        /// more, FileNotFoundException for 404.
        /// </summary>
        public Stream InputStream => Response.Content.ReadAsStream();

        /// <summary>
        /// Appends, so a key set twice is sent twice; Java's setRequestProperty replaces the
        /// earlier value.
        /// </summary>
        public void SetRequestProperty(string key, string value) => properties.Add(new KeyValuePair<string, string>(key, value));

        public void Disconnect()
        {
            cancel.Cancel();
            response?.Dispose();
        }

        protected virtual HttpClient Client => shared;

        /// <summary>The request is sent, with what was written to OutputStream, when the response is first asked for.</summary>
        private HttpResponseMessage Response
        {
            get
            {
                if (response != null) return response;
                var request = new HttpRequestMessage(new HttpMethod(RequestMethod), Url);
                if (DoOutput && output != null) request.Content = new ByteArrayContent(output.ToArray());
                foreach (var p in properties)
                {
                    if (!request.Headers.TryAddWithoutValidation(p.Key, p.Value)) request.Content?.Headers.TryAddWithoutValidation(p.Key, p.Value);
                }
                return response = Client.Send(request, cancel.Token);
            }
        }
    }

    public enum HttpStatus
    {
        Ok = 200,
        NotFound = 404,
    }
}
