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
	/// session key followed by three lines: common JSON, result JSON, popup JSON (the notices unread that the method carries, or empty).
	/// </summary>
	public class GameServerHost
	{
		/// <summary>The setting the start and the tests share.</summary>
		public const string PortVariable = "GAME_SERVER_PORT";
		public const int DefaultPort = 18880;
		public const string Host = "127.0.0.1";
		/// <summary>The setting naming a folder where the stand-in keeps its state between starts, as a server does: each
		/// request served is written there and played again at the next start. Unset: each start is fresh.</summary>
		public const string StateVariable = "GAME_SERVER_STATE";

		static readonly JsonSerializerOptions WriteOpt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		HttpListener m_listener;
		Thread m_thread;
		readonly object m_lock = new object();
		readonly string m_dataDir;
		string m_journal;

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

		/// <summary>A port on 127.0.0.1 that nothing listens on now (for tests that run the server in-process), below the
		/// system's ephemeral range, from which client connections take theirs, so that none takes it before the server listens.</summary>
		public static int FindFreePort()
		{
			var random = new Random();
			for (;;)
			{
				int port = random.Next(20000, 32000);
				var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, port);
				try { l.Start(); l.Stop(); return port; }
				catch (System.Net.Sockets.SocketException) { }
			}
		}

		public void Start(int port)
		{
			State = new GameState(m_dataDir);
			Protocol = new ProtocolHandlers(State);
			Port = port;
			Protocol.BaseUrl = BaseUrl;
			State.WebUrl = BaseUrl + "web/";
			string dir = Environment.GetEnvironmentVariable(StateVariable);
			if (!string.IsNullOrEmpty(dir)) Replay(Path.Combine(Directory.CreateDirectory(dir).FullName, "requests.txt"));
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
				if (path.StartsWith("res/", StringComparison.Ordinal)) { bytes = Resource(path); if (bytes == null) status = 404; reply = null; }
				else if ((reply = Reply(path, body)) == null) status = 404;
				else if (m_journal != null) File.AppendAllText(m_journal, path + "\t" + JsonValue.Create(body).ToJsonString() + "\n");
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

		/// <summary>The reply to a login or protocol request; null for a path the server doesn't serve.</summary>
		string Reply(string path, string body)
		{
			if (path.StartsWith("api/", StringComparison.Ordinal)) return Api(path.Substring(4), body);
			switch (path)
			{
				case "login": return Login(body);
				case "auth_check": return AuthCheck(body);
				case "share_code_verify": return ShareCodeVerify(body);
				case "auth_select": return Write(new JsonObject { ["res_code"] = 0, ["res_str"] = "" });
			}
			return null;
		}

		/// <summary>The requests that earlier starts served, played again in order (quietly, each with its session), so the
		/// state is what they left; the requests served from now on are written after them.</summary>
		void Replay(string journal)
		{
			var output = Console.Out;
			Console.SetOut(TextWriter.Null);
			try
			{
				foreach (string line in File.Exists(journal) ? File.ReadAllLines(journal) : new string[0])
				{
					string path = line.Substring(0, line.IndexOf('\t')), body = (string)JsonNode.Parse(line.Substring(path.Length + 1));
					SessionKey = body.Split('{')[0];
					Reply(path, body);
				}
			}
			finally { Console.SetOut(output); }
			m_journal = journal;
		}

		/// <summary>The download files (res_cpk_url, res_patch_url, res_img_url lead here): the files of data/res, as they are.</summary>
		byte[] Resource(string path)
		{
			string file = Path.GetFullPath(Path.Combine(m_dataDir, path));
			if (!file.StartsWith(Path.GetFullPath(Path.Combine(m_dataDir, "res")), StringComparison.Ordinal) || !File.Exists(file)) return null;
			return File.ReadAllBytes(file);
		}

		/// <summary>
		/// The client's settings/settings.cfg lines (SettingsMgr.loadSettings, "key,value") that point its login at this server
		/// and turn its patch download on (Title.onLogin fetches the patch list from the login's res_patch_url), and the account
		/// link's pages (SettingsMgr.bridgeRegisterUrl fills {UUID}, {gameId}, {typeId}) on this server's web folder, and the paid
		/// currency's name (the present box's coin question, PresentMgr.cs:549).
		/// </summary>
		public string ClientSettingsText()
		{
			return "login_php_host," + Host + "\n" + "login_php_port," + Port + "\n" + "login_php_root,login\n" + "login_php_https,0\n"
				+ "auth_check,auth_check\n" + "share_code_verify,share_code_verify\n" + "auth_select,auth_select\n" + "download_patch,1\n"
				+ "bridge_release,0\n" + "bridge_type_id_for_android,1\n" + "bridge_test_game_id,test\n" + "bridge_master_game_id,master\n"
				+ "bridge_test_url," + BaseUrl + "web/bridge/reg?uuid={UUID}&game={gameId}&type={typeId}\n"
				+ "bridge_master_url," + BaseUrl + "web/bridge/reg?uuid={UUID}&game={gameId}&type={typeId}\n"
				+ "bridge_result_url," + BaseUrl + "web/bridge/result?game={gameId}\n" + "coin_name,coins\n";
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
			bool known = State.HasAccount((string)req["uuid"]);
			State.LogIn((string)req["uuid"]);
			if (!known) Console.WriteLine("GameServer:   new account: user " + State.User.userid);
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
			{
				Console.WriteLine("GameServer:   account of invite id " + (string)req["inviteid"] + " moved to this device");
				return Write(new JsonObject { ["res_code"] = 0, ["res_str"] = "" });
			}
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
			return SessionKey + Write(common) + "\n" + (r.ResCode == 0 ? Write(r.Body) : string.Empty) + "\n" + (r.ResCode != -5200 ? Protocol.PopupJson(method) : string.Empty);
		}

		static JsonObject ParseObject(string text)
		{
			try { return JsonNode.Parse(text) as JsonObject; }
			catch (JsonException) { return null; }
		}
	}
}
