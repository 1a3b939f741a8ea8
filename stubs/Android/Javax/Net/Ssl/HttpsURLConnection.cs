// Stand-in for javax.net.ssl.HttpsURLConnection: HTTP over TLS, whose versions the socket factory may choose.
using System;
using System.Net.Http;
using System.Security.Authentication;

namespace Javax.Net.Ssl
{
    public class HttpsURLConnection : Java.Net.HttpURLConnection
    {
        protected internal HttpsURLConnection(Uri url) : base(url) { }

        public SSLSocketFactory SSLSocketFactory { get; set; }

        protected override HttpClient Client
        {
            get
            {
                // Only the factory's protocol list is read; Android instead creates the
                // connection's sockets through the factory.
                string[] protocols = SSLSocketFactory?.EnabledProtocols;
                if (protocols == null) return base.Client;
                var handler = new SocketsHttpHandler();
                handler.SslOptions.EnabledSslProtocols = SslProtocols.None;
                // "TLSv1.2" names SslProtocols.Tls12.
                foreach (string p in protocols) handler.SslOptions.EnabledSslProtocols |= Enum.Parse<SslProtocols>("Tls" + p.Substring(4).Replace(".", ""));
                return new HttpClient(handler);
            }
        }
    }
}
