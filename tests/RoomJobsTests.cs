using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	/// <summary>The jobs that go through the battle server, from the start command with the player's taps: a room battle, a stamp in the room, online PvP, the team race.</summary>
	[Collection("Engine")]
	public class RoomJobsTests
	{
		static readonly string[] Battle = { "ui.home.LoginBonusWindow.OnCloseButton", "menu.Menu_BattleItem.onClickMain" };
		static readonly string[] Room = Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomMake",
			"TeamSlStLItemPickerItem.notifyClick=true", "TeamSlStMItemPickerItem.notifyClick=true", "DeckSlOkBtn.onClick" }).ToArray();

		static void Run(string[] taps, System.Action<Host.Session> check, System.Action<GameServer.GameState> setup = null) { EngineScenes.RunTaps(taps, check, setup); }

		// The taps, then frames up to the limit (a battle on the battle server waits for its replies: its screen may
		// seem settled before the battle is over; frames 0: the run ends once the last tap's screen has settled, at most
		// 8000 frames, however many the game's real-time waits take). check sees the run and the screens it printed.
		static void RunFrames(string[] taps, int frames, System.Action<Host.Session, string> check, System.Action<GameServer.GameState> setup = null)
		{
			var args = new[] { "--press-start", "--first-download-done" }.Concat(frames > 0 ? new[] { "--frames", frames.ToString() } : new string[0]).Concat(taps.SelectMany(t => t.StartsWith("--") ? t.Split(' ', 2) : new[] { "--tap", t })).ToArray();
			var was = System.Console.Out;
			var seen = new StringWriter();
			System.Console.SetOut(seen);
			try
			{
				using (var run = new Host.Session(args))
				{
					if (setup != null) setup(run.Server.State);
					run.RunToEnd(frames > 0 ? frames : 8000);
					System.Console.SetOut(was);
					check(run, seen.ToString());
				}
			}
			finally { System.Console.SetOut(was); EngineScenes.Clear(); }
		}

		// The labels of the last Result screen printed.
		static string ResultScreen(string seen, bool first = false)
		{
			string result = seen.Substring(first ? seen.IndexOf("[host] screen: Result") : seen.LastIndexOf("[host] screen: Result"));
			return result.Substring(0, result.IndexOf("[host]", 1));
		}

		// The room's challenge button: the room boss's challenges (ChallengeShow) in the challenge window, its message and reward.
		[Fact]
		public void RoomShowsItsBossesChallenges()
		{
			Run(Room.Concat(new[] { "TeamRoom.OnClickChallengeBtn" }).ToArray(), run =>
			{
				Assert.True(ui.cmn.CmnChallengeConfirmWindow.Instance.gameObject.activeSelf);
				Assert.EndsWith("\n  Win within 10 turns\n  -\n  Win with no continue\n  x3\n  x300", run.Screen);
			});
		}

		// The room's quit, its confirm's OK: the room made from the boss groups goes back to them, not to the stage area.
		[Fact]
		public void RoomQuitGoesBackToTheRoomMaking()
		{
			Run(Room.Concat(new[] { "TeamRmQuitBtn.OnClick", "ui.cmn.CmnWindow02.OnLeftButton" }).ToArray(), run =>
				Assert.Equal("TeamStMake", SceneManager.GetActiveScene().name));
		}

		// A room made on a boss (its row shows half its BP, 1 of 2), the room on the battle server filled with the user and three CPU
		// partners; the owner's start counts down, the team battle plays to its win and TeamBattleResult gives the
		// boss's rewards and the room's members: Result shows the boss group and its gold, its Next the members' window,
		// whose first follow button follows Partner A (FollowAdd); its follow all follows the rest (the player's own id, which the
		// game sends too, and Partner A's skipped) and goes back Home.
		[Fact]
		public void RoomBattlePlaysToResultWithTheBossRewardsThenHome()
		{
			RunFrames(Room.Concat(new[] { "TeamRmStartBtn.OnClick", "ui.result.NextBtn.onClick", "ui.result.Member.onClickRequest", "ui.result.TeamBattleMemberWindow.onClickBulkPost" }).ToArray(), 9000, (run, seen) =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Contains("  Forest Golem\n  +1000\n", ResultScreen(seen, true));
				Assert.Equal(new[] { 200001, 200002, 200003 }, run.Server.State.Home.follow_userids);
				Assert.Contains(102, run.Server.State.Team.cleared_bossids);
				Assert.Contains("  Forest Golem\n  1\n  Hard\n", seen);
			});
		}

		// A room found by the search (the first partner's, on the first boss): the deck, the room's row, the deck window's
		// deck; the room on the battle server counts down at its owner's start, the
		// battle plays to its win and TeamBattleResult gives the boss's rewards.
		[Fact]
		public void RoomFoundBySearchPlaysToResultWithTheBossRewards()
		{
			RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomSearch",
				"DeckSlOkBtn.onClick", "TeamLoListItem.OnClick", "TeamSlStDeckInfoListItem.OnClickButton" }).ToArray(), 6000, (run, seen) =>
			{
				Assert.Equal("Result", SceneManager.GetActiveScene().name);
				Assert.Contains("+500", run.Screen);
				Assert.Contains(101, run.Server.State.Team.cleared_bossids);
			});
		}

		// The room search's deck: its chat button opens the chat editor, whose back goes back to the room search (a guest's
		// team battle, GameMgr.ChangeBattleScene), not into a room.
		[Fact]
		public void RoomSearchDecksChatEditorBackGoesBackToTheSearch()
		{
			Run(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomSearch",
				"ui.decksl.DeckSlChatBtn.onClick", "ChatSelect.m_back_btn.onClick" }).ToArray(), run =>
				Assert.Equal("TeamStSearch", SceneManager.GetActiveScene().name));
		}

		// The room list's update button searches again once its interval has passed (TeamLo.cs:96, the screen waiting behind
		// its wall till then); the back button then leaves the list for the deck.
		[Fact]
		public void RoomListUpdateSearchesAgainThenBackGoesToTheDeck()
		{
			RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomSearch",
				"DeckSlOkBtn.onClick", "TeamLoUpdateBtn.OnClick", "TeamLoBackBtn.OnClick" }).ToArray(), 0, (run, seen) =>
			{
				Assert.Equal(2, seen.Split("api/TeamBattleMultiRoomSearch ").Length - 1);
				Assert.StartsWith("[host] screen: TeamStSearch\n  Deck\n", run.Screen);
			});
		}

		// The room search's filters: the types start with "All" (search_datas), which keeps the group picker off; another type
		// picked turns it on, listing that type's groups. A group and its quest picked find the room on that quest: its row
		// shows that quest's difficulty (the room's group holds its boss).
		[Fact]
		public void RoomSearchTypePickedListsItsGroupsAndAQuestItsRoom()
		{
			ForgetSearch();
			var was = System.Console.Out;
			var seen = new StringWriter();
			System.Console.SetOut(seen);
			try
			{
				Run(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomSearch", "DeckSlOkBtn.onClick",
					"TeamLoSideBtn.OnClickSearch", "TeamLo_PassWindow.onClickType", "ui.cmn.CmnTextPickerItem.notifyClick@1=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton",
					"TeamLo_PassWindow.onClickGroup", "ui.cmn.CmnTextPickerItem.notifyClick@1=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton",
					"TeamLo_PassWindow.onClickQuest", "ui.cmn.CmnTextPickerItem.notifyClick@2=true", "ui.cmn.CmnTextPickerWindow.OnDecisionButton",
					"TeamLo_PassWindow.onClickOK" }).ToArray(), run => Assert.Contains("  Hard\n  Area 1\n", run.Screen));
			}
			finally { System.Console.SetOut(was); ForgetSearch(); }
			// the group picker's screen, printed before the group's row was picked
			string groups = seen.ToString().Replace("\r", "");
			groups = groups.Substring(groups.IndexOf("[host] tap TeamLo_PassWindow.onClickGroup"));
			Assert.EndsWith("  Golems\n  Area 1\n  Golem Vault\n", groups.Substring(0, groups.IndexOf("[host] tap", 1)));
		}

		// The search window keeps a search's password and filters on the device (TeamLo_PassWindow.save) for its next opening.
		static void ForgetSearch()
		{
			foreach (string k in new[] { "password", "rookie", "type", "group", "quest" }) UnityEngine.PlayerPrefs.DeleteKey("teamlo_roomsearch_" + k);
		}

		// A room password of another length than a room's (Const.TEAMBATTLE_ROOM_PASSWORD_LEN) is refused by the search window; one of
		// that length that no room has finds none: the list's empty text.
		[Fact]
		public void RoomSearchPasswordOfAnotherLengthIsRefused()
		{
			ForgetSearch();
			try
			{
				RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickQuest", "menu.Menu_BattleItem.onClickEveryone", "menu.Menu_BattleItem.onClickRoomSearch", "DeckSlOkBtn.onClick",
					"TeamLoSideBtn.OnClickSearch", "InputLabel.onSubmit=12", "TeamLo_PassWindow.onClickOK", "--touch ui.cmn.CmnWindow01", "InputLabel.onSubmit=1234",
					"TeamLo_PassWindow.onClickOK" }).ToArray(), 0, (run, seen) =>
				{
					Assert.Contains("  Enter a password of 4 characters.", seen);
					Assert.EndsWith("  No rooms open.", run.Screen);
				});
			}
			finally { ForgetSearch(); }
		}

		// A stamp of the first arthur's page tapped in the room goes out to the battle server, and its MemberChat
		// comes back to the room's chat.
		[Fact]
		public void StampSentInTheRoomComesBack()
		{
			var was = System.Console.Out;
			var seen = new StringWriter();
			System.Console.SetOut(seen);
			try
			{
				Run(Room.Concat(new[] { "ChatWindow.onClickSwitch", "ChatCategoryListItem.notifyClick@2=true", "MultiItemListTouchControl.onPressTControl",
					"MultiItemListTouchControl.onReleaseTControl", "MultiItemListTouchControl.onClickTControl" }).ToArray(), run =>
					Assert.Equal("TeamRm", SceneManager.GetActiveScene().name));
			}
			finally { System.Console.SetOut(was); }
			Assert.Contains("RecvMemberChat: 1,1", seen.ToString());
		}

		// Online PvP: the deck, each partner slot filled from the list of the user's own decks (a row each), the matching
		// settings' start: the room on the battle server against the rival counts down, the online battle plays to its end
		// and PvpOnlineResult moves the points up for the win. A free match goes Home.
		[Fact]
		public void OnlinePvpPlaysToItsEndAndMovesThePoints()
		{
			RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick" })
				.Concat(Enumerable.Repeat("TeamSlPlListItem.notifyClick=true", 3)).Concat(new[] { "TeamSlPl.openMatchingSettings", "TeamSlStBattleSetup.OnClickMatching" }).ToArray(), 6000, (run, seen) =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(1030, run.Server.State.Team.pvp_point);
				Assert.Contains("RecvMatchingProgress: 100,matched", seen);
			});
		}

		// Retired (the battle's HP raised in the stand-in's battle.json so it lasts): online PvP's retire window OK sends Retire
		// to the PvP server and the free match is lost, back Home; leaving a team race the same way goes Home, no exception.
		[Fact]
		public void OnlineRetireLosesAndGoesHome()
		{
			EngineScenes.WithData(d => { string p = Path.Combine(d, "battle.json"); File.WriteAllText(p, File.ReadAllText(p).Replace("_hp\": 1000,", "_hp\": 100000,")); }, () =>
			{
				var retire = new[] { "ui.battle.RetireBtn.onClick", "ui.cmn.CmnWindow02.OnLeftButton" };
				var thrown = EngineScenes.Thrown(() => RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick" })
					.Concat(Enumerable.Repeat("TeamSlPlListItem.notifyClick=true", 3)).Concat(new[] { "TeamSlPl.openMatchingSettings", "TeamSlStBattleSetup.OnClickMatching" }).Concat(retire).ToArray(), 6000, (run, seen) =>
				{
					Assert.Equal("Home", SceneManager.GetActiveScene().name);
					Assert.Equal(980, run.Server.State.Team.pvp_point);
				}));
				// (the race's battle once its countdown has run: a touch as its enemies show)
				thrown.AddRange(EngineScenes.Thrown(() => RunFrames(Race.Concat(new[] { "--touch ui.battle.EnemySet" }).Concat(retire).ToArray(), 9000, (run, seen) => Assert.Equal("Home", SceneManager.GetActiveScene().name))));
				Assert.Empty(thrown);
			});
		}

		// Online PvP's matching settings with the password switched on and an empty one submitted: the game refuses it (the
		// lengths it takes in its message).
		[Fact]
		public void EmptyOnlinePvpPasswordRefused()
		{
			Run(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick" }).Concat(Enumerable.Repeat("TeamSlPlListItem.notifyClick=true", 3))
				.Concat(new[] { "TeamSlPl.openMatchingSettings", "TeamSlStBattleSetup.OnClickPassword", "InputLabel.onSubmit=" }).ToArray(), run =>
				Assert.Contains("The password is 1 to 8 characters long.", run.Screen));
		}

		// The matching settings' password turned on and typed into its input (once it takes touches) reaches the room settings;
		// an empty one then refused (its dialog closed) does not replace it.
		// The settings keep it on the device (TeamSlStBattleSetup.RoomData.Save), read at their next opening: dropped before and after.
		[Fact]
		public void OnlineRoomPasswordTypedReachesTheRoomSettings()
		{
			string[] kept = { "PvPRoomData_is_password", "PvPRoomData_password" };
			foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k);
			try
			{
				RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick" })
					.Concat(Enumerable.Repeat("TeamSlPlListItem.notifyClick=true", 3)).Concat(new[] { "TeamSlPl.openMatchingSettings", "TeamSlStBattleSetup.OnClickPassword",
					"InputLabel.onSubmit=1234", "InputLabel.onSubmit=", "--touch ui.cmn.CmnWindow01", "TeamSlStBattleSetup.OnClickMatching" }).ToArray(), 3000, (run, seen) =>
				{
					Assert.Equal("1234", TSingleton<GameMgr>.instance.TeamSlStBattleRmData.password);
					Assert.Equal("1234", UnityEngine.PlayerPrefs.GetString("PvPRoomData_password"));
				});
			}
			finally { foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k); UnityEngine.PlayerPrefs.Save(); }
		}

		// The race's rules button opens its rules page.
		[Fact]
		public void TeamRaceRulesOpenTheirPage()
		{
			RunFrames(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTeamRace", "RaceSl.m_rule_btn.onClick" }).ToArray(), 3000,
				(run, seen) => Assert.EndsWith("/race/rules.html", TSingleton<WebMgr>.Instance.URL));
		}

		// The race's deck back button (TeamRaceEntry.onDeckBack) reopens the race's description, its name and rating (the
		// rating's name as Result names it: 1 B) and its reward row (800 gold); the deck's figures and its name went with the deck.
		[Fact]
		public void TeamRaceDeckBackShowsTheRaceAgain()
		{
			Run(Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTeamRace", "RaceSl.m_decision_btn.onClick", "DeckSlBackBtn.onClick" }).ToArray(), run =>
			{
				Assert.EndsWith("  Spring Race\n  B\n  Finish points reward\n  x800", run.Screen);
				Assert.DoesNotContain("  1845\n", run.Screen);
				Assert.DoesNotContain("  Deck 1\n", run.Screen + "\n");
			});
		}

		static readonly string[] Race = Battle.Concat(new[] { "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickTeamRace", "RaceSl.m_decision_btn.onClick",
			"DeckSlOkBtn.onClick", "TeamRaceBattleSetup.OnClickMatching" }).ToArray();

		// The team race: its description, the deck, the matching settings' start: the race's room on the battle
		// server counts down (on the matching screen's belt), the race battle plays to its win and TeamRaceResult moves
		// the rating up (old 1 B, new 0 A: a lower rating is better): Result shows the win, the old and new rating and the reward (800 gold, given), and
		// its Next goes back Home.
		[Fact]
		public void TeamRacePlaysToResultAndRaisesTheRatingThenHome()
		{
			RunFrames(Race.Concat(new[] { "ui.result.NextBtn.onClick" }).ToArray(), 10000, (run, seen) =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Contains("[host] screen: TeamRaceMatching\n  The race starts in ", seen);
				Assert.Contains("  Win\n  Rating B -> A\n  Win reward\n", ResultScreen(seen));
				Assert.Equal(5500 + 800, GameMgr.instance.User.gold);
			});
		}

		// The race's matching settings: a password of 4 typed and submitted, then a shorter one refused (its dialog closed):
		// the race's start keeps the checked one (on the device too, dropped before and after); its room left again.
		[Fact]
		public void TeamRaceShortPasswordRefusedKeepsTheCheckedOne()
		{
			string[] kept = { "PvPRoomData_is_password", "PvPRoomData_password" };
			foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k);
			try
			{
				Run(Race.Take(Race.Length - 1).Concat(new[] { "TeamRaceBattleSetup.OnClickPassword", "InputLabel.onSubmit=1234", "InputLabel.onSubmit=12", "--touch ui.cmn.CmnWindow01",
					"TeamRaceBattleSetup.OnClickMatching", "TeamRaceMatchingQuitBtn.OnClickQuit", "ui.cmn.CmnWindow02.OnLeftButton" }).ToArray(), run =>
				{
					Assert.Equal("1234", TSingleton<GameMgr>.instance.TeamRaceRmData.password);
					Assert.Equal("1234", UnityEngine.PlayerPrefs.GetString("PvPRoomData_password"));
				});
			}
			finally { foreach (string k in kept) UnityEngine.PlayerPrefs.DeleteKey(k); UnityEngine.PlayerPrefs.Save(); }
		}

		// The race's matching screen settles while its countdown runs: its quit asks, and OK leaves the room for the
		// race's page.
		[Fact]
		public void TeamRaceMatchingQuitLeavesTheRoomBeforeTheCountdownEnds()
		{
			Run(Race.Concat(new[] { "TeamRaceMatchingQuitBtn.OnClickQuit", "ui.cmn.CmnWindow02.OnLeftButton" }).ToArray(), run =>
				Assert.Equal("TeamRaceEntry", SceneManager.GetActiveScene().name));
		}
	}
}
