using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
	/// <summary>Team battles, the tower, PvP and the team race: the server stand-in's rules and the battle-server stand-in.</summary>
	public class TeamJobsTests
	{
		static GameServer.ProtocolReply Call(GameServer.GameServerHost s, string method, string req)
		{
			return s.Protocol.Handle(method, (JsonObject)JsonNode.Parse(req));
		}

		static T WithServer<T>(System.Func<GameServer.GameServerHost, T> f)
		{
			var s = new GameServer.GameServerHost();
			s.Start(GameServer.GameServerHost.FindFreePort());
			try { return f(s); }
			finally { s.Stop(); }
		}

		// A boss start spends its BP, and is refused (USER_NOTENOUGH_BP) with nothing spent when the BP is short.
		[Fact]
		public void BossStartSpendsBpOrIsRefused()
		{
			WithServer(s =>
			{
				s.State.User.bp = 1;
				Assert.Equal((int)SV_ERR.USER_NOTENOUGH_BP, Call(s, "TeamBattleSoloStart", "{\"bossid\":102}").ResCode);
				Assert.Equal(1, s.State.User.bp);
				Assert.Equal(0, Call(s, "TeamBattleSoloStart", "{\"bossid\":101}").ResCode);
				Assert.Equal(0, s.State.User.bp);
				return 0;
			});
		}

		// Each floor start spends its item; a floor lost adds a lose mark and keeps the floor; won, it gives the floor's rewards and opens the next floor.
		[Fact]
		public void TowerFloorLostMarksWonOpensNext()
		{
			WithServer(s =>
			{
				int gold = s.State.User.gold;
				Call(s, "TeamBattleSoloStart", "{\"bossid\":201}");
				Assert.Equal(0, (int)Call(s, "TeamBattleSoloEnd", "{\"bossid\":201,\"is_clear\":0}").Body["is_clear"]);
				var show = Call(s, "TowerQuestShow", "{\"towerid\":1}").Body;
				Assert.Equal(1, (int)show["lose_count_now"]);
				Assert.Equal(1, (int)show["floor"]);
				Call(s, "TeamBattleSoloStart", "{\"bossid\":201}");
				Call(s, "TeamBattleSoloEnd", "{\"bossid\":201,\"is_clear\":1}");
				Assert.Equal(2, (int)Call(s, "TowerQuestShow", "{\"towerid\":1}").Body["floor"]);
				Assert.Equal(gold + 300, s.State.User.gold);
				Assert.Equal(1, s.State.User.items.Find(x => x.itemid == 3003).num);
				return 0;
			});
		}

		// The battle server lets into a room only with the token the game server handed out for it.
		[Fact]
		public void BattleServerRefusesAWrongToken()
		{
			string reply = WithServer(s =>
			{
				var sv = Call(s, "TeamBattleMultiRoomCreate", "{\"bossid\":101}").Body["battlesv"];
				using (var c = new TcpClient((string)sv["host"], (int)sv["port"]))
				{
					var w = new StreamWriter(c.GetStream()) { NewLine = "\n" };
					w.Write("RoomEnterRequest{\n100001,5001,,1,wrong-token,x,Android\n}\n");
					w.Flush();
					var r = new StreamReader(c.GetStream());
					return r.ReadLine() + r.ReadLine();
				}
			});
			var result = new RoomEnterRequestResult();
			result.CsvParse(reply.Substring(reply.IndexOf('{') + 1) + "\n");
			Assert.StartsWith("RoomEnterRequestResult{", reply);
			Assert.Equal(-1, result.res_code);
		}
	}
}
