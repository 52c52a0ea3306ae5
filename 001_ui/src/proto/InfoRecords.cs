/*
 * Plain field records shared by the request and reply types: gacha, team battle boss, ranking,
 * deck limit, purchase, present box and fusion input data. No record has behavior. Nested record
 * fields are created by their initializers, so they are never null on a fresh object and a parser
 * can write into them directly, while every array field starts null until assigned.
 */
namespace proto
{
	/// <summary>
	/// Gacha listing record; its sbyte flags hold only -128 to 127, and pay_type is typed by the
	/// PAY_TYPE enum rather than a raw int.
	/// </summary>
	public class GachaInfo
	{
		public int gachaid;
		public string gacha_name;
		public string buymsg;
		public string submsg;
		public int category_num;
		public int order_num;
		public int groupid;
		public sbyte gacha_type;
		public sbyte arthur_type;
		public PAY_TYPE pay_type;
		public int pay_typeid;
		public int price;
		public int card_num;
		public int card_num_max;
		public int play_count;
		public int play_count_priority_price;
		public int play_count_1day;
		public int play_count_max;
		public int play_count_1day_max;
		public int user_select_max;
		public sbyte is_stepup_price;
		public sbyte is_daily_first;
		public string image_l_url;
		public string image_s_url;
		public string info_url;
		public int end_time;
		public GachaGiftInfo[] gifts;
		public sbyte is_odds_view;
		public int stepup_count;
		public sbyte is_last_step;
	}

	/// <summary>
	/// Per-boss record whose awake and unlock members are created with it, while the reward id,
	/// buff id and challenge arrays start null.
	/// </summary>
	public class TeamBattleBossInfo
	{
		public int bossid;
		public sbyte is_only_my_deck;
		public sbyte arthur_limit;
		public int end_turn;
		public string difficulty;
		public int bp_use;
		public int bp_use_half;
		public sbyte is_continue;
		public int bg_num;
		public int pictid;
		public int state;
		public string hint;
		public TeamBattleBossRewardCardIdInfo[] reward_cardids;
		public TeamBattleBossRewardSphrIdInfo[] reward_sphrids;
		public int is_model;
		public int[] user_buff_id;
		public int unlock_expire_time;
		public sbyte is_daily_ranking;
		public TeamBattleBossAwakeInfo awake = new TeamBattleBossAwakeInfo();
		public ChallengeProgress[] challenge;
		public sbyte is_lock;
		public TeamBattleBossUnlockInfo unlock = new TeamBattleBossUnlockInfo();
	}

	public class HowToGetCardList
	{
		public int cardid;
		public HowToGetCard[] get_cards;
	}

	public class HowToGetCard
	{
		public int type;
		public int subtype;
		public int contentid;
		public string text;
	}

	public class FriendStateInfo
	{
		public int userid;
		public int friend_state;
	}

	public class ChallengeResultRewardInfo
	{
		public int idx;
		public string message;
		public sbyte is_in_present_box;
		public ResultRewardInfo[] reward;
	}

	public class ChallengeResultInfo
	{
		public int result_type;
		public string message;
		public ChallengeCondition[] conditions;
	}

	/// <summary>
	/// param is a long, so it can hold values beyond the int range of the neighboring type field.
	/// </summary>
	public class ChallengeCondition
	{
		public int type;
		public long param;
		public sbyte is_success;
	}

	public class TowerQuestRankInfo
	{
		public int rank;
		public string rank_name;
	}

	/// <summary>
	/// Ranking row; score is a long and leader_card_fame a short, so fame is limited to -32768 to
	/// 32767.
	/// </summary>
	public class TowerRankingUserInfo
	{
		public int rank_number;
		public int userid;
		public int lv;
		public string name;
		public int rank;
		public int floor;
		public long score;
		public string rank_name;
		public int leader_cardid;
		public int leader_card_lv;
		public int leader_card_love;
		public short leader_card_fame;
	}

	public class DailyClearRankList
	{
		public DailyClearRank[] ranks;
	}

	public class DailyClearRank
	{
		public int userid;
		public string name;
		public int rank;
		public PartnerDeckInfo partner_deck = new PartnerDeckInfo();
		public int[] deck_honorids;
	}

	public class HomeEventInfo
	{
		public int eventid;
		public int button_pictid;
		public int end_time;
	}

	public class BurstUnlockResultInfo
	{
		public ARTHUR_TYPE arthur_type;
		public ResultRewardInfo[] rewards;
		public BuddyInfo[] new_buddys;
		public DeckInfo[] decks;
	}

	public class ChallengeInfo
	{
		public int limit_time;
		public sbyte is_clear;
		public string message;
		public RewardInfo[] rewards;
	}

	public class CardCategory
	{
		public int categoryid;
		public string name;
		public int order;
		public CARD_CATEGORY_VIEW_TYPE view_type;
	}

	public class CardGroup
	{
		public int groupid;
		public int categoryid;
		public string name;
		public int order;
		public int deck_limit_bossid;
	}

	public class EventButtonInfo
	{
		public EVENT_BUTTON_TYPE type;
		public int pictid;
		public string moveto;
		public sbyte is_new;
	}

	public class DeckLimitInfo
	{
		public int bossid;
		public DeckLimitDeckInfo[] decks;
		public string text;
	}

	public class DeckLimitDeckInfo
	{
		public ARTHUR_TYPE arthur_type;
		public sbyte idx;
		public sbyte is_deck_ok;
		public sbyte is_avatar_ok;
	}

	/// <summary>
	/// reward is created with the record, so it is never null on a fresh instance.
	/// </summary>
	public class DeckLimitCardInfo
	{
		public RewardInfo reward = new RewardInfo();
		public sbyte is_new;
	}

	/// <summary>
	/// cardids and uniqids are separate arrays; nothing here ties their lengths together.
	/// </summary>
	public class DeckLimitCardFilterInfo
	{
		public int bossid;
		public sbyte is_failed_all;
		public int[] cardids;
		public long[] uniqids;
	}

	/// <summary>
	/// Filled field by field by AppStorePurchaseProductShowReceive: productid and product_name by
	/// direct cast, so they are null when the server omits them, and every other field through
	/// Convert.ToInt32, which gives 0 when missing.
	/// </summary>
	public class PurchaseProductInfo
	{
		public string productid;
		public string product_name;
		public int service_type;
		public int product_type;
		public int product_type_id;
		public int product_type_num;
		public int free_product_type;
		public int free_product_type_num;
		public int free_product_bonus_num;
		public int price;
	}

	public class TeamBattleCsvContainerInfo
	{
		public string[] enemy;
		public string[] enemy_lvup;
		public string[] skill_enemy;
		public string[] skill_role_enemy;
	}

	/// <summary>
	/// Wraps a full PurchaseProductInfo, created with the record, and carries its own product_name
	/// alongside product_base.product_name.
	/// </summary>
	public class PurchaseProductGalbeliaInfo
	{
		public PurchaseProductInfo product_base = new PurchaseProductInfo();
		public string product_name;
	}

	/// <summary>
	/// add_elapsed_sec and limit_tm are unsigned, so they cannot hold negative values; reward is
	/// created with the record.
	/// </summary>
	public class PresentBoxInfo
	{
		public long presentid;
		public uint add_elapsed_sec;
		public uint limit_tm;
		public RewardInfo reward = new RewardInfo();
		public string comment;
		public sbyte auto_fusion_used;
		public sbyte auto_loveup_used;
	}

	public class TeamBattleRecommendDeckInfo
	{
		public int bossid;
		public string name;
		public int attr;
		public int[] recommendid;
	}

	/// <summary>
	/// Read from the reply key spelled monthry_purchase, which PurchaseCheckReceive and
	/// AppStorePurchaseProductShowReceive both require.
	/// </summary>
	public class MonthryPurchaseInfo
	{
		public int now_currency;
		public int max_currency;
	}

	/// <summary>
	/// Filled by the same two receivers; both times go through Convert.ToInt32, and info_url is
	/// cast directly, so it is null if absent.
	/// </summary>
	public class PurchaseBonusInfo
	{
		public int bonus_end_time;
		public int present_end_time;
		public string info_url;
	}

	public class PushOption
	{
		public int enable_flag;
	}

	public class SphrFusionInput
	{
		public int input_type;
		public long id;
		public int num;
	}

	/// <summary>
	/// Each entry matches the input_type, id and num keys that BuddyFusionSend writes for every
	/// add_inputs element; SphrFusionInput above has the same layout.
	/// </summary>
	public class BuddyFusionInput
	{
		public int input_type;
		public long id;
		public int num;
	}

	public class AppStorePurchaseBillInfo
	{
		public string productid;
		public string transactionid;
		public string receipt;
		public int cl_receipt_ver;
	}

	public class GooglePlayPurchaseBillInfo
	{
		public string signature;
		public string receipt;
	}

	public class WebglPurchaseInfo
	{
		public int coin;
		public int coin_free;
	}
}
