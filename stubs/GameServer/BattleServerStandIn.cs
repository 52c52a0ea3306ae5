// Stand-in for the game's battle server (rooms of team battles, online PvP and the team race, spoken to by BattlesvClient/PvPsvClient through TbpClient): a TCP server on 127.0.0.1 that fills the one user's room with the partners, counts down and plays its battle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Frames are text: a line "Method{", the csv lines, a line "}". A room is made or entered with the pass that the
	/// game server handed out (RoomCreateRequest/RoomEnterRequest); the partners of data/team.json fill it as CPU
	/// members; a countdown request (or a race/PvP entry, or an entered room's owner) counts down and starts the battle,
	/// which the battle stand-in plays on each of the client's steps until one side falls; then GameClose.
	/// </summary>
	/// <summary>The kind of room a pass was handed out for: its frames' layouts differ (PvPsvProtocol, TeamRaceMsgParsers).</summary>
	public enum RoomKind { Team, PvP, Race }

	public class BattleServerStandIn
	{
		const int MEMBER_USER1 = 1;
		internal const int ROOM_MEMBER_MAX = 4;	// Const.TEAMBATTLE_ROOM_MEMBER_MAX
		readonly GameState S;
		readonly BattleStandIn m_battle;
		readonly Dictionary<long, bool> m_won = new Dictionary<long, bool>();
		readonly object m_lock = new object();
		TcpListener m_listener;
		Thread m_thread;
		long m_roomid;
		RoomKind m_kind;
		Deck[] m_decks;

		public BattleServerStandIn(GameState state)
		{
			S = state;
			m_battle = new BattleStandIn(state);
		}

		public int Port { get; private set; }

		public void Start()
		{
			m_listener = new TcpListener(IPAddress.Loopback, 0);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_thread = new Thread(Loop) { IsBackground = true, Name = "BattleServer" };
			m_thread.Start();
		}

		public void Stop()
		{
			var l = m_listener;
			m_listener = null;
			if (l != null) l.Stop();
			if (m_thread != null) { m_thread.Join(2000); m_thread = null; }
		}

		/// <summary>
		/// The battle server's address and a pass for this room (BattleSvInfo of the room, PvP and race replies).
		/// A matched room (PvP, race) counts down as soon as its screen is ready; a team room when its owner asks.
		/// The user's decks are the room's deck (a PvP room's: one an arthur type).
		/// </summary>
		public JsonObject Pass(long roomid, int userid, RoomKind kind, params Deck[] decks)
		{
			lock (m_lock) { m_roomid = roomid; m_kind = kind; m_decks = decks; }
			return new JsonObject
			{
				["host"] = GameServerHost.Host, ["port"] = Port, ["nginx_host"] = GameServerHost.Host, ["nginx_port"] = Port,
				["auth_token"] = roomid + "-" + userid, ["signature"] = "room" + roomid,
			};
		}

		/// <summary>Whether the user's side won the battle of this room (false while it is not over).</summary>
		public bool Won(long roomid)
		{
			lock (m_lock) { bool w; return m_won.TryGetValue(roomid, out w) && w; }
		}

		void Loop()
		{
			var l = m_listener;
			while (l != null)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); }
				catch (SocketException) { break; }
				catch (ObjectDisposedException) { break; }
				catch (InvalidOperationException) { break; }
				var t = new Thread(() => Serve(c)) { IsBackground = true, Name = "BattleServerClient" };
				t.Start();
			}
		}

		void Serve(TcpClient c)
		{
			using (c)
			using (var stream = c.GetStream())
			using (var reader = new StreamReader(stream, new UTF8Encoding(false)))
			using (var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" })
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						if (!line.EndsWith("{", StringComparison.Ordinal)) continue;
						string method = line.Substring(0, line.Length - 1);
						var csv = new List<string>();
						while ((line = reader.ReadLine()) != null && line != "}") csv.Add(line);
						Console.WriteLine("BattleServer: " + method);
						lock (writer)
						{
							m_writer = writer;
							foreach (var reply in Answer(method, string.Join(",", csv).Split(',')))
								Write(writer, reply);
							writer.Flush();
						}
						if (m_closed) return;
					}
				}
				catch (IOException) { }
				catch (ObjectDisposedException) { }
				finally { lock (writer) if (m_writer == writer) { Later(null); m_writer = null; } }
			}
		}

		static void Write(StreamWriter writer, KeyValuePair<string, string> frame)
		{
			writer.Write(frame.Key + "{\n" + (frame.Value.Length > 0 ? frame.Value + "\n" : "") + "}\n");
		}

		StreamWriter m_writer;	// the connection's, while it is open
		Timer m_later;

		/// <summary>Sends the frame on this connection after the seconds, unless the room is left (or the connection closed) first; null: none.</summary>
		void Later(KeyValuePair<string, string>? frame, int sec = 0)
		{
			if (m_later != null) m_later.Dispose();
			m_later = null;
			var writer = m_writer;
			if (frame == null || writer == null) return;
			m_later = new Timer(_ =>
			{
				lock (writer)
				{
					if (m_writer != writer) return;
					try { Write(writer, frame.Value); writer.Flush(); }
					catch (IOException) { }
					catch (ObjectDisposedException) { }
				}
			}, null, sec * 1000, Timeout.Infinite);
		}

		bool m_closed;
		bool m_counted;
		bool m_entered;

		/// <summary>
		/// RoomCountdownStart (its milliseconds), then RoomCountdownFinish: one battle (a race's has its gimmick and clear
		/// points first). A race's finish follows once its seconds have run (team.json's race countdown_sec).
		/// </summary>
		void Countdown(List<KeyValuePair<string, string>> o, RoomKind kind, int boss)
		{
			m_counted = true;
			int sec = kind == RoomKind.Race ? (int)S.TeamMaster["race"]["countdown_sec"] : 0;
			o.Add(Frame("RoomCountdownStart", sec * 1000));
			if (kind == RoomKind.Race) Later(Frame("RoomCountdownFinish", 1, 0, 0, boss, 0, 0), sec);
			else o.Add(Frame("RoomCountdownFinish", 1, boss, 0, 0, "", 0, ""));
		}

		static KeyValuePair<string, string> Frame(string method, params object[] fields)
		{
			return new KeyValuePair<string, string>(method, fields.Length == 0 ? "" : string.Join(",", fields));
		}

		/// <summary>The frames that answer one of the client's frames.</summary>
		List<KeyValuePair<string, string>> Answer(string method, string[] f)
		{
			var o = new List<KeyValuePair<string, string>>();
			long roomid;
			RoomKind kind;
			Deck[] decks;
			lock (m_lock) { roomid = m_roomid; kind = m_kind; decks = m_decks; }
			var boss = S.Team.playing_bossid;
			switch (method)
			{
				case "Ping":
					o.Add(Frame("Pong"));
					break;
				case "RoomCreateRequest":
				case "RoomEnterRequest":
					m_closed = false;
					m_entered = method == "RoomEnterRequest";
					// The auth token handed out for the room must be among the request's fields.
					if (!f.Contains(roomid + "-" + S.User.userid))
					{
						o.Add(Frame(method + "Result", -1, "auth token not valid"));
						break;
					}
					// A PvP room is matched at once: the matching window is told the rival is found.
					if (kind == RoomKind.PvP) o.AddRange(new[] { Frame(method + "Result", 0, "", roomid, MEMBER_USER1, 1, "cb" + roomid), Frame("MatchingProgress", 100, "matched") });
					// The one user starts the room he made: the partners are CPU members, so one player is enough to count down.
					// A room entered (found by the search) is the first partner's (member 2), who starts it once the user is in.
					else o.Add(Frame(method + "Result", 0, "", roomid, boss, m_entered ? MEMBER_USER1 + 1 : MEMBER_USER1, 1, "cb" + roomid, 1));
					Members(o, kind, roomid, decks);
					m_counted = false;
					break;
				case "RoomLoadingFinish":
					// The room's screen is ready: a matched room (PvP, race) is full, so it counts down once; so does an entered room's owner.
					if ((kind != RoomKind.Team || m_entered) && !m_counted) Countdown(o, kind, boss);
					break;
				case "RoomCountdownStartRequest":
					o.Add(Frame("RoomCountdownStartRequestRes", 1));
					Countdown(o, kind, boss);
					break;
				case "Chat":
					if (kind == RoomKind.Race) o.Add(Frame("MemberChat", roomid, MEMBER_USER1, f.Length > 0 ? f[0] : "0"));
					else o.Add(Frame("MemberChat", MEMBER_USER1, f.Length > 0 ? f[0] : "0"));
					break;
				case "LoadingFinish":
					m_battle.Begin();
					string start = m_battle.Play("SOLO_INIT") + m_battle.Play("START");
					// The online PvP rival hits with its own attack (team.json's pvp enemy atkp).
					if (kind == RoomKind.PvP) m_battle.EnemyAttack = (int)S.TeamMaster["pvp"]["enemy"]["atkp"];
					o.Add(Frame("ApiGameStart", 0, start.TrimEnd('\n')));
					break;
				case "GameStartFinish":
				case "GameNextFinish":
				case "UserAttackFinish":
				case "CardPlay":
				case "CardPlayTimeup":
				case "TurnPhaseFinish":
				case "CardPlayFinish":
					if (m_battle.Over) break;
					o.Add(Frame("ApiUserAttack", m_battle.Play("USER_ATTACK").TrimEnd('\n')));
					if (!m_battle.Over) o.Add(Frame("ApiEnemyPhase", m_battle.Play("ENEMY_PHASE").TrimEnd('\n')));
					if (!m_battle.Over) o.Add(Frame("ApiTurnPhase", m_battle.Play("TURN_PHASE").TrimEnd('\n')));
					if (m_battle.Over)
					{
						lock (m_lock) m_won[roomid] = m_battle.UserWon;
						// ApiGameEnd carries result commands: the END command (2) with the end type.
						o.Add(Frame("ApiGameEnd", 2, m_battle.UserWon ? 1 : 2));
						o.Add(Frame("GameClose", m_battle.UserWon ? 1 : 2));
						m_closed = true;
					}
					break;
				case "Retire":
					// A PvP battle given up is lost; its result is then sent to the game server.
					if (kind != RoomKind.PvP) break;
					lock (m_lock) m_won[roomid] = false;
					o.Add(Frame("RetireResult", 0));
					break;
				case "RoomLeaveRequest":
					Later(null);
					o.Add(Frame("RoomDelete", roomid));
					break;
			}
			return o;
		}

		/// <summary>
		/// A RoomMember per member: in a team or race room the user and the partners who fill it (CPU members); in a PvP
		/// room the user's four arthurs against the rival's. A race member has its room first; a PvP member ends with its
		/// first arthur type and PvP rank (the rival's team.json's, which the game shows as sent: BattleDirectionPvPOnline.cs:72). The user's values are his deck's (an arthur type without one: 0, as the game reads
		/// an empty member), the others' team.json's.
		/// </summary>
		void Members(List<KeyValuePair<string, string>> o, RoomKind kind, long roomid, Deck[] decks)
		{
			var leader = S.LeaderCard();
			if (kind == RoomKind.PvP)
			{
				var e = S.TeamMaster["pvp"]["enemy"];
				for (int t = 1; t <= 4; t++)
				{
					o.Add(Frame("RoomMember", Fields(t, S.User.userid, S.User.lv, t, decks[t - 1] != null ? S.DeckValues(decks[t - 1]) : new int[5], 0, S.User.name, leader != null ? leader.cardid : 0, leader != null ? leader.lv : 0).Concat(new object[] { t, 1 }).ToArray()));
					o.Add(Frame("RoomMember", Fields(t + 4, (int)e["userid"], (int)e["lv"], t, Values(e, t), 1, (string)e["name"], (int)e["deck"][0]).Concat(new object[] { t, (int)e["pvp_rank"] }).ToArray()));
				}
				return;
			}
			var prefix = kind == RoomKind.Race ? new object[] { roomid } : new object[0];
			o.Add(Frame("RoomMember", prefix.Concat(Fields(MEMBER_USER1, S.User.userid, S.User.lv, S.User.active_arthur_type, S.DeckValues(decks[0]), 0, S.User.name, leader != null ? leader.cardid : 0, leader != null ? leader.lv : 0)).ToArray()));
			int m = MEMBER_USER1;
			foreach (var p in S.TeamMaster["partners"].AsArray().Take(ROOM_MEMBER_MAX - 1))
				o.Add(Frame("RoomMember", prefix.Concat(Fields(++m, (int)p["userid"], (int)p["lv"], (int)p["arthur_type"], Values(p, (int)p["job_type"]), 1, (string)p["name"], (int)p["deck"][0])).ToArray()));
		}

		/// <summary>A partner's or the rival's job (a rival arthur's is its arthur type, as the game sets a deck's), and hp, atkp, intp and mndp (team.json).</summary>
		static int[] Values(JsonNode p, int job) { return new[] { job }.Concat(new[] { "hp", "atkp", "intp", "mndp" }.Select(k => (int)p[k])).ToArray(); }

		/// <summary>A member's fields: type, userid, lv, arthur type, job, hp, atk, int, mnd (values), is_cpu, name, leader card, its fame and lv (the user's card's; 1 a partner's, as its deck's cards), deck rank, loading, first matching, costume, seven parts.</summary>
		static object[] Fields(int type, int userid, int lv, int arthur, int[] values, int cpu, string name, int leader, int leaderLv = 1)
		{
			return new object[] { type, userid, lv, arthur }.Concat(values.Cast<object>()).Concat(new object[] { cpu, name, leader, 0, leaderLv, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 }).ToArray();
		}
	}
}
