using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Calrario.Net;
using Calrario.Server;
using Tests.Core;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	/// <summary>The lobby and table modules, on a scene the stand-in device's game thread runs, against the stand-in server.</summary>
	public class LobbyTests : IDisposable
	{
		/// <summary>
		/// A field initializer, so the server runs before the constructor logs in.
		/// </summary>
		readonly GameServer server = Game.Server();
		readonly List<string> log = new List<string>();

		public LobbyTests() {
			GlobalModel.lobbyList = new List<object>();
			GlobalModel.tableList = new List<object>();
			GlobalModel.tableModel = new TableModel();
			GlobalModel.socialModel = new SocialModel();
			GlobalModel.LobbyIndex = -1;
			GlobalModel.lobbyId = GlobalModel.RequestedLobbyId = null;
			GlobalModel.chatBan = false;
			// Modules of earlier tests would still take their tags' lists.
			GC.Collect();
			// Also waits for their finalizers before the login publishes new lists.
			GC.WaitForPendingFinalizers();
			Game.Login("device-1");
			// Login is complete once player 1's money and both products have arrived.
			Game.Pump(() => GlobalModel.myMoney == 12500 && ProductModel.ProductList.Count == 2);
			Game.On(() => Scene2D.currentScene = new Scene2D());
		}

		public void Dispose() {
			// Cleared on the game thread, before the server goes.
			Game.On(() => Scene2D.currentScene = null);
			server.Dispose();
		}

		/// <summary>Adds the module to the scene, as a screen does; the next frame inits it.</summary>
		static T Open<T>(T module) where T : Sprite2D {
			if (module is ListModule list) {
				// List modules need an item template and a container before their init.
				list.Xml = "item.xml";
				list.Container = new Group2D();
			}
			Game.On(() => Scene2D.currentScene.AddChild(module));
			return module;
		}

		/// <summary>
		/// Each callback records only its name; the sprite is ignored.
		/// </summary>
		Action<Sprite2D> Log(string name) => s => log.Add(name);

		/// <summary>Waits until the condition holds, checked on the game thread where the modules change.</summary>
		static void Until(Func<bool> condition) {
			bool holds = false;
			// The check runs through Game.On, so the modules' fields are read on the game thread,
			// not the test thread.
			Game.Pump(() => { Game.On(() => holds = condition()); return holds; });
		}

		/// <summary>
		/// Padding rows of a table list carry id -1.
		/// </summary>
		static List<int> Ids(object list) => ((List<object>)list).Select(t => t.ToInt("id")).ToList();

		static void JoinAndSit(int table, int seat) {
			GameNetwork.sendGetLobbyList();
			// The seed has three lobbies.
			Until(() => GlobalModel.lobbyList.Count == 3);
			GameNetwork.sendJoinLobby("1");
			Until(() => GlobalModel.lobbyId == "1" && GlobalModel.tableList.Exists(t => t.ToInt("id") == table));
			// sendSitdown takes the table's index in tableList, not its id, and runs on the game
			// thread where tableList changes.
			Game.On(() => GameNetwork.sendSitdown("1", GlobalModel.tableList.FindIndex(t => t.ToInt("id") == table), seat));
			// The count is checked first so isSeatEmpty is not asked for a seat beyond the list.
			Until(() => GlobalModel.tableModel.seats.Count > seat && !GlobalModel.tableModel.isSeatEmpty(seat));
		}

		static Peer Seated(string key, int table, int seat) {
			var peer = new Peer(key);
			peer.Send(GameNetwork.CMD_JOIN_LOBBY, new Dynamic { { "lobby", "1" } });
			peer.Send(GameNetwork.CMD_SITDOWN, new Dynamic { { "lobby", "1" }, { "table", table }, { "seat", seat } });
			// Waits for the sitdown answer so the seat is taken before the app joins.
			peer.Next(p => p.ToInt("c") == GameNetwork.CMD_SITDOWN);
			return peer;
		}

		[Fact]
		public void LobbyListArrivesAnnouncesTheRequestedLobbyOnceAndJoinsWhatThePlayerCanAfford() {
			// The requested lobby "2" is the one announced by name through the Lobby binding.
			GlobalModel.RequestedLobbyId = "2";
			var tables = new Binding(null, TableListModule.TableListTag);
			var m = Open(new LobbyListModule { OnLobbyListInitialized = Log("init"), OnLobbyJoining = Log("joining"), OnLobbyChange = Log("change") });
			Until(() => (int)m.LobbyCount.Value == 3);
			Assert.Equal("Masters", m.Lobby.Value.ToString("name"));
			var first = GlobalModel.lobbyList;
			// Forces a refresh; a new list object replaces the first.
			Game.On(() => m.UpdateBehaviours(30000, true));
			Until(() => GlobalModel.lobbyList != first);

			Game.On(() => m.JoinLobby(2));
			Assert.False((bool)m.IsEligible.Value);
			// Index 2 is not eligible, and the table list is dispatched empty.
			Assert.Empty((List<object>)tables.Value);
			tables.Value = null;
			Game.On(() => m.JoinLobby(2));
			// A repeated failed join dispatches nothing more, so the cleared value stays null.
			Assert.Null(tables.Value);
			Game.On(() => m.JoinLobby(1));
			// Index 1 joins lobby "2".
			Until(() => GlobalModel.lobbyId == "2" && log.Contains("change"));
			// Rejoining the current lobby adds nothing unless forced, so these two calls give one
			// more joining and change pair, five entries in all.
			Game.On(() => { m.JoinLobby(1); m.JoinLobby(1, true); });
			Until(() => log.Count == 5);
			Assert.Equal(new[] { "init", "joining", "change", "joining", "change" }, log);
			// CurrentLobby's Id is the index 1, while lobbyId is "2".
			Assert.Equal(("Masters", 1), (GlobalModel.lobbyName, m.CurrentLobby.Value.ToInt("Id")));
		}

		[Fact]
		public void TableListKeepsTheCurrentTablePadsAndFollowsTheRequestedLobbyThenSits() {
			GameNetwork.sendGetLobbyList();
			Until(() => GlobalModel.lobbyList.Count == 3);
			GlobalModel.RequestedLobbyId = "1";
			GameNetwork.sendJoinLobby("1");
			// DefaultSize 4 pads the tables to four rows.
			var m = Open(new TableListModule { DefaultSize = 4, TableListRefreshed = Log("refreshed") });
			Until(() => m.ListBinding?.Value != null && Ids(m.ListBinding.Value).SequenceEqual(new[] { 11, 12, -1, -1 }));
			// Lobby 1: Entry 100, no minimum level, eligible, not empty, status 0.
			Assert.Equal((100L, 0L, true, false, 0L), ((long)m.Entry.Value, (long)m.EntryMinLevel.Value, (bool)m.IsEligible.Value, (bool)m.IsEmpty.Value, (long)m.EntryStatus.Value));

			m.CurrentIndex = 1;
			Game.On(() => Binding.DispatchByTag(TableListModule.TableListTag, new List<object> { new Dynamic { { "id", 12 } }, new Dynamic { { "id", 11 } } }));
			// With the carousel on index 1, a reordered dispatch leaves the shown order as it was.
			Assert.Equal(new[] { 11, 12, -1, -1 }, Ids(m.ListBinding.Value));

			GlobalModel.RequestedLobbyId = "2";
			GameNetwork.sendJoinLobby("2");
			Until(() => m.ListBinding?.Value != null && Ids(m.ListBinding.Value).SequenceEqual(new[] { 21, -1, -1, -1 }));
			// Lobby 2 asks Entry 1000 and minimum level 3, and names a product of group 1.
			Assert.Equal((1000L, 3L, 1), ((long)m.Entry.Value, (long)m.EntryMinLevel.Value, ((ProductModel)m.EntryMinProduct.Value).ProductGroupId));

			Game.On(() => m.SitDownTable(0, "seat2"));
			Until(() => GlobalModel.tableModel.seats.Count == 4 && !GlobalModel.tableModel.isSeatEmpty(2));
			// SitDownTable takes the seat from "seat2"; player 1 now holds seat 2 of four.
			Assert.Equal(1, GlobalModel.tableModel.seats[2].ToInt("id"));

			// The carousel's fourth slot has no lobby; the first lobby can be joined first.
			Game.On(() => { m.JoinTable(3); m.JoinTable(0); });
			Until(() => GlobalModel.lobbyId == "1");
		}

		[Fact]
		public void InviteListsOnlineFriendsThenOtherPlayersOnceAndMarksTheInvited() {
			using var friend = new Peer("device-2");
			// A friend from the seed and an unknown key, which logs in as a guest.
			using var guest = new Peer("device-new");
			SocialNetwork.I.resetListRequests();
			// Asks for the lists again so friend 2's online state arrives.
			SocialNetwork.I.onConnect();
			Until(() => GlobalModel.socialModel.findFriendById(2)?.Online == true);
			TableInviteModule.IncludeFriends = true;
			// Zero forces a fetch on open.
			TableInviteModule.LastCheckTime = 0;
			var m = Open(new TableInviteModule { OnLoaded = Log("loaded") });
			Until(() => log.Count == 1);
			var list = (List<TableInviteModel>)m.ListBinding.Value;
			// Online friends come before other players; only five characters are compared, as the
			// guest's nick goes on past "Guest".
			Assert.Equal(new[] { ("Baris", true), ("Guest", false) }, list.Select(p => (p.Nick.Substring(0, 5), p.IsFriend)));

			Game.On(() => m.InviteToTable(list[1]));
			Assert.True(list[1].IsInvited);
			// The guest's peer receives the invite with player 1's nick.
			Assert.Equal("Ayla", guest.Next(p => p.ToInt("c") == GameNetwork.CMD_TABLE_INVITE).ToString("name"));
			var asked = TableInviteModule.LastCheckTime;
			var again = Open(new TableInviteModule { OnLoaded = Log("cached") });
			Until(() => log.Contains("cached"));
			Assert.Equal(asked, TableInviteModule.LastCheckTime);
			// A second open straight after reuses the list: the check time is unchanged and the
			// list is the same object.
			Assert.Same(list, again.ListBinding.Value);
		}

		[Fact]
		public void SittingTellsFriendsWhereThePlayerIs() {
			using var baris = new Peer("device-2");
			JoinAndSit(11, 1);
			// loc "1/11" is lobby 1, table 11, published on player 1's channel f/1.
			var heard = baris.Next(p => p.ToString("s") == "f/1" && p.ToDynamic("p")?.ToString("loc") == "1/11").ToDynamic("p");
			Assert.Equal((11, true), (heard.ToInt("table"), heard.ToBool("online")));
		}

		[Fact]
		public void TheLoginAnswerCarriesTheChatBan() {
			Assert.False(GlobalModel.chatBan);
			// The seed's device-4 login answer carries the chat ban.
			Game.Login("device-4");
			Assert.True(GlobalModel.chatBan);
		}

		static EditText Edit => (EditText)Window.Front.CurrentFocus;
		/// <summary>
		/// The OK button is the second child of the dialog's first layout.
		/// </summary>
		static Button OkButton => (Button)((ViewGroup)((ViewGroup)Window.Front.DecorView).GetChildAt(0)).GetChildAt(1);

		static void Type(string text) {
			Assert.True(CoreDevice.Until(() => Window.Front != null));
			// Typing and the click run on the UI thread, and the keyboard's front window must
			// exist first.
			CoreDevice.OnUi(() => { Edit.Type(text); OkButton.PerformClick(); });
			CoreDevice.Settle();
		}

		[Fact]
		public void TableChatListsThePlayersMessagesWithFloodControlBlocksAndTheBan() {
			using var peer = Seated("device-2", 12, 1);
			JoinAndSit(12, 0);
			// FloodTime 300 drops a message sent within 300 ms of the last one.
			var m = Open(new TableChatModule { Xml = "item.xml", Container = new Group2D(), FloodTime = 300 });
			Until(() => m.ListBinding != null);
			var lines = (List<Dynamic>)m.ListBinding.Value;
			peer.Send(1, new Dynamic { { "t", 2 }, { "chat", "selam" } });
			Until(() => lines.Count == 1);
			Game.On(() => { m.SendQuickMessage(0); m.SendQuickMessage(1); });
			// Only the first quick message passes the flood control.
			Until(() => lines.Count == 2);
			// Sleeps out the flood window before the typed message.
			System.Threading.Thread.Sleep(300);
			Game.On(m.SendMessage);
			// Surrounding spaces are trimmed.
			Type("  iyi oyunlar ");
			Until(() => lines.Count == 3);
			// The keyboard's limit is back to 0 after it closes.
			Assert.Equal(0, Keyboard.MaxLength);

			Game.On(() => BlockManager.AddId(2));
			peer.Send(1, new Dynamic { { "t", 2 }, { "chat", "blocked" } });
			// The peer's own echo shows the server delivered the blocked line; the count then
			// reaching 4 with the app's next line shows it was skipped.
			peer.Next(p => p.ToString("text") == "blocked");
			Game.On(() => m.SendCustomMessage("son"));
			Until(() => lines.Count == 4);
			// A local line has the ">>>>>>" nick and no player index.
			Game.On(() => { BlockManager.RemoveId(2); m.AddLocalMessage("Ayla won"); });
			Assert.Equal(new[] { "Baris:selam:0", "Ayla:" + Locale.get("tableChatQuickMessage0") + ":1", "Ayla:iyi oyunlar:1", "Ayla:son:1", ">>>>>>:Ayla won:" },
				lines.Select(l => l.ToString("Nick") + ":" + l.ToString("Message") + ":" + l.ToString("PlayerIndex")));

			// With the ban set, CheckBan is false in lobby "1" and true in lobby "2".
			GlobalModel.chatBan = true;
			Assert.False(m.CheckBan());
			GlobalModel.lobbyId = "2";
			Assert.True(m.CheckBan());
		}

		[Fact]
		public void GiftsComeOncePerHourAndCostThePriceForOneOrEachSeat() {
			var fetched = typeof(TableGiftModule).GetField("_lastFetchedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			// Resets the once-per-hour fetch time by reflection so the next open fetches.
			fetched.SetValue(null, 0L);
			GlobalModel.myId = 999;
			Open(new TableGiftModule { OnError = Log("error"), OnLoaded = Log("loaded") });
			// Unknown player 999 gives an error.
			Until(() => log.Count == 1);
			GlobalModel.myId = 1;
			Open(new TableGiftModule { OnError = Log("error"), OnLoaded = Log("loaded") });
			// The second open, as player 1 before sitting, also logs an error.
			Until(() => log.Count == 2);
			fetched.SetValue(null, 0L);

			using var peer = Seated("device-2", 12, 1);
			JoinAndSit(12, 0);
			Script.Args = new object[] { 2 };
			var m = Open(new TableGiftModule { OnError = Log("error"), OnLoaded = Log("loaded"), OnNotEnoughMoney = Log("poor") });
			Until(() => log.Count == 3);
			Assert.Equal(new[] { "Tea", "Rose" }, ((List<GiftModel>)m.ListBinding.Value).Select(g => g.DescriptionEn));
			// Opened only to log money updates.
			var money = Open(new LobbyListModule { OnMoneyUpdate = Log("money") });
			Game.On(() => m.SendGift(1, 50));
			// One gift of 50: 12500 - 50 = 12450.
			Until(() => GlobalModel.myMoney == 12450);
			Game.On(() => m.SendGiftToAll(2, 500));
			// To all of the two seats at 500 each: 12450 - 1000 = 11450.
			Until(() => GlobalModel.myMoney == 11450);
			// With 900, both the 2 times 500 for all and the single 1000 fail as not enough money,
			// with no money update.
			Game.On(() => { GlobalModel.myMoney = 900; m.SendGiftToAll(2, 500); m.SendGift(2, 1000); });
			Assert.Equal(new[] { "error", "error", "loaded", "money", "money", "poor", "poor" }, log);
		}

		[Fact]
		public void OnlineCountSumsTheLobbiesPlayers() {
			using var peer = new Peer("device-2");
			peer.Send(GameNetwork.CMD_JOIN_LOBBY, new Dynamic { { "lobby", "2" } });
			peer.Next(p => p.ToInt("c") == GameNetwork.CMD_JOIN_LOBBY);
			GameNetwork.sendJoinLobby("1");
			Until(() => GlobalModel.lobbyId == "1");
			var m = Open(new OnlineCountModule());
			GameNetwork.sendGetLobbyList();
			// One player in lobby 2 and one in lobby 1 sum to 2.
			Until(() => m.OnlineCount.Value is int n && n == 2);
		}

		[Fact]
		public void NetworkQualityTurnsUnstableWhileAPacketWaitsPastTheThreshold() {
			Open(new NetworkQualityModule { LatencyThreshold = 100, OnStable = Log("stable"), OnUnStable = Log("unstable") });
			Until(() => log.Count == 1);
			// A packet the server leaves unanswered waits past 100 ms and turns the state
			// unstable.
			GameNetwork.sendByInstance(SocialNetwork.CMD_CHANNEL_PROPERTY, new Dynamic { { "s", "none" } });
			Until(() => log.Count == 2);
			GameNetwork.sendGetLobbyList();
			// The lobby list answer makes it stable again.
			Until(() => log.Count == 3);
			Assert.Equal(new[] { "stable", "unstable", "stable" }, log);
		}

		[Fact]
		public void KeyboardModuleCopiesItsSettingsAndReportsEachClose() {
			string edited = null;
			var k = new KeyboardModule { PlaceHolder = "nick", ButtonText = "Go", MinLength = 3, MaxLength = 6, OnStart = Log("start"),
				OnCancel = Log("cancel"), OnInvalidLength = Log("invalid"), OnSuccess = Log("ok"), OnEnd = Log("end") };
			// The keyboard reports typing on the UI thread.
			k.OnChange = s => edited = k.EditingText;
			k.Start("ab");
			Assert.True(CoreDevice.Until(() => log.Contains("start") && Window.Front != null));
			// Hint, button text and MaxLength are copied to the shown keyboard.
			CoreDevice.OnUi(() => Assert.Equal(("nick", "Go", 6), (Edit.Hint, OkButton.Text, Keyboard.MaxLength)));
			// "ab" plus "cdefgh" is cut to MaxLength 6, giving "abcdef".
			Type("cdefgh");
			Until(() => log.Contains("end"));
			// Both limits are reset to 0 when the keyboard closes.
			Assert.Equal(("abcdef", "abcdef", 0, 0), (k.Text, edited, Keyboard.MaxLength, Keyboard.MinLength));
			k.Start("");
			// One character, under MinLength 3, is invalid.
			Type("x");
			Until(() => log.Count(e => e == "end") == 2);
			k.Start("yz");
			Assert.True(CoreDevice.Until(() => Window.Front != null));
			// Dismissing without OK reports a cancel.
			CoreDevice.OnUi(Keyboard._Dismiss);
			Until(() => log.Count(e => e == "end") == 3);
			Assert.Equal("start,ok,end,start,invalid,end,start,cancel,end", string.Join(",", log));
		}

		[Fact]
		public void AGameRunsOnceTwoSitAndEndsForEachWithItsSeatsWinnerAndScore() {
			var table = GlobalModel.tableModel;
			// Rate's status key uses its private player id, read by reflection.
			var key = "__rateV2Status__" + typeof(Rate).GetField("_playerId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Rate.Singleton);
			int plays = Storage.Load(key, new Dynamic()).ToInt("PlayScore"), leagued = LeagueModel.PlayCount.ToInt("1");
			GlobalModel.socialModel.lastPlayed.Clear();
			JoinAndSit(12, 0);
			// Alone at the table, on seat 0, with no game yet.
			Assert.Equal((0, false), (table.mySeat, table.Playing));
			using var peer = Seated("device-2", 12, 1);
			Until(() => table.Playing);
			var end = peer.Next(p => p.ToInt("c") == GameNetwork.CMD_END_GAME);
			// The peer's end packet: winner seat 0, score 0, and seat 1 held by player 2.
			Assert.Equal((0, 0L, 2), (end.ToInt("winner"), end.ToLong("score"), end.ToList<object>("seats")[1].ToInt("id")));
			Until(() => !table.Playing);
			// The opponent is recorded once in last played, with one loss.
			Assert.Equal(("Baris", 1), (GlobalModel.socialModel.lastPlayed.Single().Nick, GlobalModel.socialModel.lastPlayed[0].LostCount));
			// The games bonus is 1, and the rate and league play counts each rose by one.
			Assert.Equal((1, plays + 1, leagued + 1), (BonusModel.Get("games").Duration, Storage.Load<Dynamic>(key).ToInt("PlayScore"), LeagueModel.PlayCount.ToInt("1")));
		}
	}
}
