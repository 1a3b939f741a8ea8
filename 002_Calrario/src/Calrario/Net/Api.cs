using System.Collections.Generic;
using System.Threading.Tasks;
using Calrario.Model;
using Velleza;

namespace Calrario.Net
{
	/// <summary>
	/// The game server's HTTP API: GET {ServerConfig.ApiUrl}name?pid=myId, answered with JSON.
	/// The tasks complete on the game thread, where HttpRequest calls back.
	/// </summary>
	public static class Api
	{
		/// <summary>The parsed answer, or null when the request failed.</summary>
		static Task<object> Get(string name, string query = "") {
			var done = new TaskCompletionSource<object>();
			new HttpRequest {
				url = ServerConfig.ApiUrl + name + "?pid=" + GlobalModel.myId + query,
				callback = (url, text) => done.SetResult(text == null ? null : Json.parse((string)text))
			}.Start();
			return done.Task;
		}

		/// <summary>Never null: a failed request gives a model read from nothing.</summary>
		static async Task<T> Get<T>(string name, string query = "") where T : JsonModel, new() {
			var model = new T();
			model.Deserialize(await Get(name, query));
			return model;
		}

		public static async Task<List<float>> GetBlockedPlayerIds() {
			var ids = await Get("blocked") as List<object>;
			return ids?.ConvertAll(id => (float)id.ToDouble());
		}

		public static Task<Ask2RateModel> Ask2Rate(long playerId) {
			return Get<Ask2RateModel>("ask2rate");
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
