using System;
using System.Collections.Generic;
using System.Linq;
using Calrario.Model;
using Velleza;

namespace Calrario
{
	/// <summary>The logged-in player's state that the game's parts share.</summary>
	public static class GlobalModel
	{
		public static int myId;
		public static string lobbyId;
		public static SocialModel socialModel = new SocialModel();

		// The logged-in player, from the login answer.
		public static string myNick;
		public static int myAvatarId, myLevelId;
		public static long myMoney;

		// The lobbies, the joined lobby's tables and the player's table.
		/// <summary>The lobbies as the server last sent them: id, name, total (players in it), params.</summary>
		public static List<object> lobbyList = new List<object>();
		/// <summary>The joined lobby's tables: id and seats.</summary>
		public static List<object> tableList = new List<object>();
		/// <summary>The joined lobby (lobbyId is its id), its name and its index in lobbyList; -1 before a join.</summary>
		public static object Lobby;
		public static string lobbyName;
		public static int LobbyIndex = -1;
		/// <summary>The lobby the player last asked to join or to see.</summary>
		public static string RequestedLobbyId { get; set; }
		public static bool chatBan;
		public static TableModel tableModel = new TableModel();

		public static object RequestedLobby => getLobbyInfo(RequestedLobbyId);

		/// <summary>The lobby of that id in lobbyList, or null.</summary>
		public static object getLobbyInfo(string lobbyId) {
			return lobbyList.Find(l => l.ToString("id") == lobbyId);
		}

		static long entry(string lobbyId) {
			return getLobbyInfo(lobbyId).ToDynamic("params").ToLong("entry");
		}

		public static bool hasEnoughMoneyForLobby(string lobbyId) {
			return myMoney >= entry(lobbyId);
		}

		/// <summary>The money the player lacks for the requested lobby's entry fee; 0 when he can enter.</summary>
		public static object GetRequestedLobbyEntryStatus() {
			return Math.Max(0, entry(RequestedLobbyId) - myMoney);
		}

		public static bool isLobbyFreeChat(string lobbyId) {
			return getLobbyInfo(lobbyId).ToDynamic("params").ToBool("freechat");
		}

		/// <summary>The server's answer to a join: the lobby becomes the current one.</summary>
		internal static void joinedLobby(string id) {
			lobbyId = id;
			Lobby = getLobbyInfo(id);
			LobbyIndex = lobbyList.IndexOf(Lobby);
			lobbyName = Lobby.ToString("name");
			Binding.DispatchByTag(Module.LobbyListModule.CurrentLobbyTag, new Dynamic { ["Id"] = LobbyIndex, ["Name"] = lobbyName });
		}

		// The friend counters that the social modules show.
		/// <summary>Unread messages in the contact thread (chat with id 0).</summary>
		public static int UnreadContactMessageCount;

		public static int OnlineFriendCount => socialModel.friends.Count(f => f.Online);
		public static int OnlineNotPendingFriendCount => socialModel.friends.Count(f => f.Online && !f.IsPending);
		/// <summary>Requests sent to me, waiting for my answer.</summary>
		public static int RequestedFriendCount => socialModel.friends.Count(f => f.RelationTypeId == ProfileModel.RelationType.Requested);
		/// <summary>Requests either way.</summary>
		public static int RequestedFriendCountAny => socialModel.friends.Count(f => f.IsPending);
	}
}
