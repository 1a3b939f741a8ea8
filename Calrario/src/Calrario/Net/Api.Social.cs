using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrario.Model;
using Velleza;

namespace Calrario.Net
{
	public static partial class Api
	{
		/// <summary>The avatars a player can choose, with their price and level.</summary>
		public static async Task<List<object>> Avatar() {
			return await Get("avatars") as List<object>;
		}

		/// <summary>Sends the contact form; subject and attachment go along when given.</summary>
		public static Task Contact(int playerId, string mail, string message, int type, string subject, string attachment) {
			return Get("contact", "&mail=" + Escape(mail) + "&text=" + Escape(message) + "&type=" + type +
				(subject != null ? "&subject=" + Escape(subject) : "") + (attachment != null ? "&attachment=" + Escape(attachment) : ""), playerId);
		}

		/// <summary>The messages with a friend (0: the contact thread), oldest first; never null.</summary>
		public static async Task<List<MessageModel>> FetchFriendMessages(long friendId) {
			return await Message<List<MessageModel>>(GlobalModel.myId, MessageModel.ACTION_FETCH, null, friendId) ?? new List<MessageModel>();
		}

		/// <summary>A message request by its action code (MessageModel.ACTION_*), the answer read as T.</summary>
		public static async Task<T> Message<T>(int playerId, string action, string text, long friendId) {
			return JsonModel.Deserialize<T>(await Get("message", "&a=" + action + "&fid=" + friendId + (text != null ? "&text=" + Escape(text) : ""), playerId));
		}

		/// <summary>Makes the players with these Facebook ids (comma separated) the player's friends.</summary>
		public static Task<MergeFbFriendsModel> MergeFbFriends(string ids, int playerId) {
			return Get<MergeFbFriendsModel>("mergefb", "&ids=" + Escape(ids), playerId);
		}

		static string Escape(string text) {
			return Uri.EscapeDataString(text ?? "");
		}
	}
}
