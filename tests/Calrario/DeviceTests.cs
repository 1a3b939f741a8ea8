using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Calrario.Net;
using Calrario.Server;
using StandIn;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	/// <summary>A module as a screen's layout would open it: script args, a list, a callback, a method.</summary>
	public class ProbeModule : ListModule
	{
		/// <summary>
		/// Raised last in Init, after both bindings are filled; the device test expects the raise
		/// to show in its output.
		/// </summary>
		public Action<Sprite2D> OnLoaded;
		public Binding Arg = new Binding(), Friends = new Binding();

		public override void Init() {
			// With "open Tests.Calrario.ProbeModule 7" this takes the 7; the later "call
			// ProbeModule Add 2 x" overwrites it, so the dump shows "2x".
			Arg.Value = Script.Arg(0);
			SetupListBinding();
			Friends.Value = GlobalModel.socialModel.SortedFriends;
			OnLoaded?.Invoke(this);
		}

		public void Add(int a, string b) {
			// An int plus a string concatenates, so 2 and "x" give "2x".
			Arg.Value = a + b;
		}
	}

	/// <summary>The app on the stand-in device, logged in as Ayla (the seed's player 1) on a stand-in server.</summary>
	public class DeviceTests : IDisposable
	{
		readonly StringWriter output = new StringWriter();
		readonly AndroidDevice device;
		GameServer server;
		/// <summary>
		/// Saved before any launch so Dispose can put CoreDevice.CreatedWith back.
		/// </summary>
		readonly Android.OS.Bundle coreCreatedWith;

		public DeviceTests() {
			Game.Start();
			coreCreatedWith = Tests.Core.CoreDevice.CreatedWith;
			server = Server();
			// A new app's state: on Android the process ends with the app.
			GlobalModel.myId = 0;
			SocialNetwork.I.resetListRequests();
			device = new AndroidDevice(output);
		}

		/// <summary>A stand-in server on free ports, named in the app's settings, that knows this device as Ayla.</summary>
		static GameServer Server() {
			// Json.stringify yields the key with its quotes, so the replaced "device-1" stays
			// valid JSON and the seed's player for that key becomes this device.
			var seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")).Replace("\"device-1\"", Json.stringify(Key.Value));
			var server = new GameServer(seed);
			// Zero ports let the server pick free ones, which are read back into the settings
			// below; a second call after a dropped server points the app at the new ports.
			server.Start(0, 0);
			ServerConfig.Port = server.TcpPort;
			ServerConfig.ApiUrl = server.ApiUrl;
			return server;
		}

		List<FriendModel> LaunchAndAwaitFriends() {
			// Made before launch so it catches the first list published under the tag; its value
			// stays null until then.
			var friends = new Binding(null, FriendListModule.FriendListTag);
			device.Launch(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
			Assert.True(device.AwaitLogin(5000));
			// Pumps the game loop until the list arrives, after login has already been confirmed
			// within 5000 ms.
			Game.Pump(() => friends.Value != null);
			return (List<FriendModel>)friends.Value;
		}

		// Leaves the process as the other tests know it: the Core tests' activity, no game, no connection.
		public void Dispose() {
			GameActivity.Game = null;
			GameActivity.I = Tests.Core.CoreDevice.Activity;
			Tests.Core.CoreDevice.CreatedWith = coreCreatedWith;
			// Callbacks are cleared before close, so closing raises none of this app's handlers.
			GameNetwork.I.OnConnect = GameNetwork.I.OnDisconnect = null;
			GameNetwork.I.OnLogin = null;
			GameNetwork.I.close();
			server.Dispose();
			Scene2D.currentScene = null;
		}

		[Fact]
		public void LauncherLogsInAndTheDeviceOpensCallsAndShowsModules() {
			var friends = LaunchAndAwaitFriends();
			Assert.IsType<CalrarioActivity>(GameActivity.I);
			// Compared as object arrays so one assertion covers id, nick and money; the money is a
			// long, hence 12500L.
			Assert.Equal(new object[] { 1, "Ayla", 12500L }, new object[] { GlobalModel.myId, GlobalModel.myNick, GlobalModel.myMoney });
			Assert.Contains("logged in: id 1, nick Ayla", output.ToString());
			Assert.Contains(friends, f => f.Nick == "Baris");
			// The blocked ids arrive after login, so this pumps rather than asserting at once.
			Game.Pump(() => BlockManager.IsBlocked(4));

			Assert.True(device.Run("open Tests.Calrario.ProbeModule 7"));
			Assert.True(device.Run("call ProbeModule Add 2 x"));
			Assert.True(device.Run("show ProbeModule"));
			string shown = output.ToString();
			Assert.Contains("raised ProbeModule.OnLoaded", shown);
			Assert.Contains("ProbeModule {\"Arg\": \"2x\", \"Friends\": [{", shown);
			Assert.Contains("\"Nick\":\"Baris\"", shown);
			Assert.Contains("\"ListBinding\": null", shown);
		}

		[Fact]
		public void ALostConnectionLogsInAgainAndAsksForTheFriendListAgain() {
			LaunchAndAwaitFriends();
			// Made after the first list arrived, so only a second publication, after logging in
			// again, sets it.
			var again = new Binding(null, FriendListModule.FriendListTag);
			server.Dispose();
			// A new server on new ports drops the connection; the app logs in again through the
			// updated settings and keeps player id 1.
			server = Server();
			Game.Pump(() => again.Value != null);
			Assert.Equal(1, GlobalModel.myId);
		}

		[Fact]
		public void SceneStartsANewSceneAndTheFpsCounterStoresTheLastOnesAverage() {
			LaunchAndAwaitFriends();
			Assert.True(device.Run("open Tests.Calrario.ProbeModule 7"));
			// Lets the counter run past a second on the opened scene before the scene changes.
			Assert.True(device.Run("wait 1100"));
			// Removed so the -1 default, outside 0..200, fails unless the scene change writes a
			// fresh average.
			Storage.Delete("__fpscount__Scene2D");
			Assert.True(device.Run("scene"));
			Assert.InRange(Storage.Load("__fpscount__Scene2D", -1), 0, 200);
		}

		[Fact]
		public void FacebookOnTheDeviceMergesItsFriends() {
			server.Dispose();
			// A guest, whom no other test has merged for.
			server = Game.Server();
			// A fresh model, so friend 81 can only come from this merge.
			GlobalModel.socialModel = new SocialModel();
			var commands = Path.GetTempFileName();
			File.WriteAllText(commands, "open FriendListModule\n");
			try {
				StandIn.Program.Main(new[] { "--facebook", "5081", commands });
				Game.Pump(() => GlobalModel.socialModel.findFriendById(81) != null);
			} finally {
				// Restored even when the run fails, so later launches do not start signed in.
				Velleza.Plugin.Facebook.FbHelper.SignedIn = null;
				UserPreferences.LastLoginType = LoginType.Guest;
			}
		}

		[Fact]
		public void TheDeviceFillsTheContactFormsBindings() {
			LaunchAndAwaitFriends();
			device.Run("open ContactUsModule Mail=ayla@example.com Message=Chips_gone");
			device.Run("call ContactUsModule SendContactForm");
			Assert.Contains("raised ContactUsModule.OnSuccess", output.ToString());
			Game.Pump(() => Game.Await(Api.FetchFriendMessages(0)).Exists(m => m.Text == "Chips_gone"));
		}

		[Fact]
		public void TheDeviceHandsARowOfTheListToTheInvite() {
			LaunchAndAwaitFriends();
			using var baris = new Peer("device-2");
			var rows = new Binding(null, TableInviteModule.TableInviteListTag);
			// Zero forces the module to fetch its list rather than reuse an earlier one.
			TableInviteModule.LastCheckTime = 0;
			device.Run("open TableInviteModule");
			Game.Pump(() => (rows.Value as List<TableInviteModel>)?.Count > 0);
			device.Run("call TableInviteModule InviteToTable 0");
			// The second peer must receive a table invite carrying player 1's nick.
			Assert.Equal("Ayla", baris.Next(p => p.ToInt("c") == GameNetwork.CMD_TABLE_INVITE).ToString("name"));
		}
	}
}
