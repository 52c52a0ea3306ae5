/*
 * Static helpers for a Unity and NGUI front end: name constants for scenes and hierarchy objects,
 * a z-depth table for draw layers, a lazily cached screen size, conversions between Unity screen,
 * world and NGUI anchor coordinates, time and date formatting, quote-aware string splitting, bit
 * flags, and parse-with-default wrappers. Shared state is limited to a few private statics: the
 * screen sizes, which are computed on first read and kept until calcScreen is called, and the UI
 * root and UI camera, which are found by name on demand. Most coordinate helpers go through
 * getUICamera and getAnchor. When those objects are missing, the helpers return their input
 * unchanged rather than failing, so results silently stay in the input's space.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// 移動可能な関数
public sealed class Global
{
	//////////////////////////////////////////////////////////////////////////
	// Enumeration
	//////////////////////////////////////////////////////////////////////////
	public enum LANGUAGE : int
	{
		JP,
		EN,
		/// <summary>
		/// As the last member, this equals the number of languages before it (2 here), so it can
		/// size arrays indexed by LANGUAGE.
		/// </summary>
		sizeof_LANGAUGE,
	}

	// シーン階層名
	public const string RES_ROOT_PATH = @"";	// リソースデータ化以降はここを削除
	public const string ASSETS_URL = @"";
	public const int ASSETS_VERSION = 0;
	// ヒエラルキー上の名前
	public const string MAIN_CAMERA_NAME = "Main Camera";
	/// <summary>
	/// Looked up with GameObject.Find in getUIRoot, and UI_CAMERA_NAME with transform.Find under
	/// that root. A spelling mismatch with the scene hierarchy makes those getters return null.
	/// </summary>
	public const string UI_ROOT_NAME = @"UI Root (2D)";
	public const string UI_CAMERA_NAME = @"Camera";
	/// <summary>
	/// These nine names are searched for as direct children of the UI camera in getAnchor, and
	/// among ancestors' children in getAnchorInverse. getAnchorName is the only mapping from ANCHOR
	/// to these strings.
	/// </summary>
	public const string UI_ANCHOR_LT_NAME = @"Left Top Anchor";
	public const string UI_ANCHOR_T_NAME = @"Top Anchor";
	public const string UI_ANCHOR_RT_NAME = @"Right Top Anchor";
	public const string UI_ANCHOR_L_NAME = @"Left Anchor";
	public const string UI_ANCHOR_C_NAME = @"Center Anchor";
	public const string UI_ANCHOR_R_NAME = @"Right Anchor";
	public const string UI_ANCHOR_LB_NAME = @"Left Bottom Anchor";
	public const string UI_ANCHOR_B_NAME = @"Bottom Anchor";
	public const string UI_ANCHOR_RB_NAME = @"Right Bottom Anchor";

	/// <summary>
	/// Nine anchor positions in row order (top, middle, bottom), each row left to right, matching
	/// the UI_ANCHOR_*_NAME constants.
	/// </summary>
	public enum ANCHOR
	{
		LT,
		T,
		RT,

		L,
		C,
		R,

		LB,
		B,
		RB,
	}

	public readonly static string key_uuid = "uuid";
	public readonly static string key_pre_uuid = "pre_uuid";

	// シーン単位の名前
	public const string SCENE_TITLE_NAME = "Title";
	public const string SCENE_HOME_NAME = "Home";
	public const string SCENE_INTRO = "Intro";
	public const string SCENE_INTRO_SLPL_NAME = "IntroSlPl";
	public const string SCENE_PARTY_NAME = "Party";
	public const string SCENE_GETITEM_NAME = "GetItem";
	public const string SCENE_BATTLE_NAME = "Battle";
	public const string SCENE_BATTLE_UI_NAME = "BattleUI";
	public const string SCENE_BATTLE_TEAMUI_NAME = "TeamBtUI";
	public const string SCENE_STORY_SELECT_NAME = "StMainSl";
	public const string SCENE_SUBSTORY_SELECT_NAME = "StSubSl";
	public const string SCENE_STORY_NAME = "Story";
	public const string SCENE_RESULT_NAME = "Result";
	public const string SCENE_STAGE_NAME = "Explore";
	public const string SCENE_DECK_NAME = "Deck";
	public const string SCENE_CARDEXPFUSION_NAME = "Fusion";
	public const string SCENE_CARDEVOFUSION_NAME = "FusionEv";
	public const string SCENE_CARDFUSIONRESULT_NAME = "FusionRe";
	public const string SCENE_CARDSELL_NAME = "CardSell";
	public const string SCENE_GACHARESULT_NAME = "GachaRe";
	public const string SCENE_TEAM_ROOM_NAME = "TeamRm";
	public const string SCENE_DOWNLOAD = "Download";
	public const string SCENE_FRIEND = "Friend";
	public const string SCENE_PROFILE_BG_NAME = "ProfileBG";
	public const string SCENE_CARDCL_NAME = "CardCl";
	public const string SCENE_SHOP_NAME = "Shop";
	public const string SCENE_ITEMINVENTORY_NAME = "ItemInve";
	public const string SCENE_PRESENT_NAME = "Present";
	public const string SCENE_TEAM_START_ONE_NAME = "TeamStOne";
	public const string SCENE_TEAM_START_MAKE_NAME = "TeamStMake";
	public const string SCENE_TEAM_START_SEARCH_NAME = "TeamStSearch";
	public const string SCENE_PVP_START_NPC_NAME = "PvPStNPC";
	public const string SCENE_MISSION_NAME = "Mission";
	public const string SCENE_AVATAR_NAME = "Avatar";
	public const string SCENE_AVATAR_SHOP_NAME = "AvatarShop";
	public const string SCENE_AVATAR_RESULT_NAME = "AvatarResult";
	public const string SCENE_CHAT_EDIT_NAME = "ChatEdit";
	public const string SCENE_TEAMRACE_ENTRY_NAME = "TeamRaceEntry";
	public const string SCENE_TEAMRACE_MATCHING_NAME = "TeamRaceMatching";
	public const string SCENE_STAGE_START_NAME = "StageSt";
	public const string SCENE_CARD_EXCHANGE_NAME = "CardExchange";
	public const string SCENE_COMEBACK_NAME = "Comeback";
	public const string SCENE_TOWER_QUEST_ENTRY_NAME = "TowerQuestEntry";
	public const string SCENE_STORY_MENU_NAME = "StoryMenu";
    public const string SCENE_EVENT_PAGE = "EventPage";

	public const string SCENE_EMPTY = "Empty";
	public const string SCENE_CRIWARE_NAME = "CriWare";

	public const string SCENE_MENU_NAME = "Menu";
	public const string SCENE_GACHA_NAME = "Gacha";
	public const string SCENE_DECK_SELECT_NAME = "DeckSl";
	public const string SCENE_TEAM_SELCTPALYER_NAME = "TeamSlPl";
	public const string SCENE_CARDINVENTORY_NAME = "CardInve";
	public const string SCENE_PROFILE_NAME = "Profile";
	public const string SCENE_CARDINFO_NAME = "CardInfo";
	public const string SCENE_SPHRINFO_NAME = "SphereInfo";
	public const string SCENE_BUDDYINFO_NAME = "BuddyInfo";
	public const string SCENE_CHAT_NAME = "Chat";
	public const string SCENE_TEAM_SELECTSTAGE_NAME = "TeamSlSt";
	public const string SCENE_TEAM_LOBBY_NAME = "TeamLo";
	public const string SCENE_ADVERTISE_NAME = "Advertise";
	public const string SCENE_CHAT_SELECT_NAME = "ChatSelect";
	public const string SCENE_STAGE_SELECT_NAME = "StageSl";
	public const string SCENE_STAGE_INFO_NAME = "StageInfo";
	public const string SCENE_RACECONFIRM_NAME = "RaceSl";
	public const string SCENE_LINEUP_SELECT_NAME = "LineupSl";
    public const string SCENE_TOWER_QUEST_RANKING_NAME = "TowerQuestRanking";
    public const string SCENE_TOWER_QUEST_SELECT_NAME = "TowerQuestSelect";

    // サウンドファイルのパス
    public const string SOUND_HEAD_FILE_PATH = @"android/sound/";

    // ゲーム上の時間
    public const int SECOND = 1;
	/// <summary>
	/// Units are seconds, so MINUTE = 60, HOUR = 3600 and DAY = 86400; convIntToTime divides its
	/// input by these.
	/// </summary>
	public const int MINUTE = 1 * 60;
	public const int HOUR = 1 * 60 * 60;
	public const int DAY = 24 * 1 * 60 * 60;

	// タイムスケール(システム設定)
	public const float TIMESCALE_SYSTEM_DEFAULT = 1.0f;
	public const float TIMESCALE_SYSTEM_STOP = 0.0f;
	public const float TIMESCALE_SYSTEM_SLOW = 0.5f;

	// タイムスケール(ゲーム設定)
	public const float TIMESCALE_GAME_DEFAULT = 1.0f;

	// カードの拡大を開く時間
	public const float CARDINFO_OPEN_TIME = 0.3f;

	//////////////////////////////////////////////////////////////////////////
	// 端末の性能やメモリの制限値を確かめる
	//////////////////////////////////////////////////////////////////////////
	// メモリサイズ単位
	public const int K_BYTE = 1024;
	/// <summary>
	/// M_BYTE = 1,048,576 and G_BYTE = 1,073,741,824, which still fits in int (limit
	/// 2,147,483,647); one more factor of two would not.
	/// </summary>
	public const int M_BYTE = K_BYTE * 1024;
	public const int G_BYTE = M_BYTE * 1024;
	// システムメモリのスペックの線引き(MByte)
	public const int LOW_SPEC_MEMORY_SIZE = 200;
	public const int HIGH_SPEC_MEMORY_SIZE = 600;
	// ロードキャッシュに確保するメモリ (byte)
	public const uint HIGH_SPEC_CACHE_LINE = M_BYTE * 100;
	public const uint LOW_SPEC_CACHE_LINE = M_BYTE * 60;

	// アンカーの名前を取得
	public static string getAnchorName( ANCHOR a_anchor )
	{
		// Any value outside the nine members, such as a cast integer, falls through to an empty
		// string, which getAnchor and getAnchorInverse treat as "no anchor".
		switch( a_anchor )
		{
		case ANCHOR.LT:  return Global.UI_ANCHOR_LT_NAME;
		case ANCHOR.T:   return Global.UI_ANCHOR_T_NAME;
		case ANCHOR.RT:  return Global.UI_ANCHOR_RT_NAME;
		case ANCHOR.L:   return Global.UI_ANCHOR_L_NAME;
		case ANCHOR.C:   return Global.UI_ANCHOR_C_NAME;
		case ANCHOR.R:   return Global.UI_ANCHOR_R_NAME;
		case ANCHOR.LB:  return Global.UI_ANCHOR_LB_NAME;
		case ANCHOR.B:   return Global.UI_ANCHOR_B_NAME;
		case ANCHOR.RB:  return Global.UI_ANCHOR_RB_NAME;
		}
		return string.Empty;
	}

	/// <summary>
	/// Each getter runs _calcScreen, which does work only on the first read after a reset. Values
	/// therefore stay as first measured until calcScreen is called, for example after a resolution
	/// change.
	/// </summary>
	public static float SCREEN_W { get { _calcScreen(); return m_screen_w; } }
	public static float SCREEN_H { get { _calcScreen(); return m_screen_h; } }
	public static float SCREEN_WH { get { _calcScreen(); return m_screen_wh; } }
	public static float SCREEN_HH { get { _calcScreen(); return m_screen_hh; } }
	public static float UISCREEN_W { get { _calcScreen(); return m_uiscreen_w; } }
	public static float UISCREEN_H { get { _calcScreen(); return m_uiscreen_h; } }
	public static float UISCREEN_WH { get { _calcScreen(); return m_uiscreen_wh; } }
	public static float UISCREEN_HH { get { _calcScreen(); return m_uiscreen_hh; } }
	// Distance from the left screen edge to the centre in UI units, to turn a left-anchored x into a centred one.
	public static float screenOffsetX { get { return UISCREEN_WH; } }

	// The card-info view covers the whole fixed 1136 x 640 layout (see Aspect).
	public const float VALUE_CARDINFO_WIDTH = 1136.0f;
	public const float VALUE_CARDINFO_HEIGHT = 640.0f;

	// スクリーンサイズのキャッシュクリア
	public static void calcScreen()
	{
		// Clearing the flag first is what forces _calcScreen to measure again; the cache is
		// refilled at once rather than on the next read.
		m_calced_screen = false;
		_calcScreen();
	}

	// UIのキャッシュのスクリーンサイズを計算する
	private static void _calcScreen()
	{
		if( m_calced_screen ) {
			return;
		}

		// The flag is set before measuring, so whatever this pass yields is kept. If the UI camera
		// or anchor is missing, both conversions return their input: (Screen.width,0,0) comes back
		// unchanged, giving UISCREEN_W = Screen.width and UISCREEN_H = 0 until calcScreen runs
		// again.
		m_calced_screen = true;

		// スクリーン情報
		m_screen_w = Screen.width;
		m_screen_h = Screen.height;
		m_screen_wh = m_screen_w * 0.5f;
		m_screen_hh = m_screen_h * 0.5f;
		// スクリーン座標のNGUI描画座標
		Vector3 ls_screen = convPosUnityScreenToNGUIScreen(new Vector3(m_screen_w,0.0f,0.0f));
		m_uiscreen_w = ls_screen.x;
		m_uiscreen_h = -ls_screen.y;
		m_uiscreen_wh = m_uiscreen_w * 0.5f;
		m_uiscreen_hh = m_uiscreen_h * 0.5f;
	}

	/// <summary>
	/// Filled lazily by getUIRoot and getUICamera. Unity's overloaded == makes a destroyed object
	/// compare equal to null, so the lookup runs again after the object is gone.
	/// </summary>
	private static GameObject m_uiroot_obj = null;
	private static Camera m_ui_cam = null;

	private static bool m_calced_screen = false;
	private static float m_screen_w;
	private static float m_screen_h;
	private static float m_screen_wh;
	private static float m_screen_hh;
	private static float m_uiscreen_w;
	private static float m_uiscreen_h;
	private static float m_uiscreen_wh;
	private static float m_uiscreen_hh;

	private static Dictionary<string, int> m_string_int_map;

	// ingUI設定ファイルのフォント名
	public static string UI_FONT_NAME { get { return TSingleton<SettingsMgr>.instance.ui_font_name; } }
	// UIフォントのフルパス
	public static string UI_FONT_PATH { get { return TSingleton<SettingsMgr>.instance.ui_font_path; } }

	/// <summary>
	/// An unreported size (0 or less) counts as high. For example, 512 MB returns false, while 600
	/// MB or more returns true.
	/// </summary>
	public static bool isSystemMemoryHigh()
	{
		// メモリサイズを参照できない場合はハイスペックとして扱う
		if( SystemInfo.systemMemorySize <= 0 ) {
			return true;
		}
		return ( SystemInfo.systemMemorySize >= HIGH_SPEC_MEMORY_SIZE );
	}

	public static bool isSystemMemoryLow()
	{
        return false;
	}

	// 使用中のメモリ (リソース or 自分で作ったヤツ)
	public static uint getUsedMemory()
	{
		// Sum of Unity's total allocated memory and the CriWare file system, audio and movie usage
		// figures, in bytes.
		return Profiler.GetTotalAllocatedMemory() + CriWare.GetFsMemoryUsage() + CriWare.GetAtomMemoryUsage() + CriWare.GetManaMemoryUsage();
	}

	// ロードキャッシュのライン取得
	public static uint getCacheLine()
	{
		// With memory reported at 600 MB or more, or not reported at all, the line is 100 MB;
		// otherwise it is 60 MB.
		uint result;
		if( isSystemMemoryHigh() ) {
			result = HIGH_SPEC_CACHE_LINE;
		}
		else {
			result = LOW_SPEC_CACHE_LINE;
		}
		return result;
	}

	//////////////////////////////////////////////////////////////////////////
	// NGUIに関連する処理
	//////////////////////////////////////////////////////////////////////////

	// レイヤー番号
	public enum LAYER
	{
		// Nar
		N_BG,		// 背景
		/// <summary>
		/// Enum order is only an index. Drawing depth comes from getLayerZ, which is why members
		/// can be listed here in a different order from their depth.
		/// </summary>
		N_FX,		// FX
		N_FX_TOP,	// 全てのNarFX
		N,			// N	Nar
		N_LBL,		// テキスト
		N_NUM,	// ジャンプ中のダメージテキスト
		N_TOP,	// NarUI

		// バトル
		BTL_BG,	// 背景
		BTL_FX4,	// 演出4(攻撃内容の補助上)
		BTL_FX4_TOP,	// 演出4 テキストの表示
		BTL_ENEMY,		// 敵
		BTL_FX3,		// 演出3(敵の上)
		BTL_FX3_TOP,	// 演出3 テキストの表示
		BTL_N3,	// 演出3次のNar
		BTL_N3_LBL,// 演出3次のNarテキスト
		BTL_DECK,	// カードのデッキ
		BTL_FX2,	// 演出2(味方の下)
		BTL_FX2_TOP,	// 演出2 テキストの表示
		BTL_N2_NUM,	// 演出2次のダメージ量(敵味方共通) ｴｸﾆｯｸskillのバー背景
		BTL_N, // 演出に使うNar 味方
		BTL_N_NUM,// 演出に使うダメージ量 育成概要数値(味方) ｴｸﾆｯｸskillのstテキスト
		BTL_N_LBL,// 演出に使うNarテキスト 育成名前テキスト(味方)
		BTL_FX,			// 演出1(味方の前)     育成概要(味方) 背景
		BTL_FX_TOP,		// 演出1 テキストの表示 エクニックスキル演出
		BTL_FADE, // バトルスライド時に使うレイヤー

		// UI
		A0,		// PosにAを使う画像UI
		A0_LBL,	// PosにAを使うテキスト
		B0,		// PosにBを使う画像UI
		B0_LBL,	// PosにBを使うテキスト
		FX2,		// 遷移時演出2
		FX2_TOP,	// 遷移時演出2 FOOTER_NARのテキスト表示
		FX,		// 遷移時演出1 BUTTON_HELP_NARのテキスト表示
		FX_TOP,	// 遷移時演出1 全体を表示
		FADE,	// お試しクエストで上に持ってくる
		C0,		// PosにCを使う画像UI
		C0_LBL,	// PosにCを使うテキスト

		WEB,	// Web

		TOP,	// 起動スプラッシュ

		STAGE_ICON,	// ステージアイコン
		MOVIE,		// ムービー
		// バトル-フィルター
		EV_FILTER_FRONT,
		EV_FILTER_BACK,
		// Narの処理チュートリアル
		N_FX_TUTORIAL,

		// レイヤー数
		sizeof_LAYER,
	}

	/// サブレイヤーからのオフセット
	public static float getLayerZ( Global.LAYER a_layer )
	{
		// Judging by the table, more negative z values are the front layers: the startup splash
		// TOP at -500 sits above the Nar background at 300. Some layers share a depth, such as
		// BTL_N3 and BTL_N3_LBL at 260, C0_LBL and WEB at -405, and B0 and MOVIE at -200. Any
		// unlisted value gets 0, the same depth as N and BTL_FX.
		switch( a_layer )
		{
		// Nar
		case LAYER.N_BG:	return 300.0f;	// 背景
		case LAYER.N_FX:	return 99.0f;	// FX
		case LAYER.N_FX_TOP:return 50.0f;	// 全てのNarFX
		case LAYER.N:		return 0.0f;	// N	Nar
		case LAYER.N_LBL:	return -5.0f;	// テキスト
		case LAYER.N_NUM:	return -25.0f;	// ジャンプ中のダメージテキスト
		case LAYER.N_TOP:	return -99.0f;	// NarUI
		// バトル
		case LAYER.BTL_BG:	return 650.0f;	// 背景
		case LAYER.BTL_FX4:	return 600.0f;	// 演出4(攻撃内容の補助上)
		case LAYER.BTL_FX4_TOP:	return 500.0f;	// 演出4 テキストの表示
		case LAYER.BTL_ENEMY:	return 450.0f;	// 敵
		case LAYER.BTL_FX3:		return 400.0f;	// 演出3(敵の上)
		case LAYER.BTL_FX3_TOP:	return 300.0f;	// 演出3 テキストの表示
		case LAYER.BTL_N3:	return 260.0f;	// 演出3次のNar
		case LAYER.BTL_N3_LBL:return 260.0f;// 演出3次のNarテキスト
		case LAYER.BTL_DECK:return 230.0f;	// カードのデッキ
		case LAYER.BTL_FX2: return 200.0f;	// 演出2(味方の下)
		case LAYER.BTL_FX2_TOP:	return 100.0f;	// 演出2 テキストの表示
		case LAYER.BTL_N2_NUM:	return 90.0f;	// 演出2次のダメージ量(敵味方共通) ｴｸﾆｯｸskillのバー背景
		case LAYER.BTL_N:	return 50.0f; // 演出に使うNar 味方
		case LAYER.BTL_N_NUM:return 10.0f;// 演出に使うダメージ量 育成概要数値(味方)　ｴｸﾆｯｸskillのstテキスト
		case LAYER.BTL_N_LBL:return 10.0f;// 演出に使うNarテキスト 育成名前テキスト(味方)
		case LAYER.BTL_FX: return 0.0f;	// 演出1(味方の前)     育成概要(味方) 背景
		case LAYER.BTL_FX_TOP:	return -99.0f;// 演出1 テキストの表示 エクニックスキル演出
		case LAYER.BTL_FADE: return 250.0f; // バトルスライド時に使うレイヤー
		// UI
		case LAYER.A0:		return -100.0f;	// PosにAを使う画像UI
		case LAYER.A0_LBL:	return -105.0f;	// PosにAを使うテキスト
		case LAYER.B0:		return -200.0f;	// PosにBを使う画像UI
		case LAYER.B0_LBL:	return -205.0f;	// PosにBを使うテキスト
		case LAYER.FX2:		return -250.0f;	// 遷移時演出2
		case LAYER.FX2_TOP: return -299.0f;	// 遷移時演出2 FOOTER_NARのテキスト表示
		case LAYER.FX:		return -310.0f;	// 遷移時演出1 BUTTON_HELP_NARのテキスト表示
		case LAYER.FX_TOP:	return -329.0f; // 遷移時演出1 全体を表示
		case LAYER.FADE:	return -390.0f;	// お試しクエストで上に持ってくる
		case LAYER.C0:		return -400.0f;	// PosにCを使う画像UI
		case LAYER.C0_LBL:	return -405.0f;	// PosにCを使うテキスト

		case LAYER.WEB:		return -405.0f;	// Web

		case LAYER.TOP:		return -500.0f;	// 起動スプラッシュ

		case LAYER.STAGE_ICON:	return 25.0f;	// ステージ上のアイコン
		case LAYER.MOVIE:	return -200.0f;	// ムービー
		// バトル-フィルター
		case LAYER.EV_FILTER_FRONT: return -35.0f;
		case LAYER.EV_FILTER_BACK: return 295.0f;
		// Narの処理チュートリアル
		case LAYER.N_FX_TUTORIAL: return 250.0f;
		}
		return 0.0f;
	}

	/// メインカメラのGameObjectを取得
	public static Camera getMainCamera()
	{
		// Searched again on every call and not cached. GameObject.Find sees only active objects,
		// and the result is null if the object has no Camera component.
		GameObject goCA = GameObject.Find( Global.MAIN_CAMERA_NAME );
		if( goCA != null ) {
			return goCA.GetComponent<Camera>();
		}
		return null;
	}

	/// UIルートのGameObjectを取得
	public static GameObject getUIRoot()
	{
		// Only a non-null cache skips the search. A failed search leaves null, so the next call
		// searches again.
		if ( m_uiroot_obj == null ) {
			m_uiroot_obj = GameObject.Find(UI_ROOT_NAME);
		}
		return m_uiroot_obj;
	}

	/// UIカメラを取得
	public static Camera getUICamera()
	{
		if ( m_ui_cam == null  ) {
			GameObject goUIRoot = getUIRoot();
			// transform.Find with a plain name checks only direct children, so the camera must sit
			// right under the UI root.
			Transform tCamera = ( goUIRoot != null ) ? goUIRoot.transform.Find( Global.UI_CAMERA_NAME ) : null;
			m_ui_cam = ( tCamera != null ) ? tCamera.GetComponent<Camera>() : null;
		}
		return m_ui_cam;
	}

	// Aspectを変換する必要があるか
	public static bool isConvUICamearaAspect()
	{
		// Aspect × 1000 is truncated: 4:3 gives 1333, 16:10 gives 1600 and 16:9 gives 1777, and
		// these need no conversion. The UI camera must exist, or reading aspect throws.
		int lw = (int)( getUICamera().aspect * 1000.0f );
		switch( lw ){
		case 1333: // 標準
		case 1600: // 標準AND
		case 1777: // NFP綺麗
			return false;
		}

		// スマホも標準との縦に合わせてるっぽい
		// アスペクト比を一度変換しているので、変換前のカメラサイズをだす
		return getConvUICamearaWidth() < getUICamera().pixelWidth;
	}

	// UICameraのAspect比を保ったままの時のワイドサイズを取得
	public static float getConvUICamearaWidth()
	{
		// 縦長さ
		float lh = getUICamera().pixelHeight;
		// 16:9より大きい場合は16:9の時の横長を返す
		return lh / 9.0f * 16.0f;
	}

	/// Anchorを取得
	public static GameObject getAnchor( ANCHOR a_anchor )
	{
		string lname = getAnchorName(a_anchor);
		if( !string.IsNullOrEmpty( lname ) ){
			Camera goUICamera = getUICamera();
			// Anchors are looked up as direct children of the UI camera's transform, not of the UI
			// root.
			Transform tAnchor = ( goUICamera != null ) ? goUICamera.transform.Find( lname ) : null;
			return ( tAnchor != null ) ? tAnchor.gameObject : null;
		}
		return null;
	}

	/// 逆引きアンカーを取得 どこで描かれていてもAnchorを参照できるマン
	public static GameObject getAnchorInverse( Transform a_transform, ANCHOR a_anchor )
	{
		string lname = getAnchorName(a_anchor);
		if( string.IsNullOrEmpty(lname) ) {
			return null;
		}
		if( a_transform == null ) {
			return null;
		}
		// The search starts at the parent, so the caller's siblings are checked first, then each
		// higher ancestor's children, and the nearest match wins. The loop stops at the topmost
		// ancestor, so that object's own children are never scanned.
		Transform t = a_transform.parent;
		if( t == null ) {
			return null;
		}

		while( t.parent != null ) {
			foreach( Transform tChild in t ) {
				if( tChild.name == lname ) {
					return tChild.gameObject;
				}
			}
			t = t.parent;
		}

		return null;
	}

	// キャラ名からGameObject位置の取得 (テスト用)
	public static Vector3 getCharaPosition( string a_id )
	{
		// Fixed x positions 150 apart for ids C1 to C5. Any other id, null or empty gives
		// Vector3.zero.
		if( !string.IsNullOrEmpty( a_id ) ){
			switch( a_id )
			{
			case "C1": return new Vector3( 0.0f, 0.0f, 0.0f);
			case "C2": return new Vector3( 150.0f, 0.0f, 0.0f );
			case "C3": return new Vector3( 300.0f, 0.0f, 0.0f );
			case "C4": return new Vector3( 450.0f, 0.0f, 0.0f );
			case "C5": return new Vector3( 600.0f, 0.0f, 0.0f );
			}
		}
		return Vector3.zero;
	}

	// unityスクリーン座標を3D座標に変換
	public static Vector3 convPosUnityScreenTo3D( Vector3 a )
	{
		Camera ca = Global.getUICamera();
		// The input's z is taken as the distance in front of the UI camera. With no UI camera, the
		// point is returned unchanged.
		return ( ca != null ) ? ca.ScreenToWorldPoint(a) : a;
	}

	// unityスクリーン座標をNGUIスクリーン座標(UnityのY座標が上で原点が左下(右手系)なのをNGUIの左上原点に変換する)
	public static Vector3 convPosUnityScreenToNGUIScreen( Vector3 a )
	{
		// Two steps: Unity screen to world through the UI camera, then world to the left-top
		// anchor's local space. This is the conversion _calcScreen uses to size the UI.
		return Global.convPos3DToRoot2DAnchor( Global.convPosUnityScreenTo3D(a) );
	}

	/// 3D座標系のベクトルをカメラからUnityのスクリーン座標系に変換する
	public static Vector3 convPos3DToUnityScreen( Camera a_cam, Vector3 a_position3d )
	{
		Camera ca = a_cam;
		if( ca == null ){
			// A null camera falls back to the main camera, not the UI camera.
			ca = getMainCamera();
		}
		return ( ca != null ) ? ca.WorldToScreenPoint(a_position3d) : a_position3d;
	}

	public static Vector3 convPos3DToNGUIScreen( Camera a_cam, Vector3 a_position3d )
	{
		// Unlike convPos3DToUnityScreen, a null camera here returns the point unchanged. Otherwise
		// a point seen by a_cam is projected to screen, then mapped through the UI camera into
		// anchor space, such as placing a label over a 3D object.
		return ( a_cam != null ) ? convPosUnityScreenToNGUIScreen( convPos3DToUnityScreen(a_cam, a_position3d) ) : a_position3d;
	}

	/// 3D座標系からルートアンカーまでのNGUIの座標を返す
	public static Vector3 convPos3DToRoot2DAnchor( Vector3 a_position3d, ANCHOR a_anchor=ANCHOR.LT )
	{
		GameObject goAnchor = getAnchor(a_anchor);
		// InverseTransformPoint includes the anchor's position, rotation and scale, so the result
		// is in the anchor's own units.
		return( goAnchor != null ) ? goAnchor.transform.InverseTransformPoint( a_position3d ) : a_position3d;
	}


	/// アンカー座標からの位置をunityの画面座標に変換
	public static Vector3 convNGUIScreenToUnityScreen( Vector3 a_nguipos, ANCHOR a_anchor=ANCHOR.LT )
	{
		GameObject goAnchor = getAnchor(a_anchor);

		if (goAnchor == null) {
			return a_nguipos;
		}

		// A temporary child with unit scale, placed at the anchor-local point, exposes that
		// point's world position, which is then projected through the UI camera.
		// GameObject.Destroy takes effect at the end of the frame, so the object lingers until
		// then.
		GameObject goTmp = new GameObject();
		goTmp.transform.parent = goAnchor.transform;
		goTmp.transform.localScale = Vector3.one;
		goTmp.transform.localPosition = a_nguipos;

		Vector3 ret = convPos3DToUnityScreen( getUICamera(), goTmp.transform.position );
		GameObject.Destroy( goTmp );
		return ret;
	}

	/// NGUIの描画座標からUIカメラが写しているUIの(0,0)から移した時の座標を計算する
	public static Vector3 convNGUIScreenToUIScreen(Vector3 a_pos)
	{
		Camera cam = getUICamera();
		if (cam == null) {
			return a_pos;
		}

		//画面座標に変換
		Vector3 pos = cam.WorldToViewportPoint(a_pos);

		//画面サイズを取得
		float window_width = UISCREEN_W;
		float window_height = UISCREEN_H;

		//ビューポートに倍率を掛けてUI.Image座標に変換
		pos.x *= window_width;
		pos.y *= window_height;

		//UI.Imageは左下原点、UIカメラは左上原点なので位置を調整
		pos.y = window_height-pos.y;
		return pos;
	}

	/// a_sizeのUI要素をNGUIの描画座標系に指定している時に修正でかかる分のベクトルを取得
	public static Vector3 calcUIScreenToInUIScreenRevise( Vector3 a_ui_scl_pos, Vector3 a_ui_size_cfg )
	{
		// Returns the shift that keeps the box from pos to pos+size inside 0..UISCREEN_W and
		// 0..UISCREEN_H; z is always 0. For example, with a width of 1136, x = 1000 and a size of
		// 200: the right edge 1200 overflows, so the result is -64.
		Vector3 size = Vector3.zero;

		//画面のサイズを取得
		float max_width = UISCREEN_W;
		float max_height = UISCREEN_H;

		float tmp_ui_pos_x = a_ui_scl_pos.x;
		float tmp_ui_pos_y = a_ui_scl_pos.y;

		//UI.Imageの右端、下端を取得
		float ui_pos_x_max = tmp_ui_pos_x + a_ui_size_cfg.x;
		float ui_pos_y_max = tmp_ui_pos_y + a_ui_size_cfg.y;

		//画面右端、下端を超えている場合の修正値
		if(ui_pos_x_max > max_width){
			size.x -= ui_pos_x_max - max_width;
		}
		if(ui_pos_y_max > max_height){
			size.y -= ui_pos_y_max - max_height;
		}

		//画面左端、上端を超えている場合の修正値
		if(tmp_ui_pos_x + size.x < 0){
			size.x = -tmp_ui_pos_x;
		}
		if(tmp_ui_pos_y + size.y < 0){
			size.y = -tmp_ui_pos_y;
		}
		return size;
	}

	/// a_sizeのUI要素をNGUIの描画座標系に指定している時の調整して作成できるベクトルを取得
	public static Vector3 convUIScreenToInUIScreen( Vector3 a_ui_scl_pos, Vector3 a_ui_size_cfg )
	{
		// 調整値だからUIの修正の値それをそのまま足しただけ
		a_ui_scl_pos += calcUIScreenToInUIScreenRevise( a_ui_scl_pos, a_ui_size_cfg );
		return a_ui_scl_pos;
	}

	/// 時間を文字列にして送る
	public static string convIntToTime( int a_time, bool a_day, bool a_hour, bool a_minute, bool a_second )
	{
		// a_time is in seconds. A unit takes the remainder (%) only when a smaller unit follows
		// it, so the largest chosen unit absorbs everything above it. With all four flags, 93784
		// gives "1 02:03:04". With only hour and minute, it gives "26:03". With day and second
		// only, it gives "1 7384", because D2 only pads to at least two digits.
		string str = string.Empty;
		int time = a_time;

		// 日
		if( a_day ){
			str += ( time / Global.DAY  ).ToString( "D" );
			if( a_hour || a_minute || a_second ) {
				str += " ";
				time %= Global.DAY;
			}
		}
		// 時
		if( a_hour ){
			str += ( time / Global.HOUR ).ToString( "D2" );
			if(a_minute || a_second ) {
				str += ":";
				time %= Global.HOUR;
			}
		}
		// 分
		if( a_minute ) {
			str += ( time / Global.MINUTE ).ToString( "D2" );
			if( a_second ) {
				str += ":";
				time %= Global.MINUTE;
			}
		}
		// 秒
		if( a_second ) {
			str += ( time / Global.SECOND ).ToString( "D2" );
		}
		return str;
	}

	/// 日時を文字列にして送る
	public static string convIntToDate( int a_date, bool a_year, bool a_month, bool a_hour, bool a_minute, bool a_second )
	{
		string str = string.Empty;
		// a_date is seconds since the Unix epoch, and the result stays in UTC with no local-time
		// conversion. a_month prints both month and day. For example, 0 with year, month, hour and
		// minute gives "1970/01/01 00:00".
		DateTime date = UnixTime.UnixEpoch;
		date = date.AddSeconds( a_date );

		// 年
		if( a_year ){
			str += date.Year.ToString( "D" );
			if( a_month ){
				// The year is joined to the month with "/". With no month but a time part
				// following, a space is used instead.
				str += "/";
			}else if( a_hour || a_minute || a_second ){
				str += " ";
			}
		}
		// 月日
		if( a_month ) {
			str += date.Month.ToString( "D2" );
			str += "/";
			str += date.Day.ToString( "D2" );
		    if( a_hour || a_minute || a_second ) {
		        str += " ";
		    }
		}
		// 時
		if( a_hour ) {
		    str += date.Hour.ToString( "D2" );
			if( a_minute || a_second ) {
				str += ":";
			}
		}
		// 分
		if( a_minute ) {
		    str += date.Minute.ToString( "D2" );
			if( a_second ) {
				str += ":";
			}
		}
		// 秒
		if( a_second ) {
		    str += date.Second.ToString( "D2" );
		}
		return str;
	}

	/// <summary>
	/// Splits at the first a_spl0 that lies outside a pair of a_spl1 quote characters, giving one
	/// or two parts with the quote characters kept. For example, "a,'b,c',d" with ',' and '\''
	/// gives ["a", "'b,c',d"]. With no split point, the result is the whole string, and "" gives
	/// [""].
	/// </summary>
	public static string[] bisectString ( string a_txt, char a_spl0, char a_spl1 )
	{
		List<string> l_str = new List<string>();

		bool l_flg = false;
		int l_spl_num = 0;
		char l_str_s;

		int i;
		for ( i = 0; i < a_txt.Length; i ++ ) {

			l_str_s = a_txt[ i ];

			if ( l_str_s == a_spl1 ) {
				// The quote toggle runs before the delimiter test, so every a_spl1 flips the
				// inside or outside state.
				l_flg = l_flg == false;
			}
			if ( l_flg == false && l_str_s == a_spl0 ) {
				l_str.Add( ( i == l_spl_num ) ? string.Empty : a_txt.Substring( l_spl_num, i - l_spl_num ) );
				l_spl_num = i + 1;
				break;
			}
		}

		l_str.Add( a_txt.Substring( l_spl_num ) );
		return l_str.ToArray();
	}

	/// <summary>
	/// Same scan as bisectString, but it splits at every unquoted delimiter. "a,'b,c',d" gives
	/// ["a", "'b,c'", "d"]. Adjacent or trailing delimiters produce empty strings, so "a," gives
	/// ["a", ""].
	/// </summary>
	public static string[] splitString ( string a_txt, char a_spl0, char a_spl1 )
	{
		List<string> l_str = new List<string>();

		bool l_flg = false;
		int l_spl_num = 0;
		char l_str_s;

		int i;
		for ( i = 0; i < a_txt.Length; i ++ ) {

			l_str_s = a_txt[ i ];

			if ( l_str_s == a_spl1 ) {
				l_flg = l_flg == false;
			}
			if ( l_flg == false && l_str_s == a_spl0 ) {
				l_str.Add( ( i == l_spl_num ) ? string.Empty : a_txt.Substring( l_spl_num, i - l_spl_num ) );
				l_spl_num = i + 1;
			}
		}

		l_str.Add( a_txt.Substring( l_spl_num ) );
		return l_str.ToArray();
	}

	public static string[] splitString( string strVal, char delim, string openTags, string closeTags )
	{
		// Open and close tags are paired by index, so their lengths must match; otherwise an empty
		// array is returned.
		if( openTags.Length != closeTags.Length ){
			return new string[0];
		}

		StringBuilder sb = new StringBuilder();
		List<string> ret = new List<string>();

		// One nesting depth per tag pair; the delimiter splits only where all depths sum to zero.
		int[] counts = new int[openTags.Length];
		for( int i = 0; i < counts.Length; i++ ){
			counts[i] = 0;
		}

		for( int j = 0; j < strVal.Length; j++ ){
			int openCount = 0;
			for( int i = 0; i < openTags.Length; i++ ){
				// Distinct open and close characters nest: each opener adds 1 and each closer
				// subtracts 1.
				if( openTags[i] != closeTags[i] ){
					if( strVal[j] == openTags[i] ){
						counts[i]++;
					}
					if( strVal[j] == closeTags[i] ){
						counts[i]--;
					}
				}else{
					// When a pair uses the same character for both, such as a quote, it acts as a
					// toggle between 0 and 1, since only one branch runs for each character.
					if( counts[i] == 0 ){
						if( strVal[j] == openTags[i] ){
							counts[i]++;
						}
					}else{
						if( strVal[j] == closeTags[i] ){
							counts[i]--;
						}
					}
				}
			}

			for( int i = 0; i < counts.Length; i++ ){
				openCount += counts[i];
			}

			// Depths are updated before this test, so tag characters themselves are always
			// appended. For example, "a,(b,c),d" with "(" and ")" gives ["a", "(b,c)", "d"].
			if( openCount == 0 && strVal[j] == delim ){
				ret.Add(sb.ToString());
				sb.Length = 0;
			}else{
				sb.Append(strVal[j]);
			}
		}

		// The last piece is always added, so an empty input gives [""] and a trailing delimiter
		// gives a final "".
		ret.Add(sb.ToString());
		return ret.ToArray();
	}

	// インボックスッコライダーが指定のスクリーン座標上で効力を持っているかを調べる
	public static bool checkInBoxColliderToNGUIScreen( BoxCollider a_colider, Vector3 a_screen_pt )
	{
		// NGUIスクリーンの左上原点から見たどのくらいの座標にいるか
		Vector3 pos = Global.convPos3DToRoot2DAnchor(a_colider.transform.position);

		// Half extents come straight from BoxCollider.size. The collider's center offset and the
		// transform's scale do not enter the test, and its bounds are inclusive.
		Vector3 size = a_colider.size * 0.5f;

		if(( pos.x - size.x <= a_screen_pt.x ) && ( a_screen_pt.x <= pos.x + size.x) &&
		   ( pos.y - size.y <= a_screen_pt.y ) && ( a_screen_pt.y <= pos.y + size.y) ) {
			return true;
		}
		return false;
	}

	public static uint convValuesToFlags( params object[] a_datas )
	{
		uint flags = 0;
		for( int i = 0; i < a_datas.Length; i++ ){
			// Each argument is unboxed to int, which accepts boxed ints and int-based enums; other
			// boxed types throw InvalidCastException. Arguments 0 and 3 give 1|8 = 9. An int shift
			// uses only the low 5 bits of the count, so 32 sets bit 0.
			flags |= (uint)( 1 << (int)a_datas[i] );
		}
		return flags;
	}

	public static void setFlags( ref uint flags, uint setFlags, uint setMask )
	{
		// Only bits inside setMask change. For example, flags 1010, setFlags 0101 and mask 0011
		// give 1000 after clearing, then 1001.
		flags &= ~setMask;
		flags |= setFlags & setMask;
	}

	public static bool bit_and( int a_0, int a_1 )
	{
		bool l_ans;
		// The shift count uses its low 5 bits, so a_1 = 33 tests bit 1.
		l_ans = ( ( a_0 & ( 1 << a_1) ) != 0 ) ? true : false;
		return l_ans;
	}

	public static bool bit_and_long( long a_0, int a_1 )
	{
		bool l_ans;
		// A long shift uses its low 6 bits, so bits 32 to 63 can be tested here.
		l_ans = ( ( a_0 & ( 1L << a_1 ) ) != 0 ) ? true : false;
		return l_ans;
	}

	// string -> short 型変換
	public static int parseShort( out short a_out, string a_str, short a_def = 0 )
	{
		// Returns 0 on success. On failure, including null or out-of-range text, it returns -1 and
		// sets a_out to the default; the other parse helpers follow the same pattern.
		if( short.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static short parseShort( string a_str, short a_def = 0 )
	{
		short a_out;
		// The status code is dropped, so a failed parse can't be told apart from text that really
		// holds the default value.
		parseShort( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> int 型変換
	public static int parseInt( out int a_out, string a_str, int a_def = 0 )
	{
		if( int.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static int parseInt( string a_str, int a_def = 0 )
	{
		int a_out;
		parseInt( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> uint 型変換
	public static int parseUInt( out uint a_out, string a_str, uint a_def = 0 )
	{
		if( uint.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static uint parseUInt( string a_str, uint a_def = 0 )
	{
		uint a_out;
		parseUInt( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> long 型変換
	public static int parseLong( out long a_out, string a_str, long a_def = 0 )
	{
		if( long.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static long parseLong( string a_str, long a_def = 0 )
	{
		long a_out;
		parseLong( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> float 型変換
	public static int parseFloat( out float a_out, string a_str, float a_def = 0.0f )
	{
		// float.TryParse and double.TryParse use the current culture, so "1.5" can fail where the
		// decimal separator is a comma.
		if( float.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static float parseFloat( string a_str, float a_def = 0.0f )
	{
		float a_out;
		parseFloat( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> double 型変換
	public static int parseDouble( out double a_out, string a_str, double a_def = 0.0 )
	{
		if( double.TryParse( a_str, out a_out )==false ){
			a_out = a_def;
			return -1;
		}
		return 0;
	}

	public static double parseDouble( string a_str, double a_def = 0.0 )
	{
		double a_out;
		parseDouble( out a_out, a_str, a_def );
		return a_out;
	}

	// string -> enum型変換 Enum.Parse は a_def いらないので独自でオーバーロード
	public static T parseEnum<T>( string a_str, T a_def = default(T) ) where T : struct, IConvertible
	{
		// Null or empty text returns a_def without calling the converter; any text the converter
		// rejects also returns a_def.
		if( string.IsNullOrEmpty(a_str) ) {
			return a_def;
		}

		T a_out;
		if( Detail.EnumConv<T>.TryParse( a_str, out a_out ) == true ) {
			return a_out;
		}
		return a_def;
	}

	// string -> enum型変換 Enum.Parse は a_def いらないので独自でオーバーロード
	public static int parseEnum2Int<T>( string a_str, int a_def = 0 ) where T : struct, IConvertible
	{
		if( string.IsNullOrEmpty(a_str) ) {
			return a_def;
		}

		T a_out;
		if( Detail.EnumConv<T>.TryParse( a_str, out a_out ) == true ) {
			// Boxing then unboxing to int works only for enums whose underlying type is int; any
			// other type throws InvalidCastException.
			return (int)(object)a_out;
		}
		return a_def;
	}

	/// Unix時刻操作
	public class UnixTime
	{
		/// <summary>
		/// Kind is Utc, so values built from it with AddSeconds are UTC as well.
		/// </summary>
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// DateTimeをUnix Timeに変換.
		public static long ToUnixTime(DateTime dt)
		{
			// UTCに変換しておく
			dt = dt.ToUniversalTime();
			// Unix EpochからUTCの指定日時引いて合計秒数を出してReturn
			return (long)(dt.Subtract(UnixEpoch).TotalSeconds);
		}

		/// Unix Timeを変換してDateTime型でReturn
		public static DateTime FromUnixTime(long seconds)
		{
			// The result is UTC, since UnixEpoch is; negative seconds give dates before 1970.
			return UnixEpoch.AddSeconds(seconds);
		}
	}

	///
	///  FS.Syncfs() を使用してください
	///
	[System.Obsolete("FS.Syncfs() を使用してください")]
	public static void WebGLSyncFS()
	{
		Dbg.Log( "Call WebGLSyncFS()" );
	}

	#region GAME_SETTING
	/// <summary>
	/// Passes straight through to Application.targetFrameRate; this class keeps no copy of it.
	/// </summary>
	public static int TARGET_FRAME_RATE { get { return Application.targetFrameRate; } set { Application.targetFrameRate = value; } }
	#endregion
}
