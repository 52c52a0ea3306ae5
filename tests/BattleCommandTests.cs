using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using battle;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A solo-online battle in the web mode: BattlePluginImplWeb (what BattlePlugin makes) numbers the
	/// commands, WebCommandQueue sends them one at a time as LibbattleTeamBattle through ProtoMgr and
	/// HttpMgr to the server stand-in, and each reply's result lines reach the command's callback,
	/// until the server ends the battle.
	/// </summary>
	[Collection("Engine")]
	public class BattleCommandTests
	{
		[Fact]
		public void WebBattleCommandsRunOnServerUntilTheBattleEnds()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			var impl = new BattlePluginImplWeb();
			try {
				Host.Boot.Start(server.ClientSettingsText(), false);
				for (int i = 0; i < 10; i++) UnityEngine.EngineLoop.Step();

				// the login reply gives the session key and the API URL, as LoginMgr takes them
				JsonObject login;
				using (var client = new HttpClient()) {
					var res = client.PostAsync(server.BaseUrl + "login", new StringContent("{\"uuid\":\"battle-test\"}", Encoding.UTF8)).Result;
					login = (JsonObject)JsonNode.Parse(res.Content.ReadAsStringAsync().Result);
				}
				HttpMgr http = TSingleton<HttpMgr>.instance;
				http.apiUrl = (string)login["api_url"];
				http.sessKey = (string)login["sess_key"];

				// a solo team battle the server started as online: web mode for NORMAL battles
				TSingleton<TeamBtMgr>.instance.Initialize(TeamBtMgr.PLAY_MODE.SOLO);
				typeof(TeamBtMgr).GetProperty("msoloStart").SetValue(TSingleton<TeamBtMgr>.instance,
					new proto.TeamBattleSoloStartReceiveData { is_solo_online = 1 });
				Assert.True(BattlePlugin.IsEnableWeb(BATTLE5_MODE.NORMAL));

				// Init also starts the native battle engine (battle5-android), which the web impl keeps for skill look-ups
				impl.Init(BATTLE5_MODE.NORMAL, 0, 0);
				var results = new List<string[]>();
				Action<string> keep = r => results.Add(BattlePlugin.ConvertString2ResultList(r) ?? new string[0]);
				impl.InitBattle(BATTLE5_MODE.NORMAL, keep);
				impl.InitEnemy(keep);
				for (int i = 0; i < 3; i++) {
					impl.UserAttack(keep);
					impl.TurnPhase(keep);
				}
				bool done = false;
				impl.SetCallbackFinishAll(() => done = true);

				DateTime until = DateTime.UtcNow.AddSeconds(10);
				while (!done && DateTime.UtcNow < until) {
					UnityEngine.EngineLoop.Step();
					System.Threading.Thread.Sleep(1);
				}

				Assert.True(done);
				Assert.Equal(8, results.Count);
				impl.Final();
			} finally {
				// a failed run must not leave the shared protocol object waiting on a battle reply
				proto_cl.ProtoMgr.inb.responseCallback = null;
				TSingleton<TeamBtMgr>.delete();
				server.Stop();
				EngineScenes.Clear();
			}
		}
	}
}
