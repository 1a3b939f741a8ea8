// Stand-in for the Android device: installs and launches the app, then reads one command a line.
using System;
using System.IO;
using System.Linq;
using Calrario;
using Calrario.Server;
using Velleza.Plugin.Facebook;

namespace StandIn
{
	public static class Program
	{
		/// <summary>
		/// Arguments: [--server] [--device name] [--facebook friend ids] [--manifest AndroidManifest.xml] [commands file].
		/// With --server the stand-in game server runs in this process where the app's settings (ServerConfig) look
		/// for it. --device names another device: its own Android id and its own storage. --facebook signs the
		/// device in to Facebook with user_friends and these friends (comma separated), and the app's last login
		/// type is Facebook, as a Facebook sign-in leaves them. Commands come from the file, else from standard input.
		/// </summary>
		public static void Main(string[] args) {
			string manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), commands = null;
			GameServer server = null;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--server") {
					server = new GameServer(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
					server.Start(ServerConfig.Port, new Uri(ServerConfig.ApiUrl).Port);
					Console.WriteLine("server on tcp " + server.TcpPort + ", api " + server.ApiUrl);
				} else if (args[i] == "--device") {
					string name = args[++i];
					Android.Provider.Settings.Secure.Values[Android.Provider.Settings.Secure.AndroidId] = name;
					Velleza.Storage.Folder = Path.Combine(Velleza.Storage.Folder, "device-" + name);
				} else if (args[i] == "--facebook")
					FbHelper.SignedIn = new FbHelper.Account { Permissions = { "user_friends" }, FriendIds = args[++i].Split(',').ToList() };
				else if (args[i] == "--manifest") manifest = args[++i];
				else commands = args[i];
			}
			if (FbHelper.SignedIn != null) UserPreferences.LastLoginType = LoginType.Facebook;
			var device = new AndroidDevice(Console.Out);
			device.Launch(manifest);
			device.AwaitLogin(10000);
			var input = commands == null ? Console.In : new StreamReader(commands);
			for (string line; (line = input.ReadLine()) != null;) {
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (!device.Run(line)) return;
			}
			server?.Dispose();
		}
	}
}
