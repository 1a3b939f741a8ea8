// Stand-in for the game server's rewards: timed bonuses and their claims, the daily bonus, events
// and promotions, per player in memory from the seed; times on the server's own clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Calrario.Net;
using Velleza;

namespace Calrario.Server
{
	public partial class GameServer
	{
		class Bonus
		{
			public Dynamic Def;
			public int Index, Left;
			public bool Started;
			public long WaitUntil, ReadyAt, RefreshAt;
		}

		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly Dictionary<int, List<Bonus>> bonuses = new Dictionary<int, List<Bonus>>();
		readonly Dictionary<int, int> dailyDay = new Dictionary<int, int>();
		readonly Dictionary<int, long> dailyAt = new Dictionary<int, long>();
		readonly Dictionary<int, List<Dynamic>> events = new Dictionary<int, List<Dynamic>>();
		readonly HashSet<string> promoted = new HashSet<string>();
		readonly Dictionary<int, long> won = new Dictionary<int, long>();
		DateTime wonDay;

		long Now => clock.ElapsedMilliseconds;

		// Whole seconds left until a time, rounded up.
		int Secs(long at) {
			return (int)Math.Max(0, (at - Now + 999) / 1000);
		}

		// After the login answer: the player's bonuses, daily bonus, events, and the promotions he
		// has not had yet.
		void LoginRewards(Player p) {
			Send(p.Conn, new Dynamic { { "c", GameNetwork.CMD_BONUS }, { "b", Bonuses(p.Id).Select(b => (object)View(b)).ToList() } });
			Send(p.Conn, Daily(p.Id));
			Send(p.Conn, Events(p.Id));
			foreach (var promo in seed.ToList<object>("promotions") ?? new List<object>())
				if (promoted.Add(p.Id + ":" + promo.ToString("id")))
					Send(p.Conn, new Dynamic { { "c", GameNetwork.CMD_PROMOTION }, { "p", promo } });
		}

		// CMD_PLAYER_EVENT: "e" names the event, "a" holds its arguments.
		void PlayerEvent(Player me, Dynamic packet) {
			var args = packet.ToList<object>("a") ?? new List<object>();
			string arg = args.Count > 0 ? args[0] as string : null;
			var bonus = Bonuses(me.Id).FirstOrDefault(b => b.Def.ToString("id") == arg);
			switch (packet.ToString("e")) {
				case "BonusClaim":
					if (bonus != null) ClaimBonus(me, bonus);
					break;
				case "BonusUpdate":
					if (bonus != null) Send(me.Conn, new Dynamic { { "c", GameNetwork.CMD_BONUS }, { "b", new List<object> { View(bonus) } } });
					break;
				case "ClaimDailyBonus":
					ClaimDaily(me);
					break;
				case "ClaimEvent":
					ClaimEvent(me, arg.ToInt());
					break;
			}
		}

		List<Dynamic> Items(Bonus b) {
			return b.Def.ToList<Dynamic>("items");
		}

		// The player's bonuses; a bonus whose refresh time has come starts its ladder again.
		List<Bonus> Bonuses(int id) {
			List<Bonus> list;
			if (!bonuses.TryGetValue(id, out list))
				bonuses[id] = list = (seed.ToList<Dynamic>("bonuses") ?? new List<Dynamic>()).Select(d => new Bonus { Def = d }).ToList();
			foreach (var b in list)
				if (!b.Started || b.RefreshAt > 0 && Now >= b.RefreshAt) {
					b.Started = true;
					b.Index = 0;
					b.WaitUntil = 0;
					Count(b, Now);
					int refresh = b.Def.ToInt("refresh");
					b.RefreshAt = refresh > 0 ? Now + refresh * 1000L : 0;
				}
			return list;
		}

		// The current item counts from a time: its seconds (Time), or what is left to play.
		void Count(Bonus b, long from) {
			int duration = Items(b)[b.Index].ToInt("duration");
			b.ReadyAt = from + duration * 1000L;
			b.Left = duration;
		}

		// A bonus as the client's BonusModel reads it.
		Dynamic View(Bonus b) {
			bool waiting = Now < b.WaitUntil, time = b.Def.ToInt("type") == 0;
			var items = Items(b);
			return new Dynamic {
				{ "id", b.Def.ToString("id") }, { "type", b.Def.ToInt("type") }, { "waiting", waiting },
				{ "duration", time || waiting ? items[b.Index].ToInt("duration") : b.Left },
				{ "remaining", waiting ? Secs(b.WaitUntil) : time ? Secs(b.ReadyAt) : 0 },
				{ "refresh", b.RefreshAt > 0 ? Secs(b.RefreshAt) : 0 }, { "ad", b.Def.ToInt("ad") },
				{ "items", items.Select((item, i) => (object)new Dynamic {
					{ "duration", item.ToInt("duration") }, { "money", item.ToLong("money") },
					{ "claimed", i < b.Index }, { "current", i == b.Index } }).ToList() }
			};
		}

		// Ready when not waiting and its count is done (the client counts play time); the claim
		// pays the current item, then the next one waits and counts; after the last, the first.
		void ClaimBonus(Player me, Bonus b) {
			var answer = new Dynamic { { "c", GameNetwork.CMD_BONUS } };
			int type = b.Def.ToInt("type");
			if (Now >= b.WaitUntil && (type == 0 ? Now >= b.ReadyAt : type == 1 || b.Left <= 0)) {
				long money = Items(b)[b.Index].ToLong("money");
				me.Money += money;
				SendMoney(me);
				answer["claim"] = new Dynamic { { "id", b.Def.ToString("id") }, { "index", b.Index }, { "money", money } };
				b.Index = (b.Index + 1) % Items(b).Count;
				b.WaitUntil = Now + b.Def.ToInt("wait") * 1000L;
				Count(b, b.WaitUntil);
			}
			answer["b"] = new List<object> { View(b) };
			Send(me.Conn, answer);
		}

		Dynamic Daily(int id) {
			var list = seed.ToDynamic("daily").ToList<object>("list");
			int day;
			long at;
			dailyDay.TryGetValue(id, out day);
			dailyAt.TryGetValue(id, out at);
			return new Dynamic { { "c", GameNetwork.CMD_DAILY_BONUS }, { "list", list }, { "day", day }, { "bonus", list[day] }, { "rem", Secs(at) } };
		}

		// Once a period (the seed's "every" seconds); each claim moves to the next day's amount.
		void ClaimDaily(Player me) {
			var answer = Daily(me.Id);
			if (answer.ToInt("rem") == 0) {
				var daily = seed.ToDynamic("daily");
				me.Money += answer.ToLong("bonus");
				SendMoney(me);
				dailyDay[me.Id] = (answer.ToInt("day") + 1) % daily.ToList<object>("list").Count;
				dailyAt[me.Id] = Now + daily.ToLong("every") * 1000;
				var claimed = answer.ToLong("bonus");
				answer = Daily(me.Id);
				answer["claimed"] = claimed;
			}
			Send(me.Conn, answer);
		}

		List<Dynamic> PlayerEvents(int id) {
			List<Dynamic> list;
			if (!events.TryGetValue(id, out list))
				events[id] = list = (seed.ToList<Dynamic>("events") ?? new List<Dynamic>()).Select(e => new Dynamic(e) { ["claimed"] = false }).ToList();
			return list;
		}

		Dynamic Events(int id) {
			return new Dynamic { { "c", GameNetwork.CMD_EVENTS }, { "e", PlayerEvents(id).Cast<object>().ToList() } };
		}

		// An event whose progress reached its goal pays its money once.
		void ClaimEvent(Player me, int eventId) {
			var e = PlayerEvents(me.Id).FirstOrDefault(x => x.ToInt("id") == eventId);
			if (e != null && !e.ToBool("claimed") && e.ToInt("progress") >= e.ToInt("goal")) {
				e["claimed"] = true;
				me.Money += e.ToLong("money");
				SendMoney(me);
			}
			Send(me.Conn, Events(me.Id));
		}

		void SendMoney(Player p) {
			Send(p.Conn, new Dynamic { { "c", GameNetwork.CMD_MONEY }, { "money", p.Money } });
		}

		// What each player's games scored today (UTC).
		Dictionary<int, long> WonToday() {
			if (wonDay != DateTime.UtcNow.Date) {
				won.Clear();
				wonDay = DateTime.UtcNow.Date;
			}
			return won;
		}

		// The leaderboard's tables from the players, ranked: general by money, daily by what each won
		// today, xp by experience (the level); a row's money is what its table ranks by.
		Dynamic Leaderboard() {
			return new Dynamic { { "general", Board(p => p.Money) }, { "daily", Board(p => WonToday().GetValueOrDefault(p.Id)) }, { "xp", Board(p => p.Level) } };
		}

		List<object> Board(Func<Player, long> by) {
			return players.Values.Where(p => by(p) > 0).OrderByDescending(by).ThenBy(p => p.Id).Select((p, i) => (object)new Dynamic {
				{ "id", p.Id }, { "faceId", p.FaceId }, { "name", p.Name }, { "avatar", p.Avatar }, { "money", by(p) }, { "rank", i + 1 } }).ToList();
		}

		/// <summary>
		/// A game the player was in ended with this score (the table's part calls it, with the game's
		/// seats and winner): play-count bonuses and events count it, the league adds the score, the
		/// day's winnings too, and the player hears of it.
		/// </summary>
		public void GamePlayed(int playerId, long score, List<object> seats = null, int winner = -1) {
			lock (gate) {
				Player p;
				if (!players.TryGetValue(playerId, out p)) return;
				var counted = Bonuses(playerId).Where(b => b.Def.ToInt("type") == 2 && Now >= b.WaitUntil).ToList();
				counted.ForEach(b => b.Left = Math.Max(0, b.Left - 1));
				Send(p.Conn, new Dynamic { { "c", GameNetwork.CMD_BONUS }, { "b", counted.Select(b => (object)View(b)).ToList() } });
				foreach (var e in PlayerEvents(playerId).Where(e => !e.ToBool("claimed")))
					e["progress"] = e.ToInt("progress") + 1;
				Send(p.Conn, Events(playerId));
				WonToday()[playerId] = WonToday().GetValueOrDefault(playerId) + score;
				var end = LeagueGame(p, score);
				end["seats"] = seats ?? new List<object>();
				end["winner"] = winner;
				end["score"] = score;
				Send(p.Conn, end);
			}
		}
	}
}
