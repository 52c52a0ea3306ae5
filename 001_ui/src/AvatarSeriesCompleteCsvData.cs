/*
 * Describes one series-complete bonus: the part ids that make up the series and the rewards for
 * completing it. valid_parts_ids checks each id against AvatarPartsContainer. CompleteReward turns
 * a CSV reward row into a proto.RewardInfo.
 */
using System;

[Serializable]
public class AvatarSeriesCompleteCsvData
{
    //--------------------------------------------------
    // フィールド
    //--------------------------------------------------
    public int id;
    public string name;
    /// <summary>
    /// Both arrays are sized from Const limits at construction. The reward slots hold null until
    /// they are filled.
    /// </summary>
    public int[] parts_ids = new int[(int)Const.AVATAR_PARTS_SERIES_PARTSID_MAX];
    public CompleteReward[] rewards = new CompleteReward[(int)Const.AVATAR_PARTS_SERIES_COMP_REWARD_MAX];

    //--------------------------------------------------
    // アクセサ
    //--------------------------------------------------

    /// <summary>
    /// コンプ対象となるパーツIDの配列(未実装パーツは除く)
    /// </summary>
    public int[] valid_parts_ids
    {
        get
        {
            // Keeps only the ids AvatarPartsContainer can resolve, so ids with no part row drop
            // out. A new array is built on every read.
            return Array.FindAll(parts_ids, i => TSingleton<AvatarPartsContainer>.hasInstance().getData(i) != null);
        }
    }

    //--------------------------------------------------
    // 定義
    //--------------------------------------------------

    /// <summary>
    /// シリーズコンプリートボーナスの報酬データ
    /// </summary>
    [Serializable]
	public class CompleteReward
    {
		//--------------------------------------------------
		// フィールド
		//--------------------------------------------------
        public REWARD_CSV_TYPE reward_type;
		public int num;
		public int id;

        //--------------------------------------------------
        // パブリック関数
        //--------------------------------------------------

        /// <summary>
        /// 通信用の報酬情報にして取得
        /// </summary>
        public proto.RewardInfo getRewardInfo()
        {
            // The CSV id and count are copied unchanged; only the type needs mapping from
            // REWARD_CSV_TYPE to REWARD_TYPE.
            proto.RewardInfo reward_info = new proto.RewardInfo();
            reward_info.reward_typeid = id;
            reward_info.num = num;
            switch (reward_type)
            {
                case REWARD_CSV_TYPE.CARD: reward_info.type = (int)REWARD_TYPE.CARD; break;      		// カード
                case REWARD_CSV_TYPE.GOLD: reward_info.type = (int)REWARD_TYPE.GOLD; break;		 	// 所持金
                case REWARD_CSV_TYPE.FP: reward_info.type = (int)REWARD_TYPE.FP; break;          			// FP
                case REWARD_CSV_TYPE.COIN: reward_info.type = (int)REWARD_TYPE.COIN; break;        	// コイン
                case REWARD_CSV_TYPE.ITEM: reward_info.type = (int)REWARD_TYPE.ITEM; break;          			// スキル書
                case REWARD_CSV_TYPE.COMPLETE_ITEM: reward_info.type = (int)REWARD_TYPE.COMPLETE_ITEM; break;     // アイテムコンプ
                case REWARD_CSV_TYPE.NAVI_CHARACTER: reward_info.type = (int)REWARD_TYPE.NAVI_CHARACTER; break;	// ナビキャラクター
                case REWARD_CSV_TYPE.COSTUME: reward_info.type = (int)REWARD_TYPE.COSTUME; break;	            // パーツ
                case REWARD_CSV_TYPE.SPHR: reward_info.type = (int)REWARD_TYPE.SPHR; break;	                // スフィア
                case REWARD_CSV_TYPE.STAMP: reward_info.type = (int)REWARD_TYPE.STAMP; break;	                // スタンプ
                // A CSV type with no case here is logged and sent as REWARD_TYPE.MAX, so a new
                // reward kind needs its own case.
                default:
                    Dbg.LogError(string.Format("対応していないREWARD_CSV_TYPE({0})です", reward_type.ToString()));
                    reward_info.type = (int)REWARD_TYPE.MAX;
                    break;
            }
            return reward_info;
        }
	}
}
