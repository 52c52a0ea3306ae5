using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One real request through proto_cl.ProtoMgr and HttpMgr to an HTTP endpoint of the test's own
	/// on 127.0.0.1; the reply is parsed by ProtoGen and handed to HonorMgr's handler, and its common
	/// part's notification to GameMgr.
	/// </summary>
	[Collection("Engine")]
	public class ProtoMgrTests
	{
		[Fact]
		public void HonorDeckShowReplyReachesHonorMgr()
		{
			int port = GameServer.GameServerHost.FindFreePort();
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			string path = null, body = null;
			Task server = Task.Run(() => {
				HttpListenerContext ctx = listener.GetContext();
				path = ctx.Request.Url.AbsolutePath;
				using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
				// session key, then the common part, the result and an empty popup line
				byte[] reply = Encoding.UTF8.GetBytes("SESS2{\"res_code\":0,\"res_str\":\"\",\"notification\":[{\"present_num\":3,\"unlock_feature_flag\":64,\"pvp_reset\":{}}]}\n{\"deck_honorids\":[11,0,23,5]}\n");
				ctx.Response.StatusCode = 200;
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
				ctx.Response.Close();
			});
			var game = new GameServer.GameServerHost();
			game.Start(GameServer.GameServerHost.FindFreePort());
			try {
				// The game's managers (App, FileLoader, HttpMgr...) wake with the scenes, as in the app.
				Host.Boot.Start(game.ClientSettingsText(), false);
				UnityEngine.EngineLoop.Run(10);

				HttpMgr http = TSingleton<HttpMgr>.instance;
				http.apiUrl = "http://127.0.0.1:" + port + "/api/";
				http.sessKey = "SESS1";
				HonorMgr honor = TSingleton<HonorMgr>.instance;

				honor.HonorDeckShowSend();
				Assert.True(honor.isApiSending);

				// the frame loop: App steps HttpMgr until the reply is handled
				DateTime until = DateTime.UtcNow.AddSeconds(15);
				while (http.isBusy() && DateTime.UtcNow < until) {
					UnityEngine.EngineLoop.Step();
					Thread.Sleep(5);
				}

				Assert.True(server.Wait(TimeSpan.FromSeconds(5)));
				Assert.Equal("/api/HonorDeckShow", path);
				Assert.Equal("SESS1", body);
				Assert.False(honor.isApiSending);
				Assert.Equal(new[] { 11, 0, 23, 5 }, honor.honorDeck.ids);
				Assert.Equal("SESS2", http.sessKey);
				Assert.Equal(0, proto_cl.ProtoMgr.instance.common.res_code);
				// the common part's notification reaches GameMgr (menu locks and badges)
				Assert.Equal(64L, TSingleton<GameMgr>.instance.NotificationInfo.unlock_feature_flag);
				Assert.Equal(3, TSingleton<GameMgr>.instance.NotificationInfo.present_num);
			} finally {
				listener.Stop();
				game.Stop();
				// The engine keeps its objects in static state: the next test starts from none.
				EngineScenes.Clear();
			}
		}
	}
}
