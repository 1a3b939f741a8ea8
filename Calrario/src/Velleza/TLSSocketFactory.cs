using Javax.Net.Ssl;

namespace Velleza {
	/// <summary>
	/// The HTTPS socket factory for API 19 and older, which leave TLS 1.1 and 1.2 off by default:
	/// its sockets enable them.
	/// </summary>
	public class TLSSocketFactory : SSLSocketFactory {
		public override string[] EnabledProtocols => new[] { "TLSv1.1", "TLSv1.2" };
	}
}
