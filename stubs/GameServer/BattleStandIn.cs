// Stand-in for the server-side battle engine behind LibbattleTeamBattle/LibbattlePvp/LibbattleParam: keeps both sides' HP and answers each battle command with result lines ("cmd,arg,...") until one side falls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class BattleStandIn
	{
		readonly JsonObject m_def;
		readonly Dictionary<int, string> m_api = new Dictionary<int, string>();
		int m_userHp, m_enemyHp, m_turn;
		bool m_over;

		public BattleStandIn(GameState state)
		{
			m_def = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(state.DataDir, "battle.json")));
			foreach (var kv in m_def["api"].AsObject()) m_api[(int)kv.Value] = kv.Key;
			Begin();
		}

		int Def(string k) { return (int)m_def[k]; }
		int Cmd(string name) { return (int)m_def["result_cmd"][name]; }

		/// <summary>The enemy side's attack in this battle: battle.json's, or the online PvP rival's.</summary>
		public int EnemyAttack { get; set; }

		/// <summary>A new battle: both sides at full HP.</summary>
		public void Begin()
		{
			EnemyAttack = Def("enemy_attack");
			m_userHp = Def("user_hp");
			m_enemyHp = Def("enemy_hp");
			m_turn = 1;
			m_over = false;
		}

		/// <summary>LibbattleTeamBattle / LibbattlePvp: cmd holds lines "count,api,args...".</summary>
		public ProtocolReply Command(JsonObject req)
		{
			var node = req["cmd"];
			string cmd = node == null ? "" : node.ToString();
			var sb = new StringBuilder();
			foreach (var line in cmd.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var f = line.Split(',');
				int api;
				if (f.Length < 2 || !int.TryParse(f[1], out api)) return ProtocolReply.Error(-1, "bad battle command: " + line);
				string name;
				if (!m_api.TryGetValue(api, out name)) return ProtocolReply.Error(-1, "battle command not served by the stand-in: " + api);
				Run(name, sb);
			}
			return ProtocolReply.Ok(new JsonObject { ["disappear_cache"] = 0, ["result_cmd"] = sb.ToString() });
		}

		/// <summary>LibbattleParam (skill info and parameter look-ups): nothing is computed for them.</summary>
		public ProtocolReply Param(JsonObject req)
		{
			return ProtocolReply.Ok(new JsonObject { ["result_cmd"] = "" });
		}

		/// <summary>The battle's end is reached; the user won it.</summary>
		public bool Over { get { return m_over; } }
		public bool UserWon { get { return m_over && m_enemyHp == 0; } }

		/// <summary>The number of a battle command (BATTLE_PROTO_API) by its name.</summary>
		public int Api(string name) { return m_api.First(kv => kv.Value == name).Key; }

		/// <summary>Runs one command by name and answers its result lines (a battle played out on the server, as PvpStart2 carries it).</summary>
		public string Play(string api)
		{
			var sb = new StringBuilder();
			Run(api, sb);
			return sb.ToString();
		}

		/// <summary>A member's card play passed (CARD_PASS), as a battle played out on the server carries it.</summary>
		public string Pass(int member)
		{
			var sb = new StringBuilder();
			Line(sb, "CARD_PASS", member, 0);
			return sb.ToString();
		}

		void Line(StringBuilder sb, string cmd, params int[] args)
		{
			sb.Append(Cmd(cmd));
			foreach (var a in args) sb.Append(',').Append(a);
			sb.Append('\n');
		}

		void Hp(StringBuilder sb)
		{
			Line(sb, "HP", Def("user_member"), Def("user_hp"), m_userHp, 0);
			Line(sb, "HP", Def("enemy_member"), Def("enemy_hp"), m_enemyHp, 0);
		}

		void Run(string api, StringBuilder sb)
		{
			switch (api)
			{
				case "SOLO_INIT": case "STORY_INIT": case "TUTORIAL_INIT": case "PVP_INIT":
					Begin(); Hp(sb); break;
				case "ENEMY_INIT": case "COMEBACK": case "CONTINUE_DATA_GET":
					Hp(sb); if (api == "COMEBACK") Line(sb, "TURN", m_turn, 0); break;
				case "START":
					Line(sb, "TURN", m_turn, 0); break;
				case "USER_CARD_PLAY": case "PVP_USER_CARD_PLAY": case "USER_ATTACK": case "PVP_USER_ATTACK": case "USER_PHASE": case "PVP_USER_PHASE":
					if (m_over) break;
					if (api.EndsWith("ATTACK", StringComparison.Ordinal) || api.EndsWith("CARD_PLAY", StringComparison.Ordinal))
						m_enemyHp = Math.Max(0, m_enemyHp - Def("user_attack"));
					Hp(sb);
					// The fallen rival is over (GAME_OVER) before the end, as an online PvP battle waits for it.
					if (m_enemyHp == 0) { m_over = true; Line(sb, "GAME_OVER", Def("enemy_member")); Line(sb, "END", (int)m_def["end"]["USER_WIN"]); }
					break;
				case "CPU_CARD_PLAY": case "PVP_CPU_CARD_PLAY": case "ENEMY_PHASE":
					if (m_over) break;
					m_userHp = Math.Max(0, m_userHp - EnemyAttack);
					Hp(sb);
					if (m_userHp == 0) { m_over = true; Line(sb, "GAME_OVER", Def("user_member")); Line(sb, "END", (int)m_def["end"]["ENEMY_WIN"]); }
					break;
				case "TURN_PHASE": case "PVP_TURN_PHASE":
					if (!m_over) { m_turn++; Line(sb, "TURN", m_turn, 0); }
					break;
				case "CONTINUE":
					m_userHp = Def("user_hp"); m_over = false; Hp(sb); break;
				case "GAMEOVER": case "PVP_MEMBER_GAMEOVER":
					m_over = true; Line(sb, "END", (int)m_def["end"]["ENEMY_WIN"]); break;
			}
		}
	}
}
