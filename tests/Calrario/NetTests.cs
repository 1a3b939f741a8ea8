using System.Collections.Generic;
using Calrario;
using Calrario.Model;
using Calrario.Module;
using Calrario.Net;
using Velleza;
using Xunit;

namespace Tests.Calrario
{
	public class NetTests
	{
		public NetTests() {
			Game.Start();
		}

		[Fact]
		public void CodecRoundTripsEveryKindAndSendsKeysOnce() {
			var codec = new Codec();
			var item = new Dynamic { { "id", 1 }, { "name", "x" } };
			// Values span each kind: ints of growing size and a negative one, a long beyond 32
			// bits, non-ASCII and over-255-character strings, empty, booleans, null and a list of
			// objects.
			var packet = new Dynamic {
				{ "small", 7 }, { "short", 300 }, { "int", -5 }, { "long", 1L << 40 }, { "s", "çay" }, { "long text", new string('a', 300) },
				{ "empty", "" }, { "yes", true }, { "no", false }, { "none", null }, { "list", new List<object> { item, new Dynamic { { "id", 2 }, { "name", "y" } } } }
			};
			var bytes = codec.encode(packet);
			// The first two bytes hold the length of the rest, high byte first.
			Assert.Equal(bytes.Length - 2, (bytes.Buffer[0] << 8) | bytes.Buffer[1]);
			// A second object with the same keys names them by index: 8 bytes, not 14.
			Assert.Equal(8, codec.encode(new List<object> { item, item }).Length - codec.encode(new List<object> { item }).Length);
			bytes.Position = 2;
			// Decoded after the length by a fresh Codec, which must take every byte and give the
			// same JSON.
			var back = (Dynamic)new Codec().decode(bytes);
			Assert.Equal(0, bytes.Available);
			Assert.Equal(Json.stringify(packet), Json.stringify(back));
		}

		[Fact]
		public void SocialNetworkKeepsBothSidesInStepWithTheServer() {
			using (var server = Game.Server()) {
				var friend = new Peer("device-2");
				GlobalModel.lobbyId = "lobby-7";
				// Nothing published yet, as at the app's start: earlier tests' places would stand in for the lobby.
				typeof(SocialNetwork).GetField("sentProps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new Dynamic());
				Game.Login("device-1");
				var social = GlobalModel.socialModel;
				SocialNetwork.I.resetListRequests();
				SocialNetwork.I.onConnect();
				Game.Pump(() => social.friends.Count == 2 && social.BlockedFriends.Count == 1 && BlockManager.IsBlocked(4));
				// The friend's peer hears player 1's place as lobby-7.
				Assert.Equal("lobby-7", friend.Next(p => p.ToDynamic("p")?.ContainsKey("loc") == true).ToDynamic("p").ToString("loc"));

				SocialNetwork.sendPropertyUpdateForFriends(new Dynamic { { "table", 5 } });
				SocialNetwork.sendPropertyUpdateForFriends(new Dynamic { { "table", 5 }, { "seat", 2 } });
				var changed = friend.Next(p => p.ToDynamic("p")?.ContainsKey("seat") == true).ToDynamic("p");
				// Only changed keys go out, as table was already sent.
				Assert.False(changed.ContainsKey("table"));

				SocialNetwork.ConnectingPlayers((int)RELATION_OPCODES.REMOVEFRIEND, 2);
				Assert.Null(social.findFriendById(2));
				// Removing clears the friend on both sides: the peer receives f/1 with a null p.
				Assert.Null(friend.Next(p => p.ToString("s") == "f/1")["p"]);
				SocialNetwork.ConnectingPlayers((int)RELATION_OPCODES.ADDFRIEND, 2);
				// Adding sends a request rel; the app's side stays pending until the peer accepts.
				Assert.Equal(SocialModel.REL_REQUESTED, friend.Next(p => p.ToString("s") == "f/1").ToDynamic("p").ToInt("rel"));
				Game.Pump(() => social.findFriendById(2)?.RelationTypeId == ProfileModel.RelationType.Pending);
				friend.Send(SocialNetwork.CMD_UPDATEFRIENDSHIP, new Dynamic { { "op", SocialNetwork.OP_ACCEPT_FRIENDREQUEST }, { "target", 1 } });
				Game.Pump(() => social.findFriendById(2).RelationTypeId == ProfileModel.RelationType.Friend);

				SocialNetwork.ConnectingPlayers((int)RELATION_OPCODES.BLOCKFRIEND, 3, new ProfileModel { PlayerId = 3, Nick = "Cem" });
				SocialNetwork.ConnectingPlayers((int)RELATION_OPCODES.UNBLOCKFRIEND, 4);
				Assert.Null(social.findFriendById(3));
				Assert.True(BlockManager.IsBlocked(3));
				// Blocking drops 3 from friends and blocks it; unblocking frees 4.
				Assert.False(BlockManager.IsBlocked(4));
				// The server takes the packets in their own time; its API then answers from the new state.
				Game.Pump(() => string.Join(",", Game.Await(Api.GetBlockedPlayerIds())) == "3");
				// Closed inside the using so the peer goes before the server.
				friend.Dispose();
			}
		}

		[Fact]
		public void BlockManagerFetchesIdsAndKeepsThemWhenTheAnswerIsNull() {
			using (var server = Game.Server()) {
				var shown = new Binding(null, BlockedFriendListModule.BlockedFriendListTag);
				GlobalModel.myId = 1;
				BlockManager.FetchBlockedIds();
				Game.Pump(() => BlockManager.IsBlocked(4));
				GlobalModel.myId = 999;
				BlockManager.FetchBlockedIds();
				// For unknown player 999 the API answers null.
				Assert.Null(Game.Await(Api.GetBlockedPlayerIds()));
				// Runs the queued callback; a null answer leaves the blocked ids as they were.
				Threading.ProcessGameThreadMethods();
				Assert.True(BlockManager.IsBlocked(4));

				shown.Value = null;
				BlockManager.AddId(8);
				// AddId publishes BlockedFriends itself under the tag.
				Assert.Same(GlobalModel.socialModel.BlockedFriends, shown.Value);
				BlockManager.RemoveId(8);
				Assert.False(BlockManager.IsBlocked(8));
			}
		}
	}
}
