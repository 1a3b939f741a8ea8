using System.Collections;
using Velleza;

namespace Calrario.Model
{
	/// <summary>A friend, a friend request, a blocked player or a recent opponent, as the server sends it.</summary>
	public class FriendModel : JsonModel
	{
		public long PlayerId { get; set; }
		public long AvatarId { get; set; }
		public long FacebookId { get; set; }
		public string Nick { get; set; }
		public bool Online { get; set; }
		public long LastLogin { get; set; }
		public int UnreadCount { get; set; }
		public ProfileModel.RelationType RelationTypeId { get; set; } = ProfileModel.RelationType.Nothing;
		public string LastPlayed { get; set; }
		public int WinCount { get; set; }
		public int LostCount { get; set; }
		/// <summary>The table the friend sits at, null when he sits at none.</summary>
		public int? TableId { get; set; }
		public long Money { get; set; }
		public string Country { get; set; }
		public int LevelId { get; set; }
		public bool IsGinner { get; set; }

		/// <summary>A request either way that is not answered yet.</summary>
		public bool IsPending => RelationTypeId == ProfileModel.RelationType.Requested || RelationTypeId == ProfileModel.RelationType.Pending;

		/// <summary>Only the keys present are read, so a channel update changes just what it carries.</summary>
		public override void Deserialize(object json) {
			var d = json as IDictionary;
			if (d == null) return;
			base.Deserialize(json);
			if (d.Contains("id")) PlayerId = json.ToLong("id");
			if (d.Contains("avatar")) AvatarId = json.ToLong("avatar");
			if (d.Contains("faceId")) FacebookId = json.ToLong("faceId");
			if (d.Contains("name")) Nick = json.ToString("name");
			if (d.Contains("online")) Online = json.ToBool("online");
			if (d.Contains("login")) LastLogin = json.ToLong("login");
			if (d.Contains("unreadcount")) UnreadCount = json.ToInt("unreadcount");
			if (d.Contains("rel")) RelationTypeId = (ProfileModel.RelationType)json.ToInt("rel");
			if (d.Contains("played")) LastPlayed = json.ToString("played");
			if (d.Contains("win")) WinCount = json.ToInt("win");
			if (d.Contains("lost")) LostCount = json.ToInt("lost");
			if (d.Contains("table")) TableId = json.ToObject("table") == null ? (int?)null : json.ToInt("table");
			if (d.Contains("money")) Money = json.ToLong("money");
			if (d.Contains("country")) Country = json.ToString("country");
			if (d.Contains("level")) LevelId = json.ToInt("level");
			if (d.Contains("isGinner")) IsGinner = json.ToBool("isGinner");
		}

		public override object Serialize() {
			return new Dynamic {
				{ "id", PlayerId }, { "avatar", AvatarId }, { "faceId", FacebookId }, { "name", Nick }, { "online", Online },
				{ "login", LastLogin }, { "unreadcount", UnreadCount }, { "rel", (int)RelationTypeId }, { "played", LastPlayed },
				{ "win", WinCount }, { "lost", LostCount }
			};
		}
	}
}
