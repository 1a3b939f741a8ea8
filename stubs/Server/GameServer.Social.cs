// Stand-in for the game server's social services: messages by action code, the contact form,
// profile changes and the Facebook friends merge.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Calrario.Model;
using Velleza;

namespace Calrario.Server
{
	public partial class GameServer
	{
		// The master message's profile type: a new nick, or a new avatar paid for with chips; the
		// player hears his own profile back, his friends the change.
		void Master(Player me, Dynamic packet) {
			if (packet.ToInt("t") != (int)message.Profile) return;
			var changed = new Dynamic { { "online", true } };
			if (packet.ContainsKey("name")) changed["name"] = me.Name = packet.ToString("name");
			if (packet.ContainsKey("avatar")) {
				changed["avatar"] = me.Avatar = packet.ToInt("avatar");
				me.Money -= packet.ToLong("chip");
			}
			Send(me.Conn, new Dynamic { { "c", (int)message.MasterMessage }, { "t", (int)message.Profile }, { "name", me.Name }, { "avatar", me.Avatar }, { "money", me.Money } });
			PushToFriends(me, changed);
		}

		// "message": a=mb the thread with fid (now read), nm a new message to fid, dc clears the thread.
		object Messages(Player me, NameValueCollection q) {
			int fid = q["fid"].ToInt();
			var thread = messages.Where(m => m.ToInt("from") == me.Id && m.ToInt("to") == fid || m.ToInt("from") == fid && m.ToInt("to") == me.Id).ToList();
			switch (q["a"]) {
				case MessageModel.ACTION_FETCH:
					var views = thread.Select(m => (object)MessageView(m)).ToList();
					thread.ForEach(m => { if (m.ToInt("to") == me.Id) m["unread"] = false; });
					return views;
				case MessageModel.ACTION_SEND:
					if (Rel(fid, me.Id) == SocialModel.REL_BLOCKED || string.IsNullOrEmpty(q["text"])) return new Dynamic { { "ok", false } };
					AddMessage(me.Id, fid, q["text"]);
					return new Dynamic { { "ok", true } };
				case MessageModel.ACTION_DELETE:
					messages.RemoveAll(thread.Contains);
					return new Dynamic { { "ok", true } };
				default:
					return null;
			}
		}

		Dynamic AddMessage(int from, int to, string text) {
			var m = new Dynamic {
				{ "from", from }, { "to", to }, { "text", text }, { "unread", true }, { "utcdate", DateTime.UtcNow.ToString("o") },
				{ "mid", messages.Select(x => x.ToLong("mid")).DefaultIfEmpty(0).Max() + 1 }
			};
			messages.Add(m);
			return m;
		}

		// A message as MessageModel reads it; 0 is the game's support, the contact thread's other side.
		Dynamic MessageView(Dynamic m) {
			Player sender;
			players.TryGetValue(m.ToInt("from"), out sender);
			var date = DateTime.Parse(m.ToString("utcdate")).ToUniversalTime();
			return new Dynamic {
				{ "mid", m.ToLong("mid") }, { "text", m.ToString("text") }, { "unread", m.ToBool("unread") ? 1 : 0 },
				{ "sender", new Dynamic { { "id", m.ToInt("from") }, { "name", sender?.Name ?? "Calrario" } } },
				{ "utcdate", date.ToString("o") }, { "date", date.ToString("dd.MM.yyyy") }
			};
		}

		// The contact form: the mail and text join the player's contact thread (id 0).
		object Contact(Player me, NameValueCollection q) {
			if (string.IsNullOrEmpty(q["mail"]) || string.IsNullOrEmpty(q["text"])) return new Dynamic { { "ok", false } };
			var m = AddMessage(me.Id, 0, q["text"]);
			m["mail"] = q["mail"];
			m["type"] = q["type"].ToInt();
			return new Dynamic { { "ok", true } };
		}

		// The players with these Facebook ids become the player's friends, unless a block stands between them.
		object MergeFb(Player me, NameValueCollection q) {
			var ids = (q["ids"] ?? "").Split(',');
			var merged = players.Values.Where(p => p != me && p.FaceId != 0 && ids.Contains(p.FaceId.ToString()) && Rel(me.Id, p.Id) != SocialModel.REL_FRIEND
				&& Rel(me.Id, p.Id) != SocialModel.REL_BLOCKED && Rel(p.Id, me.Id) != SocialModel.REL_BLOCKED).ToList();
			foreach (var p in merged) {
				Set(me.Id, p.Id, SocialModel.REL_FRIEND);
				Set(p.Id, me.Id, SocialModel.REL_FRIEND);
				Channel(p.Id, me.Id, View(p.Id, me));
			}
			return new Dynamic { { "count", merged.Count }, { "ids", string.Join(",", merged.Select(p => p.Id)) } };
		}
	}
}
