using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Title and accounts: the device's saved uuid decides the account; a new device chooses a new game or
	/// moves an account with a share code published through ShareCodePublish.</summary>
	[Collection("Engine")]
	public class AccountTests
	{
		// Runs frames until done() holds (at most max), pressing start at the title and doing each tap in turn once
		// its component is up ("Type.method", or "UIInput.value=text" typed into the input that is up).
		static void Run(Func<bool> done, int max, params string[] taps)
		{
			bool pressed = false;
			int next = 0;
			for (int i = 0; i < max && (i % 10 != 0 || !done()); i++)
			{
				EngineLoop.Step();
				System.Threading.Thread.Sleep(1);
				if (!pressed && i % 30 == 29) pressed = Host.Boot.PressStart();
				if (next < taps.Length && i % 30 == 15 && Tap(taps[next])) next++;
			}
		}

		static bool Tap(string tap)
		{
			int dot = tap.LastIndexOf('.'), eq = tap.IndexOf('=');
			string name = tap.Substring(0, dot);
			Type t = typeof(GameMgr).Assembly.GetTypes().FirstOrDefault(x => x.Name == name) ?? typeof(UIInput);
			var c = UnityEngine.Object.FindObjectsOfType(t).Cast<MonoBehaviour>().FirstOrDefault(b => b.isActiveAndEnabled);
			if (c == null) return false;
			if (eq > 0) ((UIInput)c).value = tap.Substring(eq + 1);
			else c.SendMessage(tap.Substring(dot + 1), c.gameObject);
			return true;
		}

		// A device boots the game against the server: a returning one holds the stand-in user's uuid.
		static void Boot(GameServer.GameServerHost server, bool returning)
		{
			PlayerPrefs.DeleteAll();
			TSingleton<SettingsMgr>.delete();
			TSingleton<GameMgr>.delete();
			LoginMgr.instance.clear();
			if (returning) Host.Boot.FirstDownloadDone();
			Host.Boot.Start(server.ClientSettingsText(), false);
		}

		static GameServer.GameServerHost Server()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			return server;
		}

		// A new device: the title asks new game or share code; a new game makes a user with no name, whose intro (first
		// download, story, arthur pick, name) creates it and reaches Home.
		[Fact]
		public void NewDeviceRunsTheIntroToHome()
		{
			PlayerPrefs.DeleteAll();
			TSingleton<SettingsMgr>.delete();
			TSingleton<GameMgr>.delete();
			LoginMgr.instance.clear();
			string[] taps = { "ui.cmn.CmnWindowTransfer02.OnLeftButton", "ui.cmn.CmnWindow02.OnLeftButton", "IntroSlPl.OnSelect=THIEF", "IntroSlPlSideBtn.OnClickOK", "IntroSlPl.OnNameInput=Percival" };
			using (var run = new Host.Session(new[] { "--press-start", "--frames", "4000" }.Concat(taps.SelectMany(t => new[] { "--tap", t })).ToArray()))
			{
				run.RunToEnd(4000);
				Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				Assert.NotEqual(100001, run.Server.State.User.userid);
				Assert.Equal("Percival", run.Server.State.User.name);
				Assert.Equal((int)ARTHUR_TYPE.THIEF, run.Server.State.User.active_arthur_type);
				Assert.Equal(1, PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0));
			}
		}

		// Options from Home's menu: another navi, push notices on and the arthur display off, and a share code published
		// reach the server; the cache clear,
		// confirmed, deletes the downloaded data (its marker pref reset on success); the download of the other sound
		// mode (the file list names a file of it) goes through the download scene and back to Home.
		[Fact]
		public void OptionsChangeTheNaviAndPublishAShareCode()
		{
			string[] taps = { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_HomeItem.onClickOption", "menu.OptionWindow.OnDecisionNaviSelect=1",
				"menu.OptionWindow.OnOpenBridgeWeb", "ui.cmn.CmnWindowTransfer02.OnRightButton", "ui.cmn.CmnWindow02.OnLeftButton",
				"menu.OptionWindow.OnClearCache", "ui.cmn.CmnWindow02.OnLeftButton", "menu.OptionWindow.OnChangePushNotice=0", "menu.OptionWindow.OnChangeArthur=1",
				"menu.OptionWindow.OnCloseButton", "menu.Menu_HomeItem.onClickOption", "menu.OptionWindow.OnDownload", "ui.cmn.CmnWindow02.OnLeftButton",
				"Download_Wait.onCloseButton" };
			PlayerPrefs.DeleteKey("Option_iscacheclear");
			var scenes = new System.Collections.Generic.List<string>();
			Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> seen = (from, to) => scenes.Add(to.name);
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged += seen;
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done" }.Concat(taps.SelectMany(t => new[] { "--tap", t })).ToArray()))
				{
					Assert.True(run.RunToEnd(12000) < 12000, run.Screen);
					Assert.Equal(2, run.Server.State.User.navi_type);
					Assert.Equal(-1, run.Server.State.User.push_option);
					Assert.Equal(2, run.Server.State.User.game_option);
					Assert.True(run.Server.State.ShareCodes.ContainsKey("000100001"));
					Assert.Equal(0, PlayerPrefs.GetInt("Option_iscacheclear", -1));
					Assert.Equal(new[] { "Download", "Empty", "Home" }, scenes.SkipWhile(n => n != "Download"));
					Assert.Equal((int)SoundMgr.DOWNLOAD_SOUND_MODE.ALL, PlayerPrefs.GetInt("DOWNLOAD_SOUND_MODE", -1));
				}
			}
			finally
			{
				UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= seen;
				PlayerPrefs.DeleteKey("DOWNLOAD_SOUND_MODE");
			}
		}

		// The debug scenes, each started as the engine's first scene: BootBeginScene moves on to DebugLogin, which stays;
		// TestBattleRun plays TestBattle's battle through the native library to its end (a win); BattleSimulatorRoot
		// plays its battle (its parameter's user, cards and enemy party) through the end-turn tap to a win.
		[Fact]
		public void DebugScenesRunFromTheirOwnStart()
		{
			var log = new System.Collections.Generic.List<string>();
			Application.LogCallback keep = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += keep;
			try
			{
				// as on a fresh start: no story battle, no deck picked by an earlier run's user, no battle managers left
				TSingleton<StoryMgr>.delete();
				TSingleton<CardMgr>.delete();
				TSingleton<BattleDirectionMgr>.delete();
				TSingleton<battle.BattleParamMgr>.delete();
				TSingleton<battle.BattleResultCmdMgr>.delete();
				TSingleton<battle.BattleHintMgr>.delete();
				foreach (string scene in new[] { "BootBeginScene", "TestBattleRun", "BattleSimulatorRoot" })
					using (var run = new Host.Session(new[] { "--scene", scene, "--frames", "900", "--tap", "ui.battle.EndBtn.onClick", "--tap", "ui.battle.EndBtn.onClick", "--tap", "ui.battle.EndBtn.onClick" }))
					{
						run.RunToEnd(900);
						Assert.Equal(scene == "BootBeginScene" ? "DebugLogin" : scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
						if (scene == "BattleSimulatorRoot") Assert.Equal(battle.BATTLE_END_TYPE.USER_WIN, battle.BattleParamMgr.Instance.battle_end_type);
					}
				Assert.Contains("END 1", log);
				Assert.Contains(log, l => l.StartsWith("battle seed="));
			}
			finally
			{
				Application.logMessageReceived -= keep;
				EngineScenes.Clear();
			}
		}

		[Fact]
		public void MadeUpShareCodeIsRefusedAndAPublishedOneMovesTheAccount()
		{
			var server = Server();
			try
			{
				// the returning device publishes a code through the game's own sender (OptionWindow's)
				Boot(server, true);
				Run(() => LoginMgr.instance.is_connect, 3000);
				proto.ShareCodePublishReceiveData published = null;
				GameMgr.instance.onShareCodePublishCallback += d => published = d;
				GameMgr.instance.ShareCodePublish();
				Run(() => published != null, 600);
				Assert.Equal(9, published.inviteid.Length);
				EngineScenes.Clear();

				// another device: a made-up code is refused, the published one moves the account there
				Boot(server, false);
				Run(() => UnityEngine.Object.FindObjectOfType<ui.cmn.CmnWindowTransfer02>() != null, 3000);
				string device = TSingleton<SettingsMgr>.instance.settings.login_uuid;
				int refused = 0, moved = -1;
				LoginMgr.instance.VerifyShareCode("ABCD2345", published.inviteid, r => refused = 1, (code, msg) => refused = code);
				Run(() => refused != 0, 600);
				Assert.Equal(-601, refused);
				Assert.False(server.State.HasAccount(device));
				LoginMgr.instance.VerifyShareCode(published.code, published.inviteid, r => moved = r.res_code, (code, msg) => moved = code);
				Run(() => moved != -1, 600);
				Assert.Equal(0, moved);
				Assert.False(server.State.HasAccount(GameServer.GameState.ReturningDevice));

				// pressing start logs the device in to the moved user
				Run(() => GameMgr.instance.UserId == 100001, 1500);
				Assert.Equal(100001, server.State.User.userid);
				Assert.Equal(100001, GameMgr.instance.UserId);
			}
			finally
			{
				server.Stop();
				EngineScenes.Clear();
			}
		}
	}
}
