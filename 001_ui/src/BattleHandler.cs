  /*
   * Declares shared enumerations for battle protocol calls, battle and member states, damage,
   * buffs, cards, decks, downloads and payment bridging, plus one struct that carries a card's
   * identifiers. None of these types has behaviour. Each enum is numbered by position from 0
   * unless a member gives an explicit value, so the integer behind a name depends on declaration
   * order. Several enums end in a sizeof_ member whose value equals the count of members above it.
   * Zero-valued members such as NONE or NULL are what default values and unset fields of these
   * types hold.
   */
  using UnityEngine;

  public enum BATTLE_PROTO_API
  {
    /// <summary>
    /// Values run by position from 0 for SOLO_INIT to 30 for BURST_SKILL_EXEC. Inserting or
    /// reordering a member shifts every later value, so an integer produced under the old order
    /// would name a different call.
    /// </summary>
    SOLO_INIT,
    STORY_INIT,
    TUTORIAL_INIT,
    ENEMY_INIT,
    START,
    USER_CARD_PLAY,
    CPU_CARD_PLAY,
    USER_ATTACK,
    USER_PHASE,
    ENEMY_PHASE,
    TURN_PHASE,
    CONTINUE,
    GAMEOVER,
    CONTINUE_DATA_GET,
    GET_SKILL_INFO_PARAM,
    GET_SKILL_EXTEND_INDEX,
    CARD_PARAM_CALC,
    LEADER_CARD_PARAM_CALC,
    SUPPORT_CARD_PARAM_CALC,
    PVP_INIT,
    PVP_TURN_PHASE,
    PVP_USER_PHASE,
    PVP_USER_ATTACK,
    PVP_USER_CARD_PLAY,
    PVP_CPU_CARD_PLAY,
    PVP_MEMBER_GAMEOVER,
    COMEBACK,
    CHALICE_SPHR_RESERVE,
    CHALICE_SPHR_EXEC_USER_PHASE,
    CHALICE_SPHR_EXEC_ENEMY_PHASE,
    BURST_SKILL_EXEC,
    /// <summary>
    /// The explicit 999 keeps ADMIN_CMD fixed however many members are added above it, while fewer
    /// than 999 precede it. Integers 31 through 998 have no name: casting one gives an unnamed
    /// value that Enum.IsDefined reports as undefined.
    /// </summary>
    ADMIN_CMD = 999, // (999)
  }

  public enum BATTLE_CUTIN
  {
    NORMAL,
    AGREE_SKILL,
    /// <summary>
    /// sizeof_BATTLE_CUTIN equals 2, the number of cut-in kinds above it, so it can serve as an
    /// array length or loop bound. It stays correct only while new kinds are inserted above it.
    /// </summary>
    sizeof_BATTLE_CUTIN,
  }

  public enum BATTLE_DEAL_TYPE
  {
    BONUS,
    PENALTY,
  }

  public enum BATTLE_FIELD_SKILL
  {
    ATTR_UP,
    ATTR_DOWN,
    SKILL_UP,
    HEAL_UP,
    HEAL_DOWN,
    JAMMING_UP,
    SUPPORT_DEFENCE_UP,
  }

  public enum BATTLE_MEMBER_STATE
  {
    /// <summary>
    /// The states number from 0 here to 22 for GAME_NEXT_FINISH. PVP-only and CPU-only entries are
    /// interleaved in one sequence, so comparing two states numerically follows declaration order,
    /// not battle mode.
    /// </summary>
    ROOM_ENTER_RESERVE,
    ROOM_LOADING,
    ROOM_ENTER_FINISH,
    LOADING,
    LOADING_FINISH,
    GAME_START,
    GAME_START_FINISH,
    USER_PHASE,
    USER_CARD_PLAY,
    USER_ATTACK,
    USER_ATTACK_FINISH,
    ENEMY_PHASE,
    ENEMY_PHASE_FINISH,
    TURN_PHASE,  // PVPのみ
    TURN_PHASE_FINISH,  // PVPのみ
    CONTINUE_PHASE, // CPU戦のみ
    CONTINUE_PHASE_COIN_CHECK, // PVPのみ
    CONTINUE_PHASE_COIN_USE, // PVPのみ
    CONTINUE_PHASE_FINISH, // CPU戦のみ
    GAMEOVER_PHASE, // PVPのみ
    GAMEOVER_PHASE_FINISH,  // PVPのみ
    GAME_NEXT,
    GAME_NEXT_FINISH,
  };

  public enum BATTLE_DMG_TYPE
  {
    NORMAL,
    ENCHANT,
    REFLECTION,
  };

  //"physics":0, "magic":1
  public enum BATTLE_DAMAGE_TYPE
  {
    /// <summary>
    /// The keys in the comment above match only because PHYSICS and MAGIC are the first two
    /// members, 0 and 1. Moving either one breaks that mapping. ALL, at 11, is an ordinary member
    /// and not a count.
    /// </summary>
    PHYSICS,
    MAGIC,
    ATTACK_ALL,
    DOT,
    FIRE_ENCHANT,
    ICE_ENCHANT,
    WIND_ENCHANT,
    LIGHT_ENCHANT,
    DARK_ENCHANT,
    ALL_ENCHANT,
    REFLECT,
    ALL
  }

  public enum BATTLE_HEAL
  {
    FIXED,	// 固定値
    BY_PARAM,	// パラメータ式
  }

  public enum BATTLE_TRANCE_GAUGE_ACTION_INDEX
  {
    STATE_CHANGE,
    GAUGE_VALUE_UP,
    GAUGE_VALUE_DOWN,
    OVER_HEAT_TURN_ADD,
  }

  public enum BATTLE_BURST_GAUGE_ACTION_INDEX
  {
    STATE_CHANGE,
    GAUGE_VALUE_UP,
    GAUGE_VALUE_DOWN,
    GAUGE_REGENE_UP,
  }

  public enum BATTLE_BUFF_RELEASE_TYPE
  {
    ALL,
    ONE,
    CARD_SEAL_RECOVERY,
    RANDOM,
    OLD
  }

  public enum BATTLE_SKILL_BONUS
  {
    PARAM_UP,
    LIMIT_BREAK,
    BURST_GAUGE_UP,
  }

  public enum BATTLE_CARD_HAND_SLOT_STATE
  {
    DARKNESS,
    sizeof_BATTLE_CARD_HAND_SLOT_STATE,
  }

  public enum BATTLE_BUFF_KIND
  {
    /// <summary>
    /// NULL is 0, so an unset BATTLE_BUFF_KIND field reads as NULL rather than BUFF.
    /// </summary>
    NULL,
    BUFF,
    DEBUFF,
    SPECIAL,
    GOOD_STATUS, // 状態異常系のカテゴリ
    BAD_STATUS,  // 状態異常
  }

  public enum CARD_MATERIAL_TYPE
  {
    NONE,
    FUSION,
    EVOLUTION,
    GOLD,
    FAME,
    KNIGHTS,
    LIMIT,
    SPHR_FUSION,
    SPHR_EVOLUTION,
    BUDDY_FUSION,
    BUDDY_EVOLUTION,
  }

  public enum CARD_FUSION_SUCCESS_TYPE
  {
    NORMAL,
    GREAT,
    SUPER,
    /// <summary>
    /// This member equals 3, the count of NORMAL, GREAT and SUPER.
    /// </summary>
    sizeof_CARD_FUSION_SUCCESS_TYPE
  }

  public enum DAMAGE_TYPE
  {
    Upper,
    Lower,
  }

  public enum CRC_ERR
  {
    USER,
    CARD,
    ENEMY,
    ENEMY_SKILL,
    NPC_AI,
    SPHR,
    CARD_EXTRA_SKILL,
    SUPPORT_CARD_EXTRA_SKILL,
    SUPPORT_CARD,
    BUDDY,
  }

  public enum BATTLE_HP_REASON {
    OTHER,
    PARTS_DAMAGE,
    PARTS_HEAL,
    MEDIC,
    ADMIN,
    sizeof_BATTLE_HP_REASON
  };

  public enum BURST_SKILL_GENRE
  {
    /// <summary>
    /// NONE is 0, so a BURST_SKILL_GENRE that was never assigned reads as NONE.
    /// </summary>
    NONE,
    BURST_GAUGE_HEAL,
    BURST_GAUGE_REGENERATE,
    ATK_BUFF,
    DEF_BUFF,
    HEAL_BUFF,
    HEAL,
    BUFF_RELEASE,
    ATK_BARRIER,
    PARAM_LIMIT_BREAK_BY_ATK_BUFF,
    PARAM_LIMIT_BREAK_BY_HP_BUFF,
    DAMAGE_CUT,
    CARD_COST_DOWN,
    CARD_DEAL,
    ATK_DAMAGE_BOOST,
    SP_SUPPORT_BOOST,
    SP_DEFENCE_BOOST,
    SP_HEAL_BOOST,
    SP_JAMMING_BOOST,
    ATK_OP_MULTIPLE_FIXED,
    ATK_OP_PIERCING,
  }

  public enum CARD_CATEGORY_VIEW_TYPE
  {
    S,
    L,
    ALL,
    sizeof_CARD_CATEGORY_VIEW_TYPE
  }

  public enum BUFF_EFFECT_POS
  {
    ROOT,
    TARGET
  }

  public enum CARD_RARITYRANK
  {
    NONE,
    BRONZE,
    SILVER,
    GOLD,
  }

  public enum CARD_PARAM_BONUS_TYPE
  {
    FAME_NORMAL,
    FAME_RARITY_PLUS,
    SUPPORT,
    sizeof_CARD_PARAM_BONUS_TYPE
  }

  public enum DECK_LIMIT_CONDITION
  {
    NONE,
    CARD_GROUP,
    ATTR,
    COST,
    RARITY_MAX,
    RARITY,
    SKILL_KIND,
    SKILL_ROLE,
    SPHR,
    SPHR_CHALICE,
    SUPPORT_CARD,
    AVATAR_PARTS,
    DECK_HP,
    DECK_ATK,
    DECK_INT,
    DECK_MND,
    DECK_RANK,
    LOVE,
    FAME,
    /// <summary>
    /// This member equals 19. That count includes NONE, so a loop over real conditions from
    /// CARD_GROUP runs from 1 to 18.
    /// </summary>
    sizeof_DECK_LIMIT_CONDITION,
  }

  public enum CARD_COLLECTION_STATE
  {
    GET,
    LOVE_MAX,
  }

  public enum DECK_RANK
  {
    /// <summary>
    /// Ranks climb by position from F at 0 to SS at 13, and sizeof_DECK_RANK is 14. A larger value
    /// means a later rank, so a test such as rank &gt;= DECK_RANK.A holds for A, AA, S and SS.
    /// </summary>
    F,
    F_PLUS,
    E,
    E_PLUS,
    D,
    D_PLUS,
    C,
    C_PLUS,
    B,
    B_PLUS,
    A,
    AA,
    S,
    SS,
    sizeof_DECK_RANK,
  }

  public enum DECK_FLAG
  {
    A,
    sizeof_DECK_FLAG,
  }

  public enum CPK_FILE_TYPE
  {
    NONE,
    BUILT_IN_SE,
    BGM,
    SE,
    BATTLE_VOICE,
    TEAMBATTLE_VOICE,
    CARD_VOICE,
    NAVI_VOICE,
    STORY_BGM,
    STORY_SE,
    STORY_VOICE,
    EVENT_BGM,
    EVENT_SE,
    EVENT_VOICE,
    CHAT_VOICE,
    MOVIE,
    SPHR_MOVIE,
    EASY_BGM,
    EASY_SE,
    EASY_BATTLE_VOICE,
    EASY_TEAMBATTLE_VOICE,
    EASY_NAVI_VOICE,
    ALL_CARD_VOICE,
    ALL_NAVI_VOICE,
  }

  public enum DOWNLOAD_TYPE
  {
    NONE,
    FULL,
    EASY,
    ALL,
  }

  // 外部課金経由で決済する際に用いる販売会社IDの識別値。
  public enum BRIDGE_CHANNEL_TYPE
  {
    /// <summary>
    /// The values 0, 2 and 6 are explicit and not consecutive. Casting 1, 3, 4 or 5 to this enum
    /// gives an unnamed value, so code that converts raw numbers must allow for these gaps.
    /// </summary>
    NONE = 0,
    YAHOO = 2,
    SQUARE_ZENVIVEL_ACCOUNT = 6,
  }

  // 決済手段の識別値。
  public enum BRIDGE_PAYMENT_TYPE
  {
    NONE,
    APPSTORE,
    GOOGLEPLAY,
    SQEXMARKET,
  }

  // 外部課金経由で決済する際の有償無償の別。
  public enum BRIDGE_DEPOSIT_TYPE
  {
    /// <summary>
    /// These explicit values equal the positional ones, which pins them so that reordering the
    /// members cannot change the numbers.
    /// </summary>
    NONE = 0,
    FREE = 1,
    PAY = 2,
  }

  // 外部課金経由で決済する際の端末種別の別。
  public enum BRIDGE_DEVICE_TYPE
  {
    /// <summary>
    /// As with the deposit type, the explicit 0, 1 and 2 keep each device value fixed regardless of
    /// member order.
    /// </summary>
    NONE = 0,
    IOS = 1,
    ANDROID = 2,
  }

  public enum BRIDGE_KIND
  {
    NATIVE,
    BROWSER,
    sizeof_BRIDGE_KIND
  }

  // ブラウザ課金の状態大別を表す値。
  public enum BROWSER_PAYMENT_STATE
  {
    PENDING,                // 課金処理中
    NORMAL_COMPLETE,       	// ブラウザ課金エンド処理で通常終了
    RESTORE_COMPLETE,        // ブラウザ課金エンド処理でトランザクションリストアを伴う課金終了(成功/失敗問わず)
    CANCEL,                  // キャンセル
    RESTORE_API_ERROR,       // リストアAPIエラー扱い
    RESTORE_CANCEL,          // リストアキャンセル
    RESTORE_TYPE_CONTINUE,  // リストアフローの続行
    RESTORE_EXEC_ERROR,      // リストアフローでトランザクションの復帰または処理で何かエラーがあった場合
    /// <summary>
    /// PENDING_NOTADD_LOG is 8 and comes last. States added after it keep every earlier value
    /// intact.
    /// </summary>
    PENDING_NOTADD_LOG,  // 課金途中の進行中処理
  };

  // ブラウザ課金前のバックアップ対象を表す指標
  public enum BROWSER_PAYMENT_BACKUP_TYPE
  {
    NONE,               // バックアップ無し
    GACHA,              // ガシャ
    SELECTED_LINEUP,    // ラインナップ選択ガシャ
    GACHA_GIFT          // ガシャギフトボックス取得
  };

  public enum BUDDY_FUSION_INPUT_TYPE
  {
    CARD,
    CARD_STACK,
    BUDDY,
    sizeof_BUDDY_FUSION_INPUT_TYPE
  }

  public enum CARRIER_TYPE
  {
    NONE,
    DOCOMO,
    AU,
    SOFTBANK,
    WILLCOM,
    EMOBILE,
    APPLICATION,        // キャリアを通さないアプリ配信
  }


  public enum CARD_SLOT
  {
    INVENTORY,
    CONTAINER,
    sizeof_CARD_SLOT
  }

  public enum CARD_SKILL_TYPE
  {
    NORMAL,
    sizeof_CARD_SKILL_TYPE
  }

  public enum CHALLENGE_TYPE
  {
    CLEAR_TURN_WITHIN,   /* バトル突破ターン数が、指定したターン数以下であること */
    CLEAR_TURN_OVER,     /* バトル突破ターン数が、指定したターン数以上であること */
    TOTAL_DAMAGE_OVER,   /* ターン中の合計ダメージが、指定量以上であること */
    TOTAL_COVER_DAMAGE,  /* ターン中にカバーした敵の合計ダメージが、指定量以上であること */
    CARD_USE_COUNT_WITHIN,  /* 指定した引数のカードを合計◯回以下だけ使用すること */
    CARD_USE_COUNT_OVER,  /* 指定した引数のカードを合計◯回以上は必ず使用すること */
    CARD_USE_KIND_WITHIN,  /* 指定した引数のカードの種類を、◯種類以下の使用に留めること */
    CARD_USE_KIND_OVER,  /* 指定した引数のカードの種類を、◯種類以上使用すること */
    OTHER_CARD_USE_COUNT_WITHIN,  /* 指定した引数以外のカードを合計◯回以下だけ使用すること */
    OTHER_CARD_USE_COUNT_OVER,  /* 指定した引数以外のカードを合計◯回以上は必ず使用すること */
    OTHER_CARD_USE_KIND_WITHIN,  /* 指定した引数以外のカードの種類を、◯種類以下の使用に留めること */
    OTHER_CARD_USE_KIND_OVER,  /* 指定した引数以外のカードの種類を、◯種類以上使用すること */
    STATUS_PARAM_OVER,  /* 指定した引数のステータスが、◯以上であること */
    STATUS_PARAM_WITHIN, /* 指定した引数のステータスが、◯以下であること */
    CHAIN_NUM_WITHIN,  /* 連撃数が、指定した数以下であること */
    CHAIN_NUM_OVER,   /* 連撃数が、指定した数以上であること */
    SKILL_USE_LIMIT,  /* スキル等の特殊詠唱で、指定カードを一度も使用しないこと */
    DEFEAT_COUNT_OVER, /* 指定した回数以上敵を倒すこと */
    CONTINUE_COUNT_WITHIN, /* コンティニュー回数が◯回以下であること */
    BEST_DAMAGE_OVER, /* 最大ダメージが◯以上であること */
    DEAD_COUNT_WITHIN, /* 戦死回数が◯回以下であること */
    /// <summary>
    /// This member equals 21. Most conditions come as adjacent WITHIN/OVER pairs, and per the
    /// comments above both bounds are inclusive.
    /// </summary>
    sizeof_CHALLENGE_TYPE,
  }

  public enum CHALLENGE_TYPE_BATTLE_PARAM
  {
    HP,
    MAX_HP,
    ATK,
    INT,
    MND,
    DEF,
    MDEF,
    ALL_ATK,
    ALL_DEF
  }

  public enum CHALLENGE_TYPE_RESULT
  {
    FAILED,
    SUCCESS,
    CLEARED,
  }

  public enum CARD_TARGET_TYPE
  {
    GROUP,   // 共通属性のカードか
    ATTR,    // 指定属性のカードか
    RARITY_OVER,  // 指定したランク以上か
    COST_WITHIN,  // 以下のコストか
    COST_OVER  // 以上のコストか
  }

  public enum ENEMY_AI_ORDER_PARTY
  {
    NULL,
    PARTS_FULL,
    PARTS_1_BREAK,
    PARTS_2_BREAK,
    PARTS_3_BREAK,
    PARTS_ALL_BREAK,
    PARTS_1_BREAK2,
    PARTS_2_BREAK2,
    PARTS_3_BREAK2,
    PARTS_1_ALIVE,
    PARTS_2_ALIVE,
    PARTS_3_ALIVE,
    sizeof_ENEMY_AI_ORDER_PARTY,
  };

  public enum ENEMY_AI_ORDER_TRANCE_GAUGE
  {
    NULL,
    SELF_NORMAL,
    SELF_TRANCE,
    SELF_OVER_HEAT,
    ENEMY_NORMAL,
    ENEMY_TRANCE,
    ENEMY_OVER_HEAT,
    sizeof_ENEMY_AI_ORDER_TRANCE_GAUGE,
  };

  /// <summary>
  /// CardIDPair is a value type, so assigning or passing it copies all four ids. In
  /// default(CardIDPair) every field is 0.
  /// </summary>
  public struct CardIDPair
  {
    /// <summary>
    /// uniqid is 64-bit while the other three fields are int. It must not be narrowed to int when
    /// values move between them.
    /// </summary>
    public long uniqid;
    /// <summary>
    /// おもに外部から参照できるカードID。クライアント側のカードマスタから参照するのに利用する
    /// </summary>
    public int cardid;
    /// <summary>
    /// カード合成で生成された等級差異カードのID。クライアントで解決。
    /// </summary>
    public int sphrid;
    /// <summary>
    /// Buddy合成で生成された等級差異カードのID。クライアントで解決。
    /// </summary>
    public int buddyid;
  };
