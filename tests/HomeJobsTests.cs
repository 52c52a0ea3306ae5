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
			return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "Label_Num" && l.isActiveAndEnabled && l.GetComponentInParent<menu.Menu_HomeItem>() != null)
				.Select(l => l.transform.parent.parent.name + " " + l.text).OrderBy(b => b).ToArray();
		}

		// Home: the day's first login shows one login-bonus window, whose reward the server gave; closing it leaves Home with the
		// menu and the navi's login comment.
		[Fact]
		public void HomeShowsTheDaysLoginBonus()
		{
			Run(new[] { CloseBonus }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(1, run.Server.State.Home.login_days);
				Assert.Equal(run.Server.State.User.gold, GameMgr.instance.User.gold);
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ui.home.LoginBonusWindow>(), w => w.isActiveAndEnabled);
				Assert.Contains("Welcome back! Good to see you.", run.Screen);
				Assert.Equal(new[] { "m_sub_link_01 3", "m_sub_link_02 1" }, Badges());
			});
		}

		// Present box: receive all moves every present from the box to the log, on the server and on the screen (the gold and
		// the item presents added); the log tab opens.
		[Fact]
		public void PresentBoxReceiveAllMovesToLog()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.getAll", "Present.closePresentBox" }, run =>
			{
				Assert.Equal("Present", SceneManager.GetActiveScene().name);
				Assert.Empty(run.Server.State.User.presents);
				Assert.Null(ServiceLocator<PresentMgr>.Instance.GetPresentList());
				Assert.Equal(3, ServiceLocator<PresentMgr>.Instance.GetHistoryList().Length);
				Assert.Equal(run.Server.State.User.gold, GameMgr.instance.User.gold);
				Assert.Equal(5 + 2, run.Server.State.ItemNum(3001));
			});
		}

		// Missions: claim all claims the cleared mission (login), its reward added, and it leaves the unclaimed list.
		[Fact]
		public void MissionsClaimAll()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "Mission.OnMissionRewardAllReceiveSend" }, run =>
			{
				Assert.Equal("Mission", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 1 }, run.Server.State.Home.claimed_missionids);
				var left = TSingleton<MissionMgr>.instanceNoCreate.MissionData_NO_recive;
				Assert.DoesNotContain(left, m => m.missionid == 1);
				Assert.Equal(3, left.Length);
			});
		}

		// Present box: a row's receive button takes that one present; the box lists the rest, the log tab the received one.
		[Fact]
		public void PresentBoxReceiveOneFromItsRow()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present_BoxInfo.getPresent", "Present.closePresentBox" }, run =>
			{
				Assert.Equal(2, run.Server.State.User.presents.Count);
				Assert.Equal(2, ServiceLocator<PresentMgr>.Instance.GetPresentList().Length);
				Assert.Contains("You received the presents.", run.Screen);
				Assert.Contains("Welcome gift", run.Screen);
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

		// Present box: receive all, back Home: the present badge is gone (the notification's count 0); the missions' badge
		// counts the present mission cleared too.
		[Fact]
		public void PresentBadgeClearsAfterReceiveAll()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickPresent", "Present.getAll", "Present.returnHome" }, run =>
			{
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(0, GameMgr.instance.NotificationInfo.present_num);
				Assert.Equal(new[] { "m_sub_link_02 2" }, Badges());
			});
		}

		// Missions: a row's action button claims that mission (the cleared login one, the list's first row), and its reward (300 gold) is given.
		[Fact]
		public void MissionClaimOneFromItsRow()
		{
			Run(new[] { CloseBonus, "menu.Menu_HomeItem.onClickMission", "MissionListItem.OnMissionActionButton" }, run =>
			{
				Assert.Equal(new[] { 1 }, run.Server.State.Home.claimed_missionids);
				Assert.Equal(5800, run.Server.State.User.gold);
				Assert.DoesNotContain(TSingleton<MissionMgr>.instanceNoCreate.MissionData_NO_recive, m => m.missionid == 1);
			});
		}

		// Event page: the running event's page with its text and buttons.
		[Fact]
		public void EventPageShowsTheEvent()
		{
			Run(new[] { CloseBonus, "menu.Menu.OnClick_Eventbanner" }, run =>
			{
				Assert.Equal("EventPage", SceneManager.GetActiveScene().name);
				Assert.Contains("Event now on", run.Screen);
				Assert.Equal(2, TSingleton<EventPageMgr>.instanceNoCreate.EventShowData.buttons.Length);
			});
		}

		// Profile: a name and comment edit and an honor deck set change the server and the screen (the deck's honors).
		[Fact]
		public void ProfileEditsAndHonorDeck()
		{
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickProfile", "profile.Profile.onSubmitEdit=Arthur", "profile.Profile.onSubmitComment=Hello",
				"profile.Profile.openHonorEditWindow", "Profile_DetailWindow.SelectedHonor=2", "Profile_DetailWindow.onSendButton" }, run =>
			{
				Assert.Equal("ProfileBG", SceneManager.GetActiveScene().name);
				Assert.Equal("Arthur", run.Server.State.User.name);
				Assert.Equal("Hello", run.Server.State.User.comment);
				Assert.Equal(2, run.Server.State.Home.deck_honorids[0]);
				Assert.Equal("Arthur", GameMgr.instance.User.name);
				Assert.Contains("Hello", run.Screen);
				Assert.Contains("AdventurerNewcomerNewcomer", run.Screen);
			});
		}

		// Comeback: an explore left unfinished (the app closed in it, its save data kept) is settled at the next login,
		// the server still holding it, and its result shown.
		[Fact]
		public void ComebackSettlesAnUnfinishedExplore()
		{
			JsonArray events = null;
			TSingleton<SaveDataMgr>.instance.deleteSaveData();
			Run(new[] { CloseBonus, "menu.Menu_ExploreItem.onClickExplore" }, run =>
			{
				Assert.Equal("Explore", SceneManager.GetActiveScene().name);
				events = run.Server.State.ExploreEvents;
			});
			Assert.NotNull(events);
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--frames", "2500" }))
				{
					run.Server.State.ExploreEvents = events;
					run.RunToEnd(2500);
					Assert.Contains("api/ExploreEnd -> 200", run.Server.Served);
					Assert.Null(run.Server.State.ExploreEvents);
					Assert.Equal("Result", SceneManager.GetActiveScene().name);
					Assert.False(TSingleton<SaveDataMgr>.instance.isExistSaveData());
				}
			}
			finally
			{
				TSingleton<SaveDataMgr>.instance.deleteSaveData();
				EngineScenes.Clear();
			}
		}

		// Comeback of a PvP battle: the app closed in the NPC battle (watched, not skipped), its save data kept (written
		// by SaveDataMgr.savePvP, which no screen calls: PvpStart2 settles the battle); the next login sends PvpEnd, and
		// Result shows its points.
		[Fact]
		public void ComebackSettlesAnUnfinishedPvp()
		{
			JsonObject played = null;
			string[] taps = { CloseBonus, "menu.Menu_BattleItem.onClickMain", "menu.Menu_BattleItem.onClickArena", "menu.Menu_BattleItem.onClickPvP", "DeckSlOkBtn.onClick",
				"TeamSlPlSideBtn.onClickRecommended", "TeamSlPlSideBtn.onClickPvPFree", "ui.cmn.CmnWindow02.OnRightButton" };
			TSingleton<SaveDataMgr>.instance.deleteSaveData();
			try
			{
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--frames", "4000" }.Concat(taps.SelectMany(t => new[] { "--tap", t })).ToArray()))
				{
					// (the watched battle plays to its end: the app closes as soon as it is in it)
					for (int f = 0; f < 4000 && SceneManager.GetActiveScene().name != "Battle"; f += 50) run.RunToEnd(50);
					Assert.Equal("Battle", SceneManager.GetActiveScene().name);
					var info = TSingleton<ResultMgr>.instance.temp_info;
					info.battle_id = 1; info.is_pvp_retire = false; info.input_cmds = new string[0];
					TSingleton<SaveDataMgr>.instance.savePvP();
					played = run.Server.State.Team.pvp_played;
				}
				EngineScenes.Clear();
				Assert.NotNull(played);
				using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--frames", "2500" }))
				{
					run.Server.State.Team.pvp_played = played;
					run.RunToEnd(2500);
					Assert.Contains("api/PvpEnd -> 200", run.Server.Served);
					Assert.Null(run.Server.State.Team.pvp_played);
					Assert.Equal("Result", SceneManager.GetActiveScene().name);
					Assert.Equal(1030, ((ResultMgr.PvPResultData)TSingleton<ResultMgr>.instance.res_data).pvp.af_pvp_point);
					Assert.False(TSingleton<SaveDataMgr>.instance.isExistSaveData());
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
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickFriend" }.Concat(find).Concat(new[] { "profile.Profile.onClickBack" }).Concat(find)
				.Concat(new[] { "ui.cmn.CmnWindow02.OnLeftButton", "profile.Profile.onClickBack" }).ToArray(), run =>
			{
				Assert.Equal("Friend", SceneManager.GetActiveScene().name);
				Assert.Contains("api/FollowAdd -> 200", run.Server.Served);
				Assert.Contains("api/FollowUnFollow -> 200", run.Server.Served);
				Assert.Empty(run.Server.State.Home.follow_userids);
				Assert.Contains("0/20", run.Screen);
			});
		}

		// Friends: an invite id of the wrong length is refused by the game, nothing is sent, and its error window says the
		// length to type (the string table's row).
		[Fact]
		public void FriendSearchRefusesAWrongLengthId()
		{
			Run(new[] { CloseBonus, "menu.Menu_FriendItem.onClickFriend", "Friend.onClickSearch", "ui.friend.FriendSearchWindow.onClickSearch=10002" }, run =>
			{
				Assert.DoesNotContain("api/FriendSearch -> 200", run.Server.Served);
				Assert.Contains("Enter an ID of 9 digits.", run.Screen);
			});
		}
	}
}
