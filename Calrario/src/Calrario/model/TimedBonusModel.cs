using System.Collections.Generic;
using System.Linq;
using Calrario.Net;
using Velleza;

namespace Calrario.Model
{
	/// <summary>What a timed bonus counts: time, seconds played at a table, or games played.</summary>
	public enum BonusType
	{
		Time = 0,
		PlayTime = 1,
		PlayCount = 2
	}

	/// <summary>
	/// A timed bonus as the server sends it: a ladder of items, the current one counting down. While
	/// waiting, Remaining counts the wait; then a Time bonus counts Remaining, the others Duration
	/// (seconds played, or games left). Times are seconds.
	/// </summary>
	public class BonusModel : JsonModel
	{
		static readonly Dictionary<string, BonusModel> _bonuses = new Dictionary<string, BonusModel>();
		static readonly Dictionary<string, BonusClaimInfo> _claims = new Dictionary<string, BonusClaimInfo>();

		/// <summary>True once the server has sent the bonuses.</summary>
		public static bool Initialized;

		public string Id;
		public BonusType Type;
		public bool IsWaiting;
		public int Duration { get; set; }
		/// <summary>Percent added to the current money when the bonus is taken with an ad.</summary>
		public int AdBonusMultiplier;
		/// <summary>The Platform.RealTime of the next refresh, 0 for none.</summary>
		public long NextRefreshTime;
		public List<BonusItemModel> Items = new List<BonusItemModel>();
		long _endTime;

		public static BonusModel Get(string id) {
			BonusModel bonus;
			return _bonuses.TryGetValue(id, out bonus) ? bonus : null;
		}

		/// <summary>The claim that came for this bonus and was not yet shown, taken once.</summary>
		public static BonusClaimInfo GetBonusClaimInfo(string id) {
			BonusClaimInfo claim = null;
			if (id != null && _claims.TryGetValue(id, out claim)) _claims.Remove(id);
			return claim;
		}

		/// <summary>Bonuses from the server, with the claim that one of them answers, if any; each one's module hears.</summary>
		public static void Update(List<object> bonuses, Dynamic claim) {
			var info = claim == null ? null : new BonusClaimInfo { Index = claim.ToInt("index"), Money = claim.ToLong("money"), Extra = claim.ToDynamic("extra") };
			foreach (var json in bonuses) {
				var bonus = Deserialize<BonusModel>(json);
				_bonuses[bonus.Id] = bonus;
				if (info != null && claim.ToString("id") == bonus.Id) _claims[bonus.Id] = info;
			}
			Initialized = true;
			foreach (var json in bonuses) {
				var id = json.ToString("id");
				Binding.DispatchByTag("bonusinfo:" + id, info != null && claim.ToString("id") == id ? info : null);
			}
		}

		public BonusItemModel Current => Items.FirstOrDefault(i => i.IsCurrent) ?? Items.LastOrDefault();

		public int Remaining => Seconds(_endTime);

		public int RemainingRefresh => Seconds(NextRefreshTime);

		static int Seconds(long until) {
			return (int)System.Math.Max(0, (until - Platform.RealTime + 999) / 1000);
		}

		/// <summary>Asks the server for this bonus again.</summary>
		public void UpdateSelf() {
			GameNetwork.sendPlayerEvent("BonusUpdate", Id);
		}

		/// <summary>The wait is over: the bonus counts its own Duration from now.</summary>
		public void ClearWaitingState() {
			IsWaiting = false;
			_endTime = Platform.RealTime + Duration * 1000L;
		}

		public override void Deserialize(object json) {
			if (json == null) return;
			base.Deserialize(json);
			Id = json.ToString("id");
			Type = (BonusType)json.ToInt("type");
			IsWaiting = json.ToBool("waiting");
			Duration = json.ToInt("duration");
			AdBonusMultiplier = json.ToInt("ad");
			_endTime = Platform.RealTime + json.ToLong("remaining") * 1000;
			var refresh = json.ToLong("refresh");
			NextRefreshTime = refresh > 0 ? Platform.RealTime + refresh * 1000 : 0;
			foreach (var item in json.ToList<object>("items") ?? new List<object>())
				Items.Add(new BonusItemModel {
					Duration = item.ToInt("duration"), Money = item.ToLong("money"),
					IsClaimed = item.ToBool("claimed"), IsCurrent = item.ToBool("current")
				});
		}
	}
}
