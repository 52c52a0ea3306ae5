using UnityEngine;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Security.Cryptography;

//-------------------------------------------------------------------
public class Const
{
	/// <summary>バトルメンバーバフ最大数</summary>
	public static readonly int BATTLE_MEMBER_BUFF_MAX = 128;
	/// <summary>バトル敵AI思考パターン数</summary>
	public static readonly int BATTLE_ENEMY_AI_PATTERN_NUM = 10;
    /// <summary>バトル5カードデッキ内カード最大数</summary>
    public static readonly sbyte BATTLE5_CARD_DECK_MAX = 10;
    /// <summary>バトル5カードハンドカード最大数</summary>
    public static readonly sbyte BATTLE5_CARD_HAND_MAX = 5;
    /// <summary>バトル5ユーザー最大数(テーブル多重化)</summary>
    public static readonly sbyte BATTLE5_USER_MAX = 4;
    /// <summary>バトル5ユーザー最大数(テーブル多重化)(対人戦)</summary>
    public static readonly sbyte BATTLE5_PVP_USER_MAX = (sbyte)(BATTLE5_USER_MAX * 2);
    /// <summary>バトル5エネミー最大数(テーブル多重化)</summary>
    public static readonly sbyte BATTLE5_ENEMY_MAX = 4;
    /// <summary>バトル5チームデッキ最大数</summary>
    public static readonly int BATTLE5_TEAM_DECK_MAX = BATTLE5_USER_MAX * BATTLE5_CARD_DECK_MAX;
    /// <summary>バトル5敵キャラアクション数</summary>
    public static readonly int BATTLE5_ENEMY_ACTION_MAX = 20;
    /// <summary>バトル5Assistスキル発動ターン上限数</summary>
    public static readonly int BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX = 10;
    /// <summary>バトル5検証ターン最大数</summary>
    public static readonly int BATTLE5_VERIFY_TURN_MAX = 100;
    /// <summary>バトル5ユーザーパラメーター最大値</summary>
    public static readonly long BATTLE5_USER_PARAM_MAX = 99999;
    /// <summary>バトル5ユーザーパラメーター２最大値</summary>
    public static readonly long BATTLE5_USER_PARAM_MAX2 = 999999;
    /// <summary>バトル5ユーザー最大HP上限値</summary>
    public static readonly long BATTLE5_USER_MAX_HP_HIGH = 999999;
    /// <summary>バトル5ユーザー最大HP下限値</summary>
    public static readonly long BATTLE5_USER_MAX_HP_LOW = 500;
    /// <summary>バトル5メンバーコスト最大値</summary>
    public static readonly int BATTLE5_MEMBER_COST_MAX = 10;
    /// <summary>バトル5プレイカード最大数</summary>
    public static readonly sbyte BATTLE5_PLAY_CARD_MAX = 5;
    /// <summary>バトル5プレイクリスタル最大数</summary>
    public static readonly sbyte BATTLE5_PLAY_SPHR_MAX = 1;
    /// <summary>バトル5プレイ最大数</summary>
    public static readonly sbyte BATTLE5_PLAY_MAX = (sbyte)(BATTLE5_PLAY_CARD_MAX + BATTLE5_PLAY_SPHR_MAX);
    /// <summary>バトル5チームプレイ最大数</summary>
    public static readonly int BATTLE5_TEAM_PLAY_MAX = BATTLE5_USER_MAX * BATTLE5_PLAY_MAX;
    /// <summary>バトル5対人戦チームプレイ最大数</summary>
    public static readonly int BATTLE5_PVP_PLAY_MAX = BATTLE5_PVP_USER_MAX * BATTLE5_PLAY_MAX;
    /// <summary>バトル5サポートカードサポートデッキ最大数</summary>
    public static readonly sbyte BATTLE5_CARD_SUPPORT_DECK_MAX = BATTLE5_CARD_DECK_MAX;
    /// <summary>バトル5所持クリスタル最大数</summary>
    public static readonly sbyte BATTLE5_SPHR_MAX = 3;
    /// <summary>バトル5ユーザー所持最大数</summary>
    public static readonly int BATTLE5_USER_HOLD_MAX = BATTLE5_CARD_DECK_MAX + BATTLE5_SPHR_MAX;
    /// <summary>バトル5チーム所持最大数</summary>
    public static readonly int BATTLE5_TEAM_HOLD_MAX = BATTLE5_USER_MAX * BATTLE5_USER_HOLD_MAX;
    /// <summary>バトル5対人戦所持最大数</summary>
    public static readonly int BATTLE5_PVP_HOLD_MAX = BATTLE5_PVP_USER_MAX * BATTLE5_USER_HOLD_MAX;
    /// <summary>バトル5入力値最大数</summary>
    public static readonly sbyte BATTLE5_INPUT_ARG_MAX = 19;
    /// <summary>バトル5プレイログシャッフル対象デッキ最大数</summary>
    public static readonly sbyte BATTLE5_PLAY_LOG_SHUFFLE_DECK_MAX = 3;
    /// <summary>バトル5ダメージ系最大値</summary>
    public static readonly int BATTLE5_DOT_VALUE_MAX = 20000000;
    /// <summary>バトル5バーストゲージ上昇反映率数</summary>
    public static readonly sbyte BATTLE5_BURST_GAUGE_REACTION_RATE_NUM = 5;
    /// <summary>バトル5アビリティ対象パラメーター識別子最大数</summary>
    public static readonly sbyte BATTLE5_CARD_TARGET_PARAM_TAG_MAX = 3;
    /// <summary>バトルprotoAPI入力引数最大数</summary>
    public static readonly int BATTLE_PROTO_API_INPUT_MAX = 300;
    /// <summary>バトルprotoAPI戻引数最大数</summary>
    public static readonly int BATTLE_PROTO_API_MAX = 3000;
    /// <summary>UTF-8で使用されるバイト数</summary>
    public static readonly sbyte UTF8_BYTE_MAX = 3;
    /// <summary>日時のバイト長</summary>
    public static readonly int TIMESTAMP_MAX_BYTE = 19;
    /// <summary>サーバインスタンス名のバイト長</summary>
    public static readonly int HOST_NAME_MAX_BYTE = 255;
    /// <summary>デバイスUUIDのバイト長</summary>
    public static readonly int DEVICE_UUID_MAX_BYTE = 64;
    /// <summary>デバイス名のバイト長</summary>
    public static readonly int DEVICE_NAME_MAX_BYTE = 64;
    /// <summary>デバイストークンのバイト長</summary>
    public static readonly int DEVICE_TOKEN_MAX_BYTE = 256;
    /// <summary>RestCURLバイナリ最大サイズ</summary>
    public static readonly int RESTCURL_BINARY_SIZE = 8192;
    /// <summary>RestCURLワークバッファ最大サイズ</summary>
    public static readonly int RESTCURL_WORK_MAX_SIZE = 8192;
    /// <summary>ユーザ名最小長(文字数)</summary>
    public static readonly short USER_NAME_MIN_LEN = 2;
    /// <summary>ユーザ名最小長(バイト数)</summary>
    public static readonly short USER_NAME_MIN_BLEN = (short)(USER_NAME_MIN_LEN * UTF8_BYTE_MAX);
    /// <summary>ユーザ名最大長(文字数)</summary>
    public static readonly short USER_NAME_MAX_LEN = 20;
    /// <summary>ユーザ名最大長(バイト数)</summary>
    public static readonly short USER_NAME_MAX_BLEN = (short)(USER_NAME_MAX_LEN * UTF8_BYTE_MAX);
    /// <summary>ユーザのひとこと最大長(文字数)</summary>
    public static readonly short USER_COMMENT_MAX_LEN = 60;
    /// <summary>ユーザのひとこと最大長(バイト数)</summary>
    public static readonly short USER_COMMENT_MAX_BLEN = (short)(USER_COMMENT_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> ユーザ作成時の配布カード数 </summary>
	public static readonly short USER_START_CARD_MAX = 20;
	/// <summary> ユーザ招待IDの長さ </summary>
	public static readonly short USER_INVITEID_LEN = 9;
	/// <summary> アーサー種類数 </summary>
	public static readonly int ARTHUR_TYPE_MAX = 4;
	/// <summary> カード最大数 </summary>
	public static readonly short CARD_MAX = 1800;
	/// <summary> カードレベル最大値 </summary>
	public static readonly short CARD_LV_MAX = 199;
	/// <summary> カード合成時の追加カード最大数 </summary>
	public static readonly short CARD_FUSION_ADD_CARD_MAX = 100;
	/// <summary> カード進化時の追加カード最大数 </summary>
	public static readonly short CARD_EVOLUTION_ADD_CARD_MAX = 6;
	/// <summary> カードプロフィールタグ最大数 </summary>
	public static readonly short CARD_PROFILE_TAG_MAX = 8;
    /// <summary> カードリーダースキル最大数 </summary>
    public static readonly sbyte CARD_LEADER_SKILL_MAX = 10;
    /// <summary> カード合成ボーナス情報最大数 </summary>
    public static readonly short CARD_SYNTHE_BONUS_MAX = 128;
    /// <summary> カード合成ボーナススケジュール最大値 </summary>
    public static readonly short CARD_SYNTHE_BONUS_SCHEDULE_MAX = 500;
    /// <summary> カード売却時の売却用最大数 </summary>
    public static readonly short CARD_SELL_MAX = 100;
    /// <summary> カードLOVEUP消費アイテム数 </summary>
    public static readonly short CARD_LOVE_UP_USE_ITEM_MAX = 10;
    /// <summary> カードサポートスキル最大数 </summary>
    public static readonly sbyte CARD_SUPPORT_SKILL_MAX = 4;
    /// <summary> クリスタル最大数 </summary>
    public static readonly short SPHR_MAX = 2000;
    /// <summary> クリスタル最大所持数 </summary>
    public static readonly byte DECK_SPHR_MAX = 3;
    /// <summary> クリスタル合成時の追加クリスタル最大数 </summary>
    public static readonly short SPHR_FUSION_ADD_SPHR_MAX = 100;
    /// <summary> クリスタル進化時の進化回数最大値 </summary>
    public static readonly short SPHR_EVOLUTION_COUNT_MAX = 4;
	/// <summary> クリスタルレベル最大値 </summary>
	public static readonly short SPHR_LV_MAX = 199;
	/// <summary> カード名声最大値 </summary>
	public static readonly int CARD_FAME_MAX = 100;
	/// <summary> デッキ内に編成できる最大カード数 </summary>
	public static readonly byte DECK_CARD_MAX = 10;
    /// <summary> デッキ内に編成できる最大カード数（旧バージョン） </summary>
    public static readonly byte DECK_CARD_OLD_MAX = 20;
    /// <summary>デッキ名最小長(文字数)</summary>
    public static readonly short DECK_NAME_MIN_LEN = 1;
    /// <summary>デッキ名最小長(バイト数)</summary>
    public static readonly short DECK_NAME_MIN_BLEN = (short)(DECK_NAME_MIN_LEN * UTF8_BYTE_MAX);
    /// <summary>デッキ名最大長(文字数)</summary>
    public static readonly short DECK_NAME_MAX_LEN = 9;
    /// <summary>デッキ名最大長(バイト数)</summary>
    public static readonly short DECK_NAME_MAX_BLEN = (short)(DECK_NAME_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> プロトタイプデッキの最大数 </summary>
	public static readonly int	PROTO_DECK_MAX = 99;
	/// <summary> サポートデッキ最大数 </summary>
	public static readonly byte SUPPORT_DECK_CARD_MAX = 10;
	/// <summary> ガチャの種類最大数 </summary>
	public static readonly sbyte GACHA_KIND_MAX = 15;
	/// <summary> ガチャプログラム上のフォーカスカード数 </summary>
	public static readonly sbyte GACHA_FOCUS_CARD_MAX = 3;
	/// <summary> ガチャ提供割合一覧登録数最大値 </summary>
	public static readonly sbyte GACHA_LINEUP_MAX = 4;
	/// <summary> ガチャで取得できるカード最大数 </summary>
	public static readonly short GACHA_GET_CARD_MAX = 128;
	/// <summary> ガチャの提供割合 最大値 + 1（unsigned short の割合で全体に対するガチャカード提供確率を導出する為に設けている。仕様であり、不具合ではありません。） </summary>
	public static readonly short GACHA_REWARD_MAX = (short)(GACHA_GET_CARD_MAX + 1);
	/// <summary> ガチャスケジュールに指定できる最大数 </summary>
	public static readonly short GACHA_SCHEDULE_MAX = 500;
	/// <summary> ガチャのカテゴリ数 </summary>
	public static readonly sbyte GACHA_CATEGORY_MAX = 15;

	/// <summary> 同行者プレイログ </summary>
	public static readonly int PARTNER_SHOW_PLAY_LOG_MAX = 3;
	/// <summary> フォロー中のトラベラー </summary>
	public static readonly int PARTNER_SHOW_FOLLOW_MAX = 6;
	/// <summary> フレンド同行者上位数 </summary>
	public static readonly int PARTNER_SHOW_FRIEND_MAX = /*同行者投稿*/PARTNER_SHOW_PLAY_LOG_MAX + /*フォロー中*/PARTNER_SHOW_FOLLOW_MAX;
	/// <summary> 固定で出すもの </summary>
	public static readonly int PARTNER_SHOW_OTHER_MAX = 1;
	/// <summary> アーサー毎に見れる最大数 </summary>
	public static readonly int PARTNER_SHOW_MAX_PER_ARTHUR = /*フレンド*/PARTNER_SHOW_FRIEND_MAX + /*その他*/PARTNER_SHOW_OTHER_MAX;
	/// <summary> 同行者表示最大数 </summary>
	public static readonly int PARTNER_SHOW_MAX = PARTNER_SHOW_MAX_PER_ARTHUR * ARTHUR_TYPE_MAX;
	/// <summary> 最近同行したトラベラー最大数 </summary>
	public static readonly int PARTNER_HISTORY_MAX = 200;

	/// <summary> ダミーユーザ最大数 </summary>
	public static readonly int DUMMY_PARTNER_MAX = 1024;

	/// <summary> プレイ継続に必要なコイン枚数 </summary>
	public static readonly int COIN_USE_CONTINUE_COIN_NUM = 1;
	/// <summary> APコインで回復するAP値 </summary>
	public static readonly int COIN_USE_AP_COIN_NUM = 1;
	/// <summary> BPコインで回復するBP値 </summary>
	public static readonly int COIN_USE_BP_COIN_NUM = 1;
	/// <summary> カード所持最大数拡張に必要なコイン数 </summary>
	public static readonly int COIN_USE_CARD_MAX_EXTEND_COIN_NUM = 1;
	/// <summary> カード所持最大数拡張数 </summary>
	public static readonly int COIN_USE_CARD_MAX_EXTEND_NUM = 5;
	/// <summary> フレンド最大数拡張に必要なコイン数 </summary>
	public static readonly int COIN_USE_FRIEND_MAX_EXTEND_COIN_NUM = 1;
	/// <summary> フレンド最大数拡張数 </summary>
	public static readonly int COIN_USE_FRIEND_MAX_EXTEND_NUM = 5;
	/// <summary> カードコンテナ最大数拡張に必要なコイン数 </summary>
	public static readonly int COIN_USE_CARD_CONTAINER_MAX_EXTEND_COIN_NUM = 1;
	/// <summary> カードコンテナ最大数拡張数 </summary>
	public static readonly int COIN_USE_CARD_CONTAINER_MAX_EXTEND_NUM = 5;

	/// <summary> 敵キャラクターバトル最大数 </summary>
	public static readonly byte ENEMY_BATTLE_MAX = 4;
	/// <summary> 敵キャラクター毎のドロップカードの最大数 </summary>
	public static readonly sbyte ENEMY_DROP_MAX = 8;
	/// <summary> 敵キャラクター毎のドロップカードの割合の内　新カード(未取得)を変更後でドロップするカードの最大数 </summary>
	public static readonly sbyte ENEMY_DROP_CARD_LINEUP_MAX = 3;
	/// <summary> 敵キャラクターの通常攻撃の数 </summary>
	public static readonly sbyte ENEMY_NORMAL_SKILL_MAX = 1;
	/// <summary> 敵キャラクターの特別攻撃の数(旧) </summary>
	public static readonly sbyte ENEMY_SPECIAL_SKILL_MAX = 14;
	/// <summary> 敵キャラクターのチャージスキルの最大数 </summary>
	public static readonly sbyte ENEMY_CHARGE_SKILL_MAX = 5;
	/// <summary> 敵キャラクターの死亡スキルの最大数 </summary>
	public static readonly sbyte ENEMY_DEAD_SKILL_MAX = 1;
	/// <summary> 敵キャラクター単位でのスキル最大数 </summary>
	public static readonly short ENEMY_SKILL_MAX = (short)(ENEMY_NORMAL_SKILL_MAX + ENEMY_SPECIAL_SKILL_MAX + ENEMY_CHARGE_SKILL_MAX + ENEMY_DEAD_SKILL_MAX);
	/// <summary> 敵キャラクターAI発令条件の識別用パラメータ最大数 </summary>
	public static readonly sbyte ENEMY_AI_ORDER_TRIGGER_PARAM_MAX = 8;
	/// <summary> 敵キャラクターAI発令ターン条件最大数 </summary>
	public static readonly sbyte ENEMY_AI_ORDER_TURN_CONDITION_MAX = 11;
	/// <summary> 敵キャラクターAIループターン条件最大数 </summary>
	public static readonly sbyte ENEMY_AI_ORDER_LOOP_TURN_CONDITION_MAX = 10;
	/// <summary> 敵キャラクターAIターゲットパラメータ補足情報最大数 </summary>
	public static readonly sbyte ENEMY_TARGET_PARAM_MAX = 5;
	/// <summary>報酬情報の報酬種類情報最大数 = Assets/Scripts/public/define.csで定義されているREWARD_TYPE_IDの要素数。追加したら自動調整すること</summary>
	public static readonly sbyte REWARD_TYPE_MAX = 19;

	/// <summary> ステージ名最大文字数 </summary>
	public static readonly short EXPLORE_STAGE_NAME_LEN = 10;
	/// <summary> ステージ名最大バイト数 </summary>
	public static readonly short EXPLORE_STAGE_NAME_BLEN = (short)(EXPLORE_STAGE_NAME_LEN * UTF8_BYTE_MAX);
	/// <summary> フロア名最大文字数 </summary>
	public static readonly short EXPLORE_FLOOR_NAME_LEN = 10;
	/// <summary> フロア名最大バイト数 </summary>
	public static readonly short EXPLORE_FLOOR_NAME_BLEN = (short)(EXPLORE_FLOOR_NAME_LEN * UTF8_BYTE_MAX);
	/// <summary> ステージ数データ最大値 </summary>
	public static readonly short EXPLORE_STAGE_MAX = 128;
	/// <summary> ステージ系スケジュール最大値 </summary>
	public static readonly short EXPLORE_STAGE_SCHEDULE_MAX = 500;
	/// <summary> フロア数データ最大値 </summary>
	public static readonly sbyte EXPLORE_STAGE_FLOOR_MAX = 32;
	/// <summary> 探索タワスキル最大数 </summary>
	public static readonly sbyte EXPLORE_EVENT_CONTENT_MAX = 50;
	/// <summary> 1フロアの発生可能イベント数 </summary>
	public static readonly sbyte EXPLORE_FLOOR_EVENT_MAX = 10;
	/// <summary> 探索フロアクリア報酬のカード接点 </summary>
	public static readonly short EXPLORE_FLOOR_CLEAR_REWARD_CARD_MAX = EXPLORE_FLOOR_EVENT_MAX;
	/// <summary> 探索フロアクリア報酬のアイテム接点 </summary>
	public static readonly short EXPLORE_FLOOR_CLEAR_REWARD_ITEM_MAX = EXPLORE_FLOOR_EVENT_MAX;
	/// <summary> 探索フロアクリア報酬の最大値 </summary>
	public static readonly short	EXPLORE_FLOOR_CLEAR_REWARD_MAX = (short)(EXPLORE_FLOOR_CLEAR_REWARD_CARD_MAX + EXPLORE_FLOOR_CLEAR_REWARD_ITEM_MAX + REWARD_TYPE_MAX);

	/// <summary> スキルターゲットルールデータのカードタグ情報最大数 </summary>
	public static readonly int SKILL_TARGET_RULE_CARD_MAX = 3;
	/// <summary> スキルターゲットルールデータのプロフィールタグ最大数 </summary>
	public static readonly int SKILL_TARGET_RULE_PROFILE_MAX = 5;
	/// <summary> スキルデータの発動に必要な条件最大数 </summary>
	public static readonly int SKILL_ROLE_MAX = 5;
	/// <summary> スキルデータの発動に必要な条件の補髄パラメータ最大数 </summary>
	public static readonly int SKILL_ROLE_PARAM_MAX = 10;
	/// <summary> スキルデータの付加スキルデータ最大数 </summary>
	public static readonly int SKILL_EXTEND_MAX = 5;
	/// <summary> 付加スキルデータのターン経過で発動する付加スキルの補髄パラメータ最大数 </summary>
	public static readonly int SKILL_EXTEND_ORDER_PARAM_MAX = 5;
	/// <summary> スキルデータのスキルの効果種類最大数 </summary>
	public static readonly int SKILL_KIND_MAX = 8;
	/// <summary> スキルデータの付加スキルの発動順最大値 </summary>
	public static readonly int SKILL_EXTEND_ORDER_MAX = 2;

	// ログインバックアップ可能人数
	public static readonly sbyte LEVEL_LOGIN_USER_MAX = 30;

	// フレンド、デフォルトの上限数
	public static readonly int FRIEND_MAX = 999;
	// フレンド、拡張可能な上限数
	public static readonly int FRIEND_MAX_EXTEND_MAX = 40;
	// フレンド申請受付最大数
	public static readonly int FRIEND_REQUEST_RECEIVE_MAX = 50;
	// フレンドと受け取れる最大数
	public static readonly int FRIEND_REQUEST_TOGETHER_MAX = 10;
	// フォロー最大数
	public static readonly int FOLLOW_MAX = 999;

	// アイテムID最大
	public static readonly int ITEM_ID_MAX = 999;
	// アイテムショップ内観最大数
	public static readonly int ITEM_SHOP_INTERIOR_MAX = 5;
	// アイテムショップラインナップ最大
	public static readonly int ITEM_SHOP_LINEUP_MAX = 1024;
	// アイテムショップラインナップスケジュール最大
	public static readonly short ITEM_SHOP_LINEUP_SCHEDULE_MAX = 500;
	// アイテムショップで購入する際の対価に指定できるリワードの最大
	public static readonly int ITEM_EXCHANGE_REWARD_MAX = REWARD_TYPE_MAX;
	// デイリーランキング内のパーティションの最大数
	public static readonly int RANKING_SCORE_DAILY_PARTITION_MAX = 100;
	// デイリーランキング内の１ページに表示できる最大人数
	public static readonly int RANKING_SCORE_DAILY_ONE_PAGE_MAX = 10;

	/// <summary> スケジュール関連 周期無効 </summary>
	public static readonly int SCHEDULE_CYCLE_XXX = -1;

	/// <summary> チームバトルボスピックアップカード最大数 </summary>
	public static readonly int TEAMBATTLE_BOSS_PICKUP_CARD_MAX = 3;
	/// <summary> チームバトルマルチプレイ表示部屋一覧数 </summary>
	public static readonly short TEAMBATTLE_ROOM_LIST_SHOW_MAX = 10;
	/// <summary> チームバトルマルチプレイ表示部屋一覧フレンドモード数 </summary>
	public static readonly short TEAMBATTLE_ROOM_LIST_SHOW_FRIEND_MAX = 5;
	/// <summary> チームバトルマルチプレイ部屋一覧検索の部屋選択数 </summary>
	public static readonly int TEAMBATTLE_ROOM_SELECT_MAX = 100;
	/// <summary> チームバトルマルチプレイ部屋情報パスワード限界値 </summary>
	public static readonly short TEAMBATTLE_ROOM_PASSWORD_LEN = 4;
	/// <summary> チームバトルマルチプレイ部屋情報最大人数 </summary>
	public static readonly byte TEAMBATTLE_ROOM_MEMBER_MAX = 4;
	/// <summary> チームバトルマルチプレイ部屋情報で送信可能な最大人数(自身以外の人数) </summary>
	public static readonly byte TEAMBATTLE_OTHER_MEMBER_MAX = (byte)(TEAMBATTLE_ROOM_MEMBER_MAX - 1);
	/// <summary> チームバトルボスグループ一覧最大表示個数 </summary>
	public static readonly int TEAMBATTLE_BOSS_GROUP_SHOW_MAX = 50;
	/// <summary> チームバトルボスグループ内ボス最大個数 </summary>
	public static readonly int TEAMBATTLE_BOSS_GROUP_BOSS_MAX = 100;
	/// <summary> チームバトルボススケジュール最大個数 </summary>
	public static readonly int TEAMBATTLE_BOSS_SCHEDULE_MAX = 50;
	/// <summary> チームバトルbosボス部屋と一般ボス部屋を切り替える部屋数閾値 </summary>
	public static readonly int TEAMBATTLE_BATTLESV_CHANGE_MAX = 10;
	/// <summary> チームバトルの報酬のカードドロップで返せるカード数最大値 </summary>
	public static readonly short TEAMBATTLE_CARD_DROP_MAX = 4;
	/// <summary> チームバトルの報酬のアイテムドロップで返せるアイテムID数最大値 </summary>
	public static readonly short TEAMBATTLE_ITEM_DROP_MAX = 4;
	/// <summary> チームバトルの報酬の報酬ドロップで返せるドロップ数最大値 </summary>
	public static readonly ushort TEAMBATTLE_DROP_MAX = (ushort)(ENEMY_BATTLE_MAX * ENEMY_DROP_MAX);
	/// <summary> チームバトルの報酬のクリア報酬数最大値 == 内厳選報酬数</summary>
	public static readonly short TEAMBATTLE_CLEAR_REWARD_MAX = 4;
	/// <summary> チームバトルの報酬の報酬ドロップで返せるリワード数最大値 </summary>
	public static readonly short TEAMBATTLE_BATTLE_REWARD_MAX = (short)(TEAMBATTLE_DROP_MAX + REWARD_TYPE_MAX);
	/// <summary> チームバトルの報酬のカード報酬数最大値 </summary>
	public static readonly short TEAMBATTLE_REWARD_CARD_MAX = (short)(/*クリア報酬*/TEAMBATTLE_CLEAR_REWARD_MAX + /*カードドロップ*/TEAMBATTLE_CARD_DROP_MAX);
	/// <summary> チームバトルの報酬のアイテム報酬数最大値 </summary>
	public static readonly short TEAMBATTLE_REWARD_ITEM_MAX = (short)(/*クリア報酬*/TEAMBATTLE_CLEAR_REWARD_MAX + /*アイテムドロップ*/TEAMBATTLE_ITEM_DROP_MAX);
	/// <summary> チームバトルダミープレイヤーの最大数 </summary>
	public static readonly short TEAMBATTLE_DUMMY_PARTNER_MAX = 5;
	/// <summary> チームバトルの報酬で返せるカード数最大値 </summary>
	public static readonly short TEAMBATTLE_LATEST_MAX = 10;
	/// <summary> チームバトルの最新画面のチャットタブで直近チャットとして返される最大数 </summary>
	public static readonly short TEAMBATTLE_CHAT_TAB_MSG_MAX = 6;
	/// <summary> チームバトルカウントダウンに使用する値(Assets/Scripts/define.cs)
	/// バトル完了時クライアントで開始シーケンスを検知 0 にして入力
	/// </summary>
	public static readonly int TEAMBATTLE_COUNTDOWN_TIME = 0;
	
	/// <summary> チームバトルバトルマルチ バトル数最大 </summary>
	public static readonly ushort TEAMBATTLE_BATTLE_MAX = 5;
	/// <summary> チームバトルボス戦選択可能な敵パーティ数 </summary>
	public static readonly int TEAMBATTLE_BATTLE_SELECT_ENEMY_PARTY_MAX = 50;
	/// <summary> チームバトルで特殊ドロップ時に返せるカードの最大数 </summary>
	public static readonly int TEAMBATTLE_BATTLE_DROP_CARD_MAX = 20;
	/// <summary> チームバトルで特殊ドロップ時に返せるアイテムの最大数 </summary>
	public static readonly int TEAMBATTLE_BATTLE_DROP_ITEM_MAX = 5;
	/// <summary> 一つのチームバトルでGETできる報酬カードの最大種類数 </summary>
	public static readonly ushort TEAMBATTLE_GET_REWARD_CARD_KIND_MAX = (ushort)(TEAMBATTLE_BATTLE_MAX * TEAMBATTLE_BATTLE_SELECT_ENEMY_PARTY_MAX * ENEMY_BATTLE_MAX * ENEMY_DROP_MAX);
	/// <summary> マルチプレイ部屋メッセージ長さ最大(文字数) </summary>
	public static readonly short TEAMBATTLE_MULTI_ROOM_COMMENT_MAX_LEN = USER_COMMENT_MAX_LEN;
	/// <summary> マルチプレイ部屋メッセージ長さ最大(バイト数) </summary>
	public static readonly short TEAMBATTLE_MULTI_ROOM_COMMENT_MAX_BLEN = USER_COMMENT_MAX_BLEN;
	/// <summary> マルチプレイ敵プレイヤーのデッキ数最大 </summary>
	public static readonly int TEAMBATTLE_ENEMY_USER_DECK_MAX = 16;
	/// <summary> チームバトルのスコアにロジック判定させる報酬条件数最大値 </summary>
	public static readonly sbyte TEAMBATTLE_SCORE_REWARD_MAX = 12;
	/// <summary> チームバトルのスコアの全体報酬で付与可能な報酬数最大値 </summary>
	public static readonly sbyte TEAMBATTLE_SCORE_ALL_REWARD_MAX = (sbyte)(TEAMBATTLE_SCORE_REWARD_MAX + 2);
	/// <summary> チームバトルのスコア報酬用ランキング情報数 </summary>
	public static readonly sbyte TEAMBATTLE_SCORE_REWARD_LINEUP_MAX = 5;
	/// <summary> チームバトルのギミックパラメータ最大数（ギミックの対象パラメータ固定値等を記載）</summary>
	public static readonly int TEAMBATTLE_GIMMICK_PARAM_MAX = 5;
	/// <summary> チームバトルのギミックの効果テーブル記載数(EFFECT_TYPE_SKILL_USEの場合記載数入力) </summary>
	public static readonly int TEAMBATTLE_GIMMICK_EFFECT_TYPE_SKILL_USE_MAX = 3;

	//チームバトル関連
	public static readonly int BATTLESV_AUTH_TOKEN_MAX_LEN	= 128;
	/// <summary>
	/// Interval in seconds at which a battle server's alive time is refreshed; 300 means one update
	/// every 5 minutes. Anything that decides a battle server is gone from a stale alive time has
	/// to wait longer than this, or live servers will be dropped between updates.
	/// </summary>
	public static readonly int BATTLESV_ALIVE_TIME_UPDATE_INTERVAL = 300;//sec
	/// <summary>
	/// Length limit for a battle server URL. It sits next to the auth-token limit above; size
	/// buffers for the two separately, since a URL may be twice as long as a token.
	/// </summary>
	public static readonly int BATTLESV_URL_MAX_LEN		= 256;

	/// <summary> ストーリー見出しの最大文字数 </summary>
	public static readonly short STORY_TITLE_MAX_LEN = 15;
	/// <summary> ストーリー見出しの最大バイト数 </summary>
	public static readonly short STORY_TITLE_MAX_BLEN = (short)(STORY_TITLE_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> 章のサブタイトルの最大文字数 </summary>
	public static readonly short STORY_SECTION_TITLE_MAX_LEN = 15 ;
	/// <summary> 章のサブタイトルの最大バイト数 </summary>
	public static readonly short STORY_SECTION_TITLE_MAX_BLEN = (short)(STORY_SECTION_TITLE_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> ストーリー解禁の最大文字数 </summary>
	public static readonly short STORY_UNLOCK_TEXT_MAX_LEN = 30 ;
	/// <summary> ストーリー解禁の最大バイト数 </summary>
	public static readonly short STORY_UNLOCK_TEXT_MAX_BLEN = (short)(STORY_UNLOCK_TEXT_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> メインのタブタイトルの最大文字数 </summary>
	public static readonly short STORY_MAIN_TAB_NAME_MAX_LEN = 6;
	/// <summary> メインのタブタイトルの最大バイト数 </summary>
	public static readonly short STORY_MAIN_TAB_NAME_MAX_BLEN = (short)(STORY_MAIN_TAB_NAME_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> 人物の件名の最大文字数 </summary>
	public static readonly short STORY_CHARA_NAME_MAX_LEN = 20;
	/// <summary> 人物の件名の最大バイト数 </summary>
	public static readonly short STORY_CHARA_NAME_MAX_BLEN = (short)(STORY_CHARA_NAME_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> プレイバック限定ストーリー件名の最大文字数 </summary>
	public static readonly short STORY_EVENT_NAME_MAX_LEN = 20;
	/// <summary> プレイバック限定ストーリー件名の最大バイト数 </summary>
	public static readonly short STORY_EVENT_NAME_MAX_BLEN = (short)(STORY_EVENT_NAME_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> メイン章の最大数 </summary>
	public static readonly int STORY_MAIN_SECTION_MAX = 64;
    /// <summary> メイン章ごとの節の最大数 </summary>
    public static readonly int STORY_MAIN_SECTION_CHAPTER_MAX = 16;
    /// <summary> 幕数の最大数 </summary>
    public static readonly int STORY_MAIN_PART_SECTION_MAX = 16;
    /// <summary> 幕毎のメインストーリーの最大数 </summary>
    public static readonly int STORY_MAIN_PART_MAX = 10;
	/// <summary> メインストーリーの最大数 </summary>
	public static readonly int STORY_MAIN_MAX = STORY_MAIN_SECTION_MAX * STORY_MAIN_SECTION_CHAPTER_MAX ;
	/// <summary> サブストーリーの最大数 </summary>
	public static readonly int STORY_SUB_MAX = 256;
	/// <summary> サブ章の最大数 </summary>
	public static readonly int STORY_SUB_SECTION_MAX = 64;
	/// <summary> サブストーリーの種類の最大数 </summary>
	public static readonly int STORY_SUB_TYPE_MAX = 64;
	/// <summary> サブストーリー人物情報の最大数 </summary>
	public static readonly int STORY_SUB_CHARA_MAX = 500;
	/// <summary> ストーリー解禁に必要なカード・クリスタル・アイテムの最大数 </summary>
	public static readonly int STORY_UNLOCK_MATERIAL_KIND_MAX = 3;
	/// <summary> プレイバック限定ストーリーの最大数 </summary>
	public static readonly int STORY_EVENT_MAX = 64;
	/// <summary> ストーリークリア報酬の報酬の最大種類 </summary>
	public static readonly short STORY_CLEAR_REWARD_KIND_MAX = 10;
	/// <summary> チームバトルストーリーの報酬最大数 </summary>
	public static readonly short STORY_TEAMBATTLE_REWARD_MAX = 4;

	// ログインボーナス初心者ボーナスの最大日数
	public static readonly short LOGIN_BONUS_BEGINNER_DAYS_MAX = 30;
	// ログインボーナス通常の報酬
	public static readonly short LOGIN_BONUS_DAILY_MAX = 100;
	// ログインボーナス通常スケジュール
	public static readonly short LOGIN_BONUS_DAILY_SCHEDULE_MAX = 500;
	// ログインボーナス初心者の報酬
	public static readonly short LOGIN_BONUS_BEGINNER_MAX = 100;
	// ログインボーナス初心者スケジュール
	public static readonly short LOGIN_BONUS_BEGINNER_SCHEDULE_MAX = 500;
	//ログインボーナスのコメント最大(文字数)
	public static readonly short LOGIN_BONUS_COMMENT_MAX_LEN = 256;
	//ログインボーナスのコメント最大(バイト数)
	public static readonly short LOGIN_BONUS_COMMENT_MAX_BLEN = (short)(LOGIN_BONUS_COMMENT_MAX_LEN*UTF8_BYTE_MAX);

	// イベントの最大部数(現状、最大5部構成)
	public static readonly int EVENT_SECTION_MAX = 5;
    /// <summary> イベントの驚き最大個数</summary>
    public static readonly int EVENT_EXECUTE_MAX = 32;
    /// <summary> イベントで解禁し最大数 </summary>
    public static readonly sbyte EVENT_CONTENT_UNLOCK_CLEAR_FLAG_MAX = 5;
	/// <summary> イベントショップラインナップの最大数 </summary>
	public static readonly int EVENT_SHOP_LINEUP_MAX = 100;
	/// <summary> イベントショップ内観の最大数 </summary>
	public static readonly int EVENT_SHOP_INTERIOR_MAX = 5;
	/// <summary> イベントショップ段階の最大数 </summary>
	public static readonly int EVENT_SHOP_STEPUP_MAX = 3;
	/// <summary> イベントで使用するポイントの種類最大数 </summary>
	public static readonly int EVENT_POINT_KIND_MAX = 2;
	/// <summary> イベントショップの最大数 </summary>
	public static readonly int EVENT_SHOP_MAX = EVENT_EXECUTE_MAX * EVENT_POINT_KIND_MAX;
	/// <summary> イベント専用アイテムの最大数 </summary>
	public static readonly int EVENT_ITEM_MAX = 4;
	/// <summary> コレプロフ専用アイテムの最大数 </summary>
	public static readonly int EVENT_BUTTON_MAX = 4;

	/// <summary> カード図鑑ページ最大数 </summary>
	public static readonly int CARD_COLLECTION_PAGE_MAX = 256;
	/// <summary> カード図鑑専用、１ページ最大数 </summary>
	public static readonly sbyte CARD_COLLECTION_MAX_PER_PAGE = 10;

	/// <summary> ユーザのクライアント制御用フラグ調整最大値 </summary>
	public static readonly short USER_FLAG_MAX_PER_TYPE = 676;
	/// <summary> CSVデータに設定できる項目最大数 </summary>
				public static	readonly short CSV_DATA_VIEW_FIELD_MAX = 256;
	/// <summary> CSVデータに設定できるレコード数最大値 </summary>
	public static readonly int CSV_DATA_VIEW_RECORD_MAX = 65535;
	/// <summary> クエスト情報に記載できるクエスト受注に必須となるクエストID最大数 </summary>
	public static readonly int QUEST_RECEIVE_DEPEND_QUEST_MAX = 4;
	/// <summary> クエスト情報に記載できるクエスト達成基準最大数 </summary>
	public static readonly int QUEST_CLEAR_PARAM_MAX = 3;
	/// <summary> クエスト情報に記載(登録)されたクエスト数最大値 </summary>
	public static readonly int QUEST_NOTICE_MAX = 32;
	/// <summary> クエスト受注可能なクエスト数最大値 </summary>
	public static readonly int QUEST_COMMENT_MAX = 10;
	/// <summary> ホーム画面のバナー最大値 </summary>
	public static readonly int HOME_BANNER_MAX = 10;

	/// <summary> NPC用AI識別パラメータ最大数 </summary>
	public static readonly int NPC_AI_SITUATION_PARAM_MAX = 5;
	/// <summary> NPC用AIテーブル最大数 </summary>
	public static readonly int NPC_AI_MAX = 1024;
	/// <summary> NPC用AI加算コマンド最大数 </summary>
	public static readonly int NPC_AI_ADD_MAX = 10;

	/// <summary> NPC用AI固定10ターン経過時の判定に使用する定数値 </summary>
	public static readonly int NPC_AI_SITUATION_TURN_DIVISOR = 10;

	/// <summary> ヘイト値の最大値 </summary>
	public static readonly int HATE_LIMIT_MAX = 1000000;

	/// <summary> ボーナス効果の最大数 </summary>
	public static readonly int	FIELD_SKILL_MAX = 3;

	//開発用マルチクエスト報酬複数受け取り
	public static readonly int MISSION_REWARD_MULTI_RECV_MAX = 20;

	/// <summary> スロットカードモデル名最大文字数 </summary>
	public static readonly sbyte MODEL_NAME_MAX_LEN = 32;
	/// <summary> スロットカードモデル名最大バイト数 </summary>
	public static readonly sbyte MODEL_NAME_MAX_BLEN = (sbyte)(MODEL_NAME_MAX_LEN * UTF8_BYTE_MAX);

	/// <summary> ステータスのベース値を格納できる数 </summary>
	public static readonly int ATTR_BASE_MAX = 10;

	// ペアバフの最大接点数
	public static readonly short MULTI_ATTR_JOIN_MAX = 2;

	// スタンプ最大数
	public static readonly int STAMP_MAX = 999;
	/// <summary> スタンプデッキ登録可能数 </summary>
	public static readonly int STAMP_DECK_STAMP_MAX = 12;
	/// <summary> 投票可能リスト最大数 </summary>
	public static readonly int VOTE_LIST_MAX = 999;
	/// <summary> ミッションのフラグ最大数 </summary>
  public static readonly int STAGE_QUEST_OBJECT_MAX = 50;
	/// <summary> 開放に必要なステージ数 </summary>
	public static readonly int STAGE_QUEST_REQUIRE_STAGEID_MAX = 5;
	/// <summary> 募集スケジュール登録最大数 </summary>
	public static readonly short STAGE_QUEST_APPEAR_SCHEDULE_MAX = 30;
	/// <summary> チャレンジスケジュール登録最大数 </summary>
	public static readonly short STAGE_QUEST_CHANCE_SCHEDULE_MAX = 30;
	/// <summary> スタージミッション、リワード最大数 </summary>
	public static readonly short STAGE_QUEST_REWARD_PROTO_MAX = 10;
	/// <summary> スタージミッション、ミニストーリー最大数 </summary>
	public static readonly short STAGE_QUEST_MINISTORY_MAX = 5;
	/// <summary> ミッション1~99タイプ最小有効値(バンドル値) </summary>
	public static readonly int	STAGE_QUEST_TYPE_IDX_MIN = 1;
	/// <summary> ミッション1~99タイプ最大有効値(バンドル値) </summary>
	public static readonly int	STAGE_QUEST_TYPE_IDX_MAX = 99;
	/// <summary> 固定クエストタイプ値 </summary>
	public static readonly int STAGE_QUEST_TYPE_BOSS	= 100;
	/// <summary> 特殊タイプクエストタイプ値 </summary>
	public static readonly int	STAGE_QUEST_TYPE_EXTRA	= 101;

	/// <summary> オートフュージョンで指定できるカードの最大数 </summary>
	public static readonly int	AUTO_FUSION_CARD_MAX = 100;
	/// <summary> オートラブアップで指定できるカードの最大数 </summary>
	public static readonly int	AUTO_LOVEUP_CARD_MAX = 100;

	/// <summary> 探索タワーランキングの最大表示個数 </summary>
	public static readonly int TOWER_RANKING_MAX = 100 ;

	/// <summary> デイリークリアランキングの表示個数 </summary>
	public static readonly int DAILY_CLEAR_RANK_NUM = 10;

	/// <summary> マルチ探索チャレンジボス登録最大数 </summary>
	public static readonly int CHALLENGE_BOSS_CHALLENGE_MAX = 5;
	/// <summary> マルチ探索チャレンジ条件登録最大数 </summary>
	public static readonly int CHALLENGE_CONDITION_MAX = 2;
	/// <summary> マルチ探索チャレンジ条件パラメータ登録最大数 </summary>
	public static readonly int CHALLENGE_PARAM_MAX = 4;
	/// <summary> マルチ探索チャレンジボス報酬ボス指定最大数 </summary>
	public static readonly int CHALLENGE_BOSSID_MAX = 2;
	/// <summary> マルチ探索チャレンジ報酬登録最大数 </summary>
	public static readonly int CHALLENGE_REWARD_MAX = 5;

	/// <summary> バディー最大数 </summary>
	public static readonly short BUDDY_MAX = 1000;
	/// <summary>デッキ内に編成できる最大バディー数/summary>
	public static readonly byte DECK_BUDDY_MAX = 5 ;
	/// <summary> バディー合成時の追加バディー最大数 </summary>
	public static readonly short BUDDY_FUSION_ADD_BUDDY_MAX = 100;
	/// <summary> バディー進化時の進化回数最大値 </summary>
	public static readonly short BUDDY_EVOLUTION_COUNT_MAX = 4;
	/// <summary> バディーレベル最大値 </summary>
	public static readonly short BUDDY_LV_MAX = 199;

	/// <summary> バーストゲージ解放スキルの最大数 </summary>
	public static readonly short	BURST_SKILL_MAX = 3;

	// 認証IDの長さ
	public static readonly int AUTHID_MAX_LEN  = 64;
	/// <summary>
	/// Byte budget for an auth ID, with every character taken to need UTF8_BYTE_MAX bytes: 64 × 3 =
	/// 192. UTF8_BYTE_MAX is declared earlier in this class, so it already holds 3 when this
	/// initializer runs. Static readonly fields are set in textual order, so a field moved above
	/// the one it reads would see 0.
	/// </summary>
	public static readonly int AUTHID_MAX_BLEN = AUTHID_MAX_LEN * UTF8_BYTE_MAX;


	//-------------------------------------------------------------------
	// アバターコスチューム情報
	//-------------------------------------------------------------------
	/// <summary> コスチューム数 </summary>
	public static readonly int COSTUME_MAX = 50;

	//-------------------------------------------------------------------
	// アバターパーツ情報
	//-------------------------------------------------------------------
	/// <summary> アバターパーツ登録最大数 </summary>
	public static readonly int AVATAR_PARTS_MAX = 1024;
	/// <summary> アバターパーツデッキ最大数 </summary>
	public static readonly sbyte AVATAR_PARTS_DECK_MAX_PER_ARTHUR = 1;
	/// <summary> アバターパーツデッキ最大数 </summary>
	public static readonly int AVATAR_PARTS_DECK_MAX = ARTHUR_TYPE_MAX * AVATAR_PARTS_DECK_MAX_PER_ARTHUR;
	/// <summary> アバター商品一覧最大登録数 </summary>
	public static readonly int AVATAR_SHOP_SALES_MAX = 3;
	/// <summary> アバター商品一覧の各種類最大登録数 </summary>
	public static readonly int AVATAR_SHOP_SALES_INDEX_MAX = 3;
	/// <summary> アバターパーツ・コンプリート賞品登録最大数 </summary>
	public static readonly sbyte AVATAR_PARTS_SERIES_PARTSID_MAX = 7;
	/// <summary> アバターパーツ・コンプリート商品登録最大数 </summary>
	public static readonly sbyte AVATAR_PARTS_SERIES_SET_MAX = 1;
	/// <summary> アバターパーツ・コンプリート賞品登録最大数 </summary>
	public static readonly sbyte AVATAR_PARTS_SERIES_COMP_REWARD_MAX = 3;
	/// <summary> protoデータ：アバターパーツ・コンプリート賞品登録最大数 </summary>
	public static readonly sbyte PROTO_AVATAR_PARTS_SERIES_COMP_REWARD_MAX = (sbyte)(AVATAR_PARTS_SERIES_SET_MAX * AVATAR_PARTS_SERIES_COMP_REWARD_MAX);

	//-------------------------------------------------------------------
	// ブリッジメッセージ
	//-------------------------------------------------------------------
	/// <summary> TetraProトラベラー情報 端末識別営峁K取得文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_DEVICE_TOKEN_LEN = 255;
	/// <summary> TetraProトラベラー情報 端末識別営峁K取得文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_DEVICE_TOKEN_BLEN = BRIDGE_PEOPLE_DEVICE_TOKEN_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProトラベラー情報 表示名文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_TAG_NAME_LEN = 12;
	/// <summary> TetraProトラベラー情報 ニックネーム文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_TAG_NAME_BLEN = BRIDGE_PEOPLE_TAG_NAME_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProトラベラー情報 ニックネーム文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_NICK_NAME_LEN = 12;
	/// <summary> TetraProトラベラー情報 ニックネーム文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_NICK_NAME_BLEN = BRIDGE_PEOPLE_NICK_NAME_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProトラベラー情報 URL文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_URL_LEN = 128;
	/// <summary> TetraProトラベラー情報 URL文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_URL_BLEN = BRIDGE_PEOPLE_URL_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProトラベラー情報 一言文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_INTRODUCTION_LEN = 65535;
	/// <summary> TetraProトラベラー情報 一言文字数 </summary>
	public static readonly int BRIDGE_PEOPLE_INTRODUCTION_BLEN = BRIDGE_PEOPLE_INTRODUCTION_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProコインデポジット情報 取扱名 文字数 </summary>
	public static readonly int BRIDGE_COIN_DEPOSIT_NAME_LEN = 64;
	/// <summary> TetraProコインデポジット情報 取扱名 文字数 </summary>
	public static readonly int BRIDGE_COIN_DEPOSIT_NAME_BLEN = BRIDGE_COIN_DEPOSIT_NAME_LEN * UTF8_BYTE_MAX;
	/// <summary> TetraProコインパネット情報 文字数 </summary>
	public static readonly int BRIDGE_COIN_PAYMENT_NAME_LEN = 64;
	/// <summary> TetraProコインペイメント情報 取扱名 文字数 </summary>
	public static readonly int BRIDGE_COIN_PAYMENT_NAME_BLEN = BRIDGE_COIN_PAYMENT_NAME_LEN * UTF8_BYTE_MAX;

	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ ワールド名 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_WORLD_NAME_LEN = 64;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ ワールド名 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_WORLD_NAME_BLEN = BROWSER_BRIDGE_WORLD_NAME_LEN * UTF8_BYTE_MAX;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 支払い申請トークン 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_COIN_PAYMENT_REQUEST_TOKEN_LEN = 255;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 支払い申請トークン 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_COIN_PAYMENT_REQUEST_TOKEN_BLEN = BROWSER_BRIDGE_COIN_PAYMENT_REQUEST_TOKEN_LEN * UTF8_BYTE_MAX;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 通貨の単位 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_UNIT_OF_COIN_LEN = 8;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 通貨の単位 文字数 </summary>
	public static readonly int BROWSER_BRIDGE_UNIT_OF_COIN_BLEN = BROWSER_BRIDGE_UNIT_OF_COIN_LEN * UTF8_BYTE_MAX;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 呼び出すAPI種類名文字数 </summary>
	public static readonly int BROWSER_BRIDGE_COIN_DEPOSIT_TYPE_NAME_LEN = 32;
	/// <summary> テトラPRO系ガジェット専用ブリッジメッセージ 呼び出すAPI種類名文字数 </summary>
	public static readonly int BROWSER_BRIDGE_COIN_DEPOSIT_TYPE_NAME_BLEN = BROWSER_BRIDGE_COIN_DEPOSIT_TYPE_NAME_LEN * UTF8_BYTE_MAX;

	//-------------------------------------------------------------------
	// 招待コード
	//-------------------------------------------------------------------
	/// <summary> 招待IDの桁数 </summary>
	public static readonly int INVITEID_MAX = 9;
	/// <summary> １時間あたりの招待コード受け取りできる上限数 </summary>
	public static readonly int INVITECODE_RECV_SETPUP_MAX = 30;
	/// <summary> 請求改善機能であるlv20解除 </summary>
	public static readonly int INVITECODE_UNLOCK_LV = 20 ;

	//-------------------------------------------------------------------
	// OpenSocial
	//-------------------------------------------------------------------

	public static readonly string OAUTH_CONSUMER_KEY			  = "oauth_consumer_key";
	/// <summary>
	/// Parameter names used when building or reading an OAuth-signed request. They are compared as
	/// exact strings on both ends, so keep the spelling and lower case as they are.
	/// </summary>
	public static readonly string OAUTH_CONSUMER_SECRET		   = "oauth_consumer_secret";
	/// <summary>
	/// Name under which the consumer secret is looked up among the OAuth values.
	/// </summary>
	public static readonly string OAUTH_NONCE					 = "oauth_nonce";
	/// <summary>
	/// Nonce parameter. OAuth expects a fresh value for each request, so the receiving side can
	/// reject a repeat.
	/// </summary>
	public static readonly string OAUTH_TIMESTAMP				 = "oauth_timestamp";
	/// <summary>
	/// Timestamp parameter. It is checked together with the nonce.
	/// </summary>
	public static readonly string OAUTH_SIGNATURE_METHOD		  = "oauth_signature_method";
	/// <summary>
	/// Parameter naming the signing algorithm. Whoever checks the signature reads it to pick the
	/// method.
	/// </summary>
	public static readonly string OAUTH_VERSION				   = "oauth_version";
	/// <summary>
	/// OAuth protocol version parameter.
	/// </summary>
	public static readonly string OAUTH_TOKEN					 = "oauth_token";
	/// <summary>
	/// Access token parameter.
	/// </summary>
	public static readonly string OAUTH_SIGNATURE				 = "oauth_signature";
	/// <summary>
	/// Signature parameter. It must not be included in the set of parameters that are signed.
	/// </summary>
	public static readonly string OAUTH_BODY_HASH				 = "oauth_body_hash";

	// TetraPRO互換同行者機能用パラメータ
	public static readonly int OPENSOCIAL_PEOPLE_MAX_CNT				= 100;
	/// <summary>
	/// Cap on entries in one friend-list response from the social platform. It matches the people
	/// cap above, so a single buffer sized for either list fits both.
	/// </summary>
	public static readonly int OPENSOCIAL_FRIENDLIST_MAX_CNT			= 100;
	/// <summary>
	/// Character limit for a social-platform user ID. The _BYTE field that follows is the buffer
	/// size to use for the encoded form.
	/// </summary>
	public static readonly int OPENSOCIAL_USERID_MAX					= 32;
	/// <summary>
	/// 32 × 3 = 96 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_USERID_MAX_BYTE			   = OPENSOCIAL_USERID_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for a display name. It is large because the value comes from the platform
	/// and is not set by this game.
	/// </summary>
	public static readonly int OPENSOCIAL_DISPLAYNAME_MAX				= 1024;
	/// <summary>
	/// 1024 × 3 = 3072 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_DISPLAYNAME_MAX_BYTE		  = OPENSOCIAL_DISPLAYNAME_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for a thumbnail URL.
	/// </summary>
	public static readonly int OPENSOCIAL_THUMBNAILURL_MAX			  = 256;
	/// <summary>
	/// 256 × 3 = 768 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_THUMBNAILURL_MAX_BYTE		 = OPENSOCIAL_THUMBNAILURL_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the region field. The byte size follows as 1024 × 3 = 3072.
	/// </summary>
	public static readonly int OPENSOCIAL_REGION_MAX					= 1024;
	/// <summary>
	/// 3072 bytes. This is the same as the display name; each field keeps its own constant so one
	/// can change without the other.
	/// </summary>
	public static readonly int OPENSOCIAL_REGION_MAX_BYTE			   = OPENSOCIAL_REGION_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the user type field.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_TYPE_MAX				= 1024;
	/// <summary>
	/// 1024 × 3 = 3072 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_TYPE_MAX_BYTE			= OPENSOCIAL_USER_TYPE_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the user hash field.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_HASH_MAX				= 1024;
	/// <summary>
	/// 1024 × 3 = 3072 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_HASH_MAX_BYTE			= OPENSOCIAL_USER_HASH_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the user grade field.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_GRADE_MAX				= 1024;
	/// <summary>
	/// 1024 × 3 = 3072 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_USER_GRADE_MAX_BYTE		  = OPENSOCIAL_USER_GRADE_MAX * UTF8_BYTE_MAX;

	// 外部連携サービス用パラメータ
	public static readonly int OPENSOCIAL_MESSAGE_SEND_MAX			  = 20;
	/// <summary>
	/// Character limit for the title of a message sent through the platform. It is much shorter
	/// than the body limit below.
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_TITLE_MAX			 = 13;
	/// <summary>
	/// 13 × 3 = 39 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_TITLE_MAX_BYTE		= OPENSOCIAL_MESSAGE_TITLE_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the message body.
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_BODY_MAX			  = 50;
	/// <summary>
	/// 50 × 3 = 150 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_MESSAGE_BODY_MAX_BYTE		 = OPENSOCIAL_MESSAGE_BODY_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Cap on entries in the platform's ignore list. It is the same as the message send cap above
	/// but is kept as a separate value.
	/// </summary>
	public static readonly int OPENSOCIAL_IGNORELIST_MAX_CNT		  = 20;
	/// <summary>
	/// Character limit for the item ID used by the companion count-up feature.
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMID_MAX					= 64; // 同行者カウントUP機能
	/// <summary>
	/// 64 × 3 = 192 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMID_MAX_BYTE			   = OPENSOCIAL_ITEMID_MAX * UTF8_BYTE_MAX;
	/// <summary>
	/// Character limit for the item name used by the same feature.
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMNAME_MAX				  = 64; // 同行者カウントUP機能
	/// <summary>
	/// 64 × 3 = 192 bytes.
	/// </summary>
	public static readonly int OPENSOCIAL_ITEMNAME_MAX_BYTE			 = OPENSOCIAL_ITEMNAME_MAX * UTF8_BYTE_MAX;

	//-------------------------------------------------------------------
	// ポップアップメッセージ用定義
	//-------------------------------------------------------------------
	/// <summary> ポップアップ最大数 </summary>
	public static readonly int POPUP_MAX = 1024;
	/// <summary> ポップアップのタイトル文字制限数 </summary>
	public static readonly int POPUP_TITLE_TEXT_MAX_LEN = 20;
	/// <summary> ポップアップのタイトル文字制限数(バイト) </summary>
	public static readonly int POPUP_TITLE_TEXT_MAX_BLEN = (POPUP_TITLE_TEXT_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> ポップアップのボディー文制限文字数 </summary>
	public static readonly int POPUP_BODY_TEXT_MAX_LEN = 64;
	/// <summary> ポップアップのボディー文制限バイト数 </summary>
	public static readonly int POPUP_BODY_TEXT_MAX_BLEN = (POPUP_BODY_TEXT_MAX_LEN * UTF8_BYTE_MAX);
	/// <summary> ポップアップのボタン文制限文字数 </summary>
	public static readonly int POPUP_SPBUTTON_TEXT_MAX_LEN = 64;
	/// <summary> ポップアップのボタン文制限バイト数 </summary>
	public static readonly int POPUP_SPBUTTON_TEXT_MAX_BLEN = (POPUP_SPBUTTON_TEXT_MAX_LEN * UTF8_BYTE_MAX);
    /// <summary> 一日あたりの送信回数 </summary>
    public static readonly int POPUP_SEND_NUM_MAX = 10;


	//-------------------------------------------------------------------
	// プレゼントボックス用定義
	//-------------------------------------------------------------------
	/// <summary> プレゼント最大数 </summary>
	public static readonly int PRESENT_BOX_MAX = 500;
	/// <summary> プレゼントの履歴最大数 </summary>
	public static readonly int PRESENT_BOX_HISTORY_MAX = 100;
	/// <summary> プレゼントのコメント文字数 </summary>
	public static readonly int PRESENT_BOX_COMMENT_MAX = 44;
	/// <summary> プレゼントのコメント文字数(バイト) </summary>
	public static readonly int PRESENT_BOX_COMMENT_MAX_BYTE = (PRESENT_BOX_COMMENT_MAX * UTF8_BYTE_MAX);

	/// <summary> ユーザごとにおくれる一度にカードを付与できる最大数 </summary>
	public static readonly int PRESENT_BOX_MULTI_RECV_MAX = 20;
	//-------------------------------------------------------------------
	// プロダクト情報
	//-------------------------------------------------------------------
	/// <summary> AppStore用のプロダクト数 </summary>
	public static readonly int PURCHASE_PRODUCT_MAX = 128;
	/// <summary> プロダクトIDの文字数 </summary>
	public static readonly int PURCHASE_PRODUCTID_MAX_LEN = 256;
	/// <summary> プロダクト名最大長 </summary>
	public static readonly int PURCHASE_PRODUCT_NAME_LEN = 256;
	/// <summary> 課金レシート一時保存用パラメータ最大長 </summary>
	public static readonly int PURCHASE_BILL_RECEIPT_JSON_MAX_LEN = 16384;

	/// <summary> AppStoreのpaymentIDの文字数 </summary>
	public static readonly int PURCHASE_PAYMENTID_MAX_LEN = 256;
	/// <summary> 課金価格 </summary>
	public static readonly int PURCHASE_PRODUCT_PRICE_MAX = 100000;

	//-------------------------------------------------------------------
	// AppStore情報
	//-------------------------------------------------------------------
	/// <summary> AppStoreのtransactionIDの文字数 </summary>
	public static readonly int APPSTORE_TRANSACTIONID_MAX_LEN = PURCHASE_PAYMENTID_MAX_LEN;
	/// <summary> AppStoreのNumber文字数 </summary>
	public static readonly int APPSTORE_QUANTITY_MAX_LEN = 32;

	/// <summary> 時刻 UTC 時分秒ミリ秒 文字数 </summary>
	public static readonly int APPSTORE_PRODUCT_DATE_MAX_LEN = 64;
	/// <summary> 保留ユーザーのレシート情報処理最大数 </summary>
	public static readonly int APPSTORE_UNVERIFIED_RECEIPT_PROCESS_MAX = 1;

	//-------------------------------------------------------------------
	// GooglePlay情報
	//-------------------------------------------------------------------
	/// <summary> GooglePlayの署名データ（Base64でエンコードされたRSAの公開鍵で復号化したReceipt部と署名データの合わせたもの）の文字数 </summary>
	public static readonly int GOOGLEPLAY_SIGNATURE_MAX_LEN = 512;
	/// <summary> GooglePlayのサーバー検証用トークンデータ（Androidから取得できるトークン）の文字数 </summary>
	public static readonly int GOOGLEPLAY_TOKEN_MAX_LEN = 512;
	/// <summary> GooglePlayのサーバー検証用注文IDデータの文字数 </summary>
	public static readonly int GOOGLEPLAY_ORDERID_MAX_LEN = PURCHASE_PAYMENTID_MAX_LEN;
	/// <summary> GooglePlayの署名データ中のReceiptから取得できるPurchaseTokenデータの文字数 </summary>
	public static readonly int GOOGLEPLAY_PACKAGE_MAX_LEN = 128;

	/// <summary> GooglePlayの署名データ中のReceiptから取得できるPurchaseTokenデータの文字数 </summary>
	public static readonly int GOOGLEPLAY_DEV_PAYLOAD_MAX_LEN = 128;



	//-------------------------------------------------------------------
	// プッシュメッセージ用定義
	//-------------------------------------------------------------------
	/// <summary> プッシュメッセージ最大数 </summary>
	public static readonly int PUSHMESSAGE_MAX = 100;
	/// <summary> プッシュメッセージ文字数(バイト) </summary>
	public static readonly int PUSHMESSAGE_MAX_BYTE = PUSHMESSAGE_MAX * UTF8_BYTE_MAX;
	/// <summary> プッシュメッセージ通知条件数 </summary>
	public static readonly int PUSHMESSAGE_LINE_MAX = 4;
	/// <summary> プッシュデバイストークン最大長 </summary>
	public static readonly int PUSHMESSAGE_TOKEN_MAX_BYTE = 256;

	/// <summary>
	/// Length limit for a versus-room password. It is separate from the team-battle room password
	/// limit, which is 4, so the two checks must not share a constant.
	/// </summary>
	public static readonly int PVP_ROOM_PASSWORD_MAX_LEN = 8;
	/// <summary> 対人戦ルーム最大人数 </summary>
	public static readonly int PVP_ROOM_MEMBER_MAX = 8;
	/// <summary> 対人戦ルーム最大人数 </summary>
	public static readonly int PVP_ROOM_USER_MAX = 2;
	/// <summary> 対人戦ルーム スケジュール最大数 </summary>
	public static readonly short PVP_ONLINE_SCHEDULE_MAX = 10 ;

	/// <summary> シリアルコードの文字列最大数 </summary>
	public static readonly int    SERIALCODE_LEN_MAX = 16;
	/// <summary> シリアルコードの文字列最大数 </summary>
	public static readonly int    SERIALCODE_LEN_MAX_BYTE = SERIALCODE_LEN_MAX;
	/// <summary> シリアルコード コンプリートプレゼントの最大数 </summary>
	public static readonly sbyte SERIALCODE_GIFT_STEPUP_MAX = 10;
	/// <summary> シリアルコード コンプリートプレゼントIDの最大数 </summary>
	public static readonly sbyte SERIALCODE_COMPLETE_GIFT_ID_MAX = 5;
	/// <summary> シリアルコード_プレイヤーのシリアルコード入力回数データの最大数 </summary>
	public static readonly int SERIALCODE_COMPLETE_COUNT_LIST_MAX = 100;
	/// <summary> シリアルコード_スケジュールの最大数 </summary>
	public static readonly int SERIALCODE_SCHEDULE_MAX = 500;

	/// <summary> 共有コードの発行者ID文字列最大数(NG,乱数) </summary>
	public static readonly int SHARE_CODE_PUBLISHERID_LEN = 64	/*	64byte	*/;
	/// <summary> 共有コードの発行者ID文字列最大数(NG,乱数) </summary>
	public static readonly int SHARE_CODE_PUBLISHERID_BLEN = SHARE_CODE_PUBLISHERID_LEN * UTF8_BYTE_MAX;
	/// <summary> 共有コードに利用する文字列最大数 (NG,乱数) </summary>
	public static readonly int SHARE_CODE_LEN = 8;
	/// <summary> 共有コードに利用する文字列最大数 (NG,乱数) </summary>
	public static readonly int SHARE_CODE_BLEN = SHARE_CODE_LEN * UTF8_BYTE_MAX;
	/// <summary> 共有コードの受け取り最大人数 (NG,乱数)</summary>
	public static readonly int SHARE_CODE_PUBLISH_COUNT_MAX = 3;
	/// <summary> 共有コードの受け取り最大人数 (NG,乱数)</summary>
	public static readonly int SHARE_CODE_EXPIRE_LIMIT = 5 ;
	/// <summary> 共有コードの受け取り最大人数 (NG,乱数)</summary>
	public static readonly int SHARE_CODE_INPUT_COUNT_MAX = 3 ;


	//-------------------------------------------------------------------
	//チーム対抗戦
	//-------------------------------------------------------------------
	public static readonly int TEAMRACE_ROOM_MAX					= 2;
	/// <summary>
	/// Total members across all rooms of one team race: TEAMBATTLE_ROOM_MEMBER_MAX ×
	/// TEAMRACE_ROOM_MAX = 4 × 2 = 8. That field is declared earlier in this class, so it already
	/// holds 4 here; if either factor changes, every buffer sized from this value grows with it.
	/// </summary>
	public static readonly int TEAMRACE_ALL_MEMBER_MAX				= TEAMBATTLE_ROOM_MEMBER_MAX * TEAMRACE_ROOM_MAX;
	/// <summary> 一度の順位区分アイテムの受取回数制限 </summary>
	public static readonly int TEAMRACE_REWARD_MAX = 10 ;
	/// <summary> レイチング種類数 </summary>
	public static readonly sbyte TEAMRACE_RATING_TYPE_MAX = 3 ;
	/// <summary> チーム戦グループスケジュール最大個数 </summary>
	public static readonly int TEAMRACE_GROUP_SCHEDULE_MAX = 30;
}
