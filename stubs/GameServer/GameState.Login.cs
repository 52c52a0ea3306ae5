// Stand-in for the game server's login-day records: the beginner, total and event login bonuses, quests, the rookie period, notices (popups) and the friend points followed friends send, from data/home.json.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>A login bonus day of home.json and its reward.</summary>
	public class LoginBonusEntry
	{
		public int day_num;
		public string comment = "";
		public Reward reward;
	}

	/// <summary>A quest (tutorial order) of home.json: cleared when its goal (a mission goal) reaches progress_max.</summary>
	public class QuestMaster
	{
		public int questid;
		public string title = "";
		public string description = "";
		public string goal = "";
		public int progress_max;
		public List<string> receive_comment = new List<string>();
		public List<string> clear_comment = new List<string>();
		public List<Reward> rewards = new List<Reward>();
	}

	public class RookieReward
	{
		public int id;
		public int multi_clear_num;
		public List<Reward> rewards = new List<Reward>();
	}

	/// <summary>The rookie period of a new account: its days and the rewards its room battles cleared bring.</summary>
	public class RookieMaster
	{
		public int days;
		public List<RookieReward> rewards = new List<RookieReward>();
	}

	/// <summary>What a user's logins have taken: a new account's first day (0 for data/user.json's user, no beginner), its total
	/// login days, the event's bonus days taken, the quests cleared, the notices read, the birth date the age check registered.</summary>
	public class LoginState
	{
		public int begun_day;
		public int beginner_days;
		public int total_days;
		public int event_bonus_days;
		public List<int> cleared_questids = new List<int>();
		public List<int> read_popupids = new List<int>();
		public int birth_year;
		public int birth_month;
	}

	public partial class GameState
	{
		/// <summary>The day's first login (the daily bonus taken): the beginner bonus of a new account's day, the total
		/// login bonus of the total day reached, the running event's next bonus day; each given. Lists of what was given.</summary>
		public void TakeLoginDayBonuses(List<LoginBonusEntry> beginner, List<LoginBonusEntry> total, List<LoginBonusEntry> ev)
		{
			var l = User.login;
			var none = new List<Card>(); var noSphr = new List<Sphr>(); var noItem = new List<Item>();
			if (l.begun_day != 0 && l.beginner_days < HomeMaster.login_bonus_beginner.Count)
			{
				var b = HomeMaster.login_bonus_beginner[l.beginner_days++];
				Give(b.reward, none, noSphr, noItem);
				beginner.Add(b);
			}
			l.total_days++;
			foreach (var t in HomeMaster.login_bonus_total.Where(t => t.day_num == l.total_days))
			{
				Give(t.reward, none, noSphr, noItem);
				total.Add(t);
			}
			if (HomeMaster.@event != null && l.event_bonus_days < HomeMaster.login_bonus_event.Count)
			{
				var e = HomeMaster.login_bonus_event[l.event_bonus_days++];
				Give(e.reward, none, noSphr, noItem);
				ev.Add(e);
			}
		}

		/// <summary>The quests whose goal is reached and not yet cleared: cleared now, their rewards given.</summary>
		public List<QuestMaster> ClearQuests()
		{
			var cleared = HomeMaster.quests.Where(q => !User.login.cleared_questids.Contains(q.questid) && MissionProgress(new MissionMaster { goal = q.goal }) >= q.progress_max).ToList();
			foreach (var q in cleared)
			{
				User.login.cleared_questids.Add(q.questid);
				foreach (var r in q.rewards) Give(r, new List<Card>(), new List<Sphr>(), new List<Item>());
			}
			return cleared;
		}

		/// <summary>The followed users who follow back (friends) and send friend points, each once a day: their points given.</summary>
		public List<OtherUser> TakeFriendPoints()
		{
			var senders = HomeMaster.users.Where(u => u.fp_gift > 0 && u.follows_you && Home.follow_userids.Contains(u.userid) && Home.fp_gift_day.GetValueOrDefault(u.userid) != Today).ToList();
			foreach (var u in senders)
			{
				Home.fp_gift_day[u.userid] = Today;
				User.fp += u.fp_gift;
			}
			return senders;
		}

		/// <summary>The notices not yet read (PopupExec reads one).</summary>
		public IEnumerable<System.Text.Json.Nodes.JsonObject> UnreadPopups()
		{
			return HomeMaster.popups.Where(p => !User.login.read_popupids.Contains((int)p["popupid"]));
		}
	}
}
