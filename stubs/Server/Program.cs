// Stand-in for the game's server: starts it on 127.0.0.1 and runs until the input ends.
using System;
using System.IO;

namespace Calrario.Server
{
	public static class Program
	{
		/// <summary>Arguments: [tcpPort] [httpPort] [seed.json]; a port of 0 takes a free one.</summary>
		public static void Main(string[] args) {
			int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 7770;
			int httpPort = args.Length > 1 ? int.Parse(args[1]) : 7771;
			string seed = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "seed.json");
			using (var server = new GameServer(File.ReadAllText(seed))) {
				server.Start(tcpPort, httpPort);
				Console.WriteLine("tcp 127.0.0.1 " + server.TcpPort);
				Console.WriteLine("api " + server.ApiUrl);
				while (Console.ReadLine() != null) { }
			}
		}
	}
}
