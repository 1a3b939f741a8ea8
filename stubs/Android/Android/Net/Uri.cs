// Stand-in for android.net.Uri, parsed by System.Uri.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly System.Uri uri;

        private Uri(System.Uri uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString, System.UriKind.RelativeOrAbsolute));

        /// <summary>The host, or null when the URI has none.</summary>
        public string Host => uri.IsAbsoluteUri && uri.Host.Length > 0 ? uri.Host : null;

        /// <summary>The decoded query without its '?', or null when the URI has none.</summary>
        public string Query => uri.IsAbsoluteUri && uri.Query.Length > 1 ? System.Uri.UnescapeDataString(uri.Query.Substring(1)) : null;
    }
}
