using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Calrario;
using Calrario.Net;
using Calrario.Server;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	/// <summary>Runs the game thread and the stand-in server for the tests.</summary>
	public static class Game
	{
		static Game() {
			Tests.Core.CoreDevice.OnUi(() => { });
			Storage.Folder = Path.Combine(Path.GetTempPath(), "calrario-tests-" + Guid.NewGuid());
		}

		/// <summary>Keeps the game's storage in a folder of this run and starts the stand-in device.</summary>
		public static void Start() { }

		public static void Pump(Func<bool> until) {
			var end = DateTime.UtcNow.AddSeconds(5);
			while (!until()) {
				Assert.True(DateTime.UtcNow < end, "timed out");
				// The stand-in device's game view runs the game thread; while it is paused, this does.
				if (Platform.Paused) Threading.ProcessGameThreadMethods();
				Thread.Sleep(2);
			}
		}

		/// <summary>Runs the action on the game thread, as the device's taps do, and waits for it.</summary>
		public static void On(Action action) {
			bool done = false;
			Exception error = null;
			Threading.RunOnGameThread(() => {
				try { action(); } catch (Exception e) { error = e; }
				done = true;
			});
			Pump(() => done);
			if (error != null) throw new Exception("on the game thread", error);
		}

		public static T Await<T>(System.Threading.Tasks.Task<T> task) {
			Pump(() => task.IsCompleted);
			return task.Result;
		}

		/// <summary>The stand-in device's activity pauses or resumes, as when the player leaves or returns.</summary>
		public static void Pause() {
			Tests.Core.CoreDevice.OnUi(() => Tests.Core.CoreDevice.Activity.PerformPause());
		}

		public static void Resume() {
			Tests.Core.CoreDevice.OnUi(() => Tests.Core.CoreDevice.Activity.PerformResume());
		}

		/// <summary>A fresh stand-in server on free loopback ports, named in the app's settings.</summary>
		public static GameServer Server() {
			var server = new GameServer(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
			server.Start(0, 0);
			ServerConfig.Host = "127.0.0.1";
			ServerConfig.Port = server.TcpPort;
			ServerConfig.ApiUrl = server.ApiUrl;
			return server;
		}

		/// <summary>Connects and logs in as the device key, as the game's start does.</summary>
		public static void Login(string key) {
			bool connected = false;
			GlobalModel.myId = 0;
			GameNetwork.I.OnConnect = () => connected = true;
			GameNetwork.I.connect(ServerConfig.Host, ServerConfig.Port);
			Pump(() => connected);
			GameNetwork.sendLogin(key, LoginType.Guest);
			Pump(() => GlobalModel.myId != 0);
		}
	}

	/// <summary>Another player's client, speaking the packets directly.</summary>
	public class Peer : IDisposable
	{
		readonly TcpClient tcp = new TcpClient("127.0.0.1", ServerConfig.Port);
		readonly Codec writer = new Codec(), reader = new Codec();

		public Peer(string key) {
			Send(GameNetwork.CMD_LOGIN, new Dynamic { { "key", key } });
			Next(p => p.ToInt("c") == GameNetwork.CMD_LOGIN);
		}

		public void Send(int command, Dynamic args) {
			args["c"] = command;
			var bytes = writer.encode(args);
			tcp.GetStream().Write(bytes.Buffer, 0, bytes.Length);
		}

		/// <summary>The next packet that matches, skipping others.</summary>
		public Dynamic Next(Func<Dynamic, bool> match) {
			tcp.ReceiveTimeout = 5000;
			while (true) {
				var head = Read(2);
				var body = Read((head[0] << 8) | head[1]);
				var bytes = new ByteArray(body.Length);
				bytes.WriteBytes(body, 0, body.Length);
				var packet = (Dynamic)reader.decode(bytes);
				if (match(packet)) return packet;
			}
		}

		byte[] Read(int count) {
			var data = new byte[count];
			for (int n = 0, read; n < count; n += read)
				if ((read = tcp.GetStream().Read(data, n, count - n)) <= 0) throw new IOException("closed");
			return data;
		}

		public void Dispose() {
			tcp.Close();
		}
	}
}
