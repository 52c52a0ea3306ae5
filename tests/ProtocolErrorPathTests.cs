using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using proto;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Failure replies from a test HTTP endpoint on 127.0.0.1, driven through LoginMgr, ProtoMgr, HttpMgr
	/// and ProtoGen's receive methods as the app runs them (the frame loop steps HttpMgr).
	/// </summary>
	[Collection("Engine")]
	public class ProtocolErrorPathTests
	{
		// Boots the game, points HttpMgr at an endpoint that answers once with the given status and
		// body, runs send and steps the frames until HttpMgr is idle again.
		static void Exchange(int status, string reply, Action send)
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
			l.Stop();
			var listener = new HttpListener { Prefixes = { url } };
			listener.Start();
			Task server = Task.Run(() => {
				HttpListenerContext ctx = listener.GetContext();
				byte[] b = Encoding.UTF8.GetBytes(reply);
				ctx.Response.StatusCode = status;
				ctx.Response.Close(b, false);
			});
			var game = new GameServer.GameServerHost();
			game.Start(GameServer.GameServerHost.FindFreePort());
			try {
				Host.Boot.Start(game.ClientSettingsText(), false);
				for (int i = 0; i < 10; i++) UnityEngine.EngineLoop.Step();
				HttpMgr http = TSingleton<HttpMgr>.instance;
				http.apiUrl = url + "api/";
				http.sessKey = "SESS1";
				LoginMgr.instance.clear();
				send();
				DateTime until = DateTime.UtcNow.AddSeconds(10);
				while (http.isBusy() && DateTime.UtcNow < until) {
					UnityEngine.EngineLoop.Step();
					Thread.Sleep(2);
				}
				Assert.False(http.isBusy());
				Assert.True(server.Wait(TimeSpan.FromSeconds(5)));
			} finally {
				listener.Stop();
				game.Stop();
				EngineScenes.Clear();
			}
		}

		// A silent connect whose reply HttpMgr.checkError rejects: a 2xx STATUS other than 200 (the WWW
		// reports no error, only the STATUS header check catches it) becomes HELLO_WORLD; an error reply
		// carrying MULTI_LOGIN passes that code on. Either way no connect is made.
		[Theory]
		[InlineData(202, "{\"res_code\":0,\"res_str\":\"\"}", (int)SV_ERR.HELLO_WORLD)]
		[InlineData(409, "{\"res_code\":-6700,\"res_str\":\"\"}", (int)SV_ERR.MULTI_LOGIN)]
		public void RejectedReplyReachesConnectHandlerAsFailure(int status, string reply, int expected)
		{
			int code = 1;
			Exchange(status, reply, () => {
				proto_cl.ProtoMgr.instance.isSilent = true;
				LoginMgr.instance.connect((ref ConnectReceiveData d, CommonReceiveData c) => code = c.res_code);
			});
			Assert.Equal(expected, code);
			Assert.False(LoginMgr.instance.is_connect);
			Assert.False(LoginMgr.instance.is_busy);
			Assert.Equal("SESS1", TSingleton<HttpMgr>.instance.sessKey);
		}

		// A delivered reply whose common part has a negative res_code: ConnectReceive skips the body,
		// so the handler sees an empty record even though the body line is full, and no connect is made.
		[Fact]
		public void NegativeResCodeInCommonPartLeavesBodyUnread()
		{
			int code = 1; ConnectReceiveData got = null;
			Exchange(200, "SESS2{\"res_code\":-1200,\"res_str\":\"x\"}\n{\"is_user\":1,\"push_option\":{\"enable_flag\":1}," +
				"\"game_option\":{\"enable_flag\":1},\"tutorial_flag\":7,\"bonus\":{}}\n",
				() => LoginMgr.instance.connect((ref ConnectReceiveData d, CommonReceiveData c) => { code = c.res_code; got = d; }));
			Assert.Equal(-1200, code);
			Assert.Equal(0, got.is_user);
			Assert.Equal(0L, got.tutorial_flag);
			Assert.False(LoginMgr.instance.is_connect);
			Assert.Equal("SESS2", TSingleton<HttpMgr>.instance.sessKey);
		}

		// A body that is not the object ConnectReceive expects throws inside the frame's HttpMgr step;
		// App catches it and force-releases HttpMgr (queue dropped, session cleared) so it is not left
		// waiting, and the connect handler is never reached.
		[Fact]
		public void MalformedBodyForceReleasesHttpMgr()
		{
			bool called = false;
			Exchange(200, "SESS2{\"res_code\":0,\"res_str\":\"\"}\n[1,2]\n",
				() => LoginMgr.instance.connect((ref ConnectReceiveData d, CommonReceiveData c) => called = true));
			Assert.False(called);
			Assert.Null(TSingleton<HttpMgr>.instance.sessKey);
		}
	}
}
