using System.IO;
using System.Reflection;
using Velleza;

namespace Calrario
{
	/// <summary>
	/// Where the game server is: the app's server.json (host and port of its packets, address of
	/// its HTTP API). A test may point these at its own server.
	/// </summary>
	public static class ServerConfig
	{
		public static string Host, ApiUrl;
		public static int Port;

		static ServerConfig() {
			using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("server.json"))) {
				var json = Json.parse(reader.ReadToEnd());
				Host = json.ToString("host");
				Port = json.ToInt("port");
				ApiUrl = json.ToString("api");
			}
		}
	}
}
