// Stand-in for the game's server: players, friendships, blocks and messages kept in memory, seeded
// from a JSON file, served to the client's TCP packets (Codec framing) and HTTP API on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Calrario.Model;
using Calrario.Net;
using Velleza;

namespace Calrario.Server
{
	public partial class GameServer : IDisposable
	{
		class Player
		{
			public int Id, Avatar, Level;
			public long FaceId, Money, Login;
			public string Key, Name, Country;
			public bool Rated, ChatBan;
			public Dynamic Props = new Dynamic();
			public Client Conn;
		}

		class Client
		{
			public TcpClient Tcp;
			public Stream Stream;
			public Codec Reader = new Codec(), Writer = new Codec();
			public Player Player;
		}

		readonly object gate = new object();
		readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
		// rel[a][b]: what b is to a, as SocialModel's REL_* values.
		readonly Dictionary<int, Dictionary<int, int>> rel = new Dictionary<int, Dictionary<int, int>>();
		readonly List<Dynamic> messages = new List<Dynamic>();
		readonly Dynamic seed;
		TcpListener tcp;
		HttpListener http;
		bool stopped;

		public int TcpPort { get; private set; }
		public int HttpPort { get; private set; }
		public string ApiUrl => "http://127.0.0.1:" + HttpPort + "/api/";

		public GameServer(string seedJson) {
			seed = (Dynamic)Json.parse(seedJson);
			foreach (var p in seed.ToList<object>("players"))
				Add(new Player {
					Id = p.ToInt("id"), Key = p.ToString("key"), Name = p.ToString("name"), Avatar = p.ToInt("avatar"),
					FaceId = p.ToLong("faceId"), Level = p.ToInt("level"), Money = p.ToLong("money"),
					Country = p.ToString("country"), Rated = p.ToBool("rated"), ChatBan = p.ToBool("chatban")
				});
			foreach (var r in seed.ToList<List<object>>("relations"))
				Set(r[0].ToInt(), r[1].ToInt(), r[2].ToInt());
			foreach (var m in seed.ToList<object>("messages"))
				messages.Add((Dynamic)m);
		}

		void Add(Player p) {
			players[p.Id] = p;
			rel[p.Id] = new Dictionary<int, int>();
		}

		int Rel(int a, int b) {
			int r;
			return rel.ContainsKey(a) && rel[a].TryGetValue(b, out r) ? r : SocialModel.REL_NOTHING;
		}

		void Set(int a, int b, int r) {
			if (r == SocialModel.REL_NOTHING) rel[a].Remove(b); else rel[a][b] = r;
		}

		public void Start(int tcpPort, int httpPort) {
			tcp = new TcpListener(IPAddress.Loopback, tcpPort);
			tcp.Start();
			TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
			if (httpPort == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			HttpPort = httpPort;
			http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
			http.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			new Thread(HttpLoop) { IsBackground = true }.Start();
			new Thread(KeepAlive) { IsBackground = true }.Start();
		}

		public void Dispose() {
			stopped = true;
			tcp?.Stop();
			http?.Close();
			lock (gate) foreach (var p in players.Values) p.Conn?.Tcp.Close();
		}

		// The client ends a connection that reads nothing for 30 s, so every connection hears from
		// the server (command 0, which the client ignores) at least every 10 s.
		void KeepAlive() {
			while (!stopped) {
				Thread.Sleep(10000);
				lock (gate) foreach (var p in players.Values) Send(p.Conn, new Dynamic { { "c", 0 } });
			}
		}

		void AcceptLoop() {
			try {
				while (!stopped) {
					var c = new Client { Tcp = tcp.AcceptTcpClient() };
					c.Stream = c.Tcp.GetStream();
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			} catch (Exception) { }
		}

		// Packets: a 2-byte big-endian size, then one Codec-encoded object whose "c" is the command.
		void Serve(Client c) {
			var input = new ByteArray(64 * 1024);
			try {
				while (true) {
					input.EnsureCapacity(4096);
					int read = c.Stream.Read(input.Buffer, input.Length, input.Capacity - input.Length);
					if (read <= 0) break;
					input.Length += read;
					while (input.Available >= 2) {
						int size = (input.Buffer[input.Position] << 8) | input.Buffer[input.Position + 1];
						if (input.Available < size + 2) break;
						input.Position += 2;
						int end = input.Position + size;
						var packet = c.Reader.decode(input) as Dynamic;
						input.Position = end;
						if (packet != null) lock (gate) Handle(c, packet);
					}
					Array.Copy(input.Buffer, input.Position, input.Buffer, 0, input.Available);
					input.Length = input.Available;
					input.Position = 0;
				}
			} catch (Exception) { }
			lock (gate) {
				var p = c.Player;
				if (p != null && p.Conn == c) {
					p.Conn = null;
					p.Login = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					PushToFriends(p, new Dynamic { { "online", false }, { "login", p.Login } });
				}
			}
			c.Tcp.Close();
		}

		void Send(Client c, Dynamic packet) {
			if (c == null) return;
			try {
				lock (c) {
					var bytes = c.Writer.encode(packet);
					c.Stream.Write(bytes.Buffer, 0, bytes.Length);
					ByteArray.Release(bytes);
				}
			} catch (Exception) { }
		}

		void Handle(Client c, Dynamic packet) {
			int cmd = packet.ToInt("c");
			if (cmd == GameNetwork.CMD_LOGIN && !packet.ContainsKey("t")) {
				Login(c, packet.ToString("key"));
				return;
			}
			var me = c.Player;
			if (me == null) return;
			if (cmd == (int)message.MasterMessage && packet.ToInt("t") == TABLE) TableMessage(me, packet);
			switch (cmd) {
				case GameNetwork.CMD_LOBBY_LIST: Lobby(me, cmd, packet); break;
				case GameNetwork.CMD_JOIN_LOBBY: Lobby(me, cmd, packet); break;
				case GameNetwork.CMD_TABLE_LIST: Lobby(me, cmd, packet); break;
				case GameNetwork.CMD_SITDOWN: Lobby(me, cmd, packet); break;
				case GameNetwork.CMD_AVAILABLE_PLAYERS: Lobby(me, cmd, packet); break;
				case GameNetwork.CMD_TABLE_INVITE: Lobby(me, cmd, packet); break;
				case SocialNetwork.CMD_FRIENDLIST:
					Send(c, new Dynamic { { "c", SocialNetwork.CMD_FRIENDLIST }, { "f", Friends(me.Id) } });
					Send(c, new Dynamic { { "c", SocialNetwork.CMD_BLOCKED_FRIENDLIST }, { "bf", Blocked(me.Id).Select(id => (object)View(me.Id, players[id])).ToList() } });
					break;
				case SocialNetwork.CMD_CHANNEL_PROPERTY:
					if (packet.ToString("s") == "f/" + me.Id) {
						var props = packet.ToDynamic("p") ?? new Dynamic();
						me.Props.AddAll(props);
						PushToFriends(me, new Dynamic(props) { ["online"] = true });
					}
					break;
				case SocialNetwork.CMD_UPDATEFRIENDSHIP:
					Friendship(me, packet.ToInt("target"), packet.ToInt("op"));
					break;
				case SocialNetwork.CMD_MSG:
					Target(me, packet);
					break;
				case GameNetwork.CMD_PLAYER_EVENT: PlayerEvent(me, packet); break;
				case (int)message.MasterMessage: Master(me, packet); break;
			}
		}

		void Login(Client c, string key) {
			var p = players.Values.FirstOrDefault(x => x.Key == key);
			bool created = p == null;
			if (p == null) {
				p = new Player { Id = players.Keys.DefaultIfEmpty(0).Max() + 1, Key = key, Level = 1, Money = 1000 };
				p.Name = "Guest" + p.Id;
				Add(p);
			}
			p.Conn?.Tcp.Close();
			p.Conn = c;
			c.Player = p;
			p.Props = new Dynamic();
			Send(c, new Dynamic {
				{ "c", GameNetwork.CMD_LOGIN }, { "id", p.Id }, { "name", p.Name }, { "avatar", p.Avatar },
				{ "level", p.Level }, { "money", p.Money }, { "new", created }, { "chatban", p.ChatBan }
			});
			PushToFriends(p, new Dynamic { { "online", true } });
			LoginRewards(p);
		}

		// A player as another one sees him: FriendModel's keys.
		Dynamic View(int viewer, Player p) {
			var d = new Dynamic {
				{ "id", p.Id }, { "name", p.Name }, { "avatar", p.Avatar }, { "faceId", p.FaceId }, { "level", p.Level },
				{ "money", p.Money }, { "country", p.Country }, { "rel", Rel(viewer, p.Id) },
				{ "online", p.Conn != null }, { "login", p.Login }
			};
			if (p.Props["loc"] != null) d["loc"] = p.Props["loc"];
			int unread = messages.Count(m => m.ToInt("from") == p.Id && m.ToInt("to") == viewer && m.ToBool("unread"));
			if (unread > 0) d["unreadcount"] = unread;
			return d;
		}

		List<object> Friends(int id) {
			return rel[id].Where(r => r.Value != SocialModel.REL_BLOCKED).Select(r => (object)View(id, players[r.Key])).ToList();
		}

		List<int> Blocked(int id) {
			return rel[id].Where(r => r.Value == SocialModel.REL_BLOCKED).Select(r => r.Key).ToList();
		}

		void Channel(int to, int about, Dynamic props) {
			Player p;
			if (players.TryGetValue(to, out p))
				Send(p.Conn, new Dynamic { { "c", SocialNetwork.CMD_CHANNEL_PROPERTY }, { "s", "f/" + about }, { "p", props } });
		}

		void PushToFriends(Player p, Dynamic props) {
			foreach (var r in rel[p.Id].Where(r => r.Value != SocialModel.REL_BLOCKED))
				if (Rel(r.Key, p.Id) != SocialModel.REL_BLOCKED) Channel(r.Key, p.Id, props);
		}

		void Friendship(Player me, int target, int op) {
			if (!players.ContainsKey(target) || target == me.Id) return;
			int a = me.Id, mine = Rel(a, target), theirs = Rel(target, a);
			switch (op) {
				case SocialNetwork.OP_ADD_FRIEND:
					if (theirs == SocialModel.REL_BLOCKED) return;
					bool mutual = mine == SocialModel.REL_REQUESTED || mine == SocialModel.REL_FRIEND;
					Set(a, target, mutual ? SocialModel.REL_FRIEND : SocialModel.REL_PENDING);
					Set(target, a, mutual ? SocialModel.REL_FRIEND : SocialModel.REL_REQUESTED);
					break;
				case SocialNetwork.OP_ACCEPT_FRIENDREQUEST:
					if (mine != SocialModel.REL_REQUESTED) return;
					Set(a, target, SocialModel.REL_FRIEND);
					Set(target, a, SocialModel.REL_FRIEND);
					break;
				case SocialNetwork.OP_DENY_FRIENDREQUEST:
				case SocialNetwork.OP_REMOVE_FRIEND:
				case SocialNetwork.OP_BLOCK_PLAYER:
					if (mine == SocialModel.REL_BLOCKED && op != SocialNetwork.OP_BLOCK_PLAYER) return;
					Set(a, target, op == SocialNetwork.OP_BLOCK_PLAYER ? SocialModel.REL_BLOCKED : SocialModel.REL_NOTHING);
					if (theirs != SocialModel.REL_BLOCKED) Set(target, a, SocialModel.REL_NOTHING);
					if (theirs != SocialModel.REL_NOTHING && theirs != SocialModel.REL_BLOCKED) Channel(target, a, null);
					return;
				case SocialNetwork.OP_UNBLOCK_PLAYER:
					if (mine == SocialModel.REL_BLOCKED) Set(a, target, SocialModel.REL_NOTHING);
					return;
				default:
					return;
			}
			Channel(target, a, View(target, me));
			Channel(a, target, View(a, players[target]));
		}

		// CMD_MSG: either a new-message notice ("op", "target") or properties for one channel ("s", "p"),
		// told as the sender's, who is online.
		void Target(Player me, Dynamic packet) {
			if (packet.ContainsKey("s")) {
				var parts = packet.ToString("s").Split('/');
				int to;
				if (parts.Length == 2 && int.TryParse(parts[1], out to) && Rel(to, me.Id) != SocialModel.REL_BLOCKED)
					Channel(to, me.Id, new Dynamic(packet.ToDynamic("p") ?? new Dynamic()) { ["online"] = true });
			} else if (packet.ToInt("op") == SocialNetwork.OP_NEWMESSAGE && Rel(packet.ToInt("target"), me.Id) != SocialModel.REL_BLOCKED) {
				int to = packet.ToInt("target");
				int unread = messages.Count(m => m.ToInt("from") == me.Id && m.ToInt("to") == to && m.ToBool("unread"));
				Channel(to, me.Id, new Dynamic { { "unreadcount", unread }, { "online", true } });
			}
		}

		void HttpLoop() {
			while (!stopped) {
				HttpListenerContext ctx;
				try {
					ctx = http.GetContext();
				} catch (Exception) {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
			}
		}

		// The API: GET {ApiUrl}<name>?pid=<player id>[&...], answered with JSON.
		void Answer(HttpListenerContext ctx) {
			object result;
			int status = 200;
			lock (gate) {
				var q = ctx.Request.QueryString;
				Player me;
				players.TryGetValue(q["pid"].ToInt(), out me);
				result = me == null ? null : Api(ctx.Request.Url.AbsolutePath.Replace("/api/", ""), me, q);
			}
			if (result == null) status = 404;
			var body = Encoding.UTF8.GetBytes(result == null ? "null" : Json.stringify(result));
			try {
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			} catch (Exception) { }
		}

		object Api(string name, Player me, System.Collections.Specialized.NameValueCollection q) {
			switch (name) {
				case "blocked":
					return Blocked(me.Id);
				case "ask2rate":
					return new Dynamic { { "isRated", me.Rated } };
				case "rate":
					me.Rated = true;
					return new Dynamic { { "isRated", true } };
				case "leaguelist": return LeagueList(me, q["v"].ToInt());
				case "leaderboard": return Leaderboard();
				case "message": return Messages(me, q);
				case "contact": return Contact(me, q);
				case "mergefb": return MergeFb(me, q);
				default:
					return seed[name];
			}
		}
	}
}
