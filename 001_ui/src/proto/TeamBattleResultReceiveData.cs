/*
 * Sends a long room id and gets the full team battle result: user info, several reward arrays,
 * deck and new cards, items, members, present box flags and follow-up result arrays.
 */
namespace proto
{
	public class TeamBattleResultSendData
	{
		public long roomid;
	}

	public class TeamBattleResultReceiveData
	{
		/// <summary>
		/// Only user is created non-null; every array field in this reply stays null until
		/// assigned, so readers must check before indexing.
		/// </summary>
		public UserInfo user = new UserInfo();
		public ResultRewardInfo[] result_rewards;
		public ResultRewardInfo[] clear_rewards;
		public ExResultRewardInfo[] fame_rewards;
		public ExResultRewardInfo[] host_rewards;
		public ResultRewardInfo[] score_rewards;
		public ChallengeResultRewardInfo[] challenge_rewards;
		public CardInfo[] deck_cards;
		public CardInfo[] new_cards;
		public CardStackInfo[] new_stack_cards;
		public ItemInfo[] new_items;
		public SphrInfo[] new_sphrs;
		public BuddyInfo[] new_buddys;
		public FriendUserInfo[] members;
		/// <summary>
		/// The class does nothing to keep this array the same length as members, so code reading
		/// one by the other's index needs to check both bounds.
		/// </summary>
		public sbyte[] members_is_online;
		public sbyte is_result_reward_in_present_box;
		public sbyte is_clear_reward_in_present_box;
		public sbyte is_fame_reward_in_present_box;
		public sbyte is_stage_reward_in_present_box;
		public sbyte is_score_reward_in_present_box;
		public sbyte is_rookie_bonus;
		public UnlockNotificationInfo[] unlock_notice;
		public short bonus_fame_add;
		public StageQuestResultInfo[] stage_quest;
		public TeamBattleSceneTransitionInfo[] scene_transition;
		public AutoFusionResultInfo[] auto_fusion_result;
		public AutoLoveupResultInfo[] auto_loveup_result;
		public TeamBattleScoreInfo[] score;
		public ChallengeResultInfo[] challenge_results;
	}
}
