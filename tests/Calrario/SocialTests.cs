/*
 * Opens each social module on one shared scene as a screen would, then drives it against a fresh
 * server and peer connections, checking lists, counts and what the peers hear. Start makes the
 * server, logs in, replaces the social model and reruns the social network's connect step, then
 * waits for the blocked list so that later lists are filled. Open sets the script args, gives list
 * modules a layout and a container, and inits the module on the game thread, so each module reads
 * the args meant for it. Peer objects log in as other devices. Tests send commands through them,
 * and Heard waits for the next 'f/1' packet whose 'p' properties match, which may be null when a
 * friendship is removed. Type fills the keyboard dialog on the UI thread and presses its button,
 * which is how nick and chat input reach a module.
 */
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
using Velleza.Plugin.Facebook;
using Xunit;

namespace Tests.Calrario
{
	/// <summary>The social modules, opened on a scene as a screen would and driven against the stand-in server.</summary>
	public class SocialTests : IDisposable
	{
		/// <summary>
		/// The field initializer makes this scene current before each test body runs, since xUnit
		/// builds a new instance for every test.
		/// </summary>
		readonly Scene2D scene = Scene2D.currentScene = new Scene2D();

		public void Dispose() {
			Scene2D.currentScene = null;
		}

		/// <summary>Opens a module with its script args, an item layout and a container for its list.</summary>
		T Open<T>(T module, params object[] args) where T : Sprite2D {
			// The args and Init run in one game-thread step, so Init reads the args of this call
			// and not those of another Open.
			Game.On(() => {
				Script.Args = args;
				// Only list modules get the shared item layout and a fresh container for their
				// rows.
				if (module is ListModule list) {
					list.Xml = "item.xml";
					list.Container = new Sprite2D();
				}
				scene.AddChild(module);
				module.Init();
			});
			return module;
		}

		/// <summary>A fresh server; logs in as key and waits for the friend and blocked lists.</summary>
		static GameServer Start(string key) {
			var server = Game.Server();
			Game.Login(key);
			// Made after the login answer, so packets from an earlier server have all been handled.
			var blocked = new Binding(null, BlockedFriendListModule.BlockedFriendListTag);
			// A fresh social model and cleared list requests, then onConnect runs on the game
			// thread as it would on a new connection.
			GlobalModel.socialModel = new SocialModel();
			SocialNetwork.I.resetListRequests();
			Game.On(SocialNetwork.I.onConnect);
			// The binding fills once the blocked list answer has been handled.
			Game.Pump(() => blocked.Value != null);
			return server;
		}

		static List<FriendModel> Items(ListModule module) => (List<FriendModel>)module.ListBinding.Value;
		/// <summary>
		/// Returns null when no friend with that id is in the current social model.
		/// </summary>
		static FriendModel Friend(long id) => GlobalModel.socialModel.findFriendById(id);

		/// <summary>Types into the open keyboard and presses its button.</summary>
		static void Type(string text) {
			// Waits until the front window has a focused text field, meaning the keyboard dialog
			// is open.
			Game.Pump(() => Window.Front?.CurrentFocus is EditText);
			// The text and the click run on the UI thread. The button pressed is the second child
			// of the first child of the dialog's decor view.
			CoreDevice.OnUi(() => {
				((EditText)Window.Front.CurrentFocus).Text = text;
				((Button)((ViewGroup)((ViewGroup)Window.Front.DecorView).GetChildAt(0)).GetChildAt(1)).PerformClick();
			});
			// Returns only after the keyboard closes, so the module has already handled the
			// entered text.
			Game.Pump(() => !Keyboard.Visible);
		}

		/// <summary>Waits for the peer to hear of player 1 with properties that match.</summary>
		static Dynamic Heard(Peer peer, Func<Dynamic, bool> props) => peer.Next(p => p.ToString("s") == "f/1" && props(p.ToDynamic("p"))).ToDynamic("p");

		[Fact]
		public void FriendListFollowsPublishesAndSendsEachFriendshipOp() {
			using (Start("device-1"))
			using (var ece = new Peer("device-81")) {
				var list = Open(new FriendListModule());
				// The friends are listed as 3 then 2, and the count matches the list.
				Assert.Equal(new long[] { 3, 2 }, Items(list).Select(f => f.PlayerId));
				Assert.Equal(2, list.FriendCount.Value);

				// The peer asks to add player 1, so the count grows to 3 with that pending
				// request.
				ece.Send(SocialNetwork.CMD_UPDATEFRIENDSHIP, new Dynamic { { "op", SocialNetwork.OP_ADD_FRIEND }, { "target", 1 } });
				Game.Pump(() => list.FriendCount.Value.ToInt() == 3);
				// Accepting 81 publishes the friend relation to the peer and turns 81 into a
				// friend in the local model.
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.ACCEPTREQUEST, 81));
				Heard(ece, p => p?.ToInt("rel") == SocialModel.REL_FRIEND);
				Game.Pump(() => Friend(81).RelationTypeId == ProfileModel.RelationType.Friend);

				// Blocking 2 takes effect locally at once, moving it from the list to the blocked
				// friends, while the server's blocked ids are polled until they include it.
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.BLOCKFRIEND, 2));
				Assert.Equal("Baris", GlobalModel.socialModel.BlockedFriends.Last().Nick);
				Assert.DoesNotContain(Items(list), f => f.PlayerId == 2);
				// The blocked ids come back as floats, hence the comparison with 2f.
				Game.Pump(() => Game.Await(Api.GetBlockedPlayerIds()).Contains(2f));
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.UNBLOCKFRIEND, 2));
				Game.Pump(() => !Game.Await(Api.GetBlockedPlayerIds()).Contains(2f));

				// Removing 81 makes the peer hear null properties. Denying 3 and asking 81 again
				// leaves a single entry, the pending request.
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.REMOVEFRIEND, 81));
				Heard(ece, p => p == null);
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.DENYREQUEST, 3));
				Game.On(() => list.ConnectingPlayers((int)RELATION_OPCODES.ADDFRIEND, 81));
				Heard(ece, p => p?.ToInt("rel") == SocialModel.REL_REQUESTED);
				Game.Pump(() => list.FriendCount.Value.ToInt() == 1 && Items(list).Single().IsPending);
			}
		}

		[Fact]
		public void FacebookFriendsMergeOncePerPlayerThenTheListIsAskedAgain() {
			using (Start("device-3")) {
				UserPreferences.LastLoginType = LoginType.Facebook;
				// The signed-in account grants the friends permission and lists two friend ids.
				// After the merge, player 81 is a friend and the asked-again list holds two items.
				FbHelper.SignedIn = new FbHelper.Account { Permissions = { "user_friends" }, FriendIds = { "5081", "999" } };
				try {
					var list = Open(new FriendListModule());
					Game.Pump(() => Friend(81)?.RelationTypeId == ProfileModel.RelationType.Friend && Items(list).Count == 2);
				} finally {
					// Restored even if the wait fails, so later tests see a guest login and no
					// signed-in account.
					FbHelper.SignedIn = null;
					UserPreferences.LastLoginType = LoginType.Guest;
				}
			}
		}

		[Fact]
		public void FriendCountsFollowBothListsAndSignalOnlyANewNonZeroOnlinePlusRequested() {
			using (Start("device-1")) {
				var counts = Open(new FriendCountModule());
				int changes = 0;
				// Set after Open, so only changes after init are counted.
				counts.OnChange = _ => changes++;
				// The peer's login brings about the first signal, the only one awaited here.
				using var baris = new Peer("device-2");
				Game.Pump(() => changes == 1);
				// In order: online not pending, requested any, requested, offline, offline not
				// pending, all friends, blocked.
				Assert.Equal(new object[] { 1, 1, 0, 1, 0, 2, 1 }, new[] { counts.OnlineNotPendingFriendCount, counts.RequestedFriendCountAny, counts.RequestedFriendCount,
					counts.OfflineFriendCount, counts.OfflineNotPendingFriendCount, counts.FriendCount, counts.BlockedFriendCount }.Select(b => b.Value));

				// Emptying the blocked list updates its count at once but raises no signal.
				Game.On(() => GlobalModel.socialModel.RefreshBlockedFriendList(new List<object>()));
				Assert.Equal(0, counts.BlockedFriendCount.Value);
				Assert.Equal(1, changes);
				// Of the three refreshes below, only the last, which brings the request back after
				// the list was emptied, raises a signal. The empty list in between raises none.
				var requested = new Dynamic { { "id", 5 }, { "rel", SocialModel.REL_REQUESTED }, { "online", false } };
				Game.On(() => GlobalModel.socialModel.refreshFriendList(new List<object> { requested }));
				Assert.Equal(1, changes);
				Game.On(() => GlobalModel.socialModel.refreshFriendList(new List<object>()));
				Assert.Equal(1, changes);
				Game.On(() => GlobalModel.socialModel.refreshFriendList(new List<object> { requested }));
				Assert.Equal(2, changes);
			}
		}

		[Fact]
		public void BlockedListShowsTheBlockedAndUnblocksFromIt() {
			using (Start("device-1")) {
				var blocked = Open(new BlockedFriendListModule());
				Assert.Equal(4, Items(blocked).Single().PlayerId);
				Assert.Equal(1, blocked.BlockedCount.Value);
				Game.On(() => blocked.ConnectingPlayers((int)RELATION_OPCODES.UNBLOCKFRIEND, 4));
				// Unblocking updates BlockManager at once, while the server's list empties later
				// and is polled.
				Assert.False(BlockManager.IsBlocked(4));
				Game.Pump(() => Game.Await(Api.GetBlockedPlayerIds()).Count == 0);
				// Adding straight to the model's blocked list raises the count to 2 with no server
				// answer needed.
				Game.On(() => GlobalModel.socialModel.AddToBlockedFriendList(new ProfileModel { PlayerId = 3, Nick = "Cem" }));
				Assert.Equal(2, blocked.BlockedCount.Value);
			}
		}

		[Fact]
		public void LastPlayedIsCappedByTheStoreLimitAndMaxCount() {
			// A store limit of 100 over a last-played list of 120 players.
			GlobalModel.socialModel = new SocialModel { LastPlayedStoreLimit = 100 };
			GlobalModel.socialModel.lastPlayed = Enumerable.Range(1, 120).Select(i => new FriendModel { PlayerId = i }).ToList();
			var played = Open(new LastPlayedListModule());
			// With its default cap the module shows 90 entries ending at player 90. With MaxCount
			// at 200, the store limit of 100 becomes the cap.
			Assert.Equal(90, played.LastPlayedCount.Value);
			Assert.Equal(90, Items(played).Last().PlayerId);
			Assert.Equal(100, Open(new LastPlayedListModule { MaxCount = 200 }).LastPlayedCount.Value);
		}

		static List<MessageModel> Messages(ChatModule chat) => (List<MessageModel>)chat.ListBinding.Value;

		[Fact]
		public void ChatFetchesGroupsSendsAndClearsAFriendsMessages() {
			using (Start("device-1"))
			using (var baris = new Peer("device-2")) {
				// Player 2 starts with one unread message, and opening the chat brings it to zero.
				Assert.Equal(1, Friend(2).UnreadCount);
				var chat = new ChatModule();
				int updates = 0, sent = 0, notFriend = 0;
				chat.OnUpdate = _ => updates++;
				chat.OnMessageSent = _ => sent++;
				chat.OnNotFriend = _ => notFriend++;
				// The friend id goes in as the script arg.
				Open(chat, 2);
				Game.Pump(() => updates == 1 && Friend(2).UnreadCount == 0);
				Assert.Equal(3, chat.MessageCount.Value);
				// A date row ('-') comes before each group of messages, and each message shows its
				// text and message id.
				Assert.Equal(new[] { "-", "hi 1", "are you there? 0", "-", "yes 3" }, Messages(chat).Select(m => m.IsDateRow ? "-" : m.Text + " " + m.MessageId));

				// SendMessage opens the keyboard, and the typed text is sent trimmed; the peer
				// hears its unread count become 1.
				Game.On(() => chat.SendMessage());
				Type(" hello ");
				Heard(baris, p => p?.ToInt("unreadcount") == 1);
				Game.Pump(() => Messages(chat).Last().Text == "hello");
				Game.Pump(() => Game.Await(Api.FetchFriendMessages(2)).LastOrDefault()?.Text == "hello");

				// A typed text of only spaces and a blank custom message are both left unsent, so
				// sent stays at 1.
				Game.On(() => chat.SendMessage("x"));
				Type("  ");
				Game.On(() => chat.SendCustomMessage(" "));
				Assert.Equal(1, sent);

				// Clearing empties the local list at once and the server's thread after a round
				// trip.
				Game.On(chat.ClearMessages);
				Assert.Empty(Messages(chat));
				Game.Pump(() => Game.Await(Api.FetchFriendMessages(2)).Count == 0);

				// The peer removing the friendship makes the open chat raise OnNotFriend.
				baris.Send(SocialNetwork.CMD_UPDATEFRIENDSHIP, new Dynamic { { "op", SocialNetwork.OP_REMOVE_FRIEND }, { "target", 1 } });
				Game.Pump(() => notFriend > 0);
			}
		}

		[Fact]
		public void ContactFormNeedsMailAndMessageAndReachesTheContactThread() {
			using (Start("device-1")) {
				var form = Open(new ContactUsModule());
				int errors = 0, sent = 0;
				form.OnError = _ => errors++;
				form.OnSuccess = _ => sent++;
				// A send with no mail, then one with a mail but a null message, both fail, giving
				// two errors.
				Game.On(form.SendContactForm);
				form.Mail.Value = "ayla@example.com";
				form.Message.Value = null;
				Game.On(form.SendContactForm);
				Assert.Equal(2, errors);
				form.Message.Value = "my chips are gone";
				Game.On(form.SendContactForm);
				Assert.Equal(1, sent);
				// On success the message box is emptied and the mail is kept in user preferences.
				Assert.Equal("", form.Message.Value);
				Assert.Equal("ayla@example.com", UserPreferences.UserMail);
				Assert.True(form.IsValidEmail("ayla@example.com"));
				Assert.False(form.IsValidEmail("ayla at example"));
				Assert.False(form.IsValidEmail(null));

				// Thread 0 on the server holds the contact messages: a welcome and the one just
				// sent.
				Game.Pump(() => Game.Await(Api.FetchFriendMessages(0)).Count == 2);
				GlobalModel.UnreadContactMessageCount = 2;
				// Argument -1 opens the contact thread, and loading it resets the unread contact
				// count to 0.
				var chat = Open(new ChatModule(), -1);
				Game.Pump(() => chat.MessageCount.Value.ToInt() == 2 && GlobalModel.UnreadContactMessageCount == 0);
				Assert.Equal(new[] { "Welcome to Calrario", "my chips are gone" }, Messages(chat).Where(m => !m.IsDateRow).Select(m => m.Text));
				// Opened with no argument, the chat shows the contact thread too.
				var contact = Open(new ChatModule());
				Game.Pump(() => contact.MessageCount.Value.ToInt() == 2);
			}
		}

		[Fact]
		public void ProfileStagesAndSavesTheAvatarAndChangesTheNick() {
			using (Start("device-1"))
			using (var baris = new Peer("device-2")) {
				GlobalModel.myNick = "Ayla";
				GlobalModel.myAvatarId = 3;
				var edit = Open(new EditProfileModule());
				// Both modules hold the same binding object for the selected avatar.
				Assert.Same(EditProfileModule.SelectedAvatarId, AvatarShowModule.mySelectedAvatarId);
				// Choosing avatar 3, the one already worn, leaves the staged avatar 4 and its
				// price of 2000 in place.
				EditProfileModule.ChangeAvatar(4, 2000);
				EditProfileModule.ChangeAvatar(3, 0);
				Assert.Equal(new object[] { 4, 2000L, 4 }, new[] { EditProfileModule.Changes["avatarId"], EditProfileModule.TotalPrice.Value, EditProfileModule.SelectedAvatarId.Value });
				Game.On(() => edit.SaveProfile(4, 2000));
				Heard(baris, p => p?.ToInt("avatar") == 4);

				// The empty nick and the current nick publish nothing, so the first name the peer
				// hears is the new one.
				foreach (var nick in new[] { "", "Ayla", "Aylin" }) {
					Game.On(edit.ChangeNick);
					Type(nick);
				}
				Assert.Equal("Aylin", Heard(baris, p => p != null && p.ContainsKey("name")).ToString("name"));
				Game.Pump(() => GlobalModel.myNick == "Aylin");
				Assert.Equal((4, 10500L), (GlobalModel.myAvatarId, GlobalModel.myMoney));
				// A new edit module reads the saved nick into its static binding.
				Open(new EditProfileModule());
				Assert.Equal("Aylin", EditProfileModule.SelectedNick.Value);

				var avatars = Open(new AvatarList());
				// The avatar list loads four entries, and the shared selection still holds the
				// saved avatar 4.
				Game.Pump(() => (avatars.ListBinding.Value as List<object>)?.Count == 4);
				Assert.Equal(4, AvatarShowModule.mySelectedAvatarId.Value.ToInt());
			}
		}

		[Fact]
		public void NoticesReachTheNotificationModule() {
			using (Start("device-1"))
			using (var ece = new Peer("device-81")) {
				var notice = Open(new NotificationModule());
				var info = new Dynamic { { "Title", "hi" } };
				// SetInfo stores the given object itself, not a copy, in the binding.
				notice.SetInfo(info);
				Assert.Same(info, notice.NotificationInfo.Value);

				// ModuleNotification sends notices into the open module, and the finally block
				// resets it to null for later tests.
				Notification.Setup(new ModuleNotification());
				try {
					ece.Send(SocialNetwork.CMD_UPDATEFRIENDSHIP, new Dynamic { { "op", SocialNetwork.OP_ADD_FRIEND }, { "target", 1 } });
					Game.Pump(() => notice.NotificationInfo.Value.ToString("Nick") == "Ece");
					// A friend request notice carries Type -1 and the sender's nick.
					Assert.Equal(-1, notice.NotificationInfo.Value.ToInt("Type"));
				} finally {
					Notification.Setup(null);
				}
			}
		}

		[Fact]
		public void AnOpenChatShowsAFriendsNewMessageAndHeStaysOnline() {
			using (var server = Start("device-1"))
			using (var baris = new Peer("device-2")) {
				var chat = Open(new ChatModule(), 2);
				Game.Pump(() => chat.MessageCount.Value.ToInt() == 3);
				// The message is added on the server over HTTP as coming from player 2. The peer
				// then announces an unread count, which makes the open chat fetch again and show
				// four messages.
				new System.Net.Http.HttpClient().GetStringAsync(server.ApiUrl + "message?pid=2&a=nm&fid=1&text=yo").Wait();
				baris.Send(SocialNetwork.CMD_MSG, new Dynamic { { "s", "f/1" }, { "p", new Dynamic { { "unreadcount", 1 } } } });
				Game.Pump(() => chat.MessageCount.Value.ToInt() == 4);
				// The incoming message keeps its sender marked online.
				Assert.True(Friend(2).Online);
			}
		}

		[Fact]
		public void AFriendWhoSitsStaysOnlineAndHisTableGivesTheRoomNotice() {
			using (Start("device-1"))
			using (var baris = new Peer("device-2")) {
				var notice = Open(new NotificationModule());
				var types = new List<string>();
				// Records the Type of every notice that reaches the module, in order.
				notice.NotificationInfo.OnChange = (s, value, old) => { types.Add(value.ToString("Type")); return true; };
				Notification.Setup(new ModuleNotification());
				try {
					// The peer joins lobby 1 and sits at table 12, then waits for the sit-down
					// answer before publishing its location.
					baris.Send(GameNetwork.CMD_JOIN_LOBBY, new Dynamic { { "lobby", "1" } });
					baris.Send(GameNetwork.CMD_SITDOWN, new Dynamic { { "lobby", "1" }, { "table", 12 }, { "seat", 1 } });
					baris.Next(p => p.ToInt("c") == GameNetwork.CMD_SITDOWN);
					baris.Send(SocialNetwork.CMD_CHANNEL_PROPERTY, new Dynamic { { "s", "f/2" }, { "p", new Dynamic { { "loc", "1/12" }, { "table", 12 } } } });
					// The location notice gives Type -4, never -3, and the friend stays online at
					// table 12.
					Game.Pump(() => types.Contains("-4"));
					Assert.DoesNotContain("-3", types);
					Assert.True(Friend(2).Online && Friend(2).TableId == 12);
				} finally {
					Notification.Setup(null);
				}
			}
		}
	}
}
