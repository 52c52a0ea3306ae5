// Stand-in for the game's server (login and protocol API): an HTTP server on 127.0.0.1 that frames its replies the way HttpMgr and ProtoGen read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Login requests (login / auth_check / share_code_verify / auth_select, the roots named in settings.cfg) get one JSON object.
	/// Protocol requests go to api_url + method: the body is the session key followed by the request JSON; the reply is the
	/// session key followed by three lines: common JSON, result JSON, popup JSON (empty).
	/// </summary>
	public class GameServerHost
	{
		/// <summary>The setting the start and the tests share.</summary>
		public const string PortVariable = "GAME_SERVER_PORT";
		public const int DefaultPort = 18880;
		public const string Host = "127.0.0.1";

		static readonly JsonSerializerOptions WriteOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		HttpListener m_listener;
		Thread m_thread;
		readonly object m_lock = new object();
		readonly string m_dataDir;

		public GameState State { get; private set; }
		/// <summary>Each request served, as printed: "api/HomeShow -> 200".</summary>
		public readonly List<string> Served = new List<string>();
		public ProtocolHandlers Protocol { get; private set; }
		public int Port { get; private set; }
		public string SessionKey { get; private set; }
		public string BaseUrl { get { return "http://" + Host + ":" + Port + "/"; } }
		public string ApiUrl { get { return BaseUrl + "api/"; } }

		public GameServerHost(string dataDir = null)
		{
			m_dataDir = dataDir ?? GameState.DefaultDataDir;
		}

		/// <summary>Port from GAME_SERVER_PORT, or the default.</summary>
		public static int PortFromEnvironment()
		{
			int port;
			string v = Environment.GetEnvironmentVariable(PortVariable);
			return (!string.IsNullOrEmpty(v) && int.TryParse(v, out port)) ? port : DefaultPort;
		}

		/// <summary>A port on 127.0.0.1 that nothing listens on now (for tests that run the server in-process).</summary>
		public static int FindFreePort()
		{
			var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Start(int port)
		{
			State = new GameState(m_dataDir);
			Protocol = new ProtocolHandlers(State);
			Port = port;
			SessionKey = string.Empty;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(BaseUrl);
			m_listener.Start();
			m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
		}

		public void Stop()
		{
			var l = m_listener;
			m_listener = null;
			if (l != null)
			{
				try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
			}
			if (m_thread != null) { m_thread.Join(2000); m_thread = null; }
			if (Protocol != null) Protocol.BattleServer.Stop();
		}

		void Loop()
		{
			var l = m_listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (HttpListenerException) { break; }
				catch (ObjectDisposedException) { break; }
				catch (InvalidOperationException) { break; }
				try { Serve(ctx); }
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e);
					try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
				}
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string body;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			int status = 200;
			string reply;
			byte[] bytes = null;
			lock (m_lock)
			{
				if (path.StartsWith("api/", StringComparison.Ordinal)) reply = Api(path.Substring(4), body);
				else if (path.StartsWith("res/", StringComparison.Ordinal)) { bytes = Resource(path); if (bytes == null) status = 404; reply = null; }
				else
				{
					switch (path)
					{
						case "login": reply = Login(body); break;
						case "auth_check": reply = AuthCheck(body); break;
						case "share_code_verify": reply = ShareCodeVerify(body); break;
						case "auth_select": reply = Write(new JsonObject { ["res_code"] = 0, ["res_str"] = "" }); break;
						default: status = 404; reply = "not found"; break;
					}
				}
			}
			Console.WriteLine("GameServer: " + path + " -> " + status);
			lock (Served) Served.Add(path + " -> " + status);
			if (reply != null || bytes == null) bytes = Encoding.UTF8.GetBytes(reply ?? "not found");
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>The download files (res_cpk_url, res_patch_url, res_img_url lead here): the files of data/res, as they are.</summary>
		byte[] Resource(string path)
		{
			string file = Path.GetFullPath(Path.Combine(m_dataDir, path));
			if (!file.StartsWith(Path.GetFullPath(Path.Combine(m_dataDir, "res")), StringComparison.Ordinal) || !File.Exists(file)) return null;
			return File.ReadAllBytes(file);
		}

		/// <summary>
		/// The client's settings/settings.cfg lines (SettingsMgr.loadSettings, "key,value") that point its login at this server.
		/// </summary>
		public string ClientSettingsText()
		{
			return "login_php_host," + Host + "\n" + "login_php_port," + Port + "\n" + "login_php_root,login\n" + "login_php_https,0\n"
				+ "auth_check,auth_check\n" + "share_code_verify,share_code_verify\n" + "auth_select,auth_select\n";
		}

		public static string Write(JsonNode n)
		{
			return n == null ? string.Empty : n.ToJsonString(WriteOpt);
		}

		/// <summary>LoginMgr.onLogin reads res_code, sess_key, api_url, the resource URLs, smart_beat, web_url and userid.</summary>
		string Login(string body)
		{
			JsonObject req = ParseObject(body);
			if (req == null || string.IsNullOrEmpty((string)req["uuid"]))
				return Write(new JsonObject { ["res_code"] = -1, ["res_str"] = "uuid missing" });
			State.LogIn((string)req["uuid"]);
			SessionKey = Guid.NewGuid().ToString("N");
			return Write(new JsonObject
			{
				["res_code"] = 0, ["res_str"] = "", ["sess_key"] = SessionKey, ["api_url"] = ApiUrl,
				["res_patch_url"] = BaseUrl + "res/patch/", ["res_img_url"] = BaseUrl + "res/img/", ["res_cpk_url"] = BaseUrl + "res/cpk/",
				["smart_beat"] = false, ["web_url"] = BaseUrl + "web/", ["userid"] = State.User.userid,
			});
		}

		/// <summary>LoginMgr.AuthCheckRecv: a device holding an account goes on to the login (check_result other than
		/// NONE/SELECT_PLATFORM/REFUND); one with none gets NONE, so Title asks for a new game or a share code.</summary>
		string AuthCheck(string body)
		{
			JsonObject req = ParseObject(body);
			bool known = req != null && State.HasAccount((string)req["uuid"]);
			return Write(new JsonObject
			{
				["res_code"] = 0, ["res_str"] = "", ["check_result"] = known ? 3 : 0, ["user_name"] = "", ["lv"] = 0,
				["coin"] = 0, ["refund_url"] = "", ["web_url"] = BaseUrl + "web/", ["platforms"] = new JsonArray(),
			});
		}

		/// <summary>LoginMgr.VerifyShareCode: a code published with ShareCodePublish moves its account to the device;
		/// any other is refused (SV_ERR.INVITECODE_NOT_FOUND, Title.OnError shows res_str).</summary>
		string ShareCodeVerify(string body)
		{
			JsonObject req = ParseObject(body) ?? new JsonObject();
			if (State.MoveAccount((string)req["uuid"], (string)req["inviteid"], (string)req["share_code"]))
				return Write(new JsonObject { ["res_code"] = 0, ["res_str"] = "" });
			return Write(new JsonObject { ["res_code"] = -601, ["res_str"] = "share code not found" });
		}

		string Api(string method, string body)
		{
			int brace = body.IndexOf('{');
			string key = brace < 0 ? body : body.Substring(0, brace);
			JsonObject req = brace < 0 ? new JsonObject() : (ParseObject(body.Substring(brace)) ?? new JsonObject());
			ProtocolReply r;
			if (string.IsNullOrEmpty(SessionKey) || key != SessionKey)
				r = ProtocolReply.Error(-5200, "session expired");
			else
				r = Protocol.Handle(method, req);
			var common = new JsonObject
			{
				["res_code"] = r.ResCode, ["res_str"] = r.ResStr ?? "", ["notification"] = new JsonArray(State.NotificationJson()),
				["revision"] = 1, ["is_appupdate"] = 0, ["res_err_action"] = 0, ["res_is_del_savedata"] = 0,
			};
			return SessionKey + Write(common) + "\n" + (r.ResCode == 0 ? Write(r.Body) : string.Empty) + "\n";
		}

		static JsonObject ParseObject(string text)
		{
			try { return JsonNode.Parse(text) as JsonObject; }
			catch (JsonException) { return null; }
		}
	}
}
