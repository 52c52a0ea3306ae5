using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>Stories, explore runs and stage quests: the jobs from Home.</summary>
	[Collection("Engine")]
	public class StoryJobsTests
	{
		// The start command with the player's taps from Home (the login bonus window closed first).
		static Host.Session Run(params string[] taps)
		{
			// a device with no interrupted run saved (an explore run saves itself until its end)
			string save = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "save");
			if (System.IO.Directory.Exists(save)) System.IO.Directory.Delete(save, true);
			var args = new System.Collections.Generic.List<string> { "--press-start", "--first-download-done", "--tap", "ui.home.LoginBonusWindow.OnCloseButton" };
			for (int i = 0; i < taps.Length; i++)
				if (taps[i] == "--frames") { args.Add("--frames"); args.Add(taps[++i]); }
				else if (taps[i].StartsWith("--")) args.AddRange(taps[i].Split(' '));
				else { args.Add("--tap"); args.Add(taps[i]); }
			return new Host.Session(args.ToArray());
		}

		// Leaving the story scenes releases StoryMgr and with it the story battle master data (StoryMgr.release), as
		// the game does; the engine is cleared and the master data loaded again for what runs after in this process.
		static void EndStory()
		{
			EngineScenes.Clear();
			// the object DataContainer lists for it (the first made) is the one loaded again
			DataContainer.container_list.TryGetValue(typeof(StoryBattleDataContainer), out IDataContainerBase listed);
			object c = (object)listed ?? TSingleton<StoryBattleDataContainer>.instance;
			System.Func<bool> loaded = () => (bool)c.GetType().GetProperty("initialized").GetValue(c);
			if (!loaded())
			{
				ServiceLocator<FileLoader>.instance.initialize();
				c.GetType().GetMethod("initialize", new[] { typeof(System.Action<bool>) }).Invoke(c, new object[] { null });
			}
			for (int i = 0; i < 300 && !loaded(); i++) UnityEngine.EngineLoop.Step();
			EngineScenes.Clear();
		}

		// Explore from Home's menu: its events run to the Result, whose retry explores again and Next goes back Home; each
		// run's rewards are given.
		[Fact]
		public void ExploreRunsToResultAndBackHome()
		{
			try
			{
				using (var run = Run("menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickExplore", "ui.result.RetryBtn.onClickRetry", "ui.result.NextBtn.onClick"))
				{
					int potions = run.Server.State.User.items.Find(x => x.itemid == 3001).num, ap = run.Server.State.User.ap;
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Equal(2, run.Server.Served.Count(x => x == "api/ExploreEnd -> 200"));
					Assert.Equal("Home", SceneManager.GetActiveScene().name);
					// the symbol's item (the treasure boxes give gold and exp), and the runs' AP spent
					Assert.Equal(potions + 2, run.Server.State.User.items.Find(x => x.itemid == 3001).num);
					Assert.Equal(ap - 10, run.Server.State.User.ap);
					// the last run's panel counted both boxes (their scripts' AddReward) and the symbol
					Assert.Equal(3, ServiceLocator<ExploreMgr>.instance.ExecData.reward_list.Count);
					// Home's AP timer counts down to the next point, one each heal interval of the server's data (300 s)
					var timer = ServiceLocator<APTimer>.instance;
					Assert.Equal(300, timer.heal_sec);
					Assert.InRange(timer.min * 60 + timer.sec, 1, 299);
				}
			}
			finally { EngineScenes.Clear(); }
		}

		// Main story 101 from StMainSl: its script's talk shows, up to its story battle; the battle (the native battle stand-in)
		// plays a turn for each end-turn tap to the win, then StoryMainEnd, Result with the bonus window (the friend points),
		// the gold and exp, the unlock window, and StoryMenu. Each turn's play leaves the hand and the next card of the deck is
		// drawn: on turn 5 Song (the deck's 8th card, its skill on all allies) is the third card shown; pressed, it shows the
		// all-target choice, whose tap plays it.
		[Fact]
		public void MainStoryBattlePlaysToResultAndStoryMenu()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				string end = "ui.battle.EndBtn.onClick";
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.onEnter", end, end, end, end, "ui.battle.Hand.onClick@2", "ui.battle.ArthurPanelSet.onClickAllTarget", end, end, "ui.cmn.CmnWindowBonus.onClick", "ui.result.NextBtn.onClick", "ui.cmn.CmnInputWindow.OnCenterButton"))
				{
					int ap = run.Server.State.User.ap, exp = run.Server.State.User.exp, fp = run.Server.State.User.fp;
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Contains("api/StoryMainEnd -> 200", run.Server.Served);
					Assert.Equal(ap - 5, run.Server.State.User.ap);
					Assert.Contains(101, run.Server.State.User.cleared_story_mainids);
					Assert.Equal(exp + 50, run.Server.State.User.exp);
					Assert.Equal(5500 + 100, run.Server.State.User.gold);
					Assert.Equal(fp + 10, run.Server.State.User.fp);
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
				}
			}
			finally { System.Console.SetOut(was); EndStory(); }
			string shown = seen.ToString().Replace("\r", "");
			Assert.Contains("[host] screen: Story\n  Aldo\n  The road ahead is dark. Stay close.", shown);
			Assert.Contains("[host] tap ui.cmn.CmnWindowBonus.onClick", shown);
			Assert.Contains("  New story\n  Chapter 1 section 2: Story 2 is open.\n  OK", shown);
			Assert.Contains("  +100\n  +0\n  3/3\n  +50\n  Next level: 450", shown);
			// no target belt until a card asks for a target
			Assert.DoesNotContain("Pick the card's target.", shown);
		}

		// A lost story battle: story 102 (open once 101 is cleared) fights enemy party 2, whose Tower Guardian takes the
		// player's member down in the first enemy phase; the battle ends lost and goes back to StoryMenu's list of the
		// section's stories, the story not cleared and nothing given.
		[Fact]
		public void LostStoryBattleGoesBackToStoryMenuUncleared()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.onEnter", "ui.battle.EndBtn.onClick"))
				{
					run.Server.State.User.cleared_story_mainids.Add(101);
					run.RunToEnd(40000);
					Assert.DoesNotContain("api/StoryMainEnd -> 200", run.Server.Served);
					Assert.DoesNotContain(102, run.Server.State.User.cleared_story_mainids);
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
					Assert.Contains("  Section 1\n  Voice data: 1 MB\n  (about 1 min on mobile data / 1 min on Wi-Fi)\n", run.Screen);
					Assert.EndsWith("\n  Story 1\n  Story 2", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// Main story 101 from StMainSl's replay page (its log button; the chapter's select, then enter): in its battle the auto
		// button's window sets all on auto, and the battle plays itself to the win and StoryMainEnd; Result, StoryMenu, Home.
		[Fact]
		public void ReplayPageStoryBattlePlaysOnAuto()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.logBtnClick", "StMainSl.selectBtnClick", "StMainSl.onEnter",
					"ui.battle.AutoBtn.onClick", "ui.battle.AutoBtnWindow.onAllAutoBtn", "ui.cmn.CmnWindowBonus.onClick", "ui.result.NextBtn.onClick",
					"ui.cmn.CmnInputWindow.OnCenterButton", "StoryMenu.OnBackBtn"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Contains(101, run.Server.State.User.cleared_story_mainids);
				}
			}
			// (the device keeps the auto setting: later battles start on manual again)
			finally { System.Console.SetOut(was); EndStory(); UnityEngine.PlayerPrefs.DeleteKey(battle.BattleDefs.ARTHUR_OPERATE_MODE_NAME); }
			Assert.Contains("  Story replay\n", seen.ToString().Replace("\r", ""));
			Assert.Contains("[host] scene: StoryMenu -> Empty\n[host] scene: Empty -> Home\n", seen.ToString().Replace("\r", ""));
			Assert.DoesNotContain("Exception", seen.ToString());
		}

		// On a device with no operate mode saved, the battle's auto window opened and closed by a touch with nothing picked
		// leaves the mode the battle started with (one manual: the saved mode's default), its button shown again; two end-turn
		// taps play on.
		[Fact]
		public void AutoWindowClosedWithNoChoiceKeepsTheMode()
		{
			UnityEngine.PlayerPrefs.DeleteKey(battle.BattleDefs.ARTHUR_OPERATE_MODE_NAME);
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.onEnter",
					"ui.battle.AutoBtn.onClick", "--touch ui.battle.AutoBtnWindow", "ui.battle.EndBtn.onClick", "ui.battle.EndBtn.onClick"))
				{
					run.RunToEnd(12000);
					Assert.Null(run.Unpressed);
					Assert.Equal(battle.ARTHUR_OPERATE_MODE.ONE_MANUAL, TSingleton<battle.BattleMgr>.instance.arthur_operate_mode);
					Assert.True(TMonoBehaviourSingleton<ui.battle.AutoBtn>.instance.gameObject.activeSelf);
				}
			}
			finally { EndStory(); }
		}

		// The replay page's back buttons: from the story list to the chapter list (the story rows hidden with their page), then
		// to the newest story's page, whose log button opens the replay page again.
		[Fact]
		public void ReplayPageBackAndLogAgain()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.logBtnClick", "StMainSl.selectBtnClick",
					"StMainSl.notifyBack", "StMainSl.notifyBack", "StMainSl.logBtnClick"))
				{
					run.RunToEnd(12000);
					Assert.Null(run.Unpressed);
					Assert.Contains("  Story replay\n", run.Screen);
					Assert.Contains("  Chapter 1\n  Section 1\n", run.Screen);
					Assert.DoesNotContain("Story 1", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// The main story's voice download (its section's cv_ep0001.cpk of the file list) goes through the download scene,
		// installs it, and closed goes back to the story list, where the voice's size is no longer shown.
		[Fact]
		public void MainStoryVoiceDownloads()
		{
			string cpk = System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "cv_ep0001.cpk");
			if (System.IO.File.Exists(cpk)) System.IO.File.Delete(cpk); // an earlier run's
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.voiceDlBtnClick", "Download_Wait.onCloseButton"))
				{
					run.RunToEnd(12000);
					Assert.Null(run.Unpressed);
					Assert.Contains("res/cpk/CPK/cv_ep0001.cpk -> 200", run.Server.Served);
					Assert.True(System.IO.File.Exists(cpk));
					Assert.Equal("StMainSl", SceneManager.GetActiveScene().name);
					Assert.DoesNotContain("Voice data", run.Screen);
				}
			}
			finally { EndStory(); System.IO.File.Delete(cpk); }
		}

		// The story menu's chapter row downloads its voice (cv_ep0002.cpk) in place and, pressed again, deletes it: its
		// button shows the download icon while the voice is not there and the delete icon once it is.
		[Fact]
		public void ChapterRowVoiceButtonShowsWhatItsTapDoes()
		{
			string cpk = System.IO.Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_install_directory, "cv_ep0002.cpk");
			if (System.IO.File.Exists(cpk)) System.IO.File.Delete(cpk); // an earlier run's
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				using (var run = Run("--sprites", "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick",
					"StoryMenu.OnBackBtn", "StoryMenu.OnMainClick", "ui.story.MainStoryListItem.OnDLBtn", "ui.story.MainStoryListItem.OnDLBtn"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
				}
			}
			finally { System.Console.SetOut(was); EndStory(); System.IO.File.Delete(cpk); }
			string[] shown = seen.ToString().Replace("\r", "").Split("[host] tap ");
			Assert.EndsWith("  Voice data: 1 MB\n  SideBtn_Home_00\n  dummy_num_5\n  SideBtn_VoiceDl2_00\n", shown[shown.Length - 3]);
			Assert.Contains("  The download is complete.\n", shown[shown.Length - 2]);
			Assert.EndsWith("  dummy_num_5\n  SideBtn_VoiceDel2_00\n", shown[shown.Length - 2]);
			Assert.Contains("  The voice data was deleted.\n", shown[shown.Length - 1]);
			Assert.Contains("  SideBtn_VoiceDl2_00\n[host] stopped", shown[shown.Length - 1]);
		}

		// Story battle 1's enemy party names its hints (enemy_party_hint.csv): the second turn's opens by itself; closed by a
		// touch, the battle's hint button shows, and pressed, opens it again.
		[Fact]
		public void BattleHintOpensFromItsButton()
		{
			UnityEngine.PlayerPrefs.DeleteKey(menu.OptionWindow.SAVE_IS_SHOW_HINT_VALUE_NAME);
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.OpenMainStory", "StMainSl.onEnter", "ui.battle.EndBtn.onClick", "--touch ui.battle.BattleHintWindow", "ui.battle.BattleHintBtn.onClick"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.True(UnityEngine.Object.FindObjectOfType<ui.battle.BattleHintWindow>().isOpen);
					Assert.Contains("  Keep attacking until both foes fall.", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		static readonly string[] TeamBattleStory = { "menu.Menu_BattleItem.onClickMain", "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne",
			"TeamSlSt.OnChangeEventQuest", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick=true", "ui.cmn.CmnWindow02.OnLeftButton" };

		// A team-battle story from the team battle's event tab (its group holds the story alone): the row, the confirm
		// window's OK; StoryTeamBattleStart, its script plays to its end, StoryTeamBattleEnd settles it (read, its gold and
		// exp, which the game takes), and Result's Next goes back to the solo team battle's screen the story was picked on,
		// its group's stories.
		[Fact]
		public void TeamBattleStoryPlaysAndSettlesOnTheServer()
		{
			var was = System.Console.Out;
			var seen = new System.IO.StringWriter();
			try
			{
				System.Console.SetOut(seen);
				using (var run = Run(TeamBattleStory.Append("ui.result.NextBtn.onClick").ToArray()))
				{
					run.RunToEnd(8000);
					Assert.Contains("api/StoryTeamBattleEnd -> 200", run.Server.Served);
					Assert.Contains(30010001, run.Server.State.ClearedTeamBattleStoryIds);
					Assert.Equal(5500 + 60, run.Server.State.User.gold);
					Assert.Equal(1000 + 20, GameMgr.instance.User.exp);
					Assert.Equal("TeamStOne", SceneManager.GetActiveScene().name);
					Assert.Contains("  Difficulty\n  The golem wakes", run.Screen);
				}
			}
			finally { System.Console.SetOut(was); EndStory(); }
			// Result printed before its Next, as it shows them
			Assert.Matches("\\[host\\] screen: Result\n(  .*\n)*  \\+60\n  \\+0\n  3/3\n  \\+20\n(  .*\n)*\\[host\\] tap ui.result.NextBtn.onClick", seen.ToString().Replace("\r", ""));
		}

		// The same story picked where a room is made (with others, make a room: the room's owner, not solo): Result's Next
		// goes back to the room making screen.
		[Fact]
		public void TeamBattleStoryPickedWhereARoomIsMadeGoesBackThere()
		{
			try
			{
				using (var run = Run(TeamBattleStory.SelectMany(t => t == "menu.Menu_BattleItem.onClickOne" ? new[] { "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomMake" } : new[] { t })
					.Append("ui.result.NextBtn.onClick").ToArray()))
				{
					run.RunToEnd(8000);
					Assert.Null(run.Unpressed);
					Assert.Equal("TeamStMake", SceneManager.GetActiveScene().name);
				}
			}
			finally { EndStory(); }
		}

		// A sub story won across a level: the user's exp 20 short of level 6 (the stand-in's state: 1480 of 1500), the first
		// clear's exp passes it; Result shows the level-up window, which waits for a touch on the screen; the touch closes it
		// and Next leaves Result for StoryMenu.
		[Fact]
		public void LevelUpWindowClosesOnATouchAndNextLeavesResult()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "--touch ui.cmn.CmnLevelUp", "ui.result.NextBtn.onClick"))
				{
					run.Server.State.User.exp = 1480;
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
				}
			}
			finally { EndStory(); }
		}

		// A full card box (card_max at the cards held): the server refuses a sub story's start (CARD_SIZE_OVER), and an
		// explore started from the deck screen's menu, which skips its own box check there (Menu_ExploreItem.cs); StoryMgr
		// and ExploreMgr each open the box-full window over their screen, with its three ways to make room.
		[Fact]
		public void SubStoryWithAFullCardBoxOpensTheBoxFullWindow()
		{
			var starts = new[] {
				("StSubSl", new[] { "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick" }),
				("Deck", new[] { "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickDeck", "menu.Menu.onClick_Menu", "menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickExplore" }) };
			foreach (var (scene, taps) in starts)
			{
				try
				{
					using (var run = Run(taps))
					{
						run.Server.State.User.card_max = run.Server.State.User.cards.Count;
						run.RunToEnd(20000);
						Assert.Null(run.Unpressed);
						Assert.EndsWith("  Too many cards\n  You hold 13 of 13 cards. Fuse or sell cards or add slots to make room.\n  Fusion\n  Sell\n  Add slots", run.Screen);
						Assert.Equal(scene, SceneManager.GetActiveScene().name);
					}
				}
				finally { EndStory(); }
			}
		}

		// The story tab, after the event's stories, lists a story locked by level (unlock_lv, not yet reached) and its lock
		// button shows its unlock_text; the event's stories are gone with their page.
		[Fact]
		public void StoryLockedByLevelShowsItsUnlockText()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick", "StoryMenu.OnBackBtn", "StoryMenu.OnEventClick",
					"StEventSl_EventListItem.notifyClick=true", "StoryMenu.OnBackBtn", "StoryMenu.OnMainClick", "ui.story.MainStoryListItem.notifyClick=true", "ui.story.MainStorySubListItem.OnLockBtn"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.DoesNotContain("Event story 1", run.Screen);
					Assert.EndsWith("  Story 1\n  Close\n  How to unlock\n  Reach player level 20", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// An event story without materials (the event's second, 20010002): its release window shows the lock view, with no
		// button to unlock it: the release finds nothing to press, and nothing is sent.
		[Fact]
		public void EventStoryWithoutMaterialsStaysLocked()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick", "StoryMenu.OnBackBtn", "StoryMenu.OnEventClick",
					"StEventSl_EventListItem.notifyClick=true", "StEventSl_EventStoryListItem.notifyClick@1=true", "StoryMenu.onEnter", "StoryReleaseWindow.OnClickRelease"))
				{
					run.RunToEnd(40000);
					Assert.Equal("StoryReleaseWindow.OnClickRelease", run.Unpressed);
					Assert.Contains("  Unlock story\n  This story cannot be unlocked now.", run.Screen);
					Assert.DoesNotContain("Unlock this story with:", run.Screen);
					Assert.DoesNotContain("api/StoryEventUnlock -> 200", run.Server.Served);
				}
			}
			finally { EndStory(); }
		}

		// The gold spent first (the shop's BP potions, eight and three from the buy window's quantity picker): the event
		// story's release window asking more gold (100) than the user has (50) hides its button: the release finds nothing
		// to press, the run ends there, nothing sent.
		[Fact]
		public void ReleaseButtonRefusedForTooLittleGold()
		{
			// the shop's second row bought in the quantity of the picker's row N (N + 1 potions)
			System.Func<int, string[]> buy = n => new[] { "ShopItemListItem.onClick@1", "ui.cmn.CmnBuyCheckWindow.OnOpenItemSetNumSelectWindow",
				"ui.cmn.CmnTextPickerItem.notifyClick@" + n + "=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton", "ui.cmn.CmnBuyCheckWindow.OnBuyButton",
				"ui.cmn.CmnBuyCheckWarningWindow.OnBuyButton", "ui.cmn.CmnWindow06.OnCenterButton" };
			var taps = new[] { "menu.Menu_ShopItem.onClickMain", "menu.Menu_ShopItem.onClickItemShop" }.Concat(buy(7)).Concat(buy(2)).Concat(new[] { "ShopHomeBtn.onClick", "menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory",
				"StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick", "StoryMenu.OnBackBtn", "StoryMenu.OnEventClick", "StEventSl_EventListItem.notifyClick=true", "StoryMenu.onEnter",
				"StoryReleaseWindow.OnClickRelease" });
			try
			{
				using (var run = Run(taps.ToArray()))
				{
					run.RunToEnd(40000);
					Assert.Equal("StoryReleaseWindow.OnClickRelease", run.Unpressed);
					Assert.Contains("  Not enough to unlock it.\n  Owned: 50\n", run.Screen);
					Assert.Equal(50, run.Server.State.User.gold);
					Assert.DoesNotContain("api/StoryEventUnlock -> 200", run.Server.Served);
					Assert.DoesNotContain("This story cannot be unlocked now.", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// A sub story from StSubSl (its section's row, then start): its script plays to its end, the first clear's Result, then
		// StoryMenu; there the event story, locked: its release window's button unlocks it (StoryEventUnlock), entered again it
		// plays to its Result.
		[Fact]
		public void SubStoryPlaysToResultAndStoryMenu()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick", "StoryMenu.OnBackBtn", "StoryMenu.OnEventClick", "StEventSl_EventListItem.notifyClick=true",
					"StoryMenu.onEnter", "StoryReleaseWindow.OnClickRelease", "StoryMenu.onEnter", "ui.result.NextBtn.onClick"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Contains("api/StoryEventUnlock -> 200", run.Server.Served);
					Assert.Equal(new[] { 10010001, 20010001 }, run.Server.State.ClearedSubIds);
					Assert.Contains(20010001, run.Server.State.UnlockedEventSubIds);
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
					Assert.Contains("Event story 1", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// StSubSl's story list: the section's row shows its stories as rows; the second picked, start plays that story (10010002)
		// to its first clear's Result.
		[Fact]
		public void SubStoryListPlaysTheStoryPicked()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true",
					"StSubSl_SubListItem.notifyClick@1=true", "StSubSl.startBtnClick", "ui.result.NextBtn.onClick"))
				{
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Equal(new[] { 10010002 }, run.Server.State.ClearedSubIds);
					Assert.Equal("StoryMenu", SceneManager.GetActiveScene().name);
				}
			}
			finally { EndStory(); }
		}

		// The story's skip button: each line is shown whole and the next taken at once (StoryMessageWindow.cs:278-287), the
		// script's waits not waited; the talk's second line, which without a touch stays queued behind the first, is shown
		// and logged, and the story ends to its Result.
		[Fact]
		public void SkipButtonRunsTheTalkToItsEnd()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick",
					"ui.story.StorySkipBtn.onClick"))
				{
					run.RunToEnd(20000);
					Assert.Null(run.Unpressed);
					Assert.Equal("Result", SceneManager.GetActiveScene().name);
					Assert.Equal(new[] { "Got a moment? I want to tell you something.", "Thanks for listening. See you later." }, StoryMgr.instance.LogList.Select(m => m.msg));
				}
			}
			finally { EndStory(); }
		}

		// A character's second section (added here): its row opens its own story list (the section index, StSubSl.cs:297, 357),
		// whose start plays its story.
		[Fact]
		public void SubStorySecondSectionPlaysItsOwnStory()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick@1=true",
					"StSubSl.startBtnClick", "ui.result.NextBtn.onClick"))
				{
					run.Server.State.StoryMore["characters"][0]["sections"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(
						"{ \"story_sub_sectionid\": 1002, \"story_sub_section_type\": 0, \"section_title\": \"Book 2\", \"pictid\": 1, \"stories\": [ { \"story_subid\": 10020001, \"title\": \"Sub story 4\", \"unlock_text\": \"\", \"ap\": 3, \"battle\": false, \"reward_gold\": 50, \"reward_exp\": 20 } ] }"));
					run.RunToEnd(40000);
					Assert.Null(run.Unpressed);
					Assert.Equal(new[] { 10020001 }, run.Server.State.ClearedSubIds);
				}
			}
			finally { EndStory(); }
		}

		// A sub story started with 2 AP (3 needed): the server refuses it and the AP potion window opens on the potions.
		[Fact]
		public void SubStoryWithTooLittleApOpensTheApPotionWindow()
		{
			try
			{
				using (var run = Run("menu.Menu_HomeItem.onClickStory", "menu.Menu_HomeItem.onClickSubStory", "StSubSl_ChrListItem.notifyClick=true", "StSubSl.startBtnClick"))
				{
					run.Server.State.User.ap = 2;
					run.RunToEnd(8000);
					Assert.True(UnityEngine.Object.FindObjectOfType<ui.cmn.CmnWindowItemUse>().isActiveAndEnabled);
					Assert.Contains("  AP potion\n  5", run.Screen);
				}
			}
			finally { EndStory(); }
		}

		// Home's explore (5 AP) with 2 AP: the menu lets it start (AP above 0), the server refuses it and the same window opens.
		[Fact]
		public void ExploreWithTooLittleApOpensTheApPotionWindow()
		{
			try
			{
				using (var run = Run("menu.Menu_ExploreItem.onClickMain", "menu.Menu_ExploreItem.onClickExplore"))
				{
					run.Server.State.User.ap = 2;
					run.RunToEnd(8000);
					Assert.Contains("api/ExploreStart -> 200", run.Server.Served);
					Assert.Contains("  Restore AP\n  Use a potion to restore your AP?\n  Use\n  AP potion\n  5", run.Screen);
				}
			}
			finally { EndStory(); }
		}
	}
}
