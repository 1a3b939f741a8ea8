// Stand-in for java.net.URL and URLConnection: an http or https URL and the connection it opens.
using System;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        private readonly Uri uri;

        public URL(string spec)
        {
            uri = new Uri(spec, UriKind.Absolute);
        }

        public URLConnection OpenConnection()
        {
            if (uri.Scheme == "https") return new Javax.Net.Ssl.HttpsURLConnection(uri);
            if (uri.Scheme == "http") return new HttpURLConnection(uri);
            // Java's URL rejects an unknown protocol already in its constructor, with
            // MalformedURLException.
            throw new NotSupportedException("unknown protocol: " + uri.Scheme);
        }
    }

    public abstract class URLConnection : Java.Lang.Object
    {
        protected URLConnection(Uri url)
        {
            Url = url;
        }

        protected Uri Url { get; }
        public bool DoOutput { get; set; }
    }
}
