using UnityEngine;

/// <summary>
/// ジョブ種別
/// </summary>
public enum JOB_TYPE
{
	/// <summary>
	/// Zero is the unset job; real jobs start at one.
	/// </summary>
	NULL = 0,
	MERCENARY,		// 傭兵
	MILLIONAIRE,	// 金持ち
	THIEF,			// 盗賊
	SINGER,			// 歌手

	/// <summary>
	/// Count sentinel including NULL, so it is 5 while only four jobs are real.
	/// </summary>
	sizeof_JOB_TYPE,
}

public enum LOG_TEAMBATTLE_TREND_STATE
{
	TRY,
	CLEAR,
}

public enum LOG_EXPLORE_TREND_STATE
{
	TRY,
	CLEAR,
}

public enum EX_TEAMBATTLE_REWARD_TYPE
{
	NORMAL = 0,
	FULL_FAME,
	ROOKIE_BONUS,
	SCHEDULE_BONUS,
	COMEBACK_BONUS,
	HOST_BONUS,

	sizeof_EX_TEAMBATTLE_REWARD_TYPE,
}

/// <summary>
/// ゲーム内強化設定
/// </summary>
public enum GAME_OPTION_FLAG
{
	/// <summary>
	/// Values look like bit or slot positions; keep them fixed once saved.
	/// </summary>
	AVATAR_MODEL = 0,		// SDキャラ使用有無を保存します。
	ARTHUR_CHANGE,		
};

/// <summary>
/// 探索進捗状況
/// </summary>
public enum EXPLORE_STATE
{
	/// <summary>
	/// Members number from zero in order, so adding one mid-list changes later values.
	/// </summary>
	NEW = 0,
	CLEAR,
	GOLDUP,
	EXPUP,
	CARD_EXPUP,
	APCUT,
	DROPUP,
};
/// <summary>
/// 探索リンク通信状態
/// </summary>
public enum EXPLORE_ENTER_STATE
{
	/// <summary>
	/// No explicit zero, but NOT_ENTER is still zero and so the default.
	/// </summary>
	NOT_ENTER,
	ENTER,
	EXIT,
	sizeof_EXPLORE_ENTER_STATE
};

/// <summary>
/// 探索イベント種別
/// </summary>
public enum EXPLORE_EVENT_TYPE
{
	NONE = 0,
	TREASUREBOX,
	TREASUREBOX_RARE,
	SYMBOL,
	sizeof_EXPLORE_EVENT_TYPE,
};

public enum EXPLORE_EVENT_BONUS_TYPE
{
	NULL = 0,
	EXP_UP,
	BOSS_APPEAR,

	sizeof_EXPLORE_EVENT_BONUS_TYPE,
};

/// <summary>
/// 探索階層レアリティ
/// </summary>
public enum EXPLORE_FLOOR_RARITY
{
	NORMAL = 0,
	RARE,
	sizeof_EXPLORE_FLOOR_RARITY,
};

/// <summary>
/// ホーム画面のバナー種別
/// </summary>
public enum HOME_BANNER_TYPE
{
	HOME,
	EXPLORE,
	GACHA,
	QUEST,
	TEAMBATTLE,
};

/// <summary>
/// イベント管理種別
/// </summary>
public enum EVENT_BUTTON_TYPE
{
	NONE = 0,
	TEAMBATTLE,		// イベント
	STAGE_QUEST,	// クエスト
	TRADE_SHOP,		// 交易品
	MISSION,		// ミッション
	STORY_CHARA,	// アーサー
	STORY_EVENT,	// イベント
	FES,			// フェス
	VOTE,			// 人気投票
	WEB,			// ウェブ
	TOWER,          // 塔
	sizeof_EVENT_BUTTON_TYPE
};

/// <summary>
/// フィルター種別
/// </summary>
public enum FILTER_TYPE
{
	/// <summary>
	/// Order sets the values; inserting a filter shifts all those after it.
	/// </summary>
	GROUP,				// グループ毎(管理下に置くしかない！)
	EVO_GOD,			// 神格化
	EVO_GOD_MAT,		// 神格化素材に出来る
	LIMIT_BREAK,		// 限界突破
	SEX_MALE,			// 性別：男
	SEX_FEMALE,			// 性別：女
	SEX_INTERSEX,		// 性別：両性
	SEX_UNKNOWN,		// 性別：不明
	RARITYPLUS_NONE,
	RARITYPLUS_PURPLE,
	RARITYPLUS_WHITE
};

public enum GOOGLEPLAY_PURCHASE_STATE
{
	/// <summary>
	/// Numbers are fixed from zero; keep the order if they are compared with stored or external
	/// codes.
	/// </summary>
	PURCHASE = 0,											//!< 購入成功
	CANCEL,													//!< 購入キャンセル
	REFUND,													//!< 購入成功と思われていたが詐欺であることが分かり返金処理中
}

/// <summary>
/// バナーの種類
/// </summary>
public enum GACHA_BOX_LINEUP_TYPE
{
	/// <summary>
	/// The six CARD slots lie between SUPER_CARD and the rarity entries, so code using ranges
	/// depends on this order.
	/// </summary>
	SUPER_CARD = 0,
	CARD1,
	CARD2,
	CARD3,
	CARD4,
	CARD5,
	CARD6,
	RARITY_MR,
	RARITY_UR,
	RARITY_SR,
	RARITY_R,
	RARITY_N,

	/// <summary>
	/// Count sentinel, equal to 12.
	/// </summary>
	sizeof_GACHA_BOX_LINEUP_TYPE
};

public enum GACHA_GIFT_ADD_TYPE
{
	NONE				= 0,		// 追加しない
	DIRECT				,			// 一括で追加
	PRESENT_BOX			,			// プレゼントボックスに追加
	sizeof_GACHA_GIFT_ADD_TYPE
};

public enum GACHA_ARTHUR_SELECT_TYPE
{
	/// <summary>
	/// Values match JOB_TYPE member for member, so a cast between them stays valid only while both
	/// keep these numbers; MIX has no job counterpart.
	/// </summary>
	NULL			= 0,
	MERCENARY		= 1,	// 短距離
	MILLIONAIRE		= 2,	// 遠距離
	THIEF			= 3,	// 我ながら、いい…職業選びました。！
	SINGER			= 4,	// うた、歌うよ！
	MIX				= 5,	// どれにしようかな♪
	
};

public enum GACHA_RESULT_ADD_TYPE
{
	DIRECT				= 0,		// 直接反映(演出あり)
	PRESENT_BOX			,			// プレゼントボックスに入れる(演出無し)
	sizeof_GACHA_RESULT_ADD_TYPE
};

//=========================================================================
// ミッション

public enum MISSION_STATE
{
	/// <summary>
	/// Explicit values keep the stored state numbers stable.
	/// </summary>
	RECEIVE		= 0,	// まだ達成出来てない
	CLEAR		= 1,	// クリアしているがまだ受け取ってない
	REWARD		= 2,	// 貰って終わり
	sizeof_MISSION_STATE
}

public enum MISSION_PROGRESS_SHOW_TYPE
{
	NONE				= 0,			// 表示無し
	NUMBER				= 1,			// 数値
	sizeof_MISSION_PROGRESS_SHOW_TYPE
};

public enum MISSION_RECEIVE_LOGICAL_OP
{
	/// <summary>
	/// Explicit values make OR zero, so an unset field defaults to OR.
	/// </summary>
	OR				= 0,			// ミッションの隠す条件[OR]
	AND				= 1,			// ミッションの隠す条件[AND]
	sizeof_MISSION_RECEIVE_LOGICAL_OP,
};

//=========================================================================
// ログインボーナス
public enum LOGIN_BONUS_STATE
{
	NOT_YET = 0,	// まだ受け取ってない
	ALREADY = 1,	// すでに受け取っている
}
//=========================================================================
public enum HAND
{
	RIGHT = 0,			// 右手
	LEFT,				// 左手
	AMBIDEXTER,			// 両利き
	UNKNOWN,			// 不明
};

//=========================================================================
// カード
public enum HONOR_SLOT_TYPE
{
	A = 0,
	B,
	C,
	S,
	sizeof_HONOR_SLOT_TYPE,
};

public enum HONOR_GET_TYPE
{
	NONE,
	CARD,
	FAME,
	LOVE,
	BUDDY,
	sizeof_HONOR_GET_TYPE,
};

//どのように入手できるか
public enum HOW_TO_GET_CARD_TYPE
{
    /// <summary>
    /// Members mix owned and not-owned states and are not grouped by value, so range checks cannot
    /// split them.
    /// </summary>
    UNAVAILABLE = 0,				// 未所持と共に、入手方法も無い

    HAVE_NORMAL_EVOLUTION,			// 所持しており、通常進化が出来る
    HAVE_GOD_EVOLUTION,				// 所持しており、神格化が出来る
    HAVE_KNIGHT_EVOLUTION,			// 所持しており、騎士進化が出来る

	NORMAL_EVOLUTION,				// 未所持だが、通常進化で入手できる
    GOD_EVOLUTION,					// 未所持だが、神格化経由で入手できる
    KNIGHT_EVOLUTION,				// 未所持だが、騎士進化経由で入手できる
    GACHA,							// 未所持だが、ガチャで入手できる

    TRADE_SHOP,						// 未所持だが、貿易で入手できる
    MISSION,						// 未所持だが、課題で入手できる
    TEAMBATTLE,                     // 未所持だが、イベントの報酬で入手できる
	/// <summary>
	/// Added after TEAMBATTLE rather than beside the other HAVE states, to keep the earlier numbers
	/// unchanged.
	/// </summary>
	HAVE_LIMIT_EVOLUTION,			// 所持しており、限界突破が出来る
    LIMIT_EVOLUTION,				// 未所持だが、限界突破経由で入手できる

    /// <summary>
    /// HAVE is last and takes the highest value; new entries after it move nothing.
    /// </summary>
    HAVE,							// 所持している
};

//カードの入手方法：サブ：特殊な取り方があるものの種類
public enum HOW_TO_GET_CARD_SUB_TYPE
{
    NONE		= 0,        // 特殊条件無し

    TOWER,                  // 塔の報酬で入手できる
    STAGE,                  // クエストの報酬で入手できる
};

public enum LANG_TYPE
{
    /// <summary>
    /// Value order sets each language index; append new languages only.
    /// </summary>
    JP = 0,
    EN,
    CH,
    DE,
    FR,
    IT,
    ES,
    KO,
}

public enum LEADER_FLAG
{
	A				= 0,	// エクスプローラー1
	sizeof_LEADER_FLAG
}
