// Stand-in for the game server's league: groups of players by league and division, scored by
// games, a period that ends, restarts after a pause and moves the top up and the bottom down.
using System;
using System.Collections.Generic;
using System.Linq;
using Calrario.Net;
using Velleza;

namespace Calrario.Server
{
	public partial class GameServer
	{
		class Group
		{
			public int League, Division, Version;
			public Dictionary<int, long> Scores = new Dictionary<int, long>();
		}

		List<Group> groups;
		readonly Dictionary<int, int> leaguePlays = new Dictionary<int, int>();
		readonly Dictionary<int, Dynamic> leaguePrev = new Dictionary<int, Dynamic>();
		long leagueEnd, leagueRestart;
		int versions;

		Dynamic LeagueSeed => seed.ToDynamic("league");

		// Starts the first period from the seed, or the next one once the pause after an end is over.
		void LeagueTick() {
			if (groups == null) {
				groups = new List<Group>();
				foreach (var g in LeagueSeed.ToList<Dynamic>("groups"))
					foreach (var s in g.ToList<List<object>>("scores"))
						At(g.ToInt("league"), g.ToInt("division")).Scores[s[0].ToInt()] = s[1].ToLong();
				NextPeriod();
			}
			if (Now < leagueRestart) return;
			int promote = LeagueSeed.ToInt("promote"), demote = LeagueSeed.ToInt("demote");
			var moves = new List<Tuple<int, int, int>>();
			foreach (var g in groups) {
				var ranked = Ranked(g);
				for (int i = 0; i < ranked.Count; i++) {
					leaguePrev[ranked[i]] = new Dynamic { { "prevRank", i + 1 }, { "prevLeagueInfo", LeagueInfo(g) } };
					var to = Step(g.League, g.Division, i < promote ? 1 : i >= Math.Max(promote, ranked.Count - demote) ? -1 : 0);
					moves.Add(Tuple.Create(ranked[i], to.Item1, to.Item2));
				}
			}
			groups.Clear();
			foreach (var m in moves) At(m.Item2, m.Item3).Scores[m.Item1] = 0;
			NextPeriod();
		}

		void NextPeriod() {
			leagueEnd = Now + LeagueSeed.ToLong("ends") * 1000;
			leagueRestart = leagueEnd + LeagueSeed.ToLong("restart") * 1000;
		}

		Group At(int league, int division) {
			var g = groups.FirstOrDefault(x => x.League == league && x.Division == division);
			if (g == null) groups.Add(g = new Group { League = league, Division = division, Version = ++versions });
			return g;
		}

		List<int> Ranked(Group g) {
			return g.Scores.OrderByDescending(s => s.Value).ThenBy(s => s.Key).Select(s => s.Key).ToList();
		}

		List<object> Divisions(int league) {
			return seed.ToList<Dynamic>("leagueinfo")[league - 1].ToList<object>("divlist");
		}

		// One division up or down, across leagues; the first and last stay where they are.
		Tuple<int, int> Step(int league, int division, int by) {
			int leagues = seed.ToList<object>("leagueinfo").Count;
			division += by;
			if (division >= Divisions(league).Count) return league < leagues ? Tuple.Create(league + 1, 0) : Tuple.Create(league, division - 1);
			if (division < 0) return league > 1 ? Tuple.Create(league - 1, Divisions(league - 1).Count - 1) : Tuple.Create(league, 0);
			return Tuple.Create(league, division);
		}

		Dynamic LeagueInfo(Group g) {
			return new Dynamic {
				{ "id", g.League }, { "combinedid", g.League * 10 + g.Division + 1 }, { "division", Divisions(g.League)[g.Division] },
				{ "rem", leagueEnd - Now }, { "promotioncount", LeagueSeed.ToInt("promote") }, { "degradecount", LeagueSeed.ToInt("demote") },
				{ "groupsize", g.Scores.Count }, { "instantscore", LeagueSeed.ToLong("instantScore") }
			};
		}

		// leaguelist?v=: the player's group (unless the client's version is current), the league's
		// state (not eligible, in a group, or restarting after the end) and the last period's rank once.
		Dynamic LeagueList(Player me, int version) {
			LeagueTick();
			var g = groups.FirstOrDefault(x => x.Scores.ContainsKey(me.Id));
			int plays;
			leaguePlays.TryGetValue(me.Id, out plays);
			if (g == null)
				return new Dynamic { { "success", true }, { "state", 1 }, { "remPlayCount", Math.Max(0, LeagueSeed.ToInt("joinAfter") - plays) } };
			bool ended = Now >= leagueEnd;
			var answer = new Dynamic { { "success", true }, { "state", ended ? 3 : 2 }, { "listVersion", g.Version }, { "leagueInfo", LeagueInfo(g) } };
			if (version == g.Version && !ended)
				answer["notModified"] = true;
			else
				answer["groupList"] = g.Scores.Select(s => (object)new Dynamic {
					{ "playerid", s.Key }, { "nick", players[s.Key].Name }, { "avatar", players[s.Key].Avatar }, { "score", s.Value } }).ToList();
			Dynamic prev;
			if (!ended && leaguePrev.TryGetValue(me.Id, out prev)) {
				answer.AddAll(prev);
				leaguePrev.Remove(me.Id);
			}
			return answer;
		}

		// A game's end for the league: a player out of the league joins the first division after
		// enough games; one in it scores, and reaching the instant score moves him up at once.
		Dynamic LeagueGame(Player p, long score) {
			LeagueTick();
			var end = new Dynamic { { "c", GameNetwork.CMD_END_GAME } };
			var g = groups.FirstOrDefault(x => x.Scores.ContainsKey(p.Id));
			if (g == null) {
				int plays;
				leaguePlays.TryGetValue(p.Id, out plays);
				leaguePlays[p.Id] = ++plays;
				if (plays >= LeagueSeed.ToInt("joinAfter")) {
					At(1, 0).Scores[p.Id] = 0;
					At(1, 0).Version = ++versions;
					end["newInLeague"] = true;
				}
			} else if (Now < leagueEnd) {
				g.Scores[p.Id] += score;
				g.Version = ++versions;
				if (g.Scores[p.Id] >= LeagueSeed.ToLong("instantScore")) {
					g.Scores.Remove(p.Id);
					var to = Step(g.League, g.Division, 1);
					var next = At(to.Item1, to.Item2);
					next.Scores[p.Id] = 0;
					next.Version = ++versions;
					end["instantPromote"] = true;
				}
			}
			return end;
		}
	}
}
