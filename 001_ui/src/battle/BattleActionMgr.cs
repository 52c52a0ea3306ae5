/*
 * Plays battle presentation: it keeps one handler object per ACTION_TYPE, loads action and
 * play-list definitions from text assets, caches them per tag, and starts, cancels, skips or ends
 * the handler that is running. Loading is asynchronous through FileLoader: GetPlayList parses a
 * play-list file, then fetches each named action through GetActionInfo, and only after all of them
 * report back does it store the list and invoke its callback. Every ChangeAction overload exits
 * the running handler, records the new type, hands the handler its data and end callback, then
 * calls Init. update drives that handler each frame until OnActionEnd or a cancel resets the type
 * to None. initialize must run before any playback because it builds the handler array through
 * Setting; clear and release drop the cache and the handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace battle {
//==========================================================================
/// <summary>
/// バトルの演出/カメラワークに関する一連を管理するクラス
/// 詳しくは、フォルダ内の各クラスを参照
/// </summary>
public class BattleActionMgr : TSingleton<BattleActionMgr>
{
	//==========================================================================
	/// <summary>
	/// 各パス
	/// </summary>
	public static readonly string ACTION_DIRECTORY_NAME = "text/Action";
	/// <summary>
	/// GetActionListName and GetPlayListName join these pieces, e.g. tag "pl_common" and name "atk"
	/// give "text/Action/pl_common/ActionList/atk" and "text/Action/pl_common/PlayList/atk".
	/// </summary>
	public static readonly string ACTIONLIST_DIRECTORY_NAME = "ActionList";
	public static readonly string PLAYLIST_DIRECTORY_NAME = "PlayList";
	/// <summary>
	/// テキストの拡張子
	/// </summary>
	public static readonly string FILE_TABLE_EXTENTION = ".txt";
	//==================================================
	// テキスト読み込み関連
	//==================================================
	/// <summary>
	/// 区切り文字
	/// </summary>
	public static readonly string TEXT_SEPARATE = ",";
	/// <summary>
	/// 全キャラの演出 TAG名
	/// </summary>
	public static readonly string common_action_tag = "pl_common";
	//==================================================
	// 演出情報
	//==================================================
	/// <summary>
	/// 演出コマンド
	/// </summary>
	public enum ACTION_COMMAND
	{
		/// <summary>
		/// The first comma-separated field of each action-file line is matched against these names
		/// by ConvertString2ActionCommand through string.CompareTo, so the text must match the enum
		/// name exactly.
		/// </summary>
		Genre = 0,
		Enemy,
		Player,
		Camera,
		CameraOmit,
		OmitSkip,
		CanSkip,
		NotOmitSkip,

		/// <summary>
		/// Result for any unrecognised command text; ConvertActionInfo then logs the line instead
		/// of applying it.
		/// </summary>
		None,
	}
	/// <summary>
	/// 演出カメラ ID
	/// </summary>
	public enum ACTION_CAMERA
	{
		All = 0,	// 全部
		Target,	// ターゲット　
		Player,	// プレイヤー モデル
		Animation,		// カメラアニメ
	};
	/// <summary>
	/// 演出担当 ID
	/// </summary>
	public enum ACTION_GENRE
	{
		//攻撃演出
		PlayerAll,
		/// <summary>
		/// Read from a Genre line; unrecognised text falls back to PlayerAll, which is also the
		/// value ActionInfo.clear sets.
		/// </summary>
		PlayerOne,
		//召喚
		EnemyOnly,
		//プレイリスト再生
		Movie,
	};
	//==================================================
	// 管理
	//==================================================
	/// <summary>
	/// 演出の状態
	/// </summary>
	public enum ACTION_TYPE
	{
		// アクション
		Info = 0,//情報
		PlayList,//プレイリスト
		CardSkill,//カード スキル
		Enemy,//敵
		Target,//カメラだけ
		Reaction,//リアクション
		Burst,//バースト
		Win,//勝利

		/// <summary>
		/// None is both the idle state that IsAction tests for and the length of m_actions, so any
		/// new type must be added before it.
		/// </summary>
		None,//なし
	};
	/// <summary>
	/// 演出初期化用データ
	/// </summary>
	[System.Serializable]
	public class ModelInfo
	{
		/// <summary>
		/// Filled from an Enemy or Player line of an action file; hide only becomes true when the
		/// file field is exactly "True".
		/// </summary>
		public bool				hide;				//非表示
		public string			anim;				//再生アニメーション
		public string			event_anim;			//イベントアニメーション
		public BattlePlacementManage.PLACEMENT_TYPE	placement;			//配置タイプ

		//--------------------------------------------------------------------------
		/// <summary>
		/// 構築
		/// </summary>
		public ModelInfo()
		{
			// Defaults mean a model that stays visible, plays no animation and uses Far placement
			// when no line overrides it.
			this.hide = false;
			this.anim = string.Empty;
			this.event_anim = string.Empty;
			this.placement = BattlePlacementManage.PLACEMENT_TYPE.Far;
		}
		/// <summary>
		/// Copies each field into a new object; ActionInfo.set relies on this so a copied
		/// ActionInfo does not share ModelInfo objects with its source.
		/// </summary>
		public ModelInfo(ModelInfo model_info)
		{
			this.hide = model_info.hide;
			this.anim = model_info.anim;
			this.event_anim = model_info.event_anim;
			this.placement = model_info.placement;
		}
	}
	/// <summary>
	/// 演出初期化用データリスト
	/// </summary>
	public class PlayActionInfo
	{
		/// <summary>
		/// One PlayActionInfo is held per tag in m_playactioninfo_table; play lists are keyed by
		/// PlayList.name and actions by ActionInfo.name, both the asset file name without its
		/// extension.
		/// </summary>
		public Dictionary<string, PlayList> playlist_table;
		public Dictionary<string, ActionInfo> actioninfo_table;

		/// <summary>
		/// 構築
		/// </summary>
		public PlayActionInfo()
		{
			playlist_table = new Dictionary<string, PlayList>();
			actioninfo_table = new Dictionary<string, ActionInfo>();
		}
		/// <summary>
		/// クリア
		/// </summary>
		public void Clear()
		{
			// Empties both tables but keeps the dictionaries, so the object can be reused for the
			// same tag.
			playlist_table.Clear();
			actioninfo_table.Clear();
		}
	}
	/// <summary>
	/// 演出情報
	/// </summary>
	[System.Serializable]
	public class ActionInfo
	{
		/// <summary>
		/// Taken from the file name when parsed, and used as the cache key by SetActionInfo.
		/// </summary>
		public string							name;				//演出名
		/// <summary>
		/// Stays null until SetActionTag runs when the info is cached.
		/// </summary>
		public string							action_tag;						// 演出タグ名
		public ACTION_GENRE						genre;				//演出担当
		public ModelInfo						enemy_info;			//敵	の演出データ
		/// <summary>
		/// clear refills this with exactly BATTLE5_USER_MAX entries, so Player lines and set can
		/// index it directly by player number.
		/// </summary>
		public List<ModelInfo>					player_infos = new List<ModelInfo>();		//プレイヤーの演出データ
		public BattleCameraManage.CameraInfo	camera_info;		//カメラの位置
		/// <summary>
		/// Used for the omit setup; clear gives it Settings2D defaults, which a CameraOmit line
		/// overwrites.
		/// </summary>
		public BattleCameraManage.CameraInfo	camera_omit_info;	//OMIT時のカメラの位置
		//--------------------------------------------------------------------------
		/// <summary>
		/// 構築
		/// </summary>
		public ActionInfo()
		{
			// Starts from the defaults built by clear, including a full player_infos list.
			this.clear();
		}
		//--------------------------------------------------------------------------
		public ActionInfo(string name)
		{
			this.clear();
			this.name = name;
		}
		//--------------------------------------------------------------------------
		public ActionInfo(ActionInfo action_info)
		{
			this.clear();
			this.set(action_info);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// クリア
		/// </summary>
		public void clear()
		{
			// Rebuilds every sub-object instead of resetting it in place, so objects handed out
			// earlier are not changed by a later clear.
			this.name = string.Empty;
			this.action_tag = null;
			this.genre = ACTION_GENRE.PlayerAll;
			this.enemy_info = new ModelInfo();
			this.player_infos.Clear();
			for(int ii = 0; ii < Const.BATTLE5_USER_MAX; ++ii) {
				this.player_infos.Add(new ModelInfo());
			}
			this.camera_info = new BattleCameraManage.CameraInfo();
			this.camera_omit_info = new BattleCameraManage.CameraInfo();
			// The omit camera starts from Settings2D while the normal camera keeps the CameraInfo
			// constructor defaults.
			this.camera_omit_info.Settings2D();
			this.omit_skip = false;
			this.can_skip = false;
			this.not_omit_skip = false;
        }

		//--------------------------------------------------------------------------
		/// <summary>
		/// 演出情報 設定
		/// </summary>
		/// <param name="action_info"></param>
		public void set(ActionInfo action_info)
		{
			// Gives this object its own copies of the model and camera data, while strings and
			// flags are assigned directly; the source must hold at least BATTLE5_USER_MAX player
			// entries.
			this.name = action_info.name;
			this.action_tag = action_info.action_tag;
			this.genre = action_info.genre;
			this.enemy_info = new ModelInfo(action_info.enemy_info);
			for(int ii = 0; ii < Const.BATTLE5_USER_MAX; ++ii) {
				this.player_infos[ii] = new ModelInfo(action_info.player_infos[ii]);
			}
			this.camera_info = new BattleCameraManage.CameraInfo(action_info.camera_info);
			this.camera_omit_info = new BattleCameraManage.CameraInfo(action_info.camera_omit_info);
			this.omit_skip = action_info.omit_skip;
			this.can_skip = action_info.can_skip;
			this.not_omit_skip = action_info.not_omit_skip;
		}

		//--------------------------------------------------------------------------
		/// <summary>
		/// ActionListのタグ名を登録
		/// </summary>
		/// <param name="tag_name"></param>
		public void SetActionTag(string tag_name)
		{
			// Prefixes non-empty camera animation names with the tag and an underscore, e.g. tag
			// "pl_common" and anim "atk01" become "pl_common_atk01"; each call adds another
			// prefix, and SetActionInfo makes this call on the info it caches.
			if(this.camera_info != null) {
				if(!string.IsNullOrEmpty(this.camera_info.anim)) {
					this.camera_info.anim = tag_name + "_" + this.camera_info.anim;
				}
				if(!string.IsNullOrEmpty(this.camera_info.event_anim)) {
					this.camera_info.event_anim = tag_name + "_" + this.camera_info.event_anim;
				}
			}
			this.action_tag = tag_name;
		}
		/// <summary>
		/// Set by an OmitSkip line with no arguments.
		/// </summary>
		public bool omit_skip;					// OMIT参加
		/// <summary>
		/// Set by a CanSkip line: any non-zero number gives true, and zero or text that does not
		/// parse gives false.
		/// </summary>
		public bool can_skip;					// 単体再生時に演出がキャンセルできるかどうか


		/// <summary>
		/// Set by a NotOmitSkip line with no arguments.
		/// </summary>
		public bool not_omit_skip;				// 複数再生時でも、キャンセルしない
	}
	//==================================================
	// 演出リスト情報
	//==================================================
	/// <summary>
	/// プレイリスト情報
	/// </summary>
	[System.Serializable]
	public class PlayList
	{
		/// <summary>
		/// The play-list file name without extension; SetPlayList caches the list under it.
		/// </summary>
		public string 					name;						//プレイリスト名
		/// <summary>
		/// Action names in file order, each loaded from the ActionList folder of the same tag.
		/// </summary>
		public List<string>				actioninfo_name_list = new List<string>();		//演出名リスト

		//--------------------------------------------------------------------------
		/// <summary>
		/// 構築
		/// </summary>
		public PlayList(string name)
		{
			this.clear();
			this.name = name;
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="play_list"></param>
		public PlayList(PlayList play_list)
		{
			// set clears the target and fills the list with AddRange, so the copy has its own list
			// holding the same name strings.
			this.set(play_list);
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// クリア
		/// </summary>
		public void clear()
		{
			this.name = string.Empty;
			this.actioninfo_name_list.Clear();
		}
		//--------------------------------------------------------------------------
		/// <summary>
		/// プレイリスト情報 設定
		/// </summary>
		/// <param name="play_list"></param>
		public void set(PlayList play_list)
		{
			// Clearing first makes set replace the existing contents instead of appending to them.
			this.clear();
			this.name = play_list.name;
			this.actioninfo_name_list.AddRange(play_list.actioninfo_name_list);
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 予約演出
	/// </summary>
	public class PreRegistActionInfo
	{
		/// <summary>
		/// Queued by preregistAction and taken first-in first-out by playPreRegistAction; None
		/// marks an entry that starts nothing.
		/// </summary>
		public ACTION_TYPE			action_type = ACTION_TYPE.None;		//演出タイプ
		//演出コマンドデータ
		public ResultCmdGroup		res_cmd_grp;
		//コールバック
		public Action				callback;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// フィールド
	/// </summary>
	Dictionary<string, PlayActionInfo>	m_playactioninfo_table = new Dictionary<string, PlayActionInfo>();
	/// <summary>
	/// Indexed by (int)ACTION_TYPE and filled by Setting; it is null before initialize and after
	/// clear or release, and every ChangeAction overload then only invokes its callback.
	/// </summary>
	BattleActionBase[]					m_actions;					//演出リスト
	/// <summary>
	/// Indexed by (int)BATTLE5_MEMBER_TYPE; a member type whose value is 12 or more is outside the
	/// array.
	/// </summary>
	string[]							m_actiontag_list = new string[12];
	/// <summary>
	/// Index of the running handler in m_actions; None while idle.
	/// </summary>
	ACTION_TYPE							m_action_type = ACTION_TYPE.None;		//演出の状態

	/// <summary>
	/// Set by GetSetPlayList and by the play-list ChangeAction overload, and cleared by
	/// OnPlayListEnd.
	/// </summary>
	PlayList							m_play_playlist;					//再生中のプレイリスト

	/// <summary>
	/// Created asynchronously in initialize, so it stays null until that load completes and the
	/// skip UI calls do nothing meanwhile.
	/// </summary>
	ui.common.TouchScreen				m_touch_screen;
	/// <summary>
	/// Entries are added at the end and removed from the front.
	/// </summary>
	List<PreRegistActionInfo>			m_preregist_list = new List<PreRegistActionInfo>();		//登録されている演出

	/// <summary>
	/// A run of compatible skills is counted across play lists: m_continuous_count increases on
	/// each OnPlayListEnd until it passes m_continuous_count_max, which ends the run.
	/// </summary>
	bool								m_continuous;						// スキルが連続で再生されるかのフラグ
	bool								m_played_playlist = false;		// 連続再生であっても、一回はプレイリスト再生が行われたか
	int									m_continuous_count_max;				// スキルが連続で再生されるときの、最大数
	int									m_continuous_count;					// スキルが連続で再生されるとき、最大数までカウントする
	BATTLE5_MEMBER_TYPE					m_target_type;						// ターゲットタイプ
	BATTLE5_MEMBER_TYPE					m_target_type_support;				// サポートのターゲットタイプ
	string								m_tag_title;						// たいとる
	BATTLE5_MEMBER_TYPE					m_actor_type;						// 行動するメンバー
	string								m_movie_name = string.Empty;		// 再生するムービー
	bool								m_is_call_omit;						// OMIT中か
	bool								m_event_skip_mode;					// スキップ中か

	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public bool isContinuousPlat {
		// Read-only from outside; only SetContinuousPlay changes it.
		get { return m_continuous; }
		private set { m_continuous = value; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public bool isPlayedPlaylist {
		// Reset to false by clear and at every OnPlayListEnd.
		get { return m_played_playlist; }
		set { m_played_playlist = value; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public int ContinuousCountMax {
		get { return m_continuous_count_max; }
		private set { m_continuous_count_max = value; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public int ContinuousCount {
		get { return m_continuous_count; }
		private set { m_continuous_count = value; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public bool IsContinuousPlayAction {
		// False for the first play list of a run because the count starts at 0; e.g. after
		// SetContinuousPlay(3) it turns true once the first OnPlayListEnd raises the count to 1.
		get { return m_continuous && 0 < m_continuous_count; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public BATTLE5_MEMBER_TYPE TargetType {
		set { m_target_type = value; }
		get { return m_target_type; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public BATTLE5_MEMBER_TYPE TargetTypeSupport {
		set { m_target_type_support = value; }
		get { return m_target_type_support; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// Member acting in the skill or enemy action being played (set by those actions).
	/// </summary>
	public BATTLE5_MEMBER_TYPE ActorType {
		set { m_actor_type = value; }
		get { return m_actor_type; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// Movie of the skill being played, empty when it has none.
	/// </summary>
	public string MovieName {
		set { m_movie_name = value; }
		get { return m_movie_name; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// True once OmitAction was called during the current play list; steps then use their omit
	/// setup. Cleared when the play list ends.
	/// </summary>
	public bool IsCallOmit {
		set { m_is_call_omit = value; }
		get { return m_is_call_omit; }
	}
	/// <summary>
	/// Read-only view of the same flag as IsCallOmit.
	/// </summary>
	public bool bOmit {
		get { return m_is_call_omit; }
	}
	// Number of OmitAction calls in the current play list; the omit end events act once it
	// passes omit_skill_req_max.
	int									m_omit_no;
	/// <summary>
	/// Raised by every OmitAction call, whether or not a handler is running, and reset to 0 by
	/// OnPlayListEnd.
	/// </summary>
	public int OmitNo {
		get { return m_omit_no; }
	}
	int									m_omit_skill_req_max = 0;
	/// <summary>
	/// Set from outside; nothing in this class resets it.
	/// </summary>
	public int omit_skill_req_max {
		set { m_omit_skill_req_max = value; }
		get { return m_omit_skill_req_max; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// True once a step was skipped during the current play list, so later skippable steps end at
	/// once. Cleared when the play list ends.
	/// </summary>
	public bool EventSkipMode {
		set { m_event_skip_mode = value; }
		get { return m_event_skip_mode; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public string ActionPlayListName {
		// Empty when no play list is recorded, including after OnPlayListEnd.
		get {
			if(m_play_playlist != null) {
				return m_play_playlist.name;
			} else {
				return string.Empty;
			}
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクセサ
	/// </summary>
	public string TagTitle {
		get { return m_tag_title; }
		set { m_tag_title = value; }
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>成功したらTrueを返す</returns>
	public bool initialize()
	{
		// クリア
		this.clear();

		// 連続再生停止
		SetContinuousPlay(1);

		// clear has just set m_actions to null, so the array of eight slots is always rebuilt here
		// and Setting fills it with new handlers.
		if(m_actions == null) {
			m_actions = new BattleActionBase[(int)ACTION_TYPE.None];
			for(int ii = 0; ii < (int)ACTION_TYPE.None; ++ii) {
				m_actions[ii] = null;
			}
		}

		// The load finishes later, so the callback destroys any touch screen that appeared in the
		// meantime to keep only one, and leaves touch disabled until ShowSkipUI opens it.
		if(m_touch_screen == null) {
			UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N_FX_TOP, game_object => {
				if(game_object == null) {
					return;
				}
				if(m_touch_screen != null) {
					UnityEngine.Object.Destroy(m_touch_screen.gameObject);
				}
				m_touch_screen = game_object.GetComponent<ui.common.TouchScreen>();
				m_touch_screen.isTouchEnable = false;
			});
		}

		// バトル　アクション　設定
		this.Setting();

		// Always true; a failed touch-screen load only leaves the skip UI inactive.
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 破棄
	/// </summary>
	public void release()
	{
		// The touch screen is destroyed before the handlers are dropped, and the running handler
		// is cancelled so it is not left mid-play.
		if(m_touch_screen != null) {
			UnityEngine.MonoBehaviour.Destroy(m_touch_screen.gameObject);
			m_touch_screen = null;
		}

		if(m_actions != null) {
			this.CancelAction();
			m_actions = null;
		}
		this.clear();

		// Deletes the singleton, so the next instance access works on a fresh object that needs
		// initialize again.
		TSingleton<BattleActionMgr>.delete();
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// クリア
	/// </summary>
	public void clear()
	{
		// Drops the loaded-file cache, so later lookups read the files again, and nulls the
		// handlers until initialize rebuilds them; the reservation queue, tag list and omit state
		// are left as they are.
		this.TargetType = BATTLE5_MEMBER_TYPE.NONE;
		this.TargetTypeSupport = BATTLE5_MEMBER_TYPE.NONE;
		m_playactioninfo_table.Clear();
		m_actions			= null;
		m_action_type		= ACTION_TYPE.None;
		m_play_playlist		= null;
		this.TagTitle		= string.Empty;

		m_continuous = false;		// 連続再生を止める
		m_played_playlist = false;		// 演出の有無信号もクリア
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	public void update()
	{
		// Nothing to drive before initialize or after release.
		if(m_actions == null) {
			return;
		}
		// Only the handler for the current type is updated; all the others stay idle.
		if(this.IsAction() == true) {
			BattleActionBase action = m_actions[(int)m_action_type];
			if(action != null) {
				action.Update();
			}
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// プレイリスト再生予約
	/// </summary>
	public void preregistAction(ACTION_TYPE action_type, ResultCmdGroup res_cmd_grp, Action callback)
	{
		// 予約
		PreRegistActionInfo info = new PreRegistActionInfo();
		// The group is rebuilt with the same name and command list, so later edits to the caller's
		// list do not change the queue; the command objects themselves are shared, and res_cmd_grp
		// must not be null.
		info.action_type = action_type;
		info.res_cmd_grp = new ResultCmdGroup();

		info.res_cmd_grp.name = res_cmd_grp.name;
		for(int ii = 0; ii < res_cmd_grp.res_cmd_list.Count; ++ii) {
			info.res_cmd_grp.res_cmd_list.Add(res_cmd_grp.res_cmd_list[ii]);
		}

		info.callback = callback;
		m_preregist_list.Add(info);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 予約再生
	/// </summary>
	public bool playPreRegistAction()
	{
		// 予約なし
		if(m_preregist_list.Count <= 0) {
			// False means the queue was empty and nothing happened.
			return false;
		}

		// 予約再生中
		PreRegistActionInfo info = m_preregist_list[0];
		// The entry leaves the queue before it is played, so a callback that queues more work
		// cannot see it again.
		m_preregist_list.RemoveAt(0);

		// 再生
		switch(info.action_type) {
			// Info and PlayList need a name lookup and are not started from the queue; the entry
			// is still consumed and its callback is not invoked.
			case ACTION_TYPE.Info:		// 情報の再生には名前検索が必要
				break;

			case ACTION_TYPE.PlayList:	// プレイリストの再生には名前検索が必要
				break;

			case ACTION_TYPE.CardSkill:
			case ACTION_TYPE.Enemy:
			case ACTION_TYPE.Reaction:	// リアクション
			case ACTION_TYPE.Burst:	// バースト
				//再生
				this.ChangeAction(info.action_type, info.callback, info.res_cmd_grp);
				break;

			case ACTION_TYPE.Target:
			case ACTION_TYPE.Win:
			case ACTION_TYPE.None:
				break;
		}
		// True whenever an entry was dequeued, even if its type started nothing.
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出のキャンセル
	/// </summary>
	public void CancelAction()
	{
		// The type becomes None even when no handler ran, so update stops at once.
		if(m_actions != null && this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Cancel();
		}
		m_action_type = ACTION_TYPE.None;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出中、OMIT対象の演出を強制再生
	/// </summary>
	public void OmitAction()
	{
		// The flag and counter change before the handler is told, so a handler can read IsCallOmit
		// and OmitNo inside Omit.
		m_is_call_omit = true;
		++m_omit_no;
		if(m_actions != null && this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Omit();
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出中のスキップ
	/// </summary>
	public void SkipAction()
	{
		// 演出スキップ
		if(m_actions != null && this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			// Unlike CancelAction and ForceExitAction, this leaves m_action_type unchanged and
			// lets the handler decide how it ends.
			m_actions[(int)m_action_type].Skip();
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出中の強制的な終了
	/// </summary>
	/// <remarks>
	/// OnActionEndを待たずに終わらせるため、どこからでも呼ぶともしかしたらバグが発生する
	/// </remarks>
	public void ForceExitAction()
	{
		// 演出終了
		if(m_actions != null && this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			// The type is reset here without waiting for OnActionEnd, so the end callback path of
			// the handler is bypassed.
			m_actions[(int)m_action_type].ForceExit();
		}
		m_action_type = ACTION_TYPE.None;
	}
	//==========================================================================
	// 演出設定
	//--------------------------------------------------------------------------
	/// <summary>
	/// 各演出クラス設定
	/// </summary>
	public bool Setting()
	{
		// アクション　情報設定
		this.AddAction(ACTION_TYPE.Info,			new BattleActionInfo());
		// アクション　プレイリスト設定
		this.AddAction(ACTION_TYPE.PlayList,		new BattleActionList());
		// アクション　カードスキル設定
		this.AddAction(ACTION_TYPE.CardSkill,		new BattleActionCardSkill());
		// アクション　敵設定
		this.AddAction(ACTION_TYPE.Enemy,			new BattleActionEnemy());
		// アクション　ターゲット設定
		this.AddAction(ACTION_TYPE.Target,			new BattleActionTarget());
		// アクション　リアクション設定
		this.AddAction(ACTION_TYPE.Reaction,		new BattleActionReaction());
		// アクション　バースト設定
		this.AddAction(ACTION_TYPE.Burst,			new BattleActionBurst());
		// アクション　ウィン設定
		this.AddAction(ACTION_TYPE.Win,				new BattleActionWin());

		// AddAction refuses when m_actions is null, so calling Setting before initialize registers
		// no handler and still returns true.
		return true;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 読み込んだ演出情報の破棄
	/// </summary>
	/// <param name="tag"></param>
	public void ReleaseAction(string tag)
	{
		// The next GetActionInfo or GetPlayList for this tag loads from file again.
		if(m_playactioninfo_table.ContainsKey(tag)) {
			m_playactioninfo_table.Remove(tag);
		}
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出情報取得
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="actioninfo_name"></param>
	/// <param name="callback"></param>
	public void GetActionInfo(string tag, string actioninfo_name, Action<ActionInfo> callback)
	{
		// Without a callback there is nobody to receive the result, so nothing is loaded.
		if(callback == null) {
			return;
		}
		
		//----------
		//読み込み処理
		PlayActionInfo	playact_info	= null;
		// load_flag stays true only when both the tag entry and the named action are cached.
		bool			load_flag		= true;
		if(!m_playactioninfo_table.ContainsKey(tag)) {
			load_flag		= false;
			playact_info	= new PlayActionInfo();
			// The tag entry must exist before loading, because SetActionInfo stores nothing for a
			// tag it does not know.
			m_playactioninfo_table.Add(tag, playact_info);
		}else {
			playact_info = m_playactioninfo_table[tag];
			if(!playact_info.actioninfo_table.ContainsKey(actioninfo_name)) {
				load_flag = false;
			}
		}
		//----------
		if(load_flag == true) {
			//----------
			//再生可能
			ActionInfo actioninfo = playact_info.actioninfo_table[actioninfo_name];
			// camera_info is always set by ActionInfo.clear, so a cached hit waits for
			// ReadyChangeCamera before the callback sees the info.
			if(actioninfo.camera_info != null) {
				// カメラ設定
				BattleCameraManage.instance.ReadyChangeCamera(actioninfo.camera_info, ()=>{
					callback.Invoke(actioninfo);
				});
			} else {
				callback.Invoke(actioninfo);
			}
		} else {
			//----------
			//再生不可能
			string path = BattleActionMgr.GetActionListName(tag, actioninfo_name);
			// 演出データ ファイル読み込み
			ServiceLocator<FileLoader>.instance.loadAsync(path, (name, asset) => {
				// A missing asset reports null, so callers of this method have to handle a null
				// ActionInfo.
				if(asset == null) {
					callback.Invoke(null);
					return;
				}

				TextAsset text_asset = asset as TextAsset;

				// テキスト解析
				string filename = Path.GetFileNameWithoutExtension(text_asset.name);
				List<string> log = new List<string>();
				// Unrecognised lines are collected in log while every recognised one is applied to
				// the new info.
				ActionInfo actioninfo = BattleActionMgr.ConvertActionInfo(filename, text_asset.text, ref log);
				if(actioninfo != null) {
					// Caching also applies SetActionTag, so the info passed to the callback
					// already has tag-prefixed camera animation names.
					SetActionInfo(tag, actioninfo);

					if(actioninfo.camera_info != null) {
						// カメラ設定
						BattleCameraManage.instance.ReadyChangeCamera(actioninfo.camera_info, ()=>{
							callback.Invoke(actioninfo);
						});
					} else {
						callback.Invoke(actioninfo);
					}
				} else {
					// Here actioninfo is null, so a failed parse reaches the callback as null,
					// like a missing asset.
					callback.Invoke(actioninfo);
				}
			}, null, 0, false);
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// プレイリスト情報取得
	/// </summary>
	/// <param name="name"></param>
	public void GetPlayList(string tag, string playlist_name, Action<PlayList> callback)
	{
		// Without a callback nothing is loaded.
		if(callback == null) {
			return;
		}
		bool ret = true;
		// An empty tag or name logs a warning and returns without invoking the callback.
		if(tag == null || tag == string.Empty) {
			Dbg.LogWarning("GetPlayList: \"tag\" is null.");
			return;
		}
		if(playlist_name == null || playlist_name == string.Empty) {
			Dbg.LogWarning("GetPlayList: \"playlist_name\" is null.");
			return;
		}

		//キーが存在しなかったら作ってちゅ
		if(!m_playactioninfo_table.ContainsKey(tag)) {
			ret = false;
			m_playactioninfo_table.Add(tag, new PlayActionInfo());
		}else if(!m_playactioninfo_table[tag].playlist_table.ContainsKey(playlist_name)){
			ret = false;
		}

		// A cached list is returned synchronously, without the camera wait that GetActionInfo
		// does.
		if(ret) {
			//キーが存在した場合はそのまま返す
			callback.Invoke(m_playactioninfo_table[tag].playlist_table[playlist_name]);
		} else {

			string path = BattleActionMgr.GetPlayListName(tag, playlist_name);
			// 演出データ ファイル読み込み
			ServiceLocator<FileLoader>.instance.loadAsync(path, (name, asset) => {
				if(asset == null) {
					callback.Invoke(null);
					return;
				}

				TextAsset text_asset = asset as TextAsset;

				// テキスト解析
				string filename = Path.GetFileNameWithoutExtension(text_asset.name);
				// Parsing only splits lines; the action files are not read until the loop below.
				PlayList playlist = BattleActionMgr.ConvertPlayList(filename, text_asset.text);
				if(playlist != null) {
					// An empty playlist starts no loads, so it is stored and returned at once.
					int load_count = playlist.actioninfo_name_list.Count;
					if(load_count == 0) {
						SetPlayList(tag, playlist);
						callback.Invoke(playlist);
					}
					// load_count drops on every completion, null results included, so the callback
					// fires once, after the last action returns; e.g. three names give 3, 2, 1, 0,
					// and only the 0 call stores and returns the list.
					for(int ii = 0; ii < playlist.actioninfo_name_list.Count; ++ii) {
						GetActionInfo(tag, playlist.actioninfo_name_list[ii], (act_info_) => {
							//最終読み込み時
						--load_count;
							if(0 < load_count) {
								return;
							}
							// The list is cached only after all its actions were requested, so a
							// cache hit never triggers their loading again.
							SetPlayList(tag, playlist);
							callback.Invoke(playlist);
						});
					}
				} else {
					// A failed parse reports null, like a missing asset.
					callback.Invoke(playlist);
				}
			}, null, 0, false);
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// プレイリスト情報取得
	/// </summary>
	/// <param name="name"></param>
	public void GetSetPlayList(string tag, string playlist_name, Action<PlayList> callback)
	{
		if(callback == null) {
			return;
		}

		// The result is recorded as the playing list even when it is null, which also clears
		// ActionPlayListName.
		this.GetPlayList(tag, playlist_name, (playlist) => {
			m_play_playlist = playlist;
			callback.Invoke(playlist);
		});
	}
	//==========================================================================
	// 演出
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクション情報変更(ライブラリ名を使用)
	/// </summary>
	public void ChangeActionInfo(string tag, string actioninfo_name, Action callback, Action<bool> ret_callback)
	{
		// Loads or finds the action, then starts the Info handler with it; ret_callback gets false
		// when the info is null or could not be started.
		this.GetActionInfo(
			tag,
			actioninfo_name,
			(actioninfo) =>
			{
				// Only ret_callback is told here; callback, the end callback, is not invoked for a
				// missing action.
				if(actioninfo == null) {
					if(ret_callback != null) {
						ret_callback(false);
					}
					return;
				}

				// ChangeAction invokes callback itself when it cannot start, so it is not called
				// again here.
				bool ret = this.ChangeAction(ACTION_TYPE.Info, callback, actioninfo);
				if(ret_callback != null) {
					ret_callback(ret);
				}
			}
		);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクション情報変更
	/// </summary>
	public bool ChangeActionInfo(ActionInfo data, Action callback)
	{
		// A null data makes ChangeAction invoke callback at once and return false.
		return this.ChangeAction(ACTION_TYPE.Info, callback, data);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクション情報変更
	/// </summary>
	public bool ChangeActionInfoList(List<ActionInfo> list, Action callback)
	{
		// An empty or null list makes ChangeAction invoke callback at once and return false.
		return this.ChangeAction(ACTION_TYPE.PlayList, callback, list);
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// アクションのビヘイビアツリー追加
	/// </summary>
	public void ChangeActionPlayList(string tag, string playlist_name, Action callback, Action<bool> ret_callback)
	{
		// Both callbacks run with failure so that a caller waiting on either one is not left
		// hanging.
		if(string.IsNullOrEmpty(tag)) {
			Dbg.LogError("ChangeActionPlayList : tag is empty!");
			if(callback != null) {
				callback();
			}
			if(ret_callback != null) {
				ret_callback(false);
			}
			return;
		}
		// A null or empty play list is handled inside ChangeAction, which invokes callback and
		// returns false; an empty playlist_name makes GetPlayList return without calling back at
		// all.
		this.GetPlayList(
			tag,
			playlist_name,
			(playlist) =>
			{
				bool ret = this.ChangeAction(ACTION_TYPE.PlayList, callback, tag, playlist);
				if(ret_callback != null) {
					ret_callback(ret);
				}
			}
		);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクション ビヘイビアツリー追加
	/// </summary>
	/// <param name="play_list"></param>
	public bool ChangeActionPlayList(string tag, PlayList play_list, Action callback)
	{
		// Starts an already loaded list without any file lookup.
		return this.ChangeAction(ACTION_TYPE.PlayList, callback, tag, play_list);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// カメラの移動が終わるまで待つ動作
	/// </summary>
	/// <param name="callback"></param>
	public bool ChangeActionWait(BattleCameraManage.CameraInfo camera_info, Action callback)
	{
		// Runs the Target handler, which only moves the camera to camera_info and then ends.
		return this.ChangeAction(ACTION_TYPE.Target, callback, camera_info);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 全体用カメラのみを再生
	/// </summary>
	/// <param name="callback"></param>
	public bool ChangeActionAllCamera(Action callback)
	{
		// Whole-field camera attached to the root, with the CameraInfo default move time.
		BattleCameraManage.CameraInfo camera_info = new BattleCameraManage.CameraInfo();
		camera_info.type = BattleCameraManage.CAMERA_TYPE.All;
		camera_info.parent = CAMERA_PARENT.Root;
		return this.ChangeAction(ACTION_TYPE.Target, callback, camera_info);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// ターゲット用カメラのみを再生
	/// </summary>
	/// <param name="callback"></param>
	public bool ChangeActionTargetCamera(Action callback)
	{
		// Selection camera attached to the root, moving over 0.2 seconds.
		BattleCameraManage.CameraInfo camera_info = new BattleCameraManage.CameraInfo();
		camera_info.type = BattleCameraManage.CAMERA_TYPE.Select;
		camera_info.parent = CAMERA_PARENT.Root;
		camera_info.move_time = 0.2f;
		return this.ChangeAction(ACTION_TYPE.Target, callback, camera_info);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 勝利用
	/// </summary>
	/// <param name="callback"></param>
	public bool ChangeActionWin(Action callback)
	{
		// The Win handler receives no data, only the end callback.
		return this.ChangeAction(ACTION_TYPE.Win, callback);
	}
	//==========================================================================
	// 設定
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクションリストにタグ名を登録
	/// </summary>
	/// <param name="member_type"></param>
	/// <param name="tag"></param>
	public void SetActionTag(BATTLE5_MEMBER_TYPE member_type, string tag)
	{
		// One tag per member slot; a later call for the same member replaces it.
		m_actiontag_list[(int)member_type] = tag;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクションリストに登録しているタグ名を検索
	/// </summary>
	/// <param name="member_type"></param>
	/// <returns></returns>
	public string GetActionTag(BATTLE5_MEMBER_TYPE member_type)
	{
		// Null for a member whose tag was never set.
		return m_actiontag_list[(int)member_type];
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 連続でスキルが再生されるかのフラグセット(戦闘開始から再生したスキルではセットしないこと)
	/// 連続再生されたプレイリストは1回目を演出有り、2回目以降を演出無に出来るようにした
	/// </summary>
	/// <param name="continuous_count"></param>
	public void SetContinuousPlay(int continuous_count)
	{
		// e.g. 3 gives max 2, count 0 and continuous on; 1, 0 or a negative value turns continuous
		// play off.
		m_continuous_count_max = continuous_count - 1;
		m_continuous_count = 0;	// 予約0
		m_continuous = ( 1 < continuous_count);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 連続でスキルが再生されるかのフラグセット(戦闘開始から再生したスキルではセットしないこと)
	/// </summary>
	/// <param name="skill_index_list"></param>
	public void SetContinuousPlay(ref List<int> skill_index_list)
	{
		// A run already in progress is not recounted until OnPlayListEnd ends it.
		if(m_continuous == true) {
			return;
		}
		// An empty list leaves the state unchanged.
		if(skill_index_list.Count < 1) {
			return;
		}

		int count = 1;
		// The first skill fixes the kind that the rest are compared with; if its data is missing,
		// the state stays unchanged.
		SkillCsvData skill_data = TSingleton<SkillDataContainer>.instance.getSkillCsvData(skill_index_list[0]);
		if(skill_data == null){ return; }
		SKILL_KIND	kind = skill_data.kind;
		// The run grows while each following skill suits the first kind and stops at the first one
		// that does not or has no data; e.g. ATTACK, SORCERY, JAMMING, SUPPORT gives a count of 3.
		for(int ii = 1; ii < skill_index_list.Count; ++ii) {
			skill_data = TSingleton<SkillDataContainer>.instance.getSkillCsvData(skill_index_list[ii]);
			if(skill_data == null){ break; }

			bool		ret			= false;
			switch(kind) {
				// SUPPORT and DEFENSE accept only each other, so a RECOVERY after them ends the
				// run.
				case SKILL_KIND.SUPPORT:		// 全て再生させたい
				case SKILL_KIND.DEFENSE:
					switch(skill_data.kind) {
						case SKILL_KIND.SUPPORT:	// 全て再生させたい
						case SKILL_KIND.DEFENSE:
							ret = true;
							break;
					}
					break;
				// RECOVERY also accepts SUPPORT and DEFENSE after it, which is not true the other
				// way round.
				case SKILL_KIND.RECOVERY:		// 全て再生させたい
					switch(skill_data.kind) {
						case SKILL_KIND.RECOVERY:	// 全て再生させたい
						case SKILL_KIND.SUPPORT:
						case SKILL_KIND.DEFENSE:
							ret = true;
							break;
					}
					break;
				// JAMMING accepts only JAMMING, although ATTACK and SORCERY accept JAMMING after
				// them.
				case SKILL_KIND.JAMMING:		// 全て再生させたい
					switch(skill_data.kind) {
						case SKILL_KIND.JAMMING:	// 全て再生させたい
							ret = true;
							break;
					}
					break;
				case SKILL_KIND.ATTACK:		// 全て再生させたい
				case SKILL_KIND.SORCERY:
					switch(skill_data.kind) {
						case SKILL_KIND.ATTACK:	// 全て再生させたい
						case SKILL_KIND.SORCERY:
						case SKILL_KIND.JAMMING:
							ret = true;
							break;
					}
					break;
				// Any other kind continues only with skills of exactly the same kind.
				default:
					if(kind == skill_data.kind) {
						ret = true;
					}
					break;
			}
			if(ret) {
				// 連続再生させる
				++count;
			} else {
				// 終了
				break;
			}
		}
		// A count of 1, a single skill, turns continuous play off.
		this.SetContinuousPlay(count);
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出停止用ボタンを表示する
	/// </summary>
	public void ShowSkipUI()
	{
		// Nothing to show until the touch screen load in initialize has finished.
		if(m_touch_screen == null) {
			return;
		}
		// In an online battle only the host may show the skip button.
		if(TSingleton<BattleMgr>.instance != null && BattleDefs.isOnlineBattle()) {
			if(TSingleton<BattlesvMgr>.instance != null) {
				if(!TSingleton<BattlesvMgr>.instance.IsHostSelf()) {
					return;
				}
			}
		}

		// A tap skips the running step, tells the server in an online battle so other players skip
		// too, then hides the button.
		m_touch_screen.Callback = ()=>{
			this.SkipAction();

			if(TSingleton<BattleMgr>.instance != null && BattleDefs.isOnlineBattle()) {
				if(TSingleton<BattlesvMgr>.instance != null) {
					TSingleton<BattlesvMgr>.instance.SendAwakeSkip();
				}
			}

			m_touch_screen.close();
		};
		m_touch_screen.show();
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出停止ボタン消す
	/// </summary>
	public void HideSkipUI()
	{
		// Also called by OnPlayListEnd, so the button never outlives its play list.
		if(m_touch_screen == null) {
			return;
		}
		m_touch_screen.close();
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出中かどうかをチェックする
	/// </summary>
	/// <returns></returns>
	public bool IsAction()
	{
		// Every control call checks this before touching a handler.
		return (m_action_type != ACTION_TYPE.None);
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// イベント アクション終了
	/// </summary>
	public void OnActionEnd()
	{
		// Only resets the type; the handler itself is not called here.
		m_action_type = ACTION_TYPE.None;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// イベント プレイリスト終了
	/// </summary>
	public void OnPlayListEnd()
	{
		// プレイリストの再生終了
		m_play_playlist = null;
		// The title belongs to a single play list and is cleared with it.
		TagTitle = string.Empty;

		// 連続再生の回数をカウント
		if(m_continuous) {
			++m_continuous_count;
			if(m_continuous_count_max < m_continuous_count) {
				// 予約上限
				SetContinuousPlay(1);
			}
		}
		// Omit and skip state are per play list, so each list starts without them.
		m_played_playlist = false;
		m_is_call_omit = false;
		m_omit_no = 0;
		m_event_skip_mode = false;
		HideSkipUI();
	}
	//==========================================================================
	//
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の登録
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action"></param>
	/// <returns></returns>
	private bool AddAction(ACTION_TYPE action_type, BattleActionBase action)
	{
		// Refuses a null handler, the None slot, or a call before the array exists.
		if(action == null) {
			return false;
		}
		if(action_type == ACTION_TYPE.None) {
			return false;
		}
		if(m_actions == null) {
			return false;
		}
		m_actions[(int)action_type] = action;
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出情報データ設定
	/// </summary>
	/// <param name="actioninfo_name"></param>
	/// <param name="action_info"></param>
	private void SetActionInfo(string tag, ActionInfo action_info)
	{
		// Stores nothing without a tag or an info.
		if(string.IsNullOrEmpty(tag)) {
			return;
		}
		if(action_info == null) {
			return;
		}
		// Stores only into a tag entry that already exists, which GetActionInfo creates before
		// loading.
		if(m_playactioninfo_table.ContainsKey(tag)) {

			// The tag is applied only to infos that are actually cached.
			action_info.SetActionTag(tag);

			PlayActionInfo	playact_info = m_playactioninfo_table[tag];
			// An info with the same name replaces the cached one.
			if(!playact_info.actioninfo_table.ContainsKey(action_info.name)) {
				playact_info.actioninfo_table.Add(action_info.name, action_info);
			} else {
				playact_info.actioninfo_table[action_info.name] = action_info;
			}
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// プレイリスト情報設定
	/// </summary>
	/// <param name="playlist_name"></param>
	/// <param name="play_list"></param>
	private void SetPlayList(string tag, BattleActionMgr.PlayList play_list)
	{
		// Stores nothing without a tag or a list.
		if(string.IsNullOrEmpty(tag)) {
			return;
		}
		if(play_list == null) {
			return;
		}
		// As in SetActionInfo, only an existing tag entry receives the list; a list with the same
		// name replaces the cached one.
		if(m_playactioninfo_table.ContainsKey(tag)) {
			PlayActionInfo	playact_info = m_playactioninfo_table[tag];
			if(!playact_info.playlist_table.ContainsKey(play_list.name)) {
				playact_info.playlist_table.Add(play_list.name, play_list);
			} else {
				playact_info.playlist_table[play_list.name] = play_list;
			}
		}
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始
	/// </summary>
	/// <param name="action_type"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback)
	{
		// Without handlers the callback runs at once, so callers waiting on it carry on.
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		// The previous handler gets Exit before the type changes, so two handlers never run at
		// once.
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出の状態を格納する
		m_action_type = action_type;
		// The end callback is set before Init; the handler for action_type must have been
		// registered by Setting.
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action_info"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback, ActionInfo action_info)
	{
		// A null info is rejected before any handler is touched.
		if(action_info == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出の状態を格納する
		m_action_type = action_type;
		// Data, end callback and Init follow the same order in every overload.
		m_actions[(int)m_action_type].SetActionInfo(action_info);
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始 リスト再生
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action_info"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback, List<BattleActionMgr.ActionInfo> list)
	{
		// An empty list is rejected like a null one.
		if(list == null || list.Count <= 0) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出の状態を格納する
		m_action_type = action_type;
		m_actions[(int)m_action_type].SetActionInfoList(list);
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action_info"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback, string tag, PlayList play_list)
	{
		// An empty tag, or a list with no action names, fails the same way as a missing handler.
		if(string.IsNullOrEmpty(tag)) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(play_list == null || 0 >= play_list.actioninfo_name_list.Count) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出を再生した
		m_action_type = action_type;
		// The list is recorded so ActionPlayListName reports it until OnPlayListEnd.
		m_play_playlist = play_list;
		m_actions[(int)m_action_type].SetPlayList(tag, play_list);
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action_info"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback, BattleCameraManage.CameraInfo camera_info)
	{
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出の状態を格納する
		m_action_type = action_type;
		// A null camera_info is passed on as is; only m_actions is checked here.
		m_actions[(int)m_action_type].SetCameraInfo(camera_info);
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出の開始
	/// </summary>
	/// <param name="action_type"></param>
	/// <param name="action_info"></param>
	private bool ChangeAction(ACTION_TYPE action_type, Action callback, ResultCmdGroup res_grp)
	{
		if(m_actions == null) {
			if(callback != null) {
				callback();
			}
			return false;
		}
		if(this.IsAction() == true && m_actions[(int)m_action_type] != null) {
			m_actions[(int)m_action_type].Exit();
		}

		//演出の状態を格納する
		m_action_type = action_type;
		// The group queued by preregistAction reaches the handler here.
		m_actions[(int)m_action_type].SetResultCmdGroup(res_grp);
		m_actions[(int)m_action_type].SetEndCallback(callback);
		m_actions[(int)m_action_type].Init();
		return true;
	}

	//==========================================================================
	//
	#region action
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出コマンド文字列変換関数
	/// </summary>
	/// <param name="txt"></param>
	/// <returns></returns>
	public static ACTION_COMMAND ConvertString2ActionCommand(string txt)
	{
		// Tries every enum name in order; the text "None" itself also yields None.
		foreach(ACTION_COMMAND type in System.Enum.GetValues(typeof(ACTION_COMMAND))) {
			if(txt.CompareTo(type.ToString()) == 0) {
				return type;
			}
		}
		return ACTION_COMMAND.None;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// 演出対称文字列変換関数
	/// </summary>
	/// <param name="txt"></param>
	/// <returns></returns>
	public static ACTION_GENRE ConvertString2ActionGenre(string txt)
	{
		// Unrecognised text falls back to PlayerAll.
		foreach(ACTION_GENRE type in System.Enum.GetValues(typeof(ACTION_GENRE))) {
			if(txt.CompareTo(type.ToString()) == 0) {
				return type;
			}
		}
		return ACTION_GENRE.PlayerAll;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// テキストを演出データに変換する
	/// </summary>
	/// <param name="filename"></param>
	/// <param name="text"></param>
	/// <param name="log"></param>
	/// <returns></returns>
	public static ActionInfo ConvertActionInfo(string filename, string text, ref List<string> log)
	{
		// Returns null for a missing name or empty text, which GetActionInfo reports as a failed
		// load.
		if(string.IsNullOrEmpty(filename)) {
			return null;
		}
		if(string.IsNullOrEmpty(text)) {
			return null;
		}

		// テキスト解析
		char[] head_del = System.Environment.NewLine.ToCharArray();
		// Removing every carriage return first lets files with either line ending split cleanly,
		// and empty lines are dropped.
		string[] line_list = text.Replace("\r", string.Empty).Split(head_del, System.StringSplitOptions.RemoveEmptyEntries);
		// データ設定
		ActionInfo action_info = new ActionInfo(filename);
		// Later lines overwrite earlier ones, so a repeated command keeps its last values.
		foreach(string line in line_list) {
			// 解析
			string[] table = line.Split(TEXT_SEPARATE.ToCharArray());

			// コマンド無し
			if(table.Length < 1) {
				continue;
			}

			// ret stays true when a line was not applied, either as an unknown command or with too
			// few fields, and the line is then logged.
			bool ret = true;
			// コマンドに応じてデータを変更
			switch(ConvertString2ActionCommand(table[0])) {
				case ACTION_COMMAND.Genre:
					// Genre needs the genre name as a second field.
					if(1 < table.Length) {
						action_info.genre = BattleActionMgr.ConvertString2ActionGenre(table[1]);
						ret = false;
					}
					break;
				case ACTION_COMMAND.Enemy:
					// Enemy needs five fields: command, hide, anim, event anim, placement; a hide
					// field other than "True" leaves hide unchanged.
					if(4 < table.Length) {
						if(table[1].CompareTo("True") == 0) {
							action_info.enemy_info.hide = true;
						}
						action_info.enemy_info.anim = table[2];
						action_info.enemy_info.event_anim = table[3];
						action_info.enemy_info.placement = BattlePlacementManage.ConvertString2PlacementType(table[4]);
						ret = false;
					}
					break;
				case ACTION_COMMAND.Player:
					// Player needs six fields, the second being the player number, which parses to
					// 0 when it is not a number; a number of BATTLE5_USER_MAX or more is ignored,
					// though the line still counts as applied.
					if(5 < table.Length) {
						int player_num = Global.parseInt(table[1], 0);
						if(player_num < Const.BATTLE5_USER_MAX) {
							if(table[2].CompareTo("True") == 0) {
								action_info.player_infos[player_num].hide = true;
							}
							action_info.player_infos[player_num].anim = table[3];
							action_info.player_infos[player_num].event_anim = table[4];
							action_info.player_infos[player_num].placement = BattlePlacementManage.ConvertString2PlacementType(table[5]);
						}
						ret = false;
					}
					break;
				case ACTION_COMMAND.Camera:
					// Camera needs six fields; a move time that does not parse becomes 0.
					if(5 < table.Length) {
						action_info.camera_info.type = BattleCameraManage.ConvertString2CameraType(table[1]);
						action_info.camera_info.anim = table[2];
						action_info.camera_info.event_anim = table[3];
						action_info.camera_info.parent = BattleCameraManage.ConvertString2CameraParent(table[4]);
						action_info.camera_info.move_time = Global.parseFloat(table[5], 0f);
						ret = false;
					}
					break;
				case ACTION_COMMAND.CameraOmit:
					// Same layout as Camera, written into the omit camera.
					if(5 < table.Length) {
						action_info.camera_omit_info.type = BattleCameraManage.ConvertString2CameraType(table[1]);
						action_info.camera_omit_info.anim = table[2];
						action_info.camera_omit_info.event_anim = table[3];
						action_info.camera_omit_info.parent = BattleCameraManage.ConvertString2CameraParent(table[4]);
						action_info.camera_omit_info.move_time = Global.parseFloat(table[5], 0f);
						ret = false;
					}
					break;
				// Any extra fields on an OmitSkip line are ignored.
				case ACTION_COMMAND.OmitSkip:
					action_info.omit_skip = true;
					ret = false;
					break;
				case ACTION_COMMAND.CanSkip:
					// e.g. "CanSkip,1" gives true and "CanSkip,0" gives false.
					if(1 < table.Length) {
						action_info.can_skip = (Global.parseInt(table[1], 0) != 0 ? true: false);
						ret = false;
					}
					break;
				case ACTION_COMMAND.NotOmitSkip:
					action_info.not_omit_skip = true;
					ret = false;
					break;
				default:
					break;
			}
			// e.g. an unusable "Player,2,..." line is logged as "Player,2" so the player number
			// shows which entry failed.
			if(ret) {
				// 変換不可なコマンド

				// 特殊なもの
				// プレイヤー Playerなら末尾に　プレイヤー番号
				string text_log = string.Copy(table[0]);
				if(ConvertString2ActionCommand(text_log) == ACTION_COMMAND.Player && 1 < table.Length) {
					text_log += "," + table[1];
				}
				log.Add(text_log);
			}
		}

		// Returns an info even when every line was rejected; the rejects only show in log.
		return action_info;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// テキストをプレイリストに変換する
	/// </summary>
	/// <param name="filename"></param>
	/// <param name="text"></param>
	/// <returns></returns>
	public static PlayList ConvertPlayList(string filename, string text)
	{
		// Returns null for a missing name or empty text.
		if(string.IsNullOrEmpty(filename)) {
			return null;
		}
		if(string.IsNullOrEmpty(text)) {
			return null;
		}

		// テキスト解析
		char[] head_del = System.Environment.NewLine.ToCharArray();
		// Same line splitting as ConvertActionInfo.
		string[] line_list = text.Replace("\r", string.Empty).Split(head_del, System.StringSplitOptions.RemoveEmptyEntries);
		// データ設定
		PlayList play_list = new PlayList(filename);
		foreach(string line in line_list) {
			// コメントを除く
			if(line.StartsWith("#,")) {
				continue;
			}

			// 読み込み
			play_list.actioninfo_name_list.Add(line);
		}
		// A file holding only comments gives an empty list, which GetPlayList stores and returns
		// at once.
		return play_list;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// プレイリスト読み込みファイル名生成
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="playlist_name"></param>
	/// <returns></returns>
	public static string GetPlayListName(string tag, string playlist_name)
	{
		// No extension is added; the path is handed to FileLoader as built here.
		return ACTION_DIRECTORY_NAME + "/" + tag + "/" + PLAYLIST_DIRECTORY_NAME + "/" + playlist_name;
	}
	//--------------------------------------------------------------------------
	/// <summary>
	/// アクション読み込みファイル名生成
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="actioninfo_name"></param>
	/// <returns></returns>
	public static string GetActionListName(string tag, string actioninfo_name)
	{
		// Same layout as GetPlayListName, with the ActionList folder.
		return ACTION_DIRECTORY_NAME + "/" + tag + "/" + ACTIONLIST_DIRECTORY_NAME + "/" + actioninfo_name;
	}
	#endregion action
}//end of class BattleActionMgr
}//end of namespace battle        
