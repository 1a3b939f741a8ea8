using System.Collections.Generic;
using Calrario.Model;
using Calrario.Module;
using Velleza;

namespace Calrario.Net
{
	/// <summary>
	/// Rewards over the game server's packets: player events (claims) go out; bonuses, the daily
	/// bonus, events, promotions and game ends come in.
	/// </summary>
	public partial class GameNetwork
	{
		public const int CMD_PLAYER_EVENT = 50, CMD_BONUS = 51, CMD_DAILY_BONUS = 52, CMD_EVENTS = 53, CMD_PROMOTION = 54, CMD_END_GAME = 55;

		/// <summary>A named event of the player with up to three arguments, such as a claim.</summary>
		public static void sendPlayerEvent(string name, string arg1 = null, string arg2 = null, string arg3 = null) {
			sendByInstance(CMD_PLAYER_EVENT, new Dynamic { { "e", name }, { "a", new List<object> { arg1, arg2, arg3 } } });
		}

		void onRewardPacket(Dynamic packet) {
			switch (packet.ToInt("c")) {
				case CMD_BONUS:
					BonusModel.Update(packet.ToList<object>("b"), packet.ToDynamic("claim"));
					break;
				case CMD_DAILY_BONUS:
					ClaimableBonusModel.BonusIndex = packet.ToInt("day");
					ClaimableBonusModel.Setup(packet.ToList<object>("list"), packet.ToLong("bonus"), packet.ToInt("rem"));
					if (packet.ContainsKey("claimed")) Binding.DispatchByTag(ClaimableBonusModule.ClaimTag, packet.ToLong("claimed"));
					break;
				case CMD_EVENTS:
					EventModel.Set(packet.ToList<object>("e"));
					break;
				case CMD_PROMOTION:
					PromotionManager.Add(packet.ToDynamic("p"));
					break;
				case CMD_END_GAME:
					// A game ended: its players go to the last played list, the play counts for the rating
					// and towards the league, which hears the news.
					GlobalModel.tableModel.Playing = false;
					GlobalModel.socialModel.addToLastPlayed(packet.ToList<object>("seats"), GlobalModel.tableModel.mySeat, packet.ToInt("winner"));
					Rate.Singleton.IncrementPlayScore(1);
					LeagueModel.League.IncreasePlayCount();
					Binding.DispatchByTag(LeagueModule.EndGameTag, packet);
					break;
			}
		}
	}
}
