/*
 * Reply only: user data, login bonus arrays, quests, banners, rewards, event entries and integer
 * time and id fields.
 */
namespace proto
{
	public class HomeShowReceiveData
	{
		/// <summary>
		/// Created up front, so user is never null after construction; the arrays have no
		/// initializer and stay null until assigned.
		/// </summary>
		public UserInfo user = new UserInfo();
		public LoginBonusDailyInfo[] login_bonus_daily;
		public LoginBonusBeginnerInfo[] login_bonus_beginner;
		public LoginBonusTotalInfo[] login_bonus_total;
		public LoginBonusAccumulateInfo[] login_bonus_event;
		public QuestInfo[] quests;
		public HomeBannerInfo[] banners;
		public FPRewardInfo[] fp_reward;
		public int server_time;
		public int background;
		public int purchase_bonus_end_time;
		public int purchase_present_end_time;
		public RookieBonusInfo[] rookie_bonus;
		public HomeEventInfo[] home_event;
		public int appear_towerid;
		public int challenge;
	}
}
