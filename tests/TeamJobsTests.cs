using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>The team jobs from the start command, with the player's taps, through the host and the server stand-in.</summary>
	[Collection("Engine")]
	public class TeamJobsFromTheStartTests
	{
		static Host.Session Run(params string[] taps)
		{
			var args = new[] { "--press-start", "--first-download-done", "LoginBonusWindow.OnCloseButton", "menu.Menu_BattleItem.onClickMain" }.Concat(taps);
			return new Host.Session(args.SelectMany(a => a.StartsWith("--") || char.IsDigit(a[0]) ? a.Split(' ') : new[] { "--tap", a }).ToArray());
		}

		static readonly string[] Partners = { "DeckSlOkBtn.onClick", "TeamSlPlSideBtn.onClickRecommended" };
		// PvP's free match (the mode hides the recommended button): its members confirm's OK fills the members as recommended.
		static readonly string[] PvpFree = { "DeckSlOkBtn.onClick", "TeamSlPlSideBtn.onClickPvPFree", "ui.cmn.CmnWindow02.OnLeftButton" };

		// The run to its end; the labels of the last Result screen it printed (or from the last line given on).
		static string ResultShown(Host.Session run, int frames, string from = "[host] screen: Result")
		{
			var was = System.Console.Out;
			var seen = new StringWriter();
			System.Console.SetOut(seen);
			try { run.RunToEnd(frames); }
			finally { System.Console.SetOut(was); }
			string result = seen.ToString().Substring(seen.ToString().LastIndexOf(from));
			return result.Substring(0, result.IndexOf("[host] tap", 1));
		}

		// The tower's lose slots shown (one a loss allowed), each marked (its lose effect played) or not.
		static object Part(object o, string name) => o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);
		static bool[] LoseMarks()
		{
			var slots = ((System.Array)Part(Object.FindObjectOfType<TowerQuestSelect>(), "objLose")).Cast<object>().Where(l => ((GameObject)Part(l, "objBody")).activeSelf);
			return slots.Select(l => (GameObject)Part(l, "effectObject") != null).ToArray();
		}

		// One player's quest: a boss group, its second boss (Normal, 101), the stage info's entry (a boss not yet seen), the deck, the
		// recommended partners, battle: the server spends the boss's BP; two turns win it, TeamBattleSoloEnd gives its
		// rewards and meets the challenges its request shows (within 10 turns; its one enemy reported defeated: not "Defeat 2
		// enemies"), Result shows them, its challenge button their results (the first row shown), and Next goes back Home.
		[Fact]
		public void SoloTeamBattleEndsOnResultThenHome()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			var battle = Battle(2);
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick@1=true", "TeamSlStDropInfoWindow.OnEntryButton" }.Concat(Partners).Concat(battle.Take(battle.Length - 1))
				.Concat(new[] { "ui.result.ChallengeResultBtn.onClick", "ChallengeResultWindow.OnClickClose", "ui.result.NextBtn.onClick" }).ToArray()))
			{
				string shown = ResultShown(run, 20000, "[host] tap ui.result.ChallengeResultBtn.onClick");
				Assert.Contains("  Forest Golem\n  +500\n  +0\n  2/3\n  +100\n", shown);
				Assert.Contains("  Win within 10 turns\n  Turns\n  10\n", shown);
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				int bossid = Assert.Single(run.Server.State.Team.cleared_bossids);
				Assert.Equal(101, bossid);
				Assert.Equal(3 - (int)run.Server.State.TeamBoss(bossid)["bp_use"], run.Server.State.User.bp);
				Assert.Equal(5500 + (int)run.Server.State.TeamBoss(bossid)["rewards"][0]["num"], run.Server.State.User.gold);
			}
		}

		// The same battle's menu button opens the pause window (the boss's hint, team.json); its back closes it, and the retire
		// window's back opens it again: the battle goes on.
		[Fact]
		public void TeamBattlePauseWindowShowsTheBossHint()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick@1=true", "TeamSlStDropInfoWindow.OnEntryButton" }.Concat(Partners).Concat(new[] { "TeamSlPlSideBtn.onClickBattle",
				"ui.battle.RetireBtn.onClick", "ui.cmn.CmnWindowPause.onBackClick", "ui.battle.RetireBtn.onClick", "ui.cmn.CmnWindowPause.onRetireClick", "ui.cmn.CmnWindowRetire.onBackClick" }).ToArray()))
			{
				run.RunToEnd(20000);
				Assert.Null(run.Unpressed);
				Assert.Equal("Battle", SceneManager.GetActiveScene().name);
				Assert.Contains("  The Forest Golem hits one member hard: heal before it strikes.\n", run.Screen + "\n");
			}
		}

		// A partner's deck, its row held, and its own OK (DeckSlPartnerSelectOkBtn): that partner joins the party, and the list goes on
		// to the next arthur's partners.
		[Fact]
		public void PartnersDeckOkTakesThePartnerIntoTheParty()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
				"TeamSlStDropInfoWindow.OnEntryButton", "DeckSlOkBtn.onClick", "--hold TeamSlPlListItem", "ui.decksl.DeckSlPartnerSelectOkBtn.onClick"))
			{
				run.RunToEnd(12000);
				Assert.Null(run.Unpressed);
				Assert.Contains("  Party\n  Tester\n  Partner A\n  Partner B", run.Screen);
			}
		}

		// The same OK on a party slot's partner (the slot held) while the list shows the player's own decks (its second tab; the
		// second arthur's Deck 2 given a buddy, so usable, TeamSlPl.cs:324): the partner is looked up among the partners, and joins.
		[Fact]
		public void PartnerSlotDeckOkUnderTheOwnDecksTab()
		{
			PlayerPrefs.DeleteKey("101");
			EngineScenes.WithData(d => { string p = Path.Combine(d, "user.json"); File.WriteAllText(p, File.ReadAllText(p).Replace("\"buddy_uniqid\": [0, 0, 0, 0, 0], \"name\": \"Deck 2\"", "\"buddy_uniqid\": [602, 0, 0, 0, 0], \"name\": \"Deck 2\"")); }, () =>
			{
				Assert.Empty(EngineScenes.Thrown(() =>
				{
					using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
						"TeamSlStDropInfoWindow.OnEntryButton", "DeckSlOkBtn.onClick", "TeamSlPlListItem.notifyClick=true", "TeamSlPlInfo.onClick@0",
						"TeamSlPl.m_deck_change_toggle.toggles[1].OnClick", "TeamSlPl.m_deck_change_toggle.toggles[1].OnClick", "--hold TeamSlPlInfo@0", "ui.decksl.DeckSlPartnerSelectOkBtn.onClick"))
					{
						run.RunToEnd(12000);
						Assert.Null(run.Unpressed);
						Assert.Contains("  Party\n  Tester\n  Partner A\n  Partner B", run.Screen);
					}
				}));
			});
		}

		// A boss's stage info shows its clear party's button and hides the points rewards button (only a score stage shows
		// it: nothing to press), its reward card (Cole) held opens his card info; the clear party's copy button takes the shown
		// deck to the deck screen in its copy mode (the copy kept past TeamStOne's end), whose title says so.
		[Fact]
		public void ClearPartysCopyOpensTheDeckCopy()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
				"--hold TeamSlStDropItem", "TeamSlStDropInfoWindow.OnRewardConfButton"))
			{
				run.RunToEnd(12000);
				Assert.Equal("TeamSlStDropInfoWindow.OnRewardConfButton", run.Unpressed);
				Assert.Contains("  Arrow\n  Cole\n", run.Screen);
				var info = Object.FindObjectOfType<TeamSlStDropInfoWindow>();
				Assert.Equal(new[] { false, true }, new[] { "m_rewardConfBtn", "m_clearDeckBtn" }.Select(b => ((GameObject)Part(info, b)).activeSelf));
			}
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
				"TeamSlStDropInfoWindow.OnClearDeckButton", "ui.decksl.DeckSlDeckCopyBtn.onClick"))
			{
				Assert.True(run.RunToEnd(12000) < 12000 && run.Unpressed == null, run.Screen);
				Assert.StartsWith("[host] screen: Deck\n  Deck copy\n", run.Screen);
			}
		}

		// A boss no one has cleared (the Hard boss, 102): its clear party's button says there is no clear data yet (the answer
		// holds no deck of each arthur type, TeamSlStDropInfoWindow.cs:362-370), on the stage info.
		[Fact]
		public void ClearPartyOfABossNoOneClearedSaysThereIsNone()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick=true",
				"TeamSlStDropInfoWindow.OnClearDeckButton"))
			{
				run.RunToEnd(12000);
				Assert.Null(run.Unpressed);
				Assert.Equal("TeamStOne", SceneManager.GetActiveScene().name);
				Assert.EndsWith("\n  There is no clear data to show yet.", run.Screen);
			}
		}

		// The boss's day ranking (Normal, 101): its thief tab lists each clear's thief deck (DailyClearRankShow's list of that
		// arthur type, TeamSlStDefeatRankingWindow.cs:95-104: Partner B's); a row's deck button opens that deck in the deck view
		// (its stats), whose back shows the ranking again (TeamSlStDefeatRankingListItem.cs:293-299, TeamSlSt.cs:409-412).
		[Fact]
		public void DayRankingTabListsThatArthursDecksAndItsDeckViewGoesBack()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
				"TeamSlStDropInfoWindow.OnRankingButton", "TeamSlStDefeatRankingWindow.OnClickThief", "TeamSlStDefeatRankingListItem.OnClickViewDeck", "DeckSlBackBtn.onClick"))
			{
				string view = ResultShown(run, 12000, "[host] tap TeamSlStDefeatRankingListItem.OnClickViewDeck");
				Assert.Null(run.Unpressed);
				Assert.Contains("  950\n  90\n  130\n  80\n", view);
				Assert.Contains("  Partner B\n", run.Screen + "\n");
				Assert.Contains("  Partner A\n", run.Screen + "\n");
			}
		}

		// A burst skill: the player's buddy (the Pup) brings its burst skill and gauge into the battle; the first end-turn tap's
		// attack fills the gauge (the native battle's), the player in burst; once the end-turn button is back (a touch: the
		// next turn's input) the buddy button, the skill, the target mark it shows on the player's panel and the confirm's OK
		// use it, one off the gauge; the buddy window, its skills usable, says nothing of a short gauge; the skill costs its buddy data's gauge.
		[Fact]
		public void BurstSkillUsedOnceTheGaugeFills()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick@1=true", "TeamSlStDropInfoWindow.OnEntryButton" }.Concat(Partners).Concat(new[] { "TeamSlPlSideBtn.onClickBattle",
				"ui.battle.EndBtn.onClick", "--touch ui.battle.EndBtn", "ui.battle.BuddyBtn.onClick", "ui.battle.BurstSkill.onClick", "ui.battle.ArthurPanel.onClickTarget", "ui.cmn.CmnWindow02.OnLeftButton" }).ToArray()))
			{
				Assert.True(run.RunToEnd(20000) < 20000 && run.Unpressed == null, run.Screen);
				var arthur = TSingleton<battle.BattleParamMgr>.instance.getPlayerMemberData().arthur;
				Assert.True(arthur.isUseBurstSkill());
				Assert.Equal(TSingleton<SkillDefineDataContainer>.instance.烈火ゲージの定義.burst_gauge_burst_max - 1, arthur.burst_gauge);
				Assert.Equal(TSingleton<BuddyDataContainer>.instance.GetSkills(TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(4001))[0].gauge_cost, arthur.hands_data.getBuddySlot(BATTLE5_BUDDY_TYPE.BUDDY1).buddy.getSkill(BATTLE5_BURST_SKILL_SLOT.SKILL1).gauge_cost);
				Assert.DoesNotContain("Use the burst skill?", run.Screen);
				Assert.DoesNotContain("Not enough burst gauge.", run.Screen);
			}
		}

		// The deck's chalice: the easy edit's recommended spheres put the Silver Chalice first; in the first end-turn tap's attack
		// (80 frames) it is playable, and its window's button, the chalice and the button again (the window closed, the attack
		// ends) play it: its hit with the attack's wins boss 101 on the first turn, where attacks alone take two.
		[Fact]
		public void DecksChalicePlayedWinsOnTheFirstTurn()
		{
			foreach (string boss in new[] { "101", "102" }) PlayerPrefs.DeleteKey(boss);
			using (var run = Run(new[] { "menu.Menu_KnightItem.onClickMain", "menu.Menu_KnightItem.onClickDeck", "ui.deck.DeckSideBtn.onEasyEdit",
				"ui.deck.DeckEasyWindow.onClickRecommendSphere", "ui.cmn.CmnWindow02.OnLeftButton", "ui.deck.DeckBackBtn.onClick", "menu.Menu_BattleItem.onClickMain",
				"menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick@1=true",
				"TeamSlStDropInfoWindow.OnEntryButton" }.Concat(Partners).Concat(new[] { "TeamSlPlSideBtn.onClickBattle", "ui.battle.EndBtn.onClick",
				"ui.battle.SphrSelectWindow.switchWindowBtn.onClick", "ui.battle.SphrSelectBtn.onClick", "ui.battle.SphrSelectWindow.switchWindowBtn.onClick" }).ToArray()))
			{
				Assert.True(run.RunToEnd(20000) < 20000 && run.Unpressed == null, run.Screen);
				Assert.Equal("Result", SceneManager.GetActiveScene().name);
				Assert.Equal(101, Assert.Single(run.Server.State.Team.cleared_bossids));
			}
		}

		// Battle, the player's end-turn taps, and Result's Next.
		static string[] Battle(int turns, params string[] confirm)
		{
			return new[] { "TeamSlPlSideBtn.onClickBattle" }.Concat(confirm).Concat(Enumerable.Repeat("ui.battle.EndBtn.onClick", turns)).Concat(new[] { "ui.result.NextBtn.onClick" }).ToArray();
		}

		// A stage quest: the special groups, the stage area (StageSt), its first stage, a boss of it (the list's second
		// row: Normal), the stage info's entry, the deck, the partners, battle: the boss's BP is spent; won, the stage's
		// points (60) bring its attack reward (100 gold) in the stage bonus window, closed; Result's Next goes back to the
		// stage area (the end's scene_transition), where the stage's clear notice opens; closed, the stage's info shows its
		// 60 points, which reach its battle reward.
		[Fact]
		public void StageBattleEndsOnResultThenTheStage()
		{
			PlayerPrefs.DeleteKey("1011");
			var battle = Battle(2);
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStSwitchBtn.OnClick", "TeamSlStLItemPickerItem.notifyClick=true",
				"ui.common.StageIcon.onClickIcon", "StageInfoDifficultyListItem.notifyClick@1=true", "TeamSlStDropInfoWindow.OnEntryButton" }.Concat(Partners)
				.Concat(battle.Take(battle.Length - 1)).Concat(new[] { "StageRewardWindow.OnClickClose", "ui.result.NextBtn.onClick", "ui.cmn.CmnWindow06.OnCenterButton", "ui.common.StageIcon.onClickIcon" }).ToArray()))
			{
				string notice = ResultShown(run, 20000, "  Stage reward");
				Assert.Equal("StageSt", SceneManager.GetActiveScene().name);
				Assert.Equal(1011, Assert.Single(run.Server.State.Team.cleared_bossids));
				Assert.Equal(2, run.Server.State.User.bp);
				Assert.Equal(60, run.Server.State.Team.stage_points[101]);
				Assert.Equal(5500 + 200 + 100, run.Server.State.User.gold);
				Assert.StartsWith("  Stage reward\n  Stage 1-1 cleared. Its clear reward needs 100 pt.", notice.Replace("\r", ""));
				Assert.Contains("  Area 1\n  60 pt\n", run.Screen);
				Assert.Contains("  Every reward earned\n", run.Screen);
			}
		}

		// The stage's boss above the user's BP maximum (1011's bp_use 5, bp_max 3): the game refuses it with its error window.
		[Fact]
		public void StageBossAboveTheBpMaximumIsRefused()
		{
			PlayerPrefs.DeleteKey("1011");
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStSwitchBtn.OnClick", "TeamSlStLItemPickerItem.notifyClick=true",
				"ui.common.StageIcon.onClickIcon", "StageInfoDifficultyListItem.notifyClick@1=true"))
			{
				run.Server.State.TeamBoss(1011)["bp_use"] = 5;
				Assert.True(run.RunToEnd(8000) < 8000 && run.Unpressed == null, run.Screen);
				Assert.Contains("  Normal\n  5\n  This battle needs more BP than your BP maximum.", run.Screen);
			}
		}

		// No BP and no BP potion: the boss's row opens the BP window on coins (CmnWindowItemUse's crystal state); its button
		// spends one (CoinUse BP_HEAL_FULL) and the status bar shows BP full (its timer gone) and 49 crystals.
		[Fact]
		public void BpRestoredWithCoinsFillsTheStatusBar()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick@1=true", "ui.cmn.CmnWindowItemUse.onYesClick"))
			{
				run.Server.State.User.bp = 0;
				run.Server.State.User.items.RemoveAll(i => i.itemid == 3002);
				Assert.True(run.RunToEnd(8000) < 8000 && run.Unpressed == null, run.Screen);
				Assert.Contains("api/CoinUse -> 200", run.Server.Served);
				Assert.Contains("  3\n  49\n  Floors\n", run.Screen);
			}
		}

		// A key boss (the key groups' tab): its row, locked, opens the key's window; using the key spends its item (a tower
		// key) and UserBuffExec opens the boss for the buff's time, in the game's boss list too. The open boss's row then
		// shows its info, whose points rewards button opens the points rewards window on its nine grades, the top one first.
		[Fact]
		public void KeyBossOpensWithItsKey()
		{
			PlayerPrefs.DeleteKey("103");   // not yet seen: its row opens its info (a seen one's the deck)
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlSt.OnChangeKeyQuest", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick=true", "ui.cmn.CmnWindow02.OnLeftButton", "TeamSlStMItemPickerItem.notifyClick=true", "TeamSlStDropInfoWindow.OnRewardConfButton"))
			{
				Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
				Assert.Equal(3 - 1, run.Server.State.ItemNum(3003));
				Assert.True(run.Server.State.Team.unlock_expire_time[103] > GameServer.GameState.Now);
				Assert.False(TSingleton<TeamBtMgr>.instance.mbossGrpInfo.bosses[0].IsLock());
				Assert.Equal(9, TSingleton<TeamBtMgr>.instance.mscoreRewards.rewards.Length);
				Assert.EndsWith("\n  9,000以上\n  x900", run.Screen);
			}
		}

		// The open key boss's group, a points stage (stage_type 13), shows its event buttons (button_str1/2), whose first
		// ("mission") opens the missions.
		[Fact]
		public void PointsStagesEventButtonOpensTheMissions()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlSt.OnChangeKeyQuest", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick=true", "ui.cmn.CmnWindow02.OnLeftButton", "TeamSlStEventBtn.onClickEvent"))
			{
				Assert.True(run.RunToEnd(8000) < 8000 && run.Unpressed == null, run.Screen);
				Assert.Equal("Mission", SceneManager.GetActiveScene().name);
			}
		}

		// The key boss's limit-card list (DeckLimitCardShow): its thief tab (the third) holds first the limit's thief card, Cole
		// (his normal skill's job_type THIEF; the mix tab's first is Aldo), whose row held opens his card info.
		[Fact]
		public void DeckLimitCardListsThiefTab()
		{
			PlayerPrefs.DeleteKey("103");
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlSt.OnChangeKeyQuest", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick=true", "ui.cmn.CmnWindow02.OnLeftButton", "TeamSlStMItemPickerItem.notifyClick=true",
				"TeamSlStDropInfoWindow.OnConfirmButton", "TeamSlStDeckLimitCardInfoWindow.m_toggleGroup.toggles[2].OnClick", "--hold TeamSlStDeckLimitCardInfoListItem"))
			{
				Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
				Assert.Contains("  Shot\n  Bow\n  Bonus: Hits one foe from afar.\n  120\n  60\n  20\n  40\n  Arrow\n  Cole\n", run.Screen);
			}
			PlayerPrefs.DeleteKey("103");	// the boss seen: its next row opens no info
		}

		// A stage's reward windows (the stage info's clear reward, then, a fresh run, its attack reward) show their kind and
		// the points the stage's first reward of it needs; the area's info button opens its page in the web view.
		[Fact]
		public void StageRewardWindowsAndAreaInfo()
		{
			string[] stage = { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStSwitchBtn.OnClick", "TeamSlStLItemPickerItem.notifyClick=true" };
			foreach (var kind in new[] { "OnClickFallReward", "OnClickOrbitingReward" })
				using (var run = Run(stage.Concat(new[] { "ui.common.StageIcon.onClickIcon", "StageInfoInfo." + kind }).ToArray()))
				{
					Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
					var window = Object.FindObjectOfType<StageInfoRewardWindow>();
					Assert.Equal(kind == "OnClickFallReward" ? StageInfoRewardWindow.TYPE.CLEAR : StageInfoRewardWindow.TYPE.ATTACK, window.type);
					// its header: the kind's title and text, the points its first reward needs (the stage's raid boss's); then its
					// list's first row: the same points (a line the screen prints once) and its reward (5 coins, 100 gold)
					Assert.EndsWith(kind == "OnClickFallReward" ? "  Clear rewards\n  Given once the stage's points reach the mark.\n  100 pt\n  x5"
						: "  Battle rewards\n  Given for each won battle that earns the mark.\n  50 pt\n  x100", run.Screen);
					var row = Object.FindObjectsOfType<StageInfoRewardWindowListItem>().Single(r => r.isActiveAndEnabled && r.index == 0);
					Assert.Equal(kind == "OnClickFallReward" ? "100 pt" : "50 pt", ((UILabel)Part(row, "m_achievement_pt_label")).text);
				}
			using (var run = Run(stage.Concat(new[] { "StageSl.OnMapInfo" }).ToArray()))
			{
				Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
				Assert.Contains("  Reset: ", run.Screen);	// the time left to the area's reset (reset_time o'clock), not "Ended"
				Assert.Equal(run.Server.BaseUrl + "stage/area1.html", (string)Part(Object.FindObjectOfType<WebViewObject>(), "m_url"));
			}
		}

		// A boss with challenges (the first group's Hard boss, 102): its row shows their progress (a star each), and its info's confirm
		// button lists them (ChallengeShow). The group's Normal boss (101), cleared before, has the clear mark on its row (state CLEAR 2).
		[Fact]
		public void BossChallengesShow()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlStLItemPickerItem.notifyClick=true",
				"TeamSlStMItemPickerItem.notifyClick=true", "TeamSlStDropInfoWindow.OnConfirmButton"))
			{
				run.Server.State.Team.cleared_bossids.Add(101);
				Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
				Assert.Single(Object.FindObjectsOfType<TeamSlStMItemPickerItem>().Where(i => i.gameObject.activeInHierarchy), i => ((UISprite)Part(i, "m_clear_sprite")).enabled);
				Assert.Contains(Object.FindObjectsOfType<TeamSlStChallengeProgressIcon>(), i => i.gameObject.activeInHierarchy);	// its row's progress
				Assert.All(Object.FindObjectsOfType<TeamSlStChallengeProgressIcon>().Where(i => i.gameObject.activeInHierarchy), i => Assert.Equal(2, ((UISprite[])Part(i, "spriteNum")).Count(s => s.gameObject.activeSelf)));	// a star a challenge
				Assert.Contains("  Win within 10 turns\n  -\n  Win with no continue", run.Screen);
			}
		}

		// The boss groups' schedules (the schedule tab): the third group's row picked, its push notice, the push option turned
		// on from its window, is set on the server (TeamBattleScheduleUpdate) and in the game's schedule list.
		[Fact]
		public void TeamBattleScheduleSetsAGroupsPushNotice()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickOne", "TeamSlSt.OnChangeSchedule", "TeamSlStLItemPickerItem.notifyClick@2=true",
				"TeamSlSt.OnChangePushState", "ui.cmn.CmnWindow02.OnLeftButton"))
			{
				Assert.True(run.RunToEnd(8000) < 8000, run.Screen);
				Assert.Equal(new[] { 3 }, run.Server.State.Team.push_groupids);
				var mgr = TSingleton<TeamBtMgr>.instance;
				Assert.True(mgr.mbossList[mgr.mbossGrpSelect].IsPush);
			}
		}

		// The tower's ranking, from its button: TowerRankingShow's rankers fill the ranking's rows; its back button: the tower's
		// floor again, the rankers' rows gone with the ranking.
		[Fact]
		public void TowerRankingListsItsRankersAndBackShowsTheFloorAgain()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickRanking", "tower_quest.TowerQuestRanking.onClickBackButton"))
			{
				string ranking = ResultShown(run, 8000, "[host] tap TowerQuestSelect.OnClickRanking");
				Assert.Contains("  Partner A", ranking);
				// (its error text only if the ranking fails)
				Assert.DoesNotContain("The ranking could not be loaded.", ranking);
				Assert.Contains("  Floor 1", run.Screen);
				Assert.DoesNotContain("  Partner A", run.Screen);
			}
		}

		// The tower's hint button on the challenge panel reached from the tower's entry: the stage info opens on the floor the
		// panel shows (floor 1), with its boss's hint.
		[Fact]
		public void TowerHintOpensTheShownFloorsInfo()
		{
			using (var run = Run("menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickHint"))
			{
				run.RunToEnd(8000);
				var window = Object.FindObjectOfType<TeamSlStDropInfoWindow>();
				Assert.True(window != null && window.IsOpened);
				Assert.Equal("The guardian of floor 1 strikes every member each turn.", ((UILabel)Part(window, "m_navi_comment")).text);
			}
		}

		// The tower (its entry shows because HomeShow names a tower): the floor to challenge, the deck, the partners,
		// battle, the item-use confirm: the floor's key is spent; a turn wins it, the next floor opens, Result's Next
		// goes Home.
		[Fact]
		public void TowerFloorWonEndsOnResultThenHome()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickNext" }
				.Concat(Partners).Concat(Battle(1, "ui.cmn.CmnWindow02.OnLeftButton")).ToArray()))
			{
				// (the deck's screen: the floor's lose limit went with its challenge panel)
				Assert.DoesNotContain("You can lose up to", ResultShown(run, 20000, "[host] tap TowerQuestSelect.OnClickNext"));
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(2, run.Server.State.Team.tower_floor);
				Assert.Equal(2, run.Server.State.User.items.Find(x => x.itemid == 3003).num);
			}
		}

		// Floor 1 won, then floor 2 up to its first end-turn tap, whose guardian takes the party down.
		static readonly string[] Floor2Wiped = new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickNext" }.Concat(Partners)
			.Concat(Battle(1, "ui.cmn.CmnWindow02.OnLeftButton")).Concat(new[] { "menu.Menu_BattleItem.onClickMain", "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower",
				"TowerQuestSelect.OnClickNext" }).Concat(Partners).Concat(new[] { "TeamSlPlSideBtn.onClickBattle", "ui.cmn.CmnWindow02.OnLeftButton", "ui.battle.EndBtn.onClick" }).ToArray();

		// Floor 1 won, the tower again offers floor 2, whose guardian takes the members down before they win: one end-turn
		// tap brings the continue phase (the native battle's), whose window's no and the give-up confirm's OK lose the floor
		// (each member's game over), TeamBattleSoloEnd adds a lose mark and keeps the floor, and the game goes back to the tower
		// without Result; the tower shows the floor's rank and floor (digit sprites) and, once its lose effect has played,
		// the first of its three lose marks.
		[Fact]
		public void TowerFloorLostGoesBackToTheTowerWithALoseMark()
		{
			using (var run = Run(Floor2Wiped.Concat(new[] { "ui.cmn.CmnWindowContinue.onNoClick", "ui.cmn.CmnWindow02.OnLeftButton", "--frames", "12000" }).ToArray()))
			{
				run.RunToEnd(20000);
				Assert.Equal("TowerQuestEntry", SceneManager.GetActiveScene().name);
				Assert.Equal(1, run.Server.State.Team.tower_lose_count);
				Assert.Equal(2, run.Server.State.Team.tower_floor);
				Assert.Contains("  Floor 2", run.Screen);
				var tower = Object.FindObjectOfType<TowerQuestSelect>();
				Assert.Equal(1, ((ui.common.NumberTipSpriteLong)Part(tower, "numRank")).num);
				Assert.Equal(2, ((ui.common.NumberTipSpriteLong)Part(tower, "numFloor")).num);
				Assert.Equal(new[] { true, false, false }, LoseMarks());
			}
		}

		// The losses the tower allows used up (3 of 3): the floor's start is refused with the tower's state error, whose dialog
		// closed by a touch sends the game back to the top (TowerQuestEntry.CheckProtoStartError: Home), not back to the tower.
		[Fact]
		public void TowerFloorRefusedOnceItsLossesAreUsedUp()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickNext" }.Concat(Partners)
				.Concat(new[] { "TeamSlPlSideBtn.onClickBattle", "ui.cmn.CmnWindow02.OnLeftButton", "--touch ui.cmn.CmnWindow01" }).ToArray()))
			{
				run.Server.State.Team.tower_lose_count = 3;
				var was = System.Console.Out;
				var seen = new StringWriter();
				System.Console.SetOut(seen);
				try { Assert.True(run.RunToEnd(20000) < 20000 && run.Unpressed == null, run.Screen); }
				finally { System.Console.SetOut(was); }
				Assert.Contains("  You have lost as many times as the tower allows.", seen.ToString());
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
			}
		}

		// The tower's past button shows the ranks reached below the floor to challenge: on floor 1 (Bronze) none, no button to
		// press; on floor 3 (Silver) Bronze; past the last floor (every floor cleared: the server sends floor 0) the tower says so.
		[Theory]
		[InlineData(1, null)]
		[InlineData(3, "Bronze")]
		[InlineData(4, "Every floor is cleared.")]
		public void TowerPastViewListsTheRanksReached(int floor, string past)
		{
			using (var run = Run("menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickChallenge"))
			{
				run.Server.State.Team.tower_floor = floor;
				run.RunToEnd(6000);
				if (past == null) Assert.Equal("TowerQuestSelect.OnClickChallenge", run.Unpressed);
				else Assert.Contains(past, run.Screen);
			}
		}

		// The party taken down on floor 2 gets the continue window; its OK continues (TeamBattleSoloContinue takes the continue's
		// coins), the members stand up again at full HP (the native battle's continue) and the battle goes on.
		[Fact]
		public void TowerFloorContinuedGoesOnWithThePartyUp()
		{
			using (var run = Run(Floor2Wiped.Concat(new[] { "ui.cmn.CmnWindowContinue.onYesClick", "--frames", "12000" }).ToArray()))
			{
				run.RunToEnd(20000);
				Assert.Equal("Battle", SceneManager.GetActiveScene().name);
				Assert.Contains("api/TeamBattleSoloContinue -> 200", run.Server.Served);
				Assert.Equal(50 - Const.COIN_USE_CONTINUE_COIN_NUM, GameMgr.instance.TotalCoin); // the coins the window asks, as the reply leaves them
				var player = TSingleton<battle.BattleParamMgr>.instance.getPlayerMemberData();
				Assert.Equal(player.battle_param.hp_max.param, player.battle_param.hp);
				Assert.False(TSingleton<battle.BattleParamMgr>.instance.is_continue_phase);
			}
		}

		// Retiring from a tower floor's battle (the pause, its retire, confirmed) ends it as that floor lost: the end names
		// the boss played and no clear, so the server adds a lose mark; the game goes back to the tower and marks it, as for a loss.
		// Time goes on at the normal speed, as before the pause, not doubled.
		[Fact]
		public void TowerFloorRetiredIsALoss()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTower", "TowerQuestSelect.OnClickNext" }
				.Concat(Partners).Concat(new[] { "TeamSlPlSideBtn.onClickBattle", "ui.cmn.CmnWindow02.OnLeftButton", "ui.battle.RetireBtn.onClick",
					"ui.cmn.CmnWindowPause.onRetireClick", "ui.cmn.CmnWindowRetire.onRetireClick", "--frames", "12000" }).ToArray()))
			{
				run.RunToEnd(20000);
				Assert.Equal("TowerQuestEntry", SceneManager.GetActiveScene().name);
				Assert.Equal(1, run.Server.State.Team.tower_lose_count);
				Assert.Equal(1, run.Server.State.Team.tower_floor);
				Assert.Equal(new[] { true, false, false }, LoseMarks());
				Assert.Equal((1f, 0f), (Time.timeScale, App.Instance.battle_timescale_game));
			}
		}

		// PvP against the NPC from each side button (free, ranked), the members confirm's OK (it fills the members), skipped to
		// its result (the skip/play confirm's left button): the game sends the button's battle type (the stand-in's journal
		// of the requests), the server plays the battle out (the user wins) and moves the PvP points; the game shows Result,
		// its rank counted from the points before (1000: rank 14 of pvp_rank.csv), whose Next goes back Home.
		[Fact]
		public void PvpAgainstTheNpcEndsOnResultWithPoints()
		{
			foreach (var (button, type) in new[] { ("onClickPvPFree", PVP_BATTLE_TYPE.FREE), ("onClickPvPRank", PVP_BATTLE_TYPE.RANK) })
			{
				string state = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
				System.Environment.SetEnvironmentVariable(GameServer.GameServerHost.StateVariable, state);
				try
				{
					using (var run = Run("menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick", "TeamSlPlSideBtn." + button,
						"ui.cmn.CmnWindow02.OnLeftButton", "ui.cmn.CmnWindow02.OnLeftButton", "ui.result.ExploreNextBtn.onClick"))
					{
						Assert.Contains("\n  14\n", ResultShown(run, 12000));
						Assert.Equal("Home", SceneManager.GetActiveScene().name);
						Assert.Equal(1030, run.Server.State.Team.pvp_point);
					}
				}
				finally { System.Environment.SetEnvironmentVariable(GameServer.GameServerHost.StateVariable, null); }
				string sent = (string)System.Text.Json.Nodes.JsonNode.Parse(File.ReadLines(Path.Combine(state, "requests.txt")).Single(l => l.StartsWith("api/PvpStart2\t")).Split('\t')[1]);
				Assert.Equal((int)type, (int)System.Text.Json.Nodes.JsonNode.Parse(sent.Substring(sent.IndexOf('{')))["type"]);
			}
		}

		// PvP against an NPC rival whose attack (atkp 600) takes the user's member down in the second turn, played (the
		// confirm's right button): the battle's log plays to its lost end (not only a win ends it), the points go down
		// and Result shows them (980: rank 13, from 14) with the lose mark.
		[Fact]
		public void PvpLostAgainstTheNpcPlaysToResultAndLowersThePoints()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP" }
				.Concat(PvpFree).Concat(new[] { "ui.cmn.CmnWindow02.OnRightButton", "--frames", "4000" }).ToArray()))
			{
				run.Server.State.TeamMaster["pvp"]["enemy"]["atkp"] = 600;
				run.RunToEnd(8000);
				Assert.Equal("Result", SceneManager.GetActiveScene().name);
				Assert.Equal(980, run.Server.State.Team.pvp_point);
				Assert.EndsWith("\n  13", run.Screen);
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<UISprite>(), s => s.name.StartsWith("winLoseSprite") && s.spriteName == "Result_PvpFont09");
			}
		}

		// The NPC match played, its menu button opens the window that skips the battle (PvP_RetireWindow's PvP mode: its left
		// button skips to the result the server already decided, BattleMgr.retire -> PvPMgr.PvPSkip), and says so; the
		// skip shows the won Result (1030: rank 15).
		[Fact]
		public void PvpAgainstTheNpcMenuSkipsToTheDecidedResult()
		{
			using (var run = Run(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP" }.Concat(PvpFree)
				.Concat(new[] { "ui.cmn.CmnWindow02.OnRightButton", "ui.battle.RetireBtn.onClick", "ui.cmn.CmnWindow02.OnLeftButton", "--frames", "5000" }).ToArray()))
			{
				string shown = ResultShown(run, 8000, "[host] tap ui.battle.RetireBtn.onClick");
				Assert.Contains("  Skip\n  Skip the battle with Rival and see its result? (Free match)\n", shown);
				Assert.Equal("Result", SceneManager.GetActiveScene().name);
				Assert.EndsWith("\n  15", run.Screen);
			}
		}
	}
}
