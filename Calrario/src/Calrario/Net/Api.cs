using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrario.Model;
using Velleza;

namespace Calrario.Net
{
	/// <summary>
	/// The game server's HTTP API: GET {ServerConfig.ApiUrl}name?pid=player, answered with JSON;
	/// the player is the logged-in one unless the caller names another.
	/// The tasks complete on the game thread, where HttpRequest calls back.
	/// </summary>
	public static class Api
	{
		/// <summary>The parsed answer, or null when the request failed.</summary>
		static Task<object> Get(string name, string query = "", long pid = 0) {
			var done = new TaskCompletionSource<object>();
			new HttpRequest {
				url = ServerConfig.ApiUrl + name + "?pid=" + (pid != 0 ? pid : GlobalModel.myId) + query,
				callback = (url, text) => done.SetResult(text == null ? null : Json.parse((string)text))
			}.Start();
			return done.Task;
		}

		/// <summary>Never null: a failed request gives a model read from nothing.</summary>
		static async Task<T> Get<T>(string name, string query = "", long pid = 0) where T : JsonModel, new() {
			var model = new T();
			model.Deserialize(await Get(name, query, pid));
			return model;
		}

		public static async Task<List<float>> GetBlockedPlayerIds() {
			var ids = await Get("blocked") as List<object>;
			return ids?.ConvertAll(id => (float)id.ToDouble());
		}

		public static Task<Ask2RateModel> Ask2Rate(long playerId) {
			return Get<Ask2RateModel>("ask2rate", "", playerId);
		}

		public static Task Rate() {
			return Get("rate");
		}

		public static Task<T> LeaderBoard<T>() where T : JsonModel, new() {
			return Get<T>("leaderboard");
		}

		public static async Task<List<InfoModel>> LeagueInfo() {
			return JsonModel.Deserialize<List<InfoModel>>(await Get("leagueinfo")) ?? new List<InfoModel>();
		}

		public static Task<LeagueModel> LeagueList(int listVersion) {
			return Get<LeagueModel>("leaguelist", "&v=" + listVersion);
		}

		/// <summary>The gifts a player can send at a table; null when the request failed.</summary>
		public static async Task<List<GiftModel>> Gift() {
			return JsonModel.Deserialize<List<GiftModel>>(await Get("gift"));
		}

		/// <summary>The store's products; null when the request failed.</summary>
		public static async Task<List<ProductModel>> Products() {
			return JsonModel.Deserialize<List<ProductModel>>(await Get("products"));
		}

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
