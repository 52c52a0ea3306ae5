using System;

namespace proto
{
    // typedef struct POD_QUEST_PROGRESS_INFO
    public class QuestProgress
    {
        public int questid;     // クエストID
        public int progress;    // 消化数
    }

    // typedef struct POD_PVP_RESET_INFO
    public class PvpResetInfo
    {
        public int start_time;             // PVPリセットシーズンの開始タイムスタンプ
        public int end_time;               // PVPリセットシーズンの終了タイムスタンプ
    }

    // typedef struct POD_HOME_NOTIFICATION_INFO
    public class HomeNotificationInfo
    {
        public sbyte is_story_main;        // メインストーリー		。在使用不可性
        public sbyte is_story_sub;         // サブストーリー		。在使用不可性
        public sbyte is_story_event;       // イベントストーリー	。在使用不可性
        public sbyte is_boss_solo;         // ソロBOSS				。在使用不可性
        public sbyte is_boss_multi;        // マルチBOSS			。在使用不可性
        public short present_num;          // プレゼントボックス		。全セットで使用

        public sbyte is_present_limit;     // プレゼントボックス容量	。返信が完了したトス

        public short friend_request_num;   // フレンドリクエスト		。全セットで使用
        public int friend_gacha_num;       // フレンドガチャ		。在使される
        /// <summary>
        /// Null until assigned, so check before reading Length.
        /// </summary>
        public int[] events;               // イベント				。配列はイベント

        /// <summary>
        /// Sixty-four feature bits fit in this long. Build masks as 1L &lt;&lt; n. With an int 1
        /// the shift count is taken modulo 32, so 1 &lt;&lt; 33 gives 2 and tests bit 1 instead of
        /// bit 33.
        /// </summary>
        public long unlock_feature_flag;   // 有効にされた機能	。常に送信

        public sbyte is_invitecode_input;  // 招待コード入力有効/無効

        public sbyte mission_new_receive;  // ミッション新規受領  0 = 新規受領したものがいない 1 = 新規受領したものがいる
        public sbyte mission_clear_receive;// ミッション達成受領  0 = 新規受領したものがいない 1 = 新規受領したものがいる

        public sbyte is_avatar_shop_new;    // アバター 新規解禁
        public sbyte is_gacha_new;          // ガチャリスト 新規解禁

        public int race_groupid;             // レース開催中か
        public sbyte is_trade_shop_new;     // トレードショップ 新規解禁
        /// <summary>
        /// May be null. Each entry carries its own questid, so look an entry up by id rather than
        /// by position.
        /// </summary>
        public QuestProgress[] quest_progress; // クエスト	。全セットで使用
        public sbyte is_tower_new;          // 新規解禁タワーがあるか
        public int challenge;
        /// <summary>
        /// Created with the object, so pvp_reset is never null after construction. Its times read 0
        /// until the object is filled.
        /// </summary>
        public PvpResetInfo pvp_reset = new PvpResetInfo();            // PVPリセット
    }

    // typedef struct POD_REWARD_INFO_DEF
    public class RewardInfo
    {
        public int type;                        // タイプ  1くると応答のタイプ値に対応(POD_REWARD_TYPE_DEF)
        public int num;                         // 個数
        public int reward_typeid;               // タイプIDに対応する任意数値 注)
        public short card_lv;                   // カード時のレベル値
        /// <summary>
        /// A short holds at most 32767. Copying CardInfo.fame, which is an int, into this field
        /// needs an explicit cast, and larger values would not survive it.
        /// </summary>
        public short card_fame;                 // カード時のネーム値
        public int card_love;                   // カード時の好感度値
        /// <summary>
        /// Null for rewards that are not cards, so guard before indexing.
        /// </summary>
        public short[] card_skill_lv;           // カード時のスキルLV 触現在カードID = カード時はスキルの情報を返却 なければnull
        // The type of the icons the client makes itself (GachaMgr's box gacha list); GachaGiftListItem reads it as UNI_CONVERT.
        public enum TYPE { ETC_ICON = (int)REWARD_TYPE.UNI_CONVERT }
    }

    // typedef struct POD_MISSION_INFO
    public class MissionInfo
    {
        public int missionid;           // ミッションID
        public int tab_type;            // 0の場合タブ表示 1場合通知表示
        public int view_prio;           // 表示する際の優先順位
        public string title;            // タイトル
        public string description;      // 詳細
        public RewardInfo[] rewards;    // 報酬リスト
        public int state;               // クリア状態 POD_MISSION_SHOW_STATEs    1クリア済み状態を与える
        public int progress_show_type;  // 達成条件表示様式 POD_MISSION_PROGRESS_SHOW_TYPE 12 日時指定ログイン専用
        public int progress_now;        // 達成条件進捗状況
        public int progress_max;        // 達成条件満了条件
        /// <summary>
        /// Check for -1 before turning this into a time. Read as a timestamp, -1 would be one
        /// second before the Unix epoch.
        /// </summary>
        public int clear_limit_time;    // クリア期日 価値のない場合は-1で送信される
        public string open_url;         // 遷移先webpathない場合 空文字

    };

    // typedef struct POD_BATTLE_SV_INFO
    public class BattleSvInfo
    {
        public string host;				// 接続先host(domain/ipaddress)
        /// <summary>
        /// ushort covers 0 to 65535 and widens implicitly to int when passed to APIs that take an
        /// int port. nginx_port follows the same rule.
        /// </summary>
        public ushort port;				// 接続先port
        public string nginx_host;		// 接続先nginx host(domain/ipaddress)
        public ushort nginx_port;		// 接続先nginx port	
        public string auth_token;		// 認証トークン
        public string signature;			// 署名
    }

    // typedef struct POD_MINISTORY_TALK_INFO
    public class MinistoryTalkInfo
    {
        public int talkid;				// トークID
        public string script_name;		// スクリプト名
    }

    // typedef struct POD_REVISION_INFO
    public class RevisionInfo
    {
        public int revision;			// リポジトリ番号
        public string branches;			// ブランチ名
    }

    // typedef struct POD_JOB_INFO
    public class JobInfo
    {
        public int hp;          // HP
        public int atkp;        // ATK
        public int intp;        // INT
        public int mndp;        // MND
    }

    // typedef struct POD_USER_INFO_DEF
    public class UserInfo
    {
        public int userid;          // ユーザーID
        public string name;         // 名前
        public sbyte active_arthur_type; // アクティブなarthur_type
        public int arthur_rank;     // 称号ID

        public int lv;              // レベル
        public int exp;             // 経験値
        public int now_lv_exp;      // 経験値増加判定用
        public int next_lv_exp;     // 次のレベルに上がるのに必要な総経験値
        public int fame;             // フレンド用ネーム値

        public long leader_card_uniqid; // リーダーカードのユニークID
        public int leader_cardid;   // リーダーカードのカードID

        public string comment;             // コメント

        // スタミナ周りの情報
        public int ap;                      // 現在のスタミナ
        public int ap_max;                  // スタミナ最大値(回復しない最大値)
        /// <summary>
        /// Check for -1 before counting down. Otherwise a countdown would start from a negative
        /// value.
        /// </summary>
        public int ap_next_sec;             // 次の回復までの残り秒数(-1:回復しない)
        public int ap_heal_sec;             // 1回復にかかる秒数

        public int bp;                      // 現在のバトルポイント
        public int bp_max;                  // バトルポイント最大値(回復しない最大値)
        /// <summary>
        /// -1 has the same meaning as in ap_next_sec, so check it before counting down.
        /// </summary>
        public int bp_next_sec;             // 次の回復までの残り秒数(-1:回復しない)
        public int bp_heal_sec;               // 1回復にかかる秒数

        public int card_max_extend;		// 通常カードの現在のカードボックス個数
        public int card_num;            // 現在の所持カード数
        public int card_max;            // 現在の所持可能カード数
        public int card_extend_limit;   // 拡張可能な最大カード数(拡張上限)
        public int card_container_num;  // 素材カードコンテナの現在のカード枚数
        public int card_container_max_extend;    // 素材カードコンテナの枚数(拡張の影響を受けた現在値)
        public int card_container_max;	// ベースの最大所持可能素材カードコンテナの枚数
        public int card_container_extend_limit;	// 素材カードコンテナの最大拡張数(拡張上限)

        public int sphr_num;           // 現在の精霊プール数
        public int sphr_max;           // 精霊最大 ※精霊ボックス拡張不可

        public int friend_max;          // フレンドカードに設定出来る最大数
        public int friend_max_extend;         // フレンドカードに設定できる最大数増加分(拡張の影響を受けた現在値)
        public int friend_extend_limit;     // フレンドカードに設定できる最大数の拡張上限値

        public int gold;                // 所持ゴールド
        public int fp;                  // フレンドポイント
        public int coin;                // 課金コイン
        public int coin_free;           // 無料コイン
        public sbyte enter_state;       // 入場後の状態です(遷移先の画面を示します)
        public sbyte navi_type;         // 案内種別

        public string inviteid;         // 招待ID

        public JobInfo[] jobs;          // 現在のアルサージャンプを含めて配列で送られて来る
        public int deck_max_per_arthur; // アシュール単位のデッキ数
        public string tag_name;         // フレア名(Userタグ)
        public int support_deck_set_card_num; // サポートカード設定枚数
        public string bridgeid;         // フレンドコード
        public int buddy_num;			// 相棒の現在の総数
        public int buddy_max;			// 相棒の所持最大数
    }

    // typedef struct POD_AVATAR_INFO_DEF
    public class AvatarInfo
    {
        public int costumeid;            // 装備中のアバターのセットになる衣装ID
        /// <summary>
        /// 0 marks an empty slot, so skip zeros when loading parts.
        /// </summary>
        public int[] avatar_partsids;    // 装備中のアバターパーツのID (コスチュームもここで送信される 0は未装備)
    }

    // typedef struct POD_FPRewardInfo
    public class FPRewardInfo
    {
        public int from_user_num;   // FPを送ってくれたフレンド数
        public int get_fp;          // 加算されたフレンドポイント数
    }

    // typedef struct POD_PASSIVE_INFO
    public class PassiveInfo
    {
        public int hp;      // HP
        public int atkp;    // ATK
    }

    // typedef struct POD_CARD_INFO
    public class CardInfo
    {
        /// <summary>
        /// 64-bit id. Keep it long end to end, because narrowing to int drops the high 32 bits and
        /// two cards could then share a key.
        /// </summary>
        public long uniqid;     // 個別にカードを特定するユニークID [ユニークID(Int64)]
        public int cardid;      // SPEC化したカードのID
        public int lv;          // レベル
        public int lv_max;   // レベルの最大値
        public int exp;         // 経験値
        public int love;        // 好感度
        public short[] skill_lv;// スキルのLV(スキル数 = levelで示された数値)

        public int hp;          // HP
        public int atkp;        // ATK
        public int intp;        // INT
        public int mndp;        // MND
        public int next_lv_exp; // 次のLvに上がるのに必要な総経験値
        public int now_lv_exp;  // 経験値増加判定用
        public int add_exp;     // 経験値追加
        public int base_add_price; // 素材として使用した場合のゴールド増加量
        public sbyte is_lock;   // ロック状況(1ロック状態)
        public int create_time; // 入手日時(スケジュールのタイムに連動(タイムゾーンは日本時間))

        public int fame;        // ネーム値

        public int slot;        // 枠Index
        public PassiveInfo[] passive;	// パッシブ効果(有効なやつだけ入ります また素材カードからの場合もあります)
    }

    // typedef struct POD_CARD_STACK_INFO
    public class CardStackInfo
    {
        /// <summary>
        /// This type has no uniqid, so stacked copies are counted by num and cannot be addressed
        /// one by one the way CardInfo entries can.
        /// </summary>
        public int cardid;       // SPEC化したカードのID
        public int num;          // 所持数
        public int hp;           // HP
        public int atkp;         // ATK
        public int intp;         // INT
        public int mndp;         // MND
        public int add_exp;      // 経験値追加
        public int base_add_price; // 素材として使用した場合のゴールド増加量
    }

    // typedef struct POD_SPHR_INFO_DEF
    public class SphrInfo
    {
        /// <summary>
        /// long for the same reason as CardInfo.uniqid, so never narrow it.
        /// </summary>
        public long uniqid;     // 個別に精霊を特定するユニークID [ユニークID(Int64)]
        public int sphrid;      // SPEC化した精霊のID
        public int lv;          // レベル
        public int exp;         // 経験値
        public int next_lv_exp; // 次のLvに上がるのに必要な総経験値
        public int now_lv_exp;  // 経験値増加判定用
        public int add_exp;     // 経験値追加
        public int base_add_price; // 素材として使用した場合のゴールド増加量
        public sbyte is_lock;   // ロック状況(1ロック状態)
        public int create_time; // 入手日時(スケジュールのタイムに連動(タイムゾーンは日本時間))
    }

    // typedef struct POD_BUDDY_INFO
    public class BuddyInfo
    {
        /// <summary>
        /// long for the same reason as CardInfo.uniqid, so never narrow it.
        /// </summary>
        public long uniqid;      // 個別に相棒を特定するユニークID [ユニークID(Int64)]
        public int buddyid;      // master.json のbuddyidに対応する相棒のID
        public int lv;           // レベル
        public int exp;          // 経験値
        public int next_lv_exp;  // 次のLvに上がるのに必要な総経験値
        public int now_lv_exp;   // 経験値増加判定用
        public int add_exp;      // 経験値追加
        public int base_add_price; // 素材として使用した場合のゴールド増加量
        public sbyte is_lock;    // ロック状況(1ロック状態)
        public int create_time;  // 入手日時(UNIXTIME)
    }

    // typedef struct POD_DECK_INFO_DEF
    public class DeckInfo
    {
        public sbyte arthur_type;           // ターゲットになるアルサージャンプ
        /// <summary>
        /// A signed byte, so an index above 127 cannot be represented.
        /// </summary>
        public sbyte idx;                   // デッキの通し番号

        public sbyte job_type;              // ジョブ状態

        public sbyte leader_card_idx;       // 先導カード

        /// <summary>
        /// 0 marks a free slot, and any position may be free. Walk the whole array and skip zeros
        /// rather than stopping at the first one. The same rule holds for the three arrays below.
        /// </summary>
        public long[] card_uniqid;          // 通常カードデッキ	送信されるデッキ数分の配列であり、0は空きを意味する
        public long[] support_card_uniqid;  // サポートカードデッキ		送信されるデッキ数分の配列であり、0は空きを意味する
        public long[] sphr_uniqid;          // 精霊		送信されるデッキ数分の配列であり、0は空きを意味する
        public long[] buddy_uniqid;         // 相棒		送信されるデッキ数分の配列であり、0は空きを意味する

        public string name;                 // デッキ名

        public sbyte is_active;             // 有効化 0無効 1有効
        public sbyte is_rental;             // レンタル 0 を逆算 1 レンタル
        public sbyte deck_rank;             // デッキランク
    }

    // typedef struct POD_SUPPORT_CARD_SLOT_INFO
    public class SupportCardSlotInfo
    {
        public sbyte arthur_type;           // ターゲットになるアルサージャンプ
        public sbyte unlock_slot_num;       // 解放済み数
    }

    // typedef struct POD_DECK_SPHR_INFO_
    public class DeckSphrInfo
    {
        public int sphrid;      // SPEC化した精霊のID
        public int lv;          // レベル
    }

    // typedef struct POD_DECK_BUDDY_INFO_
    public class DeckBuddyInfo
    {
        public int buddyid;     // マスタに紐づく相棒のID
        /// <summary>
        /// short here against int in BuddyInfo.lv, so filling this from a BuddyInfo needs an
        /// explicit cast.
        /// </summary>
        public short lv;        // レベル
    }

    // typedef struct POD_PARTNER_CARD_INFO_DEF
    public class PartnerCardInfo
    {
        public int cardid;      // SPEC化したカードのID
        public int lv;          // レベル
        public short[] skill_lv;// スキルのLV
        public int love;        // 好感度
		
        public int hp;          // HP
        public int atkp;        // ATK
        public int intp;        // INT
        public int mndp;        // MND
		
        public int fame;        // ネーム値
    }
	
    // typedef struct POD_PARTNER_DECK_INFO_DEF
    public class PartnerDeckInfo
    {
        public int userid;		// ユーザーID

        public sbyte arthur_type;           // ターゲットになるアルサージャンプ
        public sbyte job_type;              // ジョブ状態
        public sbyte is_burst;              // バーストステータス

        public int hp;          // アルサージャンプに起因するHP
        public int atkp;        // アルサージャンプに起因するATK
        public int intp;        // アルサージャンプに起因するINT
        public int mndp;        // アルサージャンプに起因するMND
		
        /// <summary>
        /// May hold fewer than three entries, so check Length before indexing by position. sphrs
        /// and buddys follow the same rule.
        /// </summary>
        public PartnerCardInfo[] deck;  // カード配置(利き手から順に配置される 1 - 3まで配置可能)
        public PartnerCardInfo[] support_deck;  // サポートカード配置
        public sbyte support_card_unlock_slot_num; //サポートカード解放数
		
        public DeckSphrInfo[] sphrs;    // 精霊配置(利き手から順に配置される 1 - 3まで配置可能)
        public DeckBuddyInfo[] buddys;    // 相棒配置(利き手から順に配置される 1 - 3まで配置可能)
		
        /// <summary>
        /// Created with the object, so avatar is never null on a new instance.
        /// </summary>
        public AvatarInfo avatar = new AvatarInfo();
		
        public sbyte deck_rank;             // デッキランク
        public sbyte leader_card_idx;       // 先導カード
		
        public string name;                 // デッキ名
        public sbyte rental_idx;            // レンタルかどうか 0 通常 1 レンタル
        public sbyte play_log_turn;			// 振り返りターン (0 or 1 or 2 or 3 to 30)
    }


	
    // typedef struct POD_PARTNER_INFO_DEF
    public class PartnerInfo
    {
        public int userid;				// ユーザーID

        public string name;				// 名前	
        public int lv;					// レベル
        public sbyte arthur_type;		// アルサージャンプ
        public sbyte is_burst;			// バーストステータス
        public sbyte job_type;			// アルサージャンプ
        public int hp;					// HP
        public int atkp;				// ATK
        public int intp;				// INT
        public int mndp;				// MND

        /// <summary>
        /// Created with the object, so leader card fields read as 0 until filled rather than
        /// throwing.
        /// </summary>
        public PartnerCardInfo leader_card = new PartnerCardInfo(); // リーダーカード
        public sbyte deck_rank;			// デッキランク
        public int get_fp;				// フレンドポイント獲得数
        public string comment;			// コメント

        public int friend_state;		// フレンド状態 POD_FRIEND_STATE を参照
        public int is_rookie_bonus;        // ルーキーパーティボーナス有効フラグ(フレンド解除時は含まれません)
        public string deck_name;			// デッキ名
        public sbyte rental_idx;			// レンタルかどうか 0 通常 1 レンタル
		
        public int[] attr_nums;		// コスト数
        public int[] kind_nums;		// カード種数
        public int[] deck_honorids;		// 旗指設定
		
		public sbyte play_log_turn;              // 振り返りターン (0 or 1 or 2 or 3 to 30)
    }

    // typedef struct POD_ARTHUR_PARTNER_INFO
    public class ArthurPartnerInfo
    {
        public PartnerInfo[] partners;		// パートナー情報
        public sbyte arthur_type;		    // アルサージャンプ
    }

    // typedef struct POD_PARTNER_DECK_SELECT_INFO
    public class PartnerDeckSelectInfo
    {
        public int userid;              // ユーザーid
        public sbyte arthur_type;       // 対象のアルサージャンプ
        public sbyte deck_idx;          // 対象のデッキ
    }

    // typedef struct POD_ADD_RESULT_REWARD_INFO
    public class AddResultRewardInfo
    {
        /// <summary>
        /// -1 marks a reward that is not a card item, which is why this is signed. A plain nonzero
        /// test would count -1 as new, so compare with 1.
        /// </summary>
        public sbyte is_new;            // カードアイテムの場合、1:新規入手(-1:カードアイテム以外)		00 もとは新規に入手するカードがあるかを示すフラグ
        public RewardInfo reward = new RewardInfo();            // 報酬
    }

    // typedef struct POD_RESULT_REWARD_INFO
    public class ResultRewardInfo
    {
        /// <summary>
        /// Null until assigned. Elements are 64-bit ids, so keep them long.
        /// </summary>
        public long[] uniqid;	        	// 個別にカードを特定するユニークID [ユニークID(Int64)]
        /// <summary>
        /// Same three-way value as AddResultRewardInfo.is_new. Compare with 1, because -1 is also
        /// nonzero.
        /// </summary>
        public sbyte is_new;            // カードアイテムの場合、1:新規入手(-1:カードアイテム以外)		00 もとは新規に入手するカードがあるかを示すフラグ
        public int auto_fusion_used;    // 0の場合未使用1使用した場合
        public int auto_loveup_used;    // 0の場合未使用1使用した場合
        /// <summary>
        /// AddResultRewardInfo holds only is_new and reward and has no add array of its own, so
        /// this nesting is one level deep. The array is null until assigned, so check it before
        /// iterating.
        /// </summary>
        public AddResultRewardInfo[] add;   // 合成しなおした場合_POD_RESULT_REWARD_INFOを再帰的に使う
        public RewardInfo reward = new RewardInfo();            // 報酬

    }

    // typedef struct POD_CARD_FUSION_EXP_UP_INFO
    public class CardFusionExpUpInfo
    {
        public int old_exp;		// 増加前の経験値
        public int new_exp;		// 増加後の経験値
        public int old_lv;		// 増加前のレベル
        public int new_lv;		// 増加後のレベル
        public int is_lv_max;	// レベルが最大になっているか 0最大未到達1最大到達
    }
    // typedef struct POD_CARD_FUSION_FAME_UP_INFO
    public class CardFusionFameUpInfo
    {
        public int old_fame;	// 増加前のネーム値
        public int new_fame;	// 増加後のネーム値
        public sbyte is_fame_max;	// ネームが最大になっているか 0最大未到達1最大到達
    }

    // typedef struct POD_FUSION_RESULT_CARD_INFO
    public class FusionResultCardInfo
    {
        public int success_type;	// 成功状態(POD_FUSION_SUCCESS_TYPEのいずれか)
        /// <summary>
        /// card and old_card both exist from construction, so the before and after pair can always
        /// be read and compared. Per the field note, card holds result data only when success_type
        /// is not a failure.
        /// </summary>
        public CardInfo card = new CardInfo();        // 成功状態が失敗以外の場合_合成後個別に送信されるカード情報(褒賞を含む)
        public CardInfo old_card = new CardInfo();    // 合成前のカード情報
        /// <summary>
        /// One entry per increase, so a fusion that crosses several levels yields several entries.
        /// The array is null until assigned.
        /// </summary>
        public CardFusionExpUpInfo[] exp_up;		// 経験値が増えるたびに含まれる
        /// <summary>
        /// Filled the same way as exp_up, with one entry per fame increase. Null until assigned.
        /// </summary>
        public CardFusionFameUpInfo[] fame_up;		// ネーム値が増えるたびに含まれる
        public ResultRewardInfo[] rewards;		// 連動して報酬を得られた時の情報 自動合成時複数枚を配置時に存在する
    }

    // typedef struct POD_AUTO_FUSION_RESULT_INFO
    public class AutoFusionResultInfo
    {
        public int notify_type;		// 通知タイプ POD_FUSION_RESULT_TYPE_EM
        public int gold;			// 一定数以下の場合期待している金額
        public sbyte is_gold_not_enough; // 1を返した場合ゴールド残金不足
        public FusionResultCardInfo[] card;		// 結果通知のための配列POD_FUSION_RESULT_CARD_INFO
    }

    // typedef struct POD_LOGIN_REWARD_INFO
    public class LoginRewardInfo
    {
        public int day_num;     // DAY NUM
        public RewardInfo reward = new RewardInfo();    // 1件の報酬
    }

    // typedef struct POD_EXPLORE_FLOOR_INFO
    public class ExploreFloorInfo
    {
        public int explore_floorid;     // 探索フロアID
        public string floor_name;       // フロア名
    }

    // typedef struct POD_EXPLORE_STAGE_INFO
    public class ExploreStageInfo
    {
        public int explore_stageid;     // 探索ステージID
        public string stage_name;       // ステージ名
        public int stage_mapid;         // 探索MAPID_非表示
        public sbyte stage_type;        // 0:(探索中に)スキップ可能ステージ  1:(探索中に)スキップ本線ステージ

        public int state_flag;	        // クリア状態 POD_EXPLORE_STAGE_STATE

        public int limit_sec;           // 時間制限(秒)
        public ExploreFloorInfo[] floors; // 探索階層情報
    }

    // typedef struct POD_EXPLORE_EVENT_BONUS_INFO
    public class ExploreEventBonusInfo
    {
        public int type;        // ボーナスタイプ
        public int value;       // ボーナス値
    }

    // typedef struct POD_EXPLORE_EVENT_TREASUREBOX_INFO
    public class ExploreEventTreasureboxInfo
    {
        //報酬
        public RewardInfo[] reward;
        //ボーナス
        public ExploreEventBonusInfo[] bonus;
        
        
        //触れたイベント用
        public int talk_cardid; // 宝箱の会話に登場するカードID
        public int is_rare; // RAREかどうか
    }

    // typedef struct POD_EXPLORE_EVENT_SYMBOL_INFO
    public class ExploreEventSymbolInfo
    {
        //報酬
        public RewardInfo[] reward;
        //ボーナス
        public ExploreEventBonusInfo[] bonus;

    }

    // typedef struct POD_EXPLORE_EVENT_INFO
    public class ExploreEventInfo
    {
        //宝箱
        public ExploreEventTreasureboxInfo[] treasureboxes;

       //暗号
        public ExploreEventSymbolInfo[] symbols;
    }

    #region HomeBannerInfo
    // typedef struct POD_HOME_BANNER_INFO
    public class HomeBannerInfo
    {
        public int home_banner_type;    // ホームバナーのタイプ eHomeBannerType
        public string image_url;        // 画像URL
        public string open_url;         // 遷移先URL
        public string[] infomation;  // infomation文字列(駆動側でhomebannertypeを基にinfomationを画面に復号化して表示する)
        public int eventid;             // 存在する場合_EVENT ID
    }
    #endregion


    #region GachaInfo
    // typedef struct POD_GACHA_CATEGORY_INFO
    public class GachaCategoryInfo
    {
        public int category_num;	// 封印数値
        public int pictid;          // pictid
    }

    // typedef struct POD_GACHA_GIFT_REWARD_INFO
    public class GachaGiftRewardInfo
    {
        public int is_empty;            // 報酬の空き情報 0空きじゃない1:空き(ガチャ画面で列に送信されるがハンズフリーのため実用しなくても良い)
        public RewardInfo reward = new RewardInfo();                // 報酬
    }

    // typedef struct POD_GACHA_GIFT_INFO
    public class GachaGiftInfo
    {
        public int is_random;               // 全抽選フラグ(0 : 全抽選でない 1 : 全抽選)
        public GachaGiftRewardInfo[] rewards;               // 配列で送られて来る
    }

    // typedef struct POD_GACHA_LINEUP_INFO
    public class GachaLineupInfo
    {
        public sbyte is_new;				// 入手報酬が新規のものならば1 そうじゃなければ0
        public RewardInfo prize = new RewardInfo();					// ガチャラインナップで読み込まれる商品
    }

    // typedef struct POD_GACHA_LINEUP_GACHA_INFO
    public class GachaLineupGachaInfo
    {
        public int gachaid;						// ガチャID
        public GachaLineupInfo[] gacha_lineup_list;	// POD_GACHALINEUP INFO
    }

    // typedef struct POD_GACHA_PRIZE_ODDS_INFO
    public class GachaPrizeOddsInfo
    {
        public sbyte is_new;				// 入手報酬が新規のものならば1 そうじゃなければ0
        /// <summary>
        /// In the noted unit of one ten-thousandth, 250 is 2.5%. Use odds / 100f to get a
        /// percentage, because integer division turns 250 / 100 into 2.
        /// </summary>
        public int odds;					// 商品の獲得確率(単位：/10000)
        public RewardInfo prize = new RewardInfo();					// ガチャラインナップで読み込まれる商品
    }

    // typedef struct POD_GACHA_LINEUP_ODDS_INFO
    public class GachaLineupOddsInfo
    {
        public string lineup_name;						// ライン名
        public int select_num;							// 選択数
        public GachaPrizeOddsInfo[] prize_list;		// POD_GACHA_PRIZE_ODDS_INFO
    }

    // typedef struct POD_GACHA_CUTIN_INFO
    public class GachaCutinInfo
    {
        public int uniqid;		// ユニークid
        public int pictid;		// ピクトIDpictidナシの場合キャラ
        public int voiceid;		// ボイスID
        public string text;			// カットイン吹き出し文字列
    }
    #endregion

    #region FriendInfo
    // typedef struct POD_FRIEND_USER_INFO
    public class FriendUserInfo
    {
        public int userid;	                   // ユーザーid
        public string name;						   // ユーザー名
        public sbyte arthur_type;				   // アルサージャンプ
        public sbyte is_burst;					// burst状態1 = burstステータス発動中	
        public int lv;						   // レベル
        public sbyte deck_rank;				   // デッキランク
        public sbyte state;					   // ユーザーオンライン状態 POD_USER_STATE を参照
        public int leader_cardid;				   // リーダーカードID
        public int leader_card_lv;				   // リーダーカードLV
        public int leader_card_fame;			   // リーダーカードの名前値
        public int last_login_time;			   // 最終ログイン時刻 unixtimestamp
        public string comment;						// コメント
		
        public int pvp_point;                  // PVPのポイント
        public sbyte is_first_matching;         // フレンド直マッチング可否
        public sbyte is_rookie_bonus;              // ルーキーパーティーボーナス発動可能であるか 1の時に発動可能
        public int[] deck_honorids;		//	旗指設定
    }

    // typedef struct POD_USER_PROFILE_DECK_INFO
    public class UserProfileDeckInfo
    {
        public sbyte arthur_type;	           // アルサージャンプ
        public sbyte is_burst;					// burst状態1 = burstステータス発動中

        public sbyte job_type;					   // ジョブ状態
        public sbyte deck_rank;				   // デッキランク
        public int leader_cardid;  			   // リーダーカードのカードID
        public int leader_card_lv;				   // リーダーカードのレベル
        public int leader_card_fame;			   // リーダーカードの名前値
    }

    // typedef struct POD_USER_PROFILE_INFO
    public class UserProfileInfo
    {
        public string name;	                   // 名前
        public int lv;						   // レベル
        public int hp;						   // アルサージャンプのHP
        public int atkp;						   // アルサージャンプのATK
        public int intp;                           // アルサージャンプの INT
        public int mndp;                           // アルサージャンプの MND
        public string comment;						// コメント
        public int last_login_time;		   // 最終ログイン時刻 unixtimestamp
        public sbyte friend_state;				   // フレンド状態 POD_FRIEND_STATE を参照
        public int pvp_point;                  // PVPのポイント
        public int[] deck_honorids;      // 旗指設定
        /// <summary>
        /// Created with the object, so deck is never null on a new instance.
        /// </summary>
        public UserProfileDeckInfo deck= new UserProfileDeckInfo(); // 編成デッキ情報
    }


    #endregion

    // typedef struct POD_ITEM_EXCHANGE_INFO
    public class ItemExchangeInfo
    {
        public sbyte is_appear_event;   // 交換イベント発生中か
        public int eventid;             // 消費できる商品のイベントID
        public int need_num;            // 必要数
        public RewardInfo reward = new RewardInfo();            // 交換の支払いで必要になるアイテム情報
    }

    // typedef struct POD_ITEM_INFO
    public class ItemInfo
    {
        public int itemid;              // アイテムID
        public int num;                 // 個数
        public int limit_time;          // 時限消費の消費期限
        /// <summary>
        /// Created up front, so exchange is never null on a new ItemInfo. Use is_appear_event to
        /// tell whether an exchange is offered, not a null check.
        /// </summary>
        public ItemExchangeInfo exchange = new ItemExchangeInfo();        // 交換情報
    }

    // typedef struct POD_TEAM_BATTLE_BOSS_AWAKE_INFO
    public class TeamBattleBossAwakeInfo
    {
        public sbyte is_turn;			    // スキル効果：バトル開始時のターン消費
        public sbyte is_cost;			    // スキル効果：コスト増加 (四属性+4)
        public sbyte is_buff;			    // スキル効果：全CARD属性STRUP500%
        public sbyte is_sphr_count;		// スキル効果：使用精霊ダメージ10%UP、10までスーパー
        public sbyte is_deck_trash;		// スキル効果：相性四角型で2分の1で枚数を追加補充(リーダー以外のランクの下のカードを指定し、足りなければ交換カードから補充、居なければスキップ)
        public sbyte is_deal;		        // スキル効果：ダメージ10%UP
    }


    // typedef struct POD_TEAM_BATTLE_BOSS_REWARD_CARDID_INFO
    public class TeamBattleBossRewardCardIdInfo
    {
        public int cardid;		// カードID
        public sbyte is_new;		// 新規(POD_boolean_type)
    }
    // typedef struct POD_TEAM_BATTLE_BOSS_REWARD_SPHRID_INFO
    public class TeamBattleBossRewardSphrIdInfo
    {
        public int sphrid;		// 精霊ID
        public sbyte is_new;	// 新規(POD_boolean_type)
    }

    
    /// <summary>
    /// Three signed bytes. is_new follows the same 0 or 1 boolean type as the other is_new fields,
    /// and num is sent on its own instead of being derived from state_bit.
    /// </summary>
    public class ChallengeProgress
    {
        public sbyte num;			//! チャレンジを完了した数
        /// <summary>
        /// Eight bits in a signed byte. When bit 7 is set the value is negative: bit 7 alone reads
        /// as -128. Read each bit with a mask such as (state_bit &amp; 0x80) != 0, and never with
        /// greater-than or less-than comparisons.
        /// </summary>
        public sbyte state_bit;	//! チャレンジの各達成状況(se_TEAMBATTLE_CHALLENGE_STATE_BIT_のビットパターン)
        public sbyte is_new;		//! 新規か(proto::POD_boolean_type)
    }
    
    // typedef struct POD_TEAM_BATTLE_BOSS_UNLOCK_INFO
    public class TeamBattleBossUnlockInfo
    {
        public string name;					    // ２バトル名
        public string difficulty;				// 難易度
        public string story_tab_name;			// ストーリータブ名
        public int story_sectionid;			    // ストーリー書籍ID
        public string story_section_title;		// ストーリーセクションタイトル
        public string story_title;			    // ストーリータイトル
        public string story_teambattle_group_name;	// ２バトルストーリーグループ名
        public string story_teambattle_title;		// ２バトル名
    }
    // typedef struct POD_STORY_TEAM_BATTLE_UNLOCK_INFO
    public class StoryTeamBattleUnlockInfo
    {
        public string name;						// 名前
        public string difficulty;					// 難易度
        public string story_tab_name;				// ストーリータブ名
        public int story_sectionid;				// ストーリー書籍ID
        public string story_section_title;			// ストーリーセクションタイトル
        public string story_title;				// ストーリータイトル
        public string story_sub_title;				// ストーリーサブタイトル
    }
    // typedef struct POD_STORY_TEAM_BATTLE_INFO
    public class StoryTeamBattleInfo
    {
        public int story_teambattleid;			//! ストーリー２バトルID
        public int talkid;					//! ２バトルストーリートークID
        public int state_flag;				//! ストーリーの状態(se_STORY_TEAM_BATTLE_PLAY_FLAGの値)
        public string title;				//! ２バトルストーリータイトル
        public sbyte is_lock;				//! 未解禁か
        /// <summary>
        /// An instance exists even for stories that are already unlocked, so use is_lock, not a
        /// null check, to decide whether unlock data applies.
        /// </summary>
        public StoryTeamBattleUnlockInfo unlock = new StoryTeamBattleUnlockInfo();		//! 解禁条件
    }

    // typedef struct POD_TEAM_BATTLE_BOSS_GROUP_INFO
    public class TeamBattleBossGroupInfo
    {
        public int boss_groupid;			// ボスグループID
        public sbyte stage_type;		    // ステージタイプ POD_stageQUEST_TYPE参照
        /// <summary>
        /// sbyte here, but TeamBattleBossSearchInfo.searchid is an int. A comparison widens this
        /// side, so matching works directly. An int id outside -128 to 127 can never equal this
        /// field.
        /// </summary>
        public sbyte searchid;			    // ボス検索条件ID
        public string name;				    // マップ個別の名前
        public int appear_end;			    // 早く挑戦するボスの示すイベントを適切に終了し、早急に配置される
        public int pictid;				    // 地域イメージ画像ID
        public sbyte recommended_arthur;   // マルチ用推奨アルサージャンプ(宣言書情報) レイドBOSS時は未定義
        public int stage_quest_areaid;		// ステージクエストエリアID
        public TeamBattleBossInfo[] bosses;			// ボス情報
        public StoryTeamBattleInfo[] stories;			// ストーリー情報
        public string[] button_str1;			// エリア用置き換え文字列 1
        public string[] button_str2;			// エリア用置き換え文字列 2
        public int bonus_flag;			// ボーナスフラグ
        public int bonus_end_time;		// ボーナス終了時刻
    }

    // typedef struct POD_TEAM_BATTLE_BOSS_SCHEDULE_INFO
    public class TeamBattleBossScheduleInfo
    {
        public int appear_schedule;	// BOSS登場スケジュール(unixtime)
        public sbyte valid_push;	// プッシュ通知のON/OFF
        /// <summary>
        /// Created with the object, so info is never null on a new instance.
        /// </summary>
        public TeamBattleBossGroupInfo info = new TeamBattleBossGroupInfo();		// 連携しているBOSS情報
    }

    // typedef struct POD_TEAM_BATTLE_ROOM_MEMBER_INFO
    public class TeamBattleRoomMemberInfo
    {
        public int userid;			// ユーザーID
        public sbyte is_burst;		// バーストステータス取得
    }

    // typedef struct POD_TEAM_BATTLE_ROOM_INFO
    public class TeamBattleRoomInfo
    {
        /// <summary>
        /// A 64-bit room key, so keep it long wherever it is stored or compared.
        /// </summary>
        public long roomid;
        public int bossid;
        /// <summary>
        /// owner and boss_group are created with the object, so neither is null on a new instance.
        /// </summary>
        public PartnerInfo owner = new PartnerInfo();
        /// <summary>
        /// short, while PartnerInfo.leader_card.fame is an int. Moving a value from there to here
        /// needs an explicit cast.
        /// </summary>
        public short owner_leader_card_fame;
        public int need_deck_rank;
        public int need_hp;
        public short need_fame;
        public string comment;
        public TeamBattleRoomMemberInfo[] entry_users;
        public TeamBattleBossGroupInfo boss_group = new TeamBattleBossGroupInfo();
    }
	
    // typedef struct POD_TEAM_BATTLE_BOSS_SEARCH_INFO
    public class TeamBattleBossSearchInfo
    {
        public int searchid;		// コード
        public string name;			// シンプル名
    }

    // typedef struct POD_TEAM_BATTLE_SOLO_DROP_INFO
    public class TeamBattleSoloDropInfo
    {
        public int enemy_idx;
        public RewardInfo[] drops;
    }

    // typedef struct POD_TEAM_BATTLE_SOLO_BATTLE_INFO
    public class TeamBattleSoloBattleInfo
    {
        public int enemy_partyid;
        public sbyte enemy_type;
        public TeamBattleSoloDropInfo[] drop;
        public RewardInfo[] event_special_reward;
        public MinistoryTalkInfo[] talk_infos;
        public string[] play_logs;
    }

    // typedef struct POD_EX_RESULT_REWARD_INFO
    public class ExResultRewardInfo   
    {
        public sbyte arthur_type;                   // 同時改造したレンタルのターゲット情報
        public int ex_teambattle_reward_type;	// 同時挑戦報酬種別
        public ResultRewardInfo result_reward = new ResultRewardInfo();		// バトルの報酬
    }

    // typedef struct POD_TEAM_BATTLE_SCORE_INFO
    public class TeamBattleScoreInfo
    {
        /// <summary>
        /// long, so damage totals beyond the int maximum of 2147483647 still fit. Keep sums in
        /// long, and keep high_score in long as well.
        /// </summary>
        public long damage;		// 与ダメージ
        public int rate;		// 賞レート
        public int grade;		// うちスコア
        public long high_score;	// ハイスコア
    }

    // typedef struct POD_TEAM_BATTLE_SCORE_REWARD
    public class TeamBattleScoreReward
    {
        public sbyte is_fixed;		// 固定報酬かどうか(全員に付加するもの)
        public sbyte is_new;		// 新規(POD_boolean_type)
        public RewardInfo reward = new RewardInfo();	// 報酬情報
    }
    // typedef struct POD_TEAM_BATTLE_SCORE_REWARD_INFO
    public class TeamBattleScoreRewardInfo
    {
        public int grade;			// うちスコア
        public long score;			// 評価ヒット数が有効である場合に有効なスコア
        public TeamBattleScoreReward[] reward;		// 報酬
    }

    // typedef struct POD_Teamレース_REWARD_INFO
    public class TeamRaceRewardInfo
    {
        public int type;                // TeamRACE報酬 0:finishPoint 1:top3 2:top5 3:top10 4:participationReward(完走報酬)
        public RewardInfo reward=new RewardInfo();            // 報酬情報
    }

    // typedef struct POD_STORY_MAIN_INFO
    public class StoryMainInfo
    {
        public int story_mainid;	// メインストーリーID
        public int state_flag;		// ストーリーの状態;
        public string title;		// メインストーリータイトル
        public string unlock_text;	// 解禁条件テキスト
        public int reward_type_flag;		// 報酬種別に対応する報酬受け取り状況(POD_s_STORY_REWARD_TYPE_huの値)
    }

    // typedef struct POD_STORY_MAIN_SECTION_INFO
    public class StoryMainSectionInfo
    {
        public int story_main_sectionid;		// メインストーリー書籍ID
        public string section_title;				// セクションタイトル
        public StoryMainInfo[] stories;				// メインストーリー一覧
    }

    // typedef struct POD_STORY_MAIN_PART_INFO
    public class StoryMainPartInfo
    {
        public int story_main_partid;             // パートID
        public string name;                       // パート名
        public StoryMainSectionInfo[] sections;   // メインストーリーセクション一覧
    }

    // typedef struct POD_STORY_SUB_INFO
    public class StorySubInfo
    {
        public int story_subid;			// サブストーリーID
        public int state_flag;			// ストーリーの状態(se_STORY_PLAY_FLAGの値)
        public string title;			// サブストーリータイトル
        public string unlock_text;		// 解禁条件テキスト
        public RewardInfo feature_reward = new RewardInfo();	// 特定アイテム取得報酬
    }

    // typedef struct POD_STORY_SUB_SECTION_INFO
    public class StorySubSectionInfo
    {
        public int story_sub_sectionid;		// サブストーリー書籍ID
        public int story_sub_section_type;	// サブストーリー書籍タイプ
        public string section_title;			// セクションタイトル
        public int pictid;						// 書籍イメージ画像ID
        public StorySubInfo[] stories;				// サブストーリー一覧
    }

    // typedef struct POD_STORY_SUB_TYPE_INFO
    public class StorySubTypeInfo
    {
        public int type;		// サブストーリーGRPタイプ
        public StorySubSectionInfo[] sections;	// サブストーリーセクション一覧
    }

    // typedef struct POD_STORY_SUB_CHARA_INFO
    public class StorySubCharaInfo
    {
        public int story_main_charaid;		// サブストーリーキャラID
        public string name;					// キャラ名
        public int pictid;					// キャラピクト
        public StorySubSectionInfo[] sections;		// サブストーリーセクション一覧
    }

    // typedef struct POD_STORY_UNLOCK_MATERIAL_INFO
    public class StoryUnlockMaterialInfo 
    {
        public PAY_TYPE pay_type;   // 支払う材料のタイプ
        public int pay_typeid;      // 支払の詳細ID  PAY_TYPEが通貨, キャラ, カード, アイテムなどそれぞれ異なる。
        public int price; // 報酬の数
    }

    // typedef struct POD_STORY_SUB_EVENT_INFO
    public class StorySubEventInfo
    {
        /// <summary>
        /// Null when nothing must be paid, so guard before iterating.
        /// </summary>
        public StoryUnlockMaterialInfo[] materials; // 適用されるNULLの時は存在しない
        /// <summary>
        /// Created with the object, so it is never null on a new instance.
        /// </summary>
        public StorySubInfo sub = new StorySubInfo(); // ストーリー情報
    }

    // typedef struct POD_STORY_EVENT_INFO
    public class StoryEventInfo
    {
        public int story_eventid;			// イベントストーリーGRP
        public string name;					// イベント名
        public int pictid;					// GRPピクトid
        public StorySubEventInfo[] stories;			// イベントストーリー
    }

    // typedef struct POD_LOGIN_BONUS_DAILY_INFO
    public class LoginBonusDailyInfo
    {
        public int day_num;                 // DAY NUM
        public sbyte is_result_reward_in_present_box; // 結果がプレゼント送りの場合1
        /// <summary>
        /// Created with the object, so reward is never null on a new instance.
        /// is_result_reward_in_present_box tells whether the reward went to the present box
        /// instead.
        /// </summary>
        public ResultRewardInfo reward = new ResultRewardInfo(); // 1件の報酬
        public string comment;                 // eメッセージ「詳細は、プレゼントボックスをご確認ください。」
    }
    // typedef struct POD_LOGIN_BONUS_BEGINNER_INFO
    public class LoginBonusBeginnerInfo
    {
        /// <summary>
        /// Of the login bonus types, only this one carries an array of results. Daily and total
        /// bonuses carry a single ResultRewardInfo that exists from construction. This array is
        /// null until assigned.
        /// </summary>
        public ResultRewardInfo[] reward;               // 複数の報酬
        public int day_num;                             // DAY NUM
        public sbyte is_result_reward_in_present_box;   // 結果がプレゼント送りの場合1
        public string comment;                          // eメッセージ「詳細は、プレゼントボックスをご確認ください。」
    }

    // typedef struct POD_LOGIN_BONUS_TOTAL_INFO
    public class LoginBonusTotalInfo {
        public int day_num;     // DAY NUM
        public string comment;                 // eメッセージ「詳細は、プレゼントボックスをご確認ください。」
        public sbyte is_result_reward_in_present_box; // 結果がプレゼント送りの場合1
        /// <summary>
        /// Created with the object, so it is never null on a new instance.
        /// </summary>
        public ResultRewardInfo reward = new ResultRewardInfo(); // 1件の報酬
    }

    // typedef struct POD_LOGIN_BONUS_ACCUMULATE_INFO
    public class LoginBonusAccumulateInfo {
        /// <summary>
        /// Entries are LoginRewardInfo, so each one holds a plain RewardInfo without uniqid or
        /// is_new. Only get_reward carries the result form.
        /// </summary>
        public LoginRewardInfo[] view_reward;   // 累積報酬（更新に関わらず送信される)中ではこれはPOD_LOGIN_REWARD_INFOを参照する
        public int day_num;     // DAY NUM
        /// <summary>
        /// Created with the object, so reward data can be read even when no reward was granted. Its
        /// fields are then left at 0 and null.
        /// </summary>
        public ResultRewardInfo get_reward = new ResultRewardInfo(); // 結果報酬
        public string comment;                 // eメッセージ「詳細は、プレゼントボックスをご確認ください。」
        public sbyte is_result_reward_in_present_box; // 結果がプレゼント送りの場合1

    }

    // typedef struct POD_QUEST_RECEIVE_INFO
    public class QuestReceiveInfo {
        public int questid;                 // クエストID
        /// <summary>
        /// Guard against null before reading Length or iterating.
        /// </summary>
        public RewardInfo[] reward;         // 報酬情報配列が存在しない場合はnull
        /// <summary>
        /// Same 64-bit layout as unlock_feature_flag. Test a bit with (feature_flag &amp; (1L
        /// &lt;&lt; n)) != 0 and never with an int shift, which wraps once n passes 31.
        /// </summary>
        public long feature_flag;           // 機能解放フラグ POD_LIMITED_QUEST参照
        public string title;                 // タイトル
        public string description;                 // 達成条件文章
        public string[] receive_comment;     // 受領時ボイス string array
        public HomeBannerInfo[] home_banner; // ホームバナー HomeBannerが存在する場合は送られる
        // クエスト画面には属性は存在しない
    }

    // typedef struct POD_QUEST_CLEAR_INFO
    public class QuestClearInfo {
        public int questid;                 // クエストID
        /// <summary>
        /// Element type is ResultRewardInfo, unlike QuestReceiveInfo.reward, so clear rewards also
        /// carry uniqid and is_new. Guard against null before reading Length.
        /// </summary>
        public ResultRewardInfo[] reward;         // 報酬情報配列が存在しない場合はnull
        /// <summary>
        /// Built and tested like QuestReceiveInfo.feature_flag, so keep the 1L when shifting.
        /// </summary>
        public long feature_flag;           // 機能解放フラグ POD_LIMITED_QUEST参照
        public string title;                 // タイトル
        public string description;                 // 達成条件文章
        public string[] clear_comment;       // クリア時ボイス string array
        // クエスト画面には属性は存在しない
    }

    /// <summary>
    /// new_quest and now_quest share QuestReceiveInfo, so one renderer can serve both. clear_quest
    /// uses QuestClearInfo, whose rewards are the ResultRewardInfo form. All three arrays are null
    /// until assigned.
    /// </summary>
    public class QuestInfo {
        public QuestReceiveInfo[] new_quest;      // 新規クエスト
        public QuestClearInfo[] clear_quest;        // クリアしたクエスト
        public QuestReceiveInfo[] now_quest;       // 現在のクエスト
    }

    // typedef struct POD_ITEM_SHOP_LINEUP_INTERIOR_INFO
    public class ItemShopLineupInteriorInfo {
        public ITEM_SHOP_BUY_TYPE buy_type;    // ショップ購入対象のタイプ
        public int buy_typeid;      // 売却アイテムの具体的な内容 ITEM_SHOP_BUY_TYPEが通貨, アイテムなどそれぞれ異なる。
        public int num;             // 購入数
        public int own_num;         // 所有数
    }

    // typedef struct POD_ITEM_SHOP_LINEUP_INFO
    public class ItemShopLineupInfo{
        public int item_shop_lineupid;          // アイテムショップラインアップID
        public int pictid;                     // ピクトid(ラインナップ画像pictid) 無い場合0
        public string lineup_name;                     // ラインアップ属
        public PAY_TYPE pay_type;                       // 支払うタイプ
        public int pay_typeid;                          // 支払う詳細
        public int price;                               // 単価
        public int stock_num;                           // 在庫数初期化時
        public int stock_remain_num;                    // 在庫数の最後に取得された時点での残量
        public sbyte stock_type;                         // 在庫種類 
        public int appear_end;                          // アイテムラインナップの表示終了日時
        public string note;                    // 案内文言(progress of くじ引きなどで下方に表示される案内文言)
        public int buy_num_max;                         // 最大購入数1プレイヤー単位
        public ItemShopLineupInteriorInfo[] interiors;  // 売却アイテム情報
    }

    // typedef struct POD_ITEM_SHOP_TAB_INFO
    public class ItemShopTabInfo {
        public ITEM_SHOP_TAB_TYPE tab_type;        // 種別(タブ)
        public ItemShopLineupInfo[] lineup;        // ラインアップ
    }

    // typedef struct E_EVENT_SHOP_LINEUP_INFO
    public class EventShopLineupInfo {
        public int event_shop_lineupid; // イベントショップラインアップID
        public string lineup_name;         // ラインアップ属
        public string image_url;            // 画像URL無い場合_NULL
        public int price;               // 単価
        public int stock_num;           // 在庫数初期化時
        public int stock_remain_num;    // 在庫数の最後に取得された時点での残量
        public sbyte stock_type;             // 在庫種別 
        public sbyte is_feature;          // Featureか
    }

    // typedef struct POD_EVENT_SHOP_INFO
    public class EventShopInfo {
        public int eventid;             // イベントID
        public int point_itemid;        // 支払うポイントアイテムID
        public int point_item_num;      // ユーザの所持数
        public EventShopLineupInfo[] lineups;    // POD_EVENT_SHOP_LINEUP_INFO
    }

    // typedef struct POD_CARD_COLLECTION_CARD_INFO
    public class CardCollectionCardInfo {
        public int cardid;          // カードID
        /// <summary>
        /// Several states can be set at once. Test each bit with &amp; rather than comparing the
        /// whole value to one state.
        /// </summary>
        public int state_bit;       // カードの状態 se_CARD_COLLECTION_CARD_STATE_BIT_
    }

    // typedef struct POD_CARD_COLLECTION_PAGE_INFO
    public class CardCollectionPageInfo {
        public CardCollectionCardInfo[] cards;       // カードコレクションページのカード列
    }

    // typedef struct POD_UNLOCK_STORY_NOTIFICATION_INFO
    public class UnlockStoryNotificationInfo {
        public int story_mainid;        // メインストーリーID
        public string title;                // 解禁メインストーリータイトル
    }
    // typedef struct POD_STORY_TEAM_BATTLE_NOTIFICATION_INFO
    public class UnlockTeamBattleStoryNotificationInfo {
        public int story_teambattleid;  // ストーリー２バトルID
        public string name;             // マップ個別の名前
        public string title;            // 解禁２バトルストーリータイトル
    }
    // typedef struct POD_UNLOCK_BATTLE_NOTIFICATION_INFO
    public class UnlockBattleNotificationInfo {
        public int bossid;          // 解禁ボスID
        public string name;             // 名前
        public string difficulty;       // 難易度
        public TEAMBATTLE_START_RULE start_rule;       // 対戦開始ルール
    }
    // typedef struct POD_UNLOCK_NOTIFICATION_INFO
    public class UnlockNotificationInfo {
        public UnlockStoryNotificationInfo[] story;         // メインストーリー解禁情報
        public UnlockBattleNotificationInfo[] battle;       // ボス解禁情報
        public UnlockTeamBattleStoryNotificationInfo[] teambattle_story;   // ストーリー２バトル解禁
    }

    // typedef struct POD_USE_LOVEUP_ITEM_INFO
    public class UseLoveUpItemInfo {
        public int itemid;          // アイテムID
        public int num;             // 個数
    }

    // typedef struct POD_GAME_OPTION
    public class GameOption
    {
        /// <summary>
        /// Each option owns a distinct bit, so the sum equals a bitwise OR: options worth 1 and 4
        /// give 5. Test one option with enable_flag &amp; mask rather than equality, because other
        /// options may be set alongside it.
        /// </summary>
        public int enable_flag;		// POD_GAME_OPTIONの各要素をbitに落とし込んだコードの合計値を返却する
    }

    // typedef struct POD_STAMP_DECK_INFO
    public class StampDeckInfo {
        /// <summary>
        /// Empty slots are -1 here, while deck arrays use 0 for empty. Code shared between the two
        /// must not reuse one empty test for both.
        /// </summary>
        public int[] stampids;              // スタンプのID配列　配列は3つ固定で送られる(空のスロットは-1)
    }

    // typedef struct POD_STAGE_QUEST_RAID_BOSS_CLEAR_REWARD_INFO
    public class StageQuestRaidBossClearRewardInfo
    {
        public sbyte is_already;		// 既に指定ポイント分取得したかどうか(0:まだ取得していない 1:既に取得済み)
        public int need_point;		    // ダメージを与えた時に必要なポイント
        public RewardInfo[] rewards;			// 報酬情報
    }

    // typedef struct POD_STAGE_QUEST_RAID_BOSS_ATTACK_REWARD_INFO
    public class StageQuestRaidBossAttackRewardInfo
    {
        public int need_point;		// ダメージを与えた時に必要なポイント
        public RewardInfo[] rewards;			// 報酬情報
    }

    // typedef struct POD_STAGE_QUEST_RAID_BOSS
    public class StageQuestRaidBoss
    {
        /// <summary>
        /// 37 means 37% of HP left. Compute a bar fill as hp_rate / 100f. The integer division
        /// hp_rate / 100 gives 0 for every value below 100.
        /// </summary>
        public int hp_rate;	                // HP残量率(%) 範囲：0～100
        public int point;			        // 残量率の変化量
        public StageQuestRaidBossClearRewardInfo[] clear_reward;		// 指定ポイント分ダメージを与えた時の報酬
        public StageQuestRaidBossAttackRewardInfo[] attack_reward;		// ダメージを与えた時の報酬
        /// <summary>
        /// Created with the object, so it is never null on a new instance. Its arrays, such as
        /// bosses, are still null until assigned.
        /// </summary>
        public TeamBattleBossGroupInfo boss_group = new TeamBattleBossGroupInfo();		// ボスグループ情報
    }

    // typedef struct POD_STAGE_QUEST_OBJECT_INFO
    public class StageQuestObject
    {
        public int stageid;			        // ステージID
        public int[] require_stageid;		// 解禁一覧
        public int stage_type;				// ステージタイプ
        public int posX;					// おおよそのx座標
        public int posY;					// おおよそのy座標
        public sbyte is_release_now;		// 解禁しているか； 1解禁0：解禁していない
        public sbyte is_clear_done;		    // クリア済みか C0：クリア済みでない 1ルートエリアの場合1以外クリア済みでない場合0
        /// <summary>
        /// Three states including -1, so test == 1 for active. A != 0 test would also accept -1.
        /// </summary>
        public sbyte is_chance_time;		// チャンス発動中か(1：発動中だか 0：未発動 -1：チャンス発動中で無い)
        public MinistoryTalkInfo[] talk_info;			        // 会話情報　クリア時に存在する
        public StageQuestRaidBoss[] raid_boss;			// BOSS情報　Raidステージのみ存在する
    }

    // typedef struct POD_STAGE_QUEST_INFO
    public class StageQuestInfo
    {
        public int areaid;			        //エリアID
        public string area_name;			    // アリア名
        public int area_pictid;			// エリア背景ピクト
        public int reset_time;			    // エリアリセット時間 x時を表す
        public int is_reset;				// エリアリセットボタンの表示非表示1ならば表示0ならば非表示
        public string info_url;		    // BONUSAREAを含め、ステージクエストトップで表示されているUIの解説用リンクURLヒストリー
        public StageQuestObject[] stage_object;			// ステージ情報
    }

    // typedef struct POD_STAGE_QUEST_ATTACK_RESULT_REWARD_INFO
    public class StageQuestAttackResultRewardInfo
    {
        public int point;					    // 獲得ダメージ
        public ResultRewardInfo[] rewards;				// 報酬情報
    }

    // typedef struct POD_STAGE_QUEST_RESULT_INFO
    public class StageQuestResultInfo
    {
        /// <summary>
        /// int, unlike TeamBattleScoreInfo.damage, which is long. Assigning a long damage here
        /// needs an explicit cast.
        /// </summary>
        public int get_point;		        // 得たダメージ量(ダメージの合計)
        public StageQuestAttackResultRewardInfo[] attack_rewards;		// 都度の報酬を含む配列となる
    }

    // typedef struct POD_STAGE_QUEST_CLEAR_NOTIFICATION_INFO
    public class StageQuestClearNotificationInfo
    {
        public string stage_name;			        // ステージ名；例：「１－１」
        public sbyte is_break_reward_receive;		// ブレイク報酬の受け取り可能か POD_boolean_typeを参照
        /// <summary>
        /// long, while the raid reward need_point fields are int. Comparisons with them widen the
        /// int side automatically.
        /// </summary>
        public long need_point;				    // 「ボスと戦おう」のダメージ率
    }

    // typedef struct POD_TEST_INFO
    public class TestInfo
    {
        public int test_int;		// テストint
        /// <summary>
        /// A string field, so it is null until assigned.
        /// </summary>
        public string test_string;// テストstring
    }
	
    // typedef struct POD_ROOKIE_BONUS_REWARD_INFO
    public class RookieBonusRewardInfo
    {
        public int id;					// 表示順
        public int multi_clear_num;		// 協力プレイクリア数
        public RewardInfo[] reward;				// 報酬
    }
    // typedef struct POD_ROOKIE_BONUS_INFO
    public class RookieBonusInfo
    {
        public int start_time;			// ルーキーボーナス情報有効開始時刻
        public int end_time;			// ルーキーボーナス情報有効終了時刻
        public int multi_clear_num;		// 現在の協力バトルクリア数
        public RookieBonusRewardInfo[] preview_rewards;	// プレビュー報酬
        public RewardInfo[] received_rewards;		// 受け取り済み報酬
    }
	
    // typedef struct POD_CARD_LOVEUP_INFO
    public class CardLoveupInfo {
        public int old_love;    // 増加前の好感度
        public int new_love;    // 増加後の好感度
        public sbyte is_max;    // 最大値に達しているか
    }

    // typedef struct POD_CARD_LOVEUP_RESULT_INFO
    public class CardLoveupResultInfo {
        /// <summary>
        /// Created with the object, so a result always has a card to show.
        /// </summary>
        public CardInfo card = new CardInfo();            // 合成後個別カード（結果）
        /// <summary>
        /// Null until assigned, so check before iterating.
        /// </summary>
        public CardLoveupInfo[] love_up;    // 増加後のステータス
        public ResultRewardInfo[] rewards;    // 連動して報酬を得られたカード
    }

    // typedef struct POD_AUTO_LOVEUP_RESULT_INFO
    public class AutoLoveupResultInfo {
        public int notify_type; // 通知タイプ
        public CardLoveupResultInfo[] card; // 結果通知のための配列
        public ItemInfo[] items; // 消費したアイテム情報
    }

    // typedef struct POD_TRADE_SHOP_LINEUP_INFO
    public class TradeShopLineupInfo {
        public int lineupid; // ラインナップID
        public string lineup_name; // ラインナップ名
        public int price; // 単価
        public int stock_num; // 初期化時の交換数
        public int stock_remain_num; // 現在の残り交換数
        public sbyte is_lineup_new; // ラインナップが新規かどうか
        public sbyte is_lineup_old; // ラインナップを以前に処理したかどうか
        public sbyte is_new; // 有効な入手アイテムが含まれているかどうか
        public int pictid; // オーダー画像pictid（アイテムに依存）
        public RewardInfo[] reward; // 報酬
    }

    // typedef struct POD_TRADE_SHOP_POINT_CARD_CONDITION_INFO
    public class TradeShopPointCardConditionInfo {
        // 下位指定中を含むべきからの差分限界値
        // 例1：指定なしなら0
        // 例2：５断端とは重ならない個品は5と表示される
        public int rarity_plus;
    }

    /// <summary>
    /// One price per lineup and one point_typeid for the whole shop. TradeShopInfo2 moves costs
    /// into per-lineup lists (prices) and several owned balances (owns). Code reading one layout
    /// cannot read the other.
    /// </summary>
    public class TradeShopInfo {
        public int trade_shopid; // トレードショップID
        public string name; // トレードショップ名
        public string text; // 説明文
        public int shop_type; // トレードショップタイプ(POD_TRADE_SHOP_TYPEを参照)
        public int point_typeid; // ポイントアイテムID
        public int point_num; // 所持ポイント(ユーザ情報に依存)
        public TradeShopPointCardConditionInfo[] point_card_condition;	//	条件
        public int end_time; // 有効終了時間(UNIXTIME)
        public int is_new; // トレードショップが新規配置であるかどうか
        public int pictid; // トレードショップ画像pictid（本体）
        public TradeShopLineupInfo[] lineups; // ラインナップ情報
    }

    // typedef struct POD_TRADE_SHOP_POINT_INFO
    public class TradeShopPointInfo {
        public int type; // 所有コストタイプ
        public int id; // 詳細な内容(POD_TRADE_SHOP_POINT_TYPEに依存する)
        public int num; // コスト売却数
        public TradeShopPointCardConditionInfo[] point_card_condition;   //  条件
    }

    // typedef struct POD_TRADE_SHOP_LINEUP_INFO_2
    public class TradeShopLineupInfo2 {
        public int lineupid; // ラインナップID
        public string lineup_name; // ラインナップ名
        public int stock_num; // 初期化時の交換数
        public int stock_remain_num; // 現在の残り交換数
        public sbyte is_lineup_new; // ラインナップが新規かどうか
        public sbyte is_lineup_old; // ラインナップを以前に処理したかどうか
        public sbyte is_new; // 有効な入手アイテムが含まれているかどうか
        public int pictid; // オーダー画像pictid（アイテムに依存）
        /// <summary>
        /// One entry per cost, so a single lineup can ask for several kinds of cost at once. Check
        /// every entry before allowing an exchange.
        /// </summary>
        public TradeShopPointInfo[] prices; // 交換に必要なコスト情報
        public RewardInfo[] reward; // 報酬
    }

    // typedef struct POD_TRADE_SHOP_INFO_2
    public class TradeShopInfo2 {
        public int trade_shopid; // トレードショップID
        public string name; // トレードショップ名
        public string text; // 説明文
        public int shop_type; // トレードショップタイプ(POD_TRADE_SHOP_TYPEを参照)
        public int tab_type; // ポイントアイテムID 値は0か1を送る
        public int end_time; // 有効終了時間(UNIXTIME)
        public int is_new; // トレードショップが新規配置であるかどうか
        public int pictid; // トレードショップ画像pictid（本体）
        public TradeShopLineupInfo2[] lineups; // ラインナップ情報
        /// <summary>
        /// Holds one entry per cost kind. Look up a balance by type and id to set it against a
        /// lineup's prices.
        /// </summary>
        public TradeShopPointInfo[] owns; // 保有コスト
    }

    // typedef struct POD_TEAM_BATTLE_SCENE_TRANSITION_INFO
    public class TeamBattleSceneTransitionInfo {
        public int stageid; // 挑戦へ行くstageid その場でステージ探索復帰
        public int stage_areaid; // エリアレベルステージへ行くエリアID boss_groupidがある立場ではpreferred
        public int bossid; // ステージ選択画面を介していない直接１バトル挑戦遷移
        public sbyte is_owner; // マルチボス相手からの直接参戦紹介returnないならば0あるならば1
        public sbyte is_solo; // ソロボスであるか
        public int towerid; // 塔attackへの参加種類
        public int tower_floor; // 参戦塔のフロア
    }

    // typedef struct POD_tower_QUEST_LOSE_INFO
    public class TowerQuestLoseInfo {
        public int lose_count; // 今回の敗北数
    }

    // typedef struct POD_TOWER_QUEST_WIN_INFO
    public class TowerQuestWinInfo {
        public int is_rank_up; // バトルに勝ったかどうか
        public int lose_count; // 今回の敗北数
    }

    // typedef struct POD_TOWER_QUEST_FLOOR_INFO
    public class TowerQuestFloorInfo {
        /// <summary>
        /// Created with the object. TeamBattleBossInfo has no shown initializers, so its own
        /// reference fields may still be null.
        /// </summary>
        public TeamBattleBossInfo boss = new TeamBattleBossInfo(); // baseとなるボス情報
        public int rank; // proto::POD_TOWER_RANKの値
        public int floor; // 塔フロア
        public RewardInfo[] clear_rewards; // フロアの初クリア報酬一覧
        public int itemid; // タワーアイテムID
        public int item_use; // 0のとき通常通り攻撃
    }
}
