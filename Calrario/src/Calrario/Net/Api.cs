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
	public static partial class Api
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
	}
}
