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
		// A new device (no saved account, no settings) started with these arguments: the title's new game, its confirm, the
		// movie taps given, the third pick button (the thief), its OK and the confirm window's OK, then the name taps given.
		static Host.Session NewDevice(string[] args, string[] movieTaps, params string[] nameTaps)
		{
			PlayerPrefs.DeleteAll();
			TSingleton<SettingsMgr>.delete();
			TSingleton<GameMgr>.delete();
			LoginMgr.instance.clear();
			var taps = new[] { "ui.cmn.CmnWindowTransfer02.OnLeftButton", "ui.cmn.CmnWindow02.OnLeftButton" }.Concat(movieTaps).Concat(new[] { "IntroSlPlChr.OnClick@2", "IntroSlPlSideBtn.OnClickOK", "ui.cmn.CmnWindow02.OnLeftButton" }).Concat(nameTaps);
			return new Host.Session(new[] { "--press-start" }.Concat(args).Concat(taps.SelectMany(t => t.StartsWith("--") ? t.Split(' ') : new[] { "--tap", t })).ToArray());
		}

		// A new device: the title asks new game or share code; a new game makes a user with no name, whose intro (first
		// download, its movie, whose tap asks to skip it, skipped, its tutorial story, the third pick button: the thief, confirmed, the name typed) creates it and reaches Home's first-login greeting; the device keeps
		// the account's uuid.
		[Fact]
		public void NewDeviceRunsTheIntroToHome()
		{
			var was = Console.Out;
			var seen = new System.IO.StringWriter();
			Console.SetOut(seen);
			using (var run = NewDevice(new string[0], new[] { "MovieEvents.onClickMovie", "ui.cmn.CmnWindow02.OnLeftButton" }, "ui.cmn.CmnInputWindow.OnCenterButton=Percival"))
			{
				try { run.RunToEnd(8000); } finally { Console.SetOut(was); }
				Assert.Contains("[host] tap MovieEvents.onClickMovie\n[host] screen: Intro\n  A mercenary who fights in the front line.", seen.ToString().Replace("\r", ""));
				// the intro's tutorial chapter (story 10001, in intro mode) with its talk, then Home's first-login greeting
				Assert.Contains("[host] screen: Story\n  Aldo\n  So you are the one who answered the call.", seen.ToString().Replace("\r", ""));
				Assert.Contains("Welcome! I am your guide here.", run.Screen);
				Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				Assert.NotEqual(100001, run.Server.State.User.userid);
				Assert.Equal("Percival", run.Server.State.User.name);
				Assert.Equal((int)ARTHUR_TYPE.THIEF, run.Server.State.User.active_arthur_type);
				Assert.Equal(1, PlayerPrefs.GetInt(AES2.EncryptRJ256("init_dl_complete"), 0));
				Assert.True(run.Server.State.HasAccount(AES2.DecryptRJ256(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid)))));
			}
		}

		// A returning device whose resource check finds an update (the stand-in serves a newer opening.cpk) downloads it in
		// the intro (IntroMgr started), then goes Home.
		[Fact]
		public void ReturningDeviceDownloadsAnUpdateThenGoesHome()
		{
			EngineScenes.WithData(d => { string p = System.IO.Path.Combine(d, "res", "cpk", "CPK", "cpk_patch.txt"); System.IO.File.WriteAllText(p, System.IO.File.ReadAllText(p).Replace("opening.cpk,1", "opening.cpk,2")); }, () =>
			{
				try
				{
					using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--frames", "3000" }))
					{
						run.RunToEnd(3000);
						Assert.Contains("res/cpk/CPK/opening.cpk -> 200", run.Server.Served);
						Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
					}
				}
				finally { EngineScenes.Clear(); }
			});
		}

		// The title (showing the device's invite id) and its data delete button (before start is pressed), confirmed: the downloaded data and the device's first-download
		// flag go, so the next start downloads the intro's files again in Intro, then reaches Home.
		[Fact]
		public void TitleDataDeleteDownloadsAgainAtTheNextStart()
		{
			try
			{
				using (var run = new Host.Session(new[] { "--first-download-done", "--tap", "Title.OnPatchDeleteAll", "--tap", "ui.cmn.CmnWindow02.OnLeftButton" }))
				{
					Assert.True(run.RunToEnd(3000) < 3000 && run.Unpressed == null, run.Screen);
					Assert.EndsWith("  The downloaded data was deleted.", run.Screen);
					Assert.Contains("  Invite ID: 000,100,001\n", run.Screen);
				}
				EngineScenes.Clear();
				using (var next = new Host.Session(new[] { "--press-start", "--frames", "3000" }))
				{
					next.RunToEnd(3000);
					Assert.Contains("res/cpk/CPK/prologue.cpk -> 200", next.Server.Served);
					Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// A new user's first Home: the greeting touched, the day's login bonuses of a new account (beginner, daily, total day 1,
		// the event's day 1) each closed, the quest the login cleared touched away, the notice closed (read on the server, gone
		// from the replies); the rookie button then opens the rookie window of the new account's rookie period, a slot per reward.
		[Fact]
		public void NewUsersFirstHomeGivesItsLoginBonusesQuestAndNotice()
		{
			using (var run = NewDevice(new string[0], new string[0], "ui.cmn.CmnInputWindow.OnCenterButton=Percival", "ui.home.NaviCommentWindow.onClick", "ui.home.BeginnerLoginBonusWindow.OnCloseButton",
				"ui.home.LoginBonusWindow.OnCloseButton", "ui.home.LoginBonusWindow.OnCloseButton", "ui.home.BeginnerLoginBonusWindow.OnCloseButton", "ui.home.NaviCommentWindow.onClick",
				"--touch ui.home.TutorialWindow", "ui.InformationWindow.OnCancelButton", "menu.Menu_Status.OnClickRookie"))
			{
				run.RunToEnd(8000);
				Assert.Equal(new[] { 1 }, run.Server.State.User.login.read_popupids);
				Assert.Equal(5000 + 500 + 1000 + 300, GameMgr.instance.User.gold);
				Assert.Equal(50 + 10, GameMgr.instance.TotalCoin);
				Assert.Contains("Room battles cleared: 0", run.Screen);
				Assert.Contains("Room battles cleared: 3", run.Screen); // its second reward's slot
			}
		}

		// A new device's intro with an empty name first: the server answers USER_NAME_TOOSHORT, so the error window's button
		// (closed by a touch) opens the name window again (not the title; the picked arthur's panels stay closed), and the name
		// then typed creates the user and reaches Home.
		[Fact]
		public void EmptyIntroNameOpensTheNameWindowAgain()
		{
			var was = Console.Out;
			var seen = new System.IO.StringWriter();
			Console.SetOut(seen);
			using (var run = NewDevice(new string[0], new string[0], "ui.cmn.CmnInputWindow.OnCenterButton=", "--touch ui.cmn.CmnWindow01", "ui.cmn.CmnInputWindow.OnCenterButton=Percival"))
			{
				try { run.RunToEnd(6000); } finally { Console.SetOut(was); }
				Assert.Contains("[host] touch ui.cmn.CmnWindow01\n[host] screen: IntroSlPl\n  Enter your name.\n  OK\n", seen.ToString().Replace("\r", ""));
				Assert.Equal("Percival", run.Server.State.User.name);
				Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
		}

		// The intro's back button, shown once an arthur is picked (none before: nothing to press), closes its panels and brings
		// back the four pick buttons; the next pick (the thief) is the one the user is made with.
		[Fact]
		public void IntroBackButtonBringsBackThePicks()
		{
			var was = Console.Out;
			var seen = new System.IO.StringWriter();
			Console.SetOut(seen);
			using (var run = NewDevice(new string[0], new[] { "IntroSlPlChr.OnClick@0", "IntroSlPlBackBtn.OnClick" }, "ui.cmn.CmnInputWindow.OnCenterButton=Percival"))
			{
				try { run.RunToEnd(6000); } finally { Console.SetOut(was); }
				Assert.Contains("[host] tap IntroSlPlBackBtn.OnClick\n[host] screen: IntroSlPl\n  Pick your arthur\n[host] tap IntroSlPlChr.OnClick@2", seen.ToString().Replace("\r", ""));
				Assert.Equal((int)ARTHUR_TYPE.THIEF, run.Server.State.User.active_arthur_type);
				Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
		}

		// A new user's solo quest: the boss list, then the stage quest's map and a stage's detail each talk on their first
		// visit (their flags set on the server); after Home, the same visit talks no more and the stage's detail opens.
		[Fact]
		public void NewUsersQuestAndStageScreensTalkOnlyOnTheirFirstVisit()
		{
			var was = Console.Out;
			var seen = new System.IO.StringWriter();
			Console.SetOut(seen);
			string[] quest = { "menu.Menu_BattleItem.onClickMain", "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne" }, navi = { "ui.cmn.CmnWindowNavi.onClick" },
				stage = { "TeamSlStSwitchBtn.OnClick", "TeamSlStLItemPickerItem.notifyClick=true" }, icon = { "ui.common.StageIcon.onClickIcon" };
			using (var run = NewDevice(new string[0], new string[0], new[] { "ui.cmn.CmnInputWindow.OnCenterButton=Percival", "ui.home.NaviCommentWindow.onClick", "ui.home.BeginnerLoginBonusWindow.OnCloseButton",
				"ui.home.LoginBonusWindow.OnCloseButton", "ui.home.LoginBonusWindow.OnCloseButton", "ui.home.BeginnerLoginBonusWindow.OnCloseButton", "ui.home.NaviCommentWindow.onClick",
				"--touch ui.home.TutorialWindow", "ui.InformationWindow.OnCancelButton" }.Concat(quest).Concat(navi).Concat(stage).Concat(navi).Concat(icon).Concat(navi).Concat(navi)
				.Concat(new[] { "menu.Menu.onClick_Menu", "menu.Menu_HomeItem.onClickMain" }).Concat(quest).Concat(stage).Concat(icon).ToArray()))
			{
				try { Assert.True(run.RunToEnd(20000) < 20000 && run.Unpressed == null, run.Screen); } finally { Console.SetOut(was); }
				Assert.Equal(1L << (int)TUTORIAL_FLAG.TEAMBT_SINGLESTAGESELECT | 1L << (int)TUTORIAL_FLAG.STAGE_QUEST_MAP | 1L << (int)TUTORIAL_FLAG.STAGE_QUEST_DETAIL, run.Server.State.User.tutorial_flag);
				string log = seen.ToString(), second = log.Substring(log.LastIndexOf("[host] tap menu.Menu_BattleItem.onClickOne"));
				Assert.DoesNotContain("Exception", log);
				foreach (string talk in new[] { "  Pick a boss to fight. Bosses give cards and gold.", "  Stage quests: clear each stage of the area in turn.", "  A stage's bosses and rewards. Pick a boss to fight." })
				{
					Assert.Contains(talk, log);
					Assert.DoesNotContain(talk.Substring(0, 12), second);
				}
				Assert.Contains("Defeat the boss to earn its reward.", run.Screen);
			}
		}

		// Options from Home's menu: the taps in the option window (the start command's, the bonus window closed first).
		static void Options(Action<Host.Session> check, params string[] taps)
		{
			EngineScenes.RunTaps(new[] { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_HomeItem.onClickOption" }.Concat(taps).ToArray(), check);
		}

		// Another navi picked in its picker, a share code published, a new one in its place and its window closed (withdrawn), push notices on, the
		// arthur display off, the sound off and the effects' slider at half, each on its tab (Base, Model, Sound): closing the window sends the navi (NaviSelect), the push
		// notices (UpdPushOption) and the display (UpdGameOption), and keeps the sound, the volume and the hint setting (on) on the device;
		// Home's new navi greets with its change line.
		[Fact]
		public void OptionsPressedReachTheServerAndTheDevice()
		{
			PlayerPrefs.DeleteKey(menu.OptionWindow.SAVE_IS_SHOW_HINT_VALUE_NAME);
			PlayerPrefs.DeleteKey("Volume");
			PlayerPrefs.DeleteKey("SEVolume");
			try
			{
				Options(run =>
				{
					Assert.Equal(2, run.Server.State.User.navi_type);
					Assert.Contains("Your new navi is here. Let us go!", run.Screen);
					Assert.Equal(2, run.Server.Served.Count(s => s == "api/ShareCodePublish -> 200")); // the passcode window's new code
					Assert.Empty(run.Server.State.ShareCodes);
					Assert.Equal(-1, run.Server.State.User.push_option);
					Assert.Equal(2, run.Server.State.User.game_option);
					Assert.Equal(1, PlayerPrefs.GetInt("Volume", -1));
					Assert.Equal(1, PlayerPrefs.GetInt(menu.OptionWindow.SAVE_IS_SHOW_HINT_VALUE_NAME, -1));
					Assert.Equal(0.5f, PlayerPrefs.GetFloat("SEVolume", -1f));
					Assert.Equal(0.5f, ServiceLocator<SoundMgr>.instance.getCategoryVolume(Sound.SOUND_CATEGORY.SE));
				}, "menu.OptionWindow.OnOpenNaviSelect", "ui.cmn.CmnTextPickerItem.notifyClick@1=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton",
					"menu.OptionWindow.OnOpenBridgeWeb", "ui.cmn.CmnWindowTransfer02.OnRightButton", "ui.cmn.CmnWindow02.OnLeftButton", "ui.cmn.CmnWindow03.OnLeftButton",
					"ui.cmn.CmnWindow03.OnRightButton", "menu.OptionWindow.pushNoticeButtonGroup.toggles[0].OnClick", "menu.OptionWindow.tabGroup.toggles[1].OnClick", "menu.OptionWindow.arthurButtonGroup.toggles[1].OnClick",
					"menu.OptionWindow.tabGroup.toggles[2].OnClick", "menu.OptionWindow.volumeButtonGroup.toggles[1].OnClick", "menu.OptionWindow.OnSEVolumeChange=0.5",
					"menu.OptionWindow.OnCloseButton");
			}
			finally { PlayerPrefs.DeleteKey("Volume"); PlayerPrefs.DeleteKey("SEVolume"); }
		}

		// The help, avatar and arthur buttons each open the web view on its own page under the info address (each page
		// closed by its script before the next button).
		[Fact]
		public void OptionsPagesOpenTheirOwnAddresses()
		{
			var loaded = new System.Collections.Generic.List<string>();
			Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[webview] load ")) loaded.Add(text.Substring(text.LastIndexOf('/') + 1)); };
			Application.logMessageReceived += log;
			const string close = "WebViewObject.CallFromJS=unity:close";
			try
			{
				Options(run => { }, "menu.OptionWindow.OnOpenHelpPage", close, "menu.OptionWindow.OnAvatarDetail", close, "menu.OptionWindow.OnArthurDetail");
			}
			finally { Application.logMessageReceived -= log; }
			Assert.Equal(new[] { "help", "avatar", "arthur" }, loaded);
		}

		// The account link's confirm OK opens its page (the settings' bridge URL) in the web view.
		[Fact]
		public void AccountLinkOkOpensItsPage()
		{
			var seen = new System.IO.StringWriter();
			var was = Console.Out;
			Console.SetOut(seen);
			try { Options(run => { }, "menu.OptionWindow.OnOpenBridgeWeb", "ui.cmn.CmnWindowTransfer02.OnLeftButton", "ui.cmn.CmnWindow02.OnLeftButton"); }
			finally { Console.SetOut(was); }
			Assert.Matches(@"\[webview\] load http://127\.0\.0\.1:[0-9]+/web/bridge/reg\r?\n", seen.ToString());
		}

		// The cache clear, confirmed, succeeds (its marker pref, set while it runs, reset on success) and says the downloaded
		// data was deleted (the host's device holds none to delete).
		[Fact]
		public void OptionsCacheClearSucceedsAndSaysSo()
		{
			PlayerPrefs.DeleteKey("Option_iscacheclear");
			Options(run =>
			{
				Assert.Equal(0, PlayerPrefs.GetInt("Option_iscacheclear", -1));
				Assert.Contains("The downloaded data was deleted.", run.Screen);
			}, "menu.OptionWindow.OnClearCache", "ui.cmn.CmnWindow02.OnLeftButton");
		}

		// The download of the other sound mode (the file list names a file of it) goes through the download scene, where its
		// file arrives in the device's install folder and the scene's belt says the download is complete, and back to Home.
		// The device starts in the standard mode without the file, and is left in it (saved: a full-mode device lacking its
		// file would download it at the next start); the next start (its patch list keeping the file's line) reaches Home.
		[Fact]
		public void OptionsDownloadOfTheOtherSoundModeGoesThroughTheDownloadScene()
		{
			string cpk = System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "bgm_full.cpk");
			if (System.IO.File.Exists(cpk)) System.IO.File.Delete(cpk); // an earlier run's
			PlayerPrefs.DeleteKey("DOWNLOAD_SOUND_MODE");
			var scenes = new System.Collections.Generic.List<string>();
			Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> seen = (from, to) => scenes.Add(to.name);
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged += seen;
			var was = Console.Out;
			var printed = new System.IO.StringWriter();
			Console.SetOut(printed);
			try
			{
				Options(run =>
				{
					Console.SetOut(was);
					Assert.Contains("[host] screen: Download\n  The download is complete.", printed.ToString().Replace("\r", ""));
					Assert.Equal(new[] { "Download", "Empty", "Home" }, scenes.SkipWhile(n => n != "Download"));
					Assert.Equal((int)SoundMgr.DOWNLOAD_SOUND_MODE.ALL, PlayerPrefs.GetInt("DOWNLOAD_SOUND_MODE", -1));
					Assert.True(System.IO.File.Exists(cpk));
				}, "menu.OptionWindow.OnDownload", "ui.cmn.CmnWindow02.OnLeftButton", "Download_Wait.onCloseButton");
				using (var next = new Host.Session(new[] { "--press-start", "--first-download-done", "--frames", "1500" }))
				{
					next.RunToEnd(1500);
					Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				}
			}
			finally
			{
				EngineScenes.Clear();
				Console.SetOut(was);
				UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= seen;
				PlayerPrefs.DeleteKey("DOWNLOAD_SOUND_MODE");
				PlayerPrefs.Save();
			}
		}

		// The debug scenes, each started as the engine's first scene: BootBeginScene moves on to DebugLogin, which stays;
		// TestBattleRun plays TestBattle's battle through the native library to its end (a win); BattleSimulatorRoot
		// plays its battle (its parameter's user, cards and enemy party) through the end-turn taps to a win, its enemies
		// taking their turns (with HP and attack 1 they win). None throws or opens the system error dialog (the scene
		// manager's display ends).
		[Fact]
		public void DebugScenesRunFromTheirOwnStart()
		{
			var log = new System.Collections.Generic.List<string>();
			Application.LogCallback keep = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += keep;
			try
			{
				// as on a fresh start: no story battle, no deck picked by an earlier run's user, no battle managers or NPC AI data left
				TSingleton<StoryMgr>.delete();
				TSingleton<NpcAIDataContainer>.delete();
				TSingleton<NpcAISituationParamRuleContainer>.delete();
				TSingleton<CardMgr>.delete();
				TSingleton<BattleDirectionMgr>.delete();
				TSingleton<battle.BattleParamMgr>.delete();
				TSingleton<battle.BattleResultCmdMgr>.delete();
				TSingleton<battle.BattleHintMgr>.delete();
				string weak = "--set BattleSimulatorParameter.m_user.hp=1 --set BattleSimulatorParameter.m_user.atkp=1";
				foreach (string start in new[] { "BootBeginScene", "TestBattleRun", "BattleSimulatorRoot " + weak, "BattleSimulatorRoot" })
					using (var run = new Host.Session(("--scene " + start + " --frames 900 --tap ui.battle.EndBtn.onClick --tap ui.battle.EndBtn.onClick --tap ui.battle.EndBtn.onClick").Split(' ')))
					{
						run.RunToEnd(900);
						string name = start.Split(' ')[0];
						Assert.Equal(name == "BootBeginScene" ? "DebugLogin" : name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
						Assert.True(TSingleton<scene.SimpleSceneMgr>.instance.isChanging);
						if (name == "BattleSimulatorRoot") Assert.Equal(start.Contains(weak) ? battle.BATTLE_END_TYPE.ENEMY_WIN : battle.BATTLE_END_TYPE.USER_WIN, battle.BattleParamMgr.Instance.battle_end_type);
					}
				Assert.DoesNotContain(log, l => l.Contains("Exception"));
				Assert.Contains("END 1", log);
				Assert.Contains(log, l => l.StartsWith("battle seed="));
			}
			finally
			{
				Application.logMessageReceived -= keep;
				EngineScenes.Clear();
			}
		}

		// A new device at the title: a code of the wrong length is refused by the game before any request, a made-up share
		// code typed into the code window by the server, each with the title's error dialog; the code that the returning device published from its options (the stand-in keeping its state between
		// the two starts) moves the account there, and the device logs in to it and reaches Home through the intro's
		// download (the bridge login, waiting on the patch system).
		[Fact]
		public void MadeUpShareCodeIsRefusedAndAPublishedOneMovesTheAccount()
		{
			Environment.SetEnvironmentVariable(GameServer.GameServerHost.StateVariable, System.IO.Directory.CreateTempSubdirectory().FullName);
			try
			{
				string code;
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "ui.home.LoginBonusWindow.OnCloseButton", "--tap", "menu.Menu_HomeItem.onClickOption",
					"--tap", "menu.OptionWindow.OnOpenBridgeWeb", "--tap", "ui.cmn.CmnWindowTransfer02.OnRightButton", "--tap", "ui.cmn.CmnWindow02.OnLeftButton" }))
				{
					run.RunToEnd(4000);
					code = run.Server.State.ShareCodes["000100001"].code;
				}
				EngineScenes.Clear();
				PlayerPrefs.DeleteAll();
				TSingleton<SettingsMgr>.delete();
				TSingleton<GameMgr>.delete();
				LoginMgr.instance.clear();
				string[] taps = { "ui.cmn.CmnWindowTransfer02.OnRightButton", "ui.cmn.CmnWindow03.OnLeftButton", "ui.cmn.CmnWindowTransfer02.OnRightButton",
					"ui.cmn.CmnWindowTransfer04.OnLeftButton=000100001,ABC", "--touch ui.cmn.CmnWindow01",
					"ui.cmn.CmnWindowTransfer04.OnLeftButton=000100001,ABCD2345", "--touch ui.cmn.CmnWindow01", "ui.cmn.CmnWindowTransfer04.OnLeftButton=000100001," + code };
				using (var run = new Host.Session(new[] { "--press-start", "--frames", "3000" }.Concat(taps.SelectMany(t => t.StartsWith("--") ? t.Split(' ') : new[] { "--tap", t })).ToArray()))
				{
					bool tooShort = false, refused = false;
					for (int f = 0; f < 3000 && !run.Server.Served.Contains("api/Connect -> 200"); f += 30)
					{
						run.RunToEnd(30);
						tooShort |= run.Screen.Contains("Share code must be 8 digits long.") && !run.Server.Served.Contains("share_code_verify -> 200");
						refused |= run.Screen.Contains("share code not found");
					}
					Assert.True(tooShort && refused);
					Assert.True(run.Server.State.HasAccount(TSingleton<SettingsMgr>.instance.settings.login_uuid));
					Assert.Equal(100001, run.Server.State.User.userid);
					run.RunToEnd(1500);
					Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable(GameServer.GameServerHost.StateVariable, null);
				EngineScenes.Clear();
			}
		}
	}
}
