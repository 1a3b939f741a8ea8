// Stand-in for javax.net.ssl.SSLSocketFactory: it only says which TLS versions its sockets enable.
namespace Javax.Net.Ssl
{
    public abstract class SSLSocketFactory : Java.Lang.Object
    {
        /// <summary>The protocols its sockets enable, such as "TLSv1.2", or null for the platform's own.</summary>
        public virtual string[] EnabledProtocols => null;
    }
}
