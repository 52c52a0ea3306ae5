using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>The home-area jobs from the start command, through the host, the game's handlers and the server stand-in.</summary>
	[Collection("Engine")]
	public class HomeJobsFromStartTests
	{
		const string CloseBonus = "ui.home.LoginBonusWindow.OnCloseButton";

		static void Run(string[] taps, System.Action<Host.Session> check) { EngineScenes.RunTaps(taps, check); }
		// The counts shown on Home's menu badges (the notification's), by their button: 01 presents, 02 missions.
		static string[] Badges()
		{
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "Label_Num" && l.isActiveAndEnabled && l.gameObject.GetComponentInParent<menu.Menu_HomeItem>() != null)
				.Select(l => l.transform.parent.parent.name + " " + l.text).OrderBy(b => b).ToArray();
		}

		// The taps, the last finding nothing to press; then check sees the game's screen as it stands.
		static void Unpressed(string[] taps, System.Action check)
		{
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", CloseBonus }.Concat(taps.SelectMany(x => new[] { "--tap", x })).ToArray()))
				{
					run.RunToEnd(12000);
					Assert.Equal(taps.Last().Split('=')[0], run.Unpressed);
					check();
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// A page's buttons wait for it: the battle tab's arena page slides in, its quest page (the one player's button) not.
		[Fact]
		public void ButtonsWaitForTheirTabAndPage()
		{
			Unpressed(new[] { "menu.Menu_BattleItem.onClickMain", "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickOne" }, () =>
			{
				Assert.Equal(menu.Menu_BattleItem.PAGE.ARENA_TOWER_TOP, GameMgr.instance.LastSelectedItem.battle_page);
				var pages = (UI_InOut[])typeof(menu.Menu_Item).GetField("m_sub_menu", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.GetValue(UnityEngine.Object.FindObjectOfType<menu.Menu_BattleItem>());
				// QUEST_TOP never slid in, ARENA_TOWER_TOP in
				Assert.Equal(new[] { UI_InOut.ANIMATION.None, UI_InOut.ANIMATION.In }, new[] { pages[2], pages[5] }.Select(p => p.animation_state));
			});
		}

		// The event page's shortcut slots: the event has three buttons, so the page hides the fourth; the missions' count shows on
		// the mission shortcut alone.
		[Fact]
		public void EventPageHidesTheFourthShortcutSlot()
		{
			Unpressed(new[] { "menu.Menu.OnClick_Eventbanner", "EventPageFunctionBtn.functionBtn[3].OnClick" }, () =>
			{
				var slots = (System.Array)typeof(EventPageFunctionBtn).GetField("functionBtn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.GetValue(UnityEngine.Object.FindObjectOfType<EventPageFunctionBtn>());
				Assert.Equal(new[] { true, true, true, false }, slots.Cast<EventPageFunctionBtn.FunctionBtn>().Take(4).Select(b => b.IsActive));
				// only the mission shortcut (the third) shows the missions' count
				Assert.Equal(new[] { false, false, true }, slots.Cast<EventPageFunctionBtn.FunctionBtn>().Take(3).Select(b => ((UnityEngine.GameObject)typeof(EventPageFunctionBtn.FunctionBtn)
					.GetField("popNum", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(b)).activeSelf));
			});
		}

		// Home's arena and quest buttons open the battle tab on their pages (ITEM.Battle: the menu's items in ITEM's order),
		// whose PvP and one player's team battle go on.
		[Fact]
		public void HomesArenaAndQuestOpenTheBattleTab()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickArena", "menu.Menu_BattleItem.onClickPvP" }, run => Assert.Equal("PvPStNPC", SceneManager.GetActiveScene().name));
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickQuest", "menu.Menu_BattleItem.onClickOne" }, run => Assert.Equal("TeamStOne", SceneManager.GetActiveScene().name));
		}

		// A feature not unlocked yet (unlock_feature_flag without the present box's bit, 64, and the main story's, 256): its
		// button shows the lock dialog and Home stays; the dialog touched away, the story page's main story button shows it too.
		[Fact]
		public void LockedFeaturesShowTheLockDialog()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "--touch ui.cmn.CmnWindow01", "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.EndsWith("  This is not unlocked yet.", run.Screen);
			}, s => s.User.unlock_feature_flag = -1 & ~64 & ~256);
		}

		// The sub story's bit (512) cleared, the main story's and the collection's set: the story page opens and its sub story
		// button shows the lock dialog; Home stays.
		[Fact]
		public void LockedSubStoryShowsTheLockDialog()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.EndsWith("  This is not unlocked yet.", run.Screen);
			}, s => s.User.unlock_feature_flag = -1 & ~512);
		}

		// The tower's bit (31) cleared and the bits above it (the bursts', 32 to 35) set: Home's tower button shows the lock
		// dialog, and so does the battle tab's on its arena page; Home stays.
		[Fact]
		public void LockedTowerShowsTheLockDialogWhateverTheHigherBits()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickTower", "--touch ui.cmn.CmnWindow01", "menu.Menu_BattleItem.onClickMain",
				"menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.EndsWith("  This is not unlocked yet. Play the story on to unlock it.", run.Screen);
			}, s => s.User.unlock_feature_flag = -1L & ~2147483648L);
		}

		// A returning player presses start at the title: the game logs in and connects to the server stand-in through
		// LoginMgr, HttpMgr and ProtoGen (auth_check, login, Connect, then HomeShow), DataContainer loads the master data
		// shipped in 001_ui/Resources (every container, a card row reads back), and Home, with the server's user, shows
		// the day's first login's one login-bonus window, whose reward the server gave; closing it leaves Home with the
		// menu and the navi's login comment.
		[Fact]
		public void PressingStartLogsInLoadsTheMasterDataAndShowsTheDaysLoginBonus()
		{
			// as on a fresh start (an earlier battle in this process may have released its own containers)
			typeof(DataContainer).GetMethod("ClearContainer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
			Run(new[] { CloseBonus }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(run.Server.State.User.name, GameMgr.instance.userInfo.name);
				var order = new[] { "auth_check -> 200", "login -> 200", "api/Connect -> 200", "api/HomeShow -> 200" };
				Assert.Equal(order, run.Server.Served.FindAll(p => System.Array.IndexOf(order, p) >= 0));
				Assert.True(DataContainer.initialized);
				var failed = DataContainer.container_list.Values.Where(c => !(bool)c.GetType().GetProperty("initialized").GetValue(c));
				Assert.Empty(failed.Select(c => c.GetType().Name));
				Assert.Equal("Aldo", TSingleton<CardDataContainer>.instance.getCardCsvData(1001).name);
				Assert.Equal(run.Server.State.User.gold, GameMgr.instance.User.gold);
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ui.home.LoginBonusWindow>(), w => w.isActiveAndEnabled);
				Assert.Contains("Welcome back! Good to see you.", run.Screen);
				Assert.Equal(new[] { "m_sub_link_01 3", "m_sub_link_02 1" }, Badges());
			});
		}

		// Present box: receive all takes every present from the box (the gold added); its dialog closed by a touch, back Home
		// the present badge is gone and the missions' reads 2.
		[Fact]
		public void PresentBoxReceiveAllEmptiesTheBox()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.getAll", "--touch ui.cmn.CmnWindow01", "Present.returnHome" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Empty(run.Server.State.User.presents);
				Assert.Equal(run.Server.State.User.gold, GameMgr.instance.User.gold);
				Assert.Equal(0, GameMgr.instance.NotificationInfo.present_num);
				Assert.Equal(new[] { "m_sub_link_02 2" }, Badges());
			});
		}

		// Missions: claim all claims the cleared missions (login; a present received), their rewards added, and they leave the unclaimed
		// list; the claimed list shows both, no action text on their rows.
		[Fact]
		public void MissionsClaimAll()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.getAll", "--touch ui.cmn.CmnWindow01", "Present.returnHome",
				"menu.Menu_HomeItem.onClickMission", "Mission.OnMissionRewardAllReceiveSend", "Mission.listStateChangeToggle.OnClick",
				"Mission.listStateChangeToggle.OnClick" }, run =>
			{
				Assert.Equal("Mission", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 1, 2 }, run.Server.State.Home.claimed_missionids);
				var left = TSingleton<MissionMgr>.instanceNoCreate.MissionData_NO_recive;
				Assert.DoesNotContain(left, m => m.missionid <= 2);
				Assert.Equal(2 + 1, left.Length); // the daily tab's other two, the event's one
				Assert.EndsWith("\n  Log in today\n  Received\n  Details\n  Open a present\n  x300\n  x1", run.Screen);
			});
		}

		// A mission's details (the story's, the fourth row) show its challenge button, which runs its command: the story menu.
		[Fact]
		public void MissionChallengeButtonRunsItsCommand()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "MissionListItem.OnMissionDetailButton@3", "MissionDetailWindow.OnChallengeMissionButton" },
				run => Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name));
		}

		// The event page's web button opens the event's page.
		[Fact]
		public void EventPageWebButtonOpensItsPage()
		{
			Run(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner", "EventPage.OnClickWebBtn" }, run => Assert.EndsWith("/event/event1.html", TSingleton<WebMgr>.Instance.URL));
		}

		// Present box: the second row's receive button takes that one present (the card); the box lists the rest, and (its dialog
		// closed by a touch) the log tab the received one alone (the box hidden), its button enabled by the game once the log is in.
		[Fact]
		public void PresentBoxReceiveOneFromItsRow()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present_BoxInfo.getPresent@1", "--touch ui.cmn.CmnWindow01", "Present.closePresentBox" }, run =>
			{
				Assert.Equal(2, run.Server.State.User.presents.Count);
				Assert.DoesNotContain(run.Server.State.User.presents, p => p.reward.type == "CARD");
				Assert.Equal(2, ServiceLocator<PresentMgr>.Instance.GetPresentList().Length);
				Assert.EndsWith("  Cole\n  x1\n  Welcome card", run.Screen);
				Assert.DoesNotContain("Welcome gift", run.Screen);
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<UIButtonMessage>(), m => m.functionName == "closePresentLog" && m.enabled);
			});
		}

		// Present box: each row tells the time since its present came, in its largest whole unit (presents dated 2 days
		// 1 hour, 3 hours and 10 minutes back).
		[Fact]
		public void PresentBoxRowsTellTheirAges()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent" }, run =>
			{
				Assert.Contains("  Welcome gift\n  2 days ago\n", run.Screen);
				Assert.Contains("  Welcome card\n  3 hours ago\n", run.Screen);
				Assert.Contains("  Welcome item\n  10 min ago", run.Screen);
			}, state =>
			{
				int[] ago = { 2 * 86400 + 3600, 3 * 3600, 600 };
				for (int i = 0; i < ago.Length; i++) state.User.presents[i].add_time = GameServer.GameState.Now - ago[i];
			});
		}

		// Present box: the filter set to cards lists the card alone, and receive all takes only it.
		[Fact]
		public void PresentBoxFilterReceivesCardsOnly()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.OpenFilter", "ui.cmn.PresentFilterPopup.OnLimitClick",
				"ui.cmn.PresentFilterPopup.OnOtherClick", "ui.cmn.PresentFilterPopup.OnConfirm", "Present.getAll" }, run =>
			{
				Assert.Equal(2, run.Server.State.User.presents.Count);
				Assert.DoesNotContain(run.Server.State.User.presents, p => p.reward.type == "CARD");
				Assert.Null(ServiceLocator<PresentMgr>.Instance.GetPresentList());
			});
		}

		// Present box: receive all with a coin present among them asks first, naming the paid currency (settings' coin_name); its
		// cancel takes the others, leaves the coins in the box and closes the dialog.
		[Fact]
		public void PresentBoxCoinsAskFirstAndCancelLeavesThem()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.getAll", "ui.cmn.CmnWindow02.OnRightButton" }, run =>
				{
					Assert.Equal(new[] { "COIN" }, run.Server.State.User.presents.Select(p => p.reward.type));
					Assert.DoesNotContain("Receive them?", run.Screen);
					Assert.EndsWith(" Some presents could not be received.", run.Screen);
				}, state => state.User.presents.Add(new GameServer.Present { presentid = 4, comment = "Welcome coins", reward = new GameServer.Reward { type = "COIN", num = 10 } }));
			}
			finally { System.Console.SetOut(was); }
			Assert.Contains("  The presents hold coins. Receive them?\n  OK\n  Cancel\n[host] tap ui.cmn.CmnWindow02.OnRightButton", seen.ToString().Replace("\r", ""));
		}

		// Missions: a row's action button claims that mission (the cleared login one, the list's first row, its reward x300); the list
		// toggle, tapped twice (it starts on the claimed side, the list shown the unclaimed), shows the claimed list with it.
		[Fact]
		public void MissionClaimOneFromItsRow()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "MissionListItem.OnMissionActionButton", "Mission.listStateChangeToggle.OnClick",
					"Mission.listStateChangeToggle.OnClick" }, run =>
				{
					Assert.Equal(new[] { 1 }, run.Server.State.Home.claimed_missionids);
					Assert.DoesNotContain(TSingleton<MissionMgr>.instanceNoCreate.MissionData_NO_recive, m => m.missionid == 1);
					Assert.EndsWith("\n  Missions\n  Log in today\n  Received\n  Details\n  x300", run.Screen);
				});
			}
			finally { System.Console.SetOut(was); }
			// the claim's belt shows while its clip plays (the status popup's texts stay hidden with it)
			string shown = seen.ToString().Replace("\r", "");
			Assert.Contains("  You received the reward.\n[host] tap Mission.listStateChangeToggle.OnClick", shown);
			Assert.DoesNotContain("Next level in 500 exp", shown);
		}

		// Home's quest banner (its quest unfinished: made to take 3 logins, not cleared; the only banner, so the carousel,
		// BannerList's timer, does not turn to another) opens the quest's window (Banner.cs:165, once its picture has loaded:
		// BannerListItem.cs:40).
		[Fact]
		public void HomesQuestBannerOpensTheQuest()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "ui.common.BannerListItem.notifyClick=true" }, run =>
				Assert.EndsWith("\n  Log in to the game.\n  Log in to begin.\n  300 gold", run.Screen),
				state => { state.HomeMaster.quests[0].progress_max = 3; state.User.login.cleared_questids.Clear(); state.HomeMaster.banners.Clear(); });
		}

		// Event page: its second shortcut button runs its moveto ("gacha:2") through CommandExecutor and opens the gacha.
		[Fact]
		public void EventPagesGachaShortcutOpensTheGacha()
		{
			Run(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner", "EventPageFunctionBtn.functionBtn[1].OnClick" }, run =>
			{
				Assert.Equal("Gacha", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { "api/EventShow -> 200", "api/GachaShow -> 200" }, run.Server.Served.FindAll(p => p == "api/EventShow -> 200" || p == "api/GachaShow -> 200"));
			});
		}

		// The event page's third shortcut ("mission") opens the missions on the event's tab (its mission, the time left of the
		// event) with its event button, which goes to the tower's entry (the missions keep their tab for the next visit: the device's, cleared after).
		[Fact]
		public void EventPagesMissionShortcutShowsTheMissionsEventButton()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				Run(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner", "EventPageFunctionBtn.functionBtn[2].OnClick", "Mission.OnEventButton" },
					run => Assert.Equal("TowerQuestEntry", SceneManager.GetActiveScene().name));
			}
			finally { System.Console.SetOut(was); UnityEngine.PlayerPrefs.DeleteKey("MISSION_TAB_INDEX"); }
			Assert.Contains("  Missions\n  Log in on 3 days\n  1/3\n  Limit: 6 days left\n", seen.ToString().Replace("\r", ""));
		}

		// A shortcut to a mission the list does not hold ("mission:9"): the missions open on the event's tab and the game's
		// error window says the mission is not listed (Mission.cs:164, the string table's row of HOW_TO_GET_CARD_TYPE.MISSION).
		[Fact]
		public void EventPagesShortcutToAnUnlistedMissionSaysSo()
		{
			try
			{
				EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner", "EventPageFunctionBtn.functionBtn[2].OnClick" }, run =>
				{
					Assert.Equal("Mission", SceneManager.GetActiveScene().name);
					Assert.EndsWith("\n  Log in on 3 days\n  1/3\n  Limit: 6 days left\n  Details\n  x1\n  This mission is not listed now.", run.Screen);
				}, state => state.HomeMaster.@event["buttons"][2]["moveto"] = "mission:9");
			}
			finally { UnityEngine.PlayerPrefs.DeleteKey("MISSION_TAB_INDEX"); }
		}

		// The missions' notices (home.json's popups on MissionShow), unread: the gift shows its card and is read when closed,
		// the quest too; the mission's banner (its picture loaded) opens its page (closed by its script), and its button reads it and runs the
		// mission's open_url (MissionURLOpen, then CommandExecutor: mainstory).
		[Fact]
		public void MissionScreensNoticesGiftQuestAndMission()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "ui.PresentWindow.OnCancelButton", "ui.InduceQuestWindow.OnCancelButton",
				"ui.PopupWindowBase.OnClickBanner", "WebViewObject.CallFromJS=unity:close", "ui.InduceMissionWindow.OnClickDecisionButton" }, run =>
			{
				Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 1, 2, 3, 4 }, run.Server.State.User.login.read_popupids);
				Assert.Contains("res/img/banner/popup_4.png -> 200", run.Server.Served);
				Assert.Contains("api/MissionURLOpen -> 200", run.Server.Served);
			}, s => s.User.login.read_popupids.RemoveAll(id => id != 1));
		}

		// The mission's notice sent without its mission (its missionid no longer listed): its window opens once, showing its
		// body, and is not made again each frame.
		[Fact]
		public void MissionNoticeWithoutItsMissionOpensOnce()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "ui.PresentWindow.OnCancelButton", "ui.InduceQuestWindow.OnCancelButton" }, run =>
			{
				Assert.EndsWith("  Clear a story for 5 coins!\n  Mission", run.Screen);
				Assert.Single(UnityEngine.Object.FindObjectsOfType<ui.InduceMissionWindow>());
			}, s => { s.User.login.read_popupids.RemoveAll(id => id != 1); s.HomeMaster.popups.Find(p => (int)p["popupid"] == 4)["missionid"] = 99; });
		}

		// A web notice (popup_type 3, WEB_VIEW): its page opens in the web view as Home shows, and the page's close reads it
		// (PopupMgr's close action: PopupExec).
		[Fact]
		public void WebNoticeOpensItsPageAndItsCloseReadsIt()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "WebViewObject.CallFromJS=unity:close" }, run =>
				Assert.Contains("api/PopupExec -> 200", run.Server.Served), s => s.HomeMaster.popups.Add(new JsonObject { ["popupid"] = 6, ["popup_type"] = 3, ["priority"] = 6, ["destination"] = "http://127.0.0.1/web/news" }));
		}

		// The quest's notice: its button reads it and goes to the team search on its destination's boss; the gacha's
		// notice (on GachaShow) shows its gacha and price, and its button opens the draw's check window.
		[Fact]
		public void QuestAndGachaNoticesGoOn()
		{
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "ui.PresentWindow.OnCancelButton", "ui.InduceQuestWindow.OnClickDecisionButton" }, run =>
			{
				Assert.Equal("TeamStSearch", SceneManager.GetActiveScene().name);
				Assert.Contains(3, run.Server.State.User.login.read_popupids);
			}, s => s.User.login.read_popupids.RemoveAll(id => id != 1));
			EngineScenes.RunTaps(new[] { CloseBonus, "menu.Menu_GachaItem.onClickMain", "ui.SpecialGachaWindow.OnGachaButton" }, run =>
			{
				Assert.Contains("  Coin Gacha\n  Three cards to win.\n  50 coins\n  Play with coins?", run.Screen);
			}, s => s.User.login.read_popupids.RemoveAll(id => id != 1));
		}

		// The notice's web page (its opening logged): its messages reach the server and come back to the page. A serial code gives its reward once
		// (the second use is refused), an unknown invite id is refused and a known one taken; the page's shop link shows the
		// event shop (its points), and a trade buys its lineup, twice; the third, with no points left, is refused (the reply's
		// own res_code and res_str), and the page keeps its items; the page's server request (a method named in JSON) gets the
		// method's reply, its collaboration link is answered with the collaboration's page, and its scene link (from Home) goes there.
		[Fact]
		public void WebPageCodesInviteAndEventShop()
		{
			var page = new System.Collections.Generic.List<string>();
			UnityEngine.Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("[webview]")) page.Add(text); };
			UnityEngine.Application.logMessageReceived += log;
			string msg = "WebViewObject.CallFromJS=unity:";
			try
			{
				Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickNotice", msg + "code:WELCOME2024", msg + "code:WELCOME2024", msg + "invite:000100009",
					msg + "invite:000100002", "WebViewObject.LoadURL=shop?shop_id=1", msg + "trade:1", msg + "trade:1", msg + "trade:1",
					msg + "server_request:{\"method\":\"HonorShow\"}", msg + "collaboration:1:collabo.app", msg + "scene:Mission" }, run =>
				{
					Assert.Equal("Mission", SceneManager.GetActiveScene().name);
					Assert.Contains("api/SengokuEnbuCollaboPlay -> 200", run.Server.Served);
					Assert.Equal(new[] { "WELCOME2024" }, run.Server.State.Home.used_serialcodes);
					Assert.Equal(100002, run.Server.State.Home.invited_by);
				});
			}
			finally { UnityEngine.Application.logMessageReceived -= log; }
			string[] shown = { "load http://127.0.0.1:", "showCodeResult('success','Welcome pack','You received the gift.'", "showCodeResult('error'", "showInviteResult('error'",
				"showInviteResult('success','The invite code was entered.'", "load http://127.0.0.1:", "setShopPoint(10)", "setShopItems(", "showTradeResult('success','Traded for AP potion x1 (5 points).'",
				"setShopPoint(5)", "setShopItems(", "showTradeResult('success'", "setShopPoint(0)", "setShopItems(",
				"showTradeResult('error','not enough points'", "setShopPoint(0)", "setShopItems([{", "jsonCallback({\"deck_honorids\":[1,0,0,0],\"honorids\":[1,2,3,4,5]", "onWebViewClose();" };
			Assert.Equal(shown.Length, page.Count);
			for (int i = 0; i < shown.Length; i++) Assert.StartsWith("[webview] " + shown[i], page[i]);
			Assert.EndsWith("/web/shop", page[5]);
		}

		// Profile: a name and comment edit and an honor deck set (slot B's tab, its second honor, Adventurer; Newcomer fills the empty slots) change the server and the screen (the deck's honors).
		[Fact]
		public void ProfileEditsAndHonorDeck()
		{
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.onSubmitEdit=Arthur", "profile.Profile.onSubmitComment=Hello",
				"profile.Profile.openHonorEditWindow", "Profile_DetailWindow.toggleGroup.toggles[1].OnClick", "profile.Profile_HonorLineupListItem.notifyClick@1=true",
				"Profile_DetailWindow.onSendButton" }, run =>
			{
				Assert.Equal("ProfileBG", SceneManager.GetActiveScene().name);
				Assert.Equal("Arthur", run.Server.State.User.name);
				Assert.Equal("Hello", run.Server.State.User.comment);
				Assert.Equal(new[] { 1, 2, 1, 0 }, run.Server.State.Home.deck_honorids);
				Assert.Equal("Arthur", GameMgr.instance.User.name);
				Assert.Contains("Hello", run.Screen);
				Assert.DoesNotContain("Tester", run.Screen);
				Assert.Contains("NewcomerAdventurerNewcomer", run.Screen);
				Assert.Contains("  Mercenary\n  1845\n", run.Screen); // its deck's status, as its deck screen's
				Assert.Contains("  481\n  14\n", run.Screen); // its PvP rank, of the PvP points the PvP screen shows (1000: rank 14)
			});
		}

		// Profile: an owned honor missing from the master data (9) is left out of the honor lists, and the honors after it are
		// still listed: slot B's second honor, Adventurer, is picked and sent as in ProfileEditsAndHonorDeck.
		[Fact]
		public void ProfileHonorListSkipsAnUnknownHonor()
		{
			EngineScenes.WithData(d => { string p = System.IO.Path.Combine(d, "home.json"); System.IO.File.WriteAllText(p, System.IO.File.ReadAllText(p).Replace("\"honorids\": [1, 2, 3, 4, 5]", "\"honorids\": [1, 9, 2, 3, 4, 5]")); }, () =>
				Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.openHonorEditWindow",
					"Profile_DetailWindow.toggleGroup.toggles[1].OnClick", "profile.Profile_HonorLineupListItem.notifyClick@1=true", "Profile_DetailWindow.onSendButton" }, run =>
					Assert.Equal(new[] { 1, 2, 1, 0 }, run.Server.State.Home.deck_honorids)));
		}

		// Profile: a name longer than the game's 20 letters is refused by UserSetName; the error window shows it and the name stays.
		[Fact]
		public void ProfileRenameTooLongIsRefused()
		{
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.onSubmitEdit=ArthurArthurArthurArt" }, run =>
			{
				Assert.Contains("name too long", run.Screen);
				Assert.Equal("Tester", GameMgr.instance.User.name);
			});
		}

		// Profile: the honor window's special mode sent with none picked: its slot S (filled, as the window opened on the normal
		// mode, with the normal list's first honor, Profile_DetailWindow.SetHonor) holds an honor that fits slot S; its own list
		// holds the slot-S honors (Newcomer, Champion, Legend), the third picked and sent, the deck holds it alone.
		[Fact]
		public void ProfileSpecialHonorSet()
		{
			var special = new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.openHonorEditWindow", "Profile_DetailWindow.onChangeTypeButton" };
			Run(special.Concat(new[] { "Profile_DetailWindow.onSendButton" }).ToArray(), run =>
				Assert.True(HonorDataContainer.instance.getHonorData(HonorMgr.instance.honorDeck.ids[3]).IsTargetSlotType(HONOR_SLOT_TYPE.S)));
			Run(special.Concat(new[] { "profile.Profile_HonorLineupListItem.notifyClick@2=true", "Profile_DetailWindow.onSendButton" }).ToArray(), run =>
			{
				Assert.Equal(new[] { 0, 0, 0, 5 }, run.Server.State.Home.deck_honorids);
				Assert.Contains("  Legend", run.Screen);
			});
		}

		// Back from the player's own profile: Home, with no exception (Profile finds its scene's root, "Instance") and no
		// friend list's requests (there is none).
		[Fact]
		public void ProfileBackGoesHome()
		{
			Assert.Empty(EngineScenes.Thrown(() => Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.onClickBack" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.DoesNotContain("api/FollowoFollowShow -> 200", run.Server.Served);
			})));
		}

		// Comeback: an explore left unfinished (the app closed in it, its save data kept) is settled at the next login,
		// the server still holding it, and its result shown; its Next goes on to Home, whose banners load.
		[Fact]
		public void ComebackSettlesAnUnfinishedExplore()
		{
			JsonArray events = null;
			TSingleton<SaveDataMgr>.instance.deleteSaveData();
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickExplore" }, run =>
			{
				Assert.Equal("Explore", SceneManager.GetActiveScene().name);
				events = run.Server.State.ExploreEvents;
			});
			Assert.NotNull(events);
			// (the app closed: the next start has no banner cache of the run before)
			TSingleton<BannerCache>.delete();
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "ui.result.NextBtn.onClick" }))
				{
					run.Server.State.ExploreEvents = events;
					run.RunToEnd(8000);
					Assert.Contains("api/ExploreEnd -> 200", run.Server.Served);
					Assert.Null(run.Unpressed);
					Assert.False(TSingleton<SaveDataMgr>.instance.isExistSaveData());
					Assert.Equal("Home", SceneManager.GetActiveScene().name);
					Assert.DoesNotContain("An error occurred.", run.Screen);
				}
			}
			finally
			{
				TSingleton<SaveDataMgr>.instance.deleteSaveData();
				EngineScenes.Clear();
			}
		}

		// Comeback without the server's explore (a fresh stand-in): ExploreEnd is refused, the game's system error dialog tells
		// it (its text from the static string table) and the scene manager waits on it; a touch closes it to Title.
		[Fact]
		public void RefusedComebackShowsTheErrorDialogAndGoesToTitle()
		{
			TSingleton<SaveDataMgr>.instance.deleteSaveData();
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickExplore" }, run => Assert.Equal("Explore", SceneManager.GetActiveScene().name));
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--touch", "ui.cmn.CmnWindow01" }))
				{
					for (int f = 0; f < 4000 && !(run.Screen ?? "").Contains("An error occurred."); f += 30) run.RunToEnd(30);
					Assert.Contains("[host] screen: Comeback\n  An error occurred. The game goes back to the title.", run.Screen);
					run.RunToEnd(4000);
					Assert.Null(run.Unpressed);
					Assert.Equal("Title", SceneManager.GetActiveScene().name);
				}
			}
			finally
			{
				TSingleton<SaveDataMgr>.instance.deleteSaveData();
				EngineScenes.Clear();
			}
		}

		// Friends: a search by invite id finds another user; following adds it to the follow list (1/20), unfollowing removes it.
		[Fact]
		public void FriendSearchFollowUnfollow()
		{
			string[] find = { "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=000100002", "ui.friend.FriendSearchResultWindow.onClickDetail", "profile.Profile.onClickSide" };
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			System.Console.SetOut(seen);
			try { Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickMain", "menu.Menu_FriendItem.onClickFriend" }.Concat(find).Concat(new[] { "profile.Profile.onClickBack" }).Concat(find)
				.Concat(new[] { "ui.cmn.CmnWindow02.OnLeftButton", "profile.Profile.onClickBack" }).ToArray(), run =>
			{
				Assert.Equal("Friend", SceneManager.GetActiveScene().name);
				Assert.Contains("api/FollowAdd -> 200", run.Server.Served);
				Assert.Contains("api/FollowUnFollow -> 200", run.Server.Served);
				Assert.Empty(run.Server.State.Home.follow_userids);
				Assert.Contains("0/20", run.Screen);
			}); }
			finally { System.Console.SetOut(was); }
			// each shown on its belt
			Assert.Contains("  You followed the player.", seen.ToString());
			Assert.Contains("  You no longer follow the player.", seen.ToString());
		}

		// Friend points: the user following back the one who follows him (a friend), Home's next show adds the points that
		// friend sends a day, and Home's dialog tells of them.
		[Fact]
		public void FriendFollowedBackSendsFriendPoints()
		{
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickMain", "menu.Menu_FriendItem.onClickFriend", "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=000100003",
				"ui.friend.FriendSearchResultWindow.onClickDetail", "profile.Profile.onClickSide", "profile.Profile.onClickBack", "menu.Menu.onClick_Menu", "menu.Menu_HomeItem.onClickMain" }, run =>
			{
				Assert.Equal(110, GameMgr.instance.User.fp);
				Assert.Contains("1 friend(s) sent you 10 friend points.", run.Screen);
			});
		}

		// Friends: an unknown invite id is refused by the server (INVITECODE_NOT_FOUND); the game shows the refusal in its
		// dialog, and the player stays on Friend.
		[Fact]
		public void FriendSearchRefusal()
		{
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickMain", "menu.Menu_FriendItem.onClickFriend", "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=000100009" }, run =>
			{
				Assert.Equal("Friend", SceneManager.GetActiveScene().name);
				Assert.EndsWith("\n  000100009\n  invite code not found", run.Screen);
			});
		}

		// Friends: the found player's profile shows its job (its deck's, Millionaire) and its stats from the server's data.
		[Fact]
		public void FoundPlayersProfileShowsJobAndStats()
		{
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickMain", "menu.Menu_FriendItem.onClickFriend", "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=000100002",
				"ui.friend.FriendSearchResultWindow.onClickDetail" }, run => Assert.Contains("  Rival\n  12\n  Hello\n  Millionaire\n  1450\n  260\n  210\n  230\n", run.Screen));
		}

		// Profile: on the profile screen showing a found player, Explore's profile button shows the player's own profile in its
		// place (Menu_ExploreItem.onClickProfile: the scene shown is not changed to again).
		[Fact]
		public void ExploresProfileOnAFoundPlayersProfileShowsTheOwnAgain()
		{
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile", "menu.Menu.onClick_Menu", "menu.Menu_FriendItem.onClickMain",
				"menu.Menu_FriendItem.onClickFriendSearch", "ui.friend.FriendSearchWindow.onClickSearch=000100002", "ui.friend.FriendSearchResultWindow.onClickDetail",
				"menu.Menu.onClick_Menu", "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickProfile" }, run =>
			{
				Assert.Contains("  Newcomer\n", run.Screen);
				Assert.DoesNotContain("  Rival\n", run.Screen);
			});
		}

		// The event page's solo button keeps the event's focus as the page is left for the team battle's screen
		// (EventPageMgr.ReSetFlg), which opens on the event tab, its group first.
		[Fact]
		public void EventPagesSoloButtonOpensTheEventTab()
		{
			Run(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner", "EventPageQuestBtn.OnClikSolo" }, run => Assert.Contains("  Enemies\n  Forest tales", run.Screen));
		}

		// Friends: an invite id of the wrong length is refused by the game, nothing is sent, and its error window says the
		// length to type (the string table's row).
		[Fact]
		public void FriendSearchRefusesAWrongLengthId()
		{
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickMain", "menu.Menu_FriendItem.onClickFriend", "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=10002" }, run =>
			{
				Assert.DoesNotContain("api/FriendSearch -> 200", run.Server.Served);
				Assert.Contains("Enter an ID of 9 digits.", run.Screen);
			});
		}
	}
}
