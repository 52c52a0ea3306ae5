// Stand-in for the game server's store, home area: the login bonus, missions, honors and follows of the one user, and the other users friend search finds (data/home.json).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class LoginBonusDay
	{
		public int day_num;
		public string comment = "";
		public Reward reward;
	}

	public class MissionMaster
	{
		public int missionid;
		public int tab_type;
		public int view_prio;
		public string title = "";
		public string description = "";
		/// <summary>What the progress counts: login, present_received, follow, story_cleared.</summary>
		public string goal = "";
		/// <summary>The command its challenge button runs (CommandExecutor: mainstory, gacha:N, ...); "" for none.</summary>
		public string open_url = "";
		public int progress_max;
		public List<Reward> rewards = new List<Reward>();
	}

	public class OtherUser
	{
		public int userid;
		public string name = "";
		public int lv;
		public string comment = "";
		public int arthur_type;
		public int leader_cardid;
		public int leader_card_lv;
		public int job_type;	// its deck's job, and the stats its profile shows
		public int hp;
		public int atkp;
		public int intp;
		public int mndp;
		public List<int> deck_honorids = new List<int>();
		/// <summary>This user follows the stand-in's user (shows in its follower list).</summary>
		public bool follows_you;
		/// <summary>The friend points this user sends a day to the user following back (a friend).</summary>
		public int fp_gift;
	}

	/// <summary>A serial code the web page's code box takes, and what it gives.</summary>
	public class SerialCode
	{
		public string code = "";
		public string lineup_name = "";
		public List<Reward> rewards = new List<Reward>();
	}

	public class HomeFile
	{
		public List<LoginBonusDay> login_bonus_daily = new List<LoginBonusDay>();
		public List<System.Text.Json.Nodes.JsonObject> banners = new List<System.Text.Json.Nodes.JsonObject>();
		public System.Text.Json.Nodes.JsonObject @event;
		public List<MissionMaster> missions = new List<MissionMaster>();
		public List<int> honorids = new List<int>();
		public List<int> deck_honorids = new List<int>();
		public List<OtherUser> users = new List<OtherUser>();
		public List<SerialCode> serial_codes = new List<SerialCode>();
		public List<LoginBonusEntry> login_bonus_beginner = new List<LoginBonusEntry>();
		public List<LoginBonusEntry> login_bonus_total = new List<LoginBonusEntry>();
		public List<LoginBonusEntry> login_bonus_event = new List<LoginBonusEntry>();
		public List<QuestMaster> quests = new List<QuestMaster>();
		public RookieMaster rookie_bonus = new RookieMaster();
		public List<System.Text.Json.Nodes.JsonObject> popups = new List<System.Text.Json.Nodes.JsonObject>();
		public List<System.Text.Json.Nodes.JsonObject> collaborations = new List<System.Text.Json.Nodes.JsonObject>();
	}

	/// <summary>The one user's home state: login days, claimed missions, honors and follows.</summary>
	public class HomeState
	{
		/// <summary>The day (days since 1970, UTC) of the last login bonus; 0 none yet.</summary>
		public int bonus_day;
		public int login_days;
		public List<int> claimed_missionids = new List<int>();
		public List<int> honorids = new List<int>();
		public int[] deck_honorids = new int[4];
		public List<int> follow_userids = new List<int>();
		public List<string> used_serialcodes = new List<string>();
		/// <summary>The user whose invite id was entered; 0 none yet.</summary>
		public int invited_by;
		/// <summary>The day each friend last sent friend points.</summary>
		public Dictionary<int, int> fp_gift_day = new Dictionary<int, int>();
	}

	public partial class GameState
	{
		HomeFile m_home_master;
		HomeState m_home;

		public HomeFile HomeMaster { get { return m_home_master ?? (m_home_master = Load<HomeFile>(DataDir, "home.json")); } }

		public HomeState Home
		{
			get
			{
				if (m_home == null)
				{
					m_home = new HomeState { honorids = HomeMaster.honorids.ToList() };
					for (int i = 0; i < m_home.deck_honorids.Length && i < HomeMaster.deck_honorids.Count; i++) m_home.deck_honorids[i] = HomeMaster.deck_honorids[i];
				}
				return m_home;
			}
		}

		public static int Today { get { return (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400); } }

		/// <summary>The day's first call gives the next day's login bonus and returns it; later calls that day return null.</summary>
		public LoginBonusDay TakeLoginBonus()
		{
			var days = HomeMaster.login_bonus_daily;
			if (Home.bonus_day == Today || days.Count == 0) return null;
			Home.bonus_day = Today;
			var day = days[Home.login_days % days.Count];
			Home.login_days++;
			Give(day.reward, new List<Card>(), new List<Sphr>(), new List<Item>());
			return day;
		}

		/// <summary>A user's invite id: its userid in the 9 digits the client reads (Const.USER_INVITEID_LEN).</summary>
		public static string InviteId(int userid) { return userid.ToString("D9"); }

		/// <summary>An item present that only lasts the day (its items.json row has limit, as the client's item master).</summary>
		public bool IsDayItem(Reward r)
		{
			return r.type == "ITEM" && Items["items"].AsArray().Any(i => (int)i["itemid"] == r.reward_typeid && ((bool?)i["limit"] ?? false));
		}

		public int MissionProgress(MissionMaster m)
		{
			switch (m.goal)
			{
				case "login": return Home.login_days;
				case "present_received": return User.present_history.Count;
				case "follow": return Home.follow_userids.Count;
				case "story_cleared": return User.cleared_story_mainids.Count;
			}
			return 0;
		}

		/// <summary>POD mission state: 0 under way, 1 cleared (its reward can be claimed), 2 claimed.</summary>
		public int MissionState(MissionMaster m)
		{
			if (Home.claimed_missionids.Contains(m.missionid)) return 2;
			return MissionProgress(m) >= m.progress_max ? 1 : 0;
		}
	}
}
