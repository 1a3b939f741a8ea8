// Stand-in for the game server's lobbies and tables: the lobby list with each lobby's players,
// joins, the joined lobby's tables, seats, available players, invites, table chat and gifts.
using System.Collections.Generic;
using System.Linq;
using Calrario.Net;
using Velleza;

namespace Calrario.Server
{
	public partial class GameServer
	{
		// The master message of type 2 goes to the sender's table: chat or a gift.
		const int TABLE = 2;

		class Table
		{
			public int Id;
			public string Lobby;
			public int[] Seats;
			public bool Playing;
			public int Games;
		}

		List<Table> tables;
		readonly Dictionary<int, string> lobbyOf = new Dictionary<int, string>();

		List<Table> Tables => tables ?? (tables = seed.ToList<object>("tables").Select(t => new Table {
			Id = t.ToInt("id"), Lobby = t.ToString("lobby"), Seats = t.ToList<object>("seats").Select(s => s.ToInt()).ToArray()
		}).ToList());

		Table TableOf(Player p) {
			return Tables.FirstOrDefault(t => t.Seats.Contains(p.Id));
		}

		Dynamic LobbyInfo(string id) {
			return seed.ToList<Dynamic>("lobbies").FirstOrDefault(l => l.ToString("id") == id);
		}

		void Lobby(Player me, int cmd, Dynamic packet) {
			switch (cmd) {
				case GameNetwork.CMD_LOBBY_LIST:
					Send(me.Conn, new Dynamic { { "c", cmd }, { "l", seed.ToList<Dynamic>("lobbies").Select(l => (object)new Dynamic(l) {
						["total"] = players.Values.Count(p => p.Conn != null && lobbyOf.TryGetValue(p.Id, out var at) && at == l.ToString("id"))
					}).ToList() } });
					break;
				case GameNetwork.CMD_JOIN_LOBBY:
					if (LobbyInfo(packet.ToString("lobby")) == null) return;
					lobbyOf[me.Id] = packet.ToString("lobby");
					Send(me.Conn, new Dynamic { { "c", cmd }, { "lobby", lobbyOf[me.Id] } });
					SendTables(me);
					break;
				case GameNetwork.CMD_TABLE_LIST:
					SendTables(me);
					break;
				case GameNetwork.CMD_SITDOWN:
					SitDown(me, packet.ToString("lobby"), packet.ToInt("table"), packet.ToInt("seat"));
					break;
				case GameNetwork.CMD_AVAILABLE_PLAYERS:
					Send(me.Conn, new Dynamic { { "c", cmd }, { "p", players.Values.Where(p => p != me && p.Conn != null && TableOf(p) == null)
						.Select(p => (object)View(me.Id, p)).ToList() } });
					break;
				case GameNetwork.CMD_TABLE_INVITE:
					Player to;
					var table = TableOf(me);
					if (!players.TryGetValue(packet.ToInt("target"), out to) || Rel(to.Id, me.Id) == Calrario.Model.SocialModel.REL_BLOCKED) return;
					Send(to.Conn, new Dynamic {
						{ "c", cmd }, { "id", me.Id }, { "name", me.Name }, { "avatar", me.Avatar },
						{ "bet", LobbyInfo(table?.Lobby)?.ToDynamic("params").ToLong("entry") ?? 0 }, { "loc", table == null ? null : table.Lobby + "/" + table.Id }
					});
					break;
			}
		}

		void SendTables(Player me) {
			string lobby;
			if (!lobbyOf.TryGetValue(me.Id, out lobby)) return;
			Send(me.Conn, new Dynamic { { "c", GameNetwork.CMD_TABLE_LIST }, { "t", Tables.Where(t => t.Lobby == lobby).Select(t => (object)TableView(t)).ToList() } });
		}

		Dynamic TableView(Table t) {
			return new Dynamic { { "id", t.Id }, { "playing", t.Playing }, { "seats", t.Seats.Select(id => id == 0 ? null : (object)new Dynamic {
				{ "id", id }, { "name", players[id].Name }, { "avatar", players[id].Avatar }, { "faceId", players[id].FaceId }
			}).ToList() } };
		}

		// Table -1 opens a new table; an empty seat of the player's lobby is taken, his former seat freed.
		void SitDown(Player me, string lobby, int id, int seat) {
			if (lobby == null || !lobbyOf.TryGetValue(me.Id, out var at) || at != lobby) return;
			var t = id == -1 ? new Table { Id = Tables.Max(x => x.Id) + 1, Lobby = lobby, Seats = new int[4] } : Tables.FirstOrDefault(x => x.Id == id && x.Lobby == lobby);
			if (t == null || seat < 0 || seat >= t.Seats.Length || t.Seats[seat] != 0) return;
			if (id == -1) Tables.Add(t);
			var old = TableOf(me);
			if (old != null) old.Seats[System.Array.IndexOf(old.Seats, me.Id)] = 0;
			t.Seats[seat] = me.Id;
			if (!t.Playing && t.Seats.Count(s => s != 0) > 1) {
				t.Playing = true;
				System.Threading.Tasks.Task.Delay(seed.ToDynamic("game").ToInt("seconds") * 1000).ContinueWith(_ => EndGame(t));
			}
			ToTable(t, new Dynamic { { "c", GameNetwork.CMD_SITDOWN }, { "table", TableView(t) } });
		}

		// A game's end reaches each player seated, with the seats and the winner: the first seat taken
		// wins a table's first game, the next seat taken its next one, and so on; the winner scores
		// the lobby's entry for each other player, the others nothing.
		void EndGame(Table t) {
			lock (gate) {
				t.Playing = false;
				var seats = TableView(t).ToList<object>("seats");
				var taken = Enumerable.Range(0, t.Seats.Length).Where(i => t.Seats[i] != 0).ToList();
				int winner = taken.Count > 0 ? taken[t.Games++ % taken.Count] : -1;
				long entry = LobbyInfo(t.Lobby).ToDynamic("params").ToLong("entry");
				foreach (var i in taken)
					GamePlayed(t.Seats[i], i == winner ? entry * (taken.Count - 1) : 0, seats, winner);
			}
		}

		void ToTable(Table t, Dynamic packet) {
			foreach (var id in t.Seats)
				if (id != 0) Send(players[id].Conn, packet);
		}

		// Chat goes to every player at the sender's table; a gift (to one player or to each seat
		// taken) costs its price from the gift list, when the sender has the money.
		void TableMessage(Player me, Dynamic packet) {
			var t = TableOf(me);
			if (t == null) return;
			if (packet.ContainsKey("chat")) {
				ToTable(t, new Dynamic { { "c", GameNetwork.CMD_TABLE_CHAT }, { "sender", new Dynamic { { "id", me.Id }, { "name", me.Name } } }, { "text", packet.ToString("chat") } });
				return;
			}
			int gift = packet.ContainsKey("gifttable") ? packet.ToInt("gifttable") : packet.ToInt("gift");
			var price = seed.ToList<Dynamic>("gift").FirstOrDefault(g => g.ToInt("id") == gift)?.ToLong("chip");
			long cost = (price ?? 0) * (packet.ContainsKey("gifttable") ? t.Seats.Count(id => id != 0) : 1);
			if (price == null || cost > me.Money) return;
			me.Money -= cost;
			SendMoney(me);
		}
	}
}
