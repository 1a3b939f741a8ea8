/*
 * Holds one leaderboard entry, which Deserialize fills from a parsed JSON object: JsonModel's own
 * Deserialize runs first, then each server key is read into its property with the matching numeric
 * or string conversion.
 */
using Velleza;

namespace Calrario.Model
{
	/// <summary>One row of a leaderboard table, as the server sends it.</summary>
	public class LeaderBoardRow : JsonModel
	{
		public long PlayerId { get; set; }
		public long FacebookId { get; set; }
		public string Nick { get; set; }
		public long AvatarId { get; set; }
		public long Money { get; set; }
		public int RankId { get; set; }

		public override void Deserialize(object json) {
			base.Deserialize(json);
			PlayerId = json.ToLong("id");
			FacebookId = json.ToLong("faceId");
			Nick = json.ToString("name");
			AvatarId = json.ToLong("avatar");
			Money = json.ToLong("money");
			RankId = json.ToInt("rank");
		}
	}
}
