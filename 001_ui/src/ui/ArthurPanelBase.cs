/*
 * Drives one battle-party member's panel: portrait, name, job icons, HP bar, condition icons,
 * attribute emblem, host badge, the row of played cards and the row of held cards, and the
 * optional parameter and buddy sub-panels. Setup runs through release, which empties per-battle
 * state, and then initialize, which rebuilds it. After that, the battle flow pushes HP, buff, hold
 * and card changes through the set, update and notify methods, most of which read member data from
 * the battle parameter manager singleton. Each direct method loads a battle scriptor by short name
 * under the prefixes in m_head_path_list, fills it with shared and event-specific variables,
 * starts it and returns it, or returns null when loading fails. Face colour animations are queued
 * by HP changes and started on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;

namespace ui
{
namespace battle
{

// アーサーパネルの基本クラス
public class ArthurPanelBase : ui.common.GroupClone
{
	//定数
	protected static readonly string	SELECTCARD_PARTS_NAME			= "SelectCard";
	/// <summary>
	/// Name fragments that Awake searches for among the cloned parts. For the two card fragments,
	/// the text after the fragment is parsed as the array slot, so a part named HoldCard4 fills
	/// m_holdcards[4].
	/// </summary>
	protected static readonly string	HOLDCARD_PARTS_NAME				= "HoldCard";
	protected static readonly string	CONDICON_PARTS_NAME				= "CondIcon";
	protected static readonly string	PARAMPANEL_PARTS_NAME			= "ParamPanel";
	/// <summary>
	/// Clip names played on the Animation components of the panel, info and host objects; inout,
	/// show and setHost each start a clip only if it is not already playing.
	/// </summary>
	protected static readonly string	IN_ANIM_NAME					= "Cmn_Std_In01_00";
	protected static readonly string	OUT_ANIM_NAME					= "Cmn_Std_Out01_00";
	protected static readonly string	INFO_IN_ANIM_NAME				= "Party_ArthurInfo_In_00";
	protected static readonly string	INFO_OUT_ANIM_NAME				= "Party_ArthurInfo_Out_00";
	protected static readonly string	HOST_IN_ANIM_NAME				= "Party_ArthurHost_In_00";
	protected static readonly string	HOST_OUT_ANIM_NAME				= "Party_ArthurHost_Out_00";
	protected static readonly string	MSG_DISP_ANIM_NAME				= "Party_ArthurMsg_Disp_00";
	/// <summary>
	/// Colour clips shared by the face and panel colour objects: updateHPAnim queues 00 above a
	/// quarter HP, 01 at a quarter or below, and 02 when dead, and RoomIn plays 02 for CPU members.
	/// </summary>
	protected static readonly string	FACE_COLOR00_ANIM_NAME			= "Party_ArthurFace_Color_00";
	protected static readonly string	FACE_COLOR01_ANIM_NAME			= "Party_ArthurFace_Color_01";
	protected static readonly string	FACE_COLOR02_ANIM_NAME			= "Party_ArthurFace_Color_02";
	protected static readonly string	FACE_COLOR03_ANIM_NAME			= "Party_ArthurFace_Color_03";
	protected static readonly string	TARGET00_FX_NAME				= "ef_Btl_Target_03";
	/// <summary>
	/// Short scriptor names; _loadScriptor prefixes each one with every entry of m_head_path_list,
	/// so player_damage is looked up as script/battle/player_damage and script/player_damage.
	/// </summary>
	protected static readonly string	DIRECT_PLAYER_DAMAGECOUNT_FILE_PATH				= "player_damage";
	protected static readonly string	DIRECT_PLAYER_HEALCOUNT_FILE_PATH				= "player_heal";
	protected static readonly string	DIRECT_PLAYER_CARDPLAY_FILE_PATH				= "player_cardplay";
	protected static readonly string	DIRECT_PLAYER_GAMEOVER_FILE_PATH				= "player_gameover";
	protected static readonly string	DIRECT_PLAYER_CONTINUE_FILE_PATH				= "player_continue";
	protected static readonly string	DIRECT_PLAYER_CONTINUE_REVIVE_FILE_PATH			= "player_continuerevive";
	protected static readonly string	DIRECT_PLAYER_BUFF_FILE_PATH					= "player_buff";
	protected static readonly string	DIRECT_PLAYER_BUFF_RELEASE_FILE_PATH			= "player_buff_release";
	/// <summary>
	/// Filled with the buff number padded to three digits, e.g. buff value 7 gives
	/// player_buffeffect_count_007.
	/// </summary>
	protected static readonly string	DIRECT_PLAYER_BUFFEFFECT_COUNT_FILE_PATH_FMT	= "player_buffeffect_count_{0:d3}";
	protected static readonly string	DIRECT_PLAYER_BUFF_VALUEUP_FILE_PATH			= "player_buff_valueup";
	protected static readonly string	DIRECT_PLAYER_HPCUT_FILE_PATH					= "player_hpcut";
	protected static readonly string	DIRECT_PLAYER_HOLD_STORE_FILE_PATH				= "player_hold_store";
	protected static readonly string	DIRECT_PLAYER_HOLD_STORE_APPENDCARD_FILE_PATH	= "player_hold_store_appendcard";
	protected static readonly string	DIRECT_PLAYER_HOLD_RELEASE_FILE_PATH			= "player_hold_release";
	protected static readonly string	DIRECT_PLAYER_ACT_FILE_PATH						= "player_act";
	protected static readonly string	DIRECT_PLAYER_APPENDCARD_TURN_ADD_FILE_PATH		= "player_appendcard_turn_add";
	protected static readonly string	DIRECT_PLAYER_BURST_GAGE_ADD_FILE_PATH			= "player_burst_add";
	/// <summary>
	/// Variable names written into scriptors; setScriptorCommonValue sets the shared ones and each
	/// direct method adds its own.
	/// </summary>
	protected static readonly string	DIRECT_NAME_VALUE_NAME							= "name";
	protected static readonly string	DIRECT_MEMBER_TYPE_VALUE_NAME					= "member_type";
	protected static readonly string	DIRECT_ARTHUR_TYPE_NAME							= "arthur_type";
	protected static readonly string	DIRECT_COSTUME_ID_NAME							= "costume_id";
	protected static readonly string	DIRECT_CHAIN_NUM_VALUE_NAME						= "chain_num";
	protected static readonly string	DIRECT_TARGET_COUNT_VALUE_NAME					= "target_count";
	protected static readonly string	DIRECT_DAMAGE_VALUE_NAME						= "damage";
	protected static readonly string	DIRECT_HEAL_VALUE_NAME							= "heal";
	protected static readonly string	DIRECT_BUFF_VALUE_NAME							= "buff";
	protected static readonly string	DIRECT_BUFF_KIND_VALUE_NAME						= "buff_kind";
	/// <summary>
	/// Indexed per list entry with two digits, so the first released buff goes to
	/// skill_role_kind_buff00 and the second to skill_role_kind_buff01.
	/// </summary>
	protected static readonly string	DIRECT_SKILL_ROLL_KIND_BUFF_VALUE_NAME_FMT		= "skill_role_kind_buff{0:d2}";
	protected static readonly string	DIRECT_SKILL_ROLL_KIND_DEBUFF_VALUE_NAME_FMT	= "skill_role_kind_debuff{0:d2}";
	protected static readonly string	DIRECT_BUFF_FAILED_VALUE_NAME					= "buff_failed";
	protected static readonly string	DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME			= "buffeffect_rest_count";
	protected static readonly string	DIRECT_HP_VALUE_NAME							= "hp";
	protected static readonly string	DIRECT_ATTR_VALUE_NAME							= "attr";
	protected static readonly string	DIRECT_ATTR_RATE_VALUE_NAME						= "attr_rate";
	protected static readonly string	DIRECT_CRITICAL_VALUE_NAME						= "critical";
	protected static readonly string	DIRECT_PHYSICS_VALUE_NAME						= "physics";
	protected static readonly string	DIRECT_DAMAGE_TYPE_VALUE_NAME					= "damage_type";
	protected static readonly string	DIRECT_CARD_TYPE_VALUE_NAME						= "card_type";
	protected static readonly string	DIRECT_SPHR_SLOT_VALUE_NAME						= "sphr_slot";
	protected static readonly string	DIRECT_SKILL_ID_VALUE_NAME						= "skill_id";
	protected static readonly string	DIRECT_SKILL_LV_VALUE_NAME						= "skill_lv";
	protected static readonly string	DIRECT_POWER_VALUE_NAME							= "power";
	protected static readonly string	DIRECT_HOLD_TURN_VALUE_NAME						= "hold_turn";
	protected static readonly string	DIRECT_CARD_ICON_VALUE_NAME						= "card_icon";
	protected static readonly string	DIRECT_HOLD_BTN_VALUE_NAME						= "hold_btn";
	protected static readonly string	DIRECT_TARGET_NAME_VALUE_NAME					= "target_name";
	protected static readonly string	DIRECT_IS_VOICE_VALUE_NAME						= "is_voice";
	protected static readonly string	DIRECT_IS_REVIVE_VALUE_NAME						= "is_revive";
	protected static readonly string	DIRECT_IS_SELF_VALUE_NAME						= "is_self";
	protected static readonly string	DIRECT_IS_DISPMSG_VALUE_NAME					= "is_dispmsg";
	protected static readonly string	DIRECT_LINK_NUM_VALUE_NAME						= "link_num";
	protected static readonly string	DIRECT_PLAYER_PANEL_VALUE_NAME					= "player_panel";
	protected static readonly string	DIRECT_PLAYER_FACE_VALUE_NAME					= "player_face";
	protected static readonly string	DIRECT_IS_TEAMRACE_VALUE_NAME					= "is_teamrace";
	protected static readonly string	DIRECT_IS_HOLD_STORE_VALUE_NAME					= "is_hold_store";
	protected static readonly string	DIRECT_HOLD_LIMIT_NUM_VALUE_NAME				= "hold_limit_num";
	protected static readonly string	DIRECT_IS_BURST_SKILL_VALUE_NAME				= "is_burst_skill";
	
	//インスペクタ上設定用変数
	[SerializeField] protected GameObject					m_panel_obj;
	[SerializeField] protected ArthurImage					m_arthur_img;
	[SerializeField] protected UILabel						m_arthur_name_lbl;
	[SerializeField] protected UISprite						m_arthur_type_icon;
	[SerializeField] protected UISprite						m_arthur_type_buddy_icon;
	[SerializeField] protected BarBase						m_hp_bar;
	[SerializeField] protected GameObject					m_info_obj;
	[SerializeField] protected GameObject					m_host_obj;
	[SerializeField] protected GameObject					m_msg_obj;
	[SerializeField] protected UILabel						m_msg_lbl;
	[SerializeField] protected UISprite						m_msg_balloon;
	[SerializeField] protected UISprite						m_panel_base;
	[SerializeField] protected UISprite						m_face_frame;
	[SerializeField] protected UISprite						m_hp_bar_sprite;
	[SerializeField] protected UISprite						m_hp_base_sprite;
	[SerializeField] protected UISprite						m_hp_frame_sprite;
	[SerializeField] protected GameObject					m_link_num_obj;
	[SerializeField] protected Transform					m_link_player_info;
	[SerializeField] protected Transform					m_link_member_info;
	[SerializeField] protected GameObject					m_attr_obj;
	[SerializeField] protected GameObject					m_face_anm_color_obj;
	[SerializeField] protected GameObject					m_panel_anm_color_obj;
	[SerializeField] protected ChatPlay						m_chat;
	[SerializeField] protected SWITCHHOLDBTN_GROUP			m_switchholdbtn_grp;
	[SerializeField] protected GameObject					m_selectcards_obj;
	[SerializeField] protected GameObject					m_holdcards_obj;
	[SerializeField] protected UISprite						m_mute_sprite;
	[SerializeField] protected PLAYLOG_GROUP				m_playlog_grp;
	/// <summary>
	/// Optional component on the same object, fetched in Awake; every use checks it for null, so
	/// panels without buddy display simply skip burst gauge and job icon updates.
	/// </summary>
	protected ArthurPanelBuddyGroup							m_buddy_group;
	/// <summary>
	/// Set true only at the end of the main initialize; release does not clear it.
	/// </summary>
	protected bool											m_is_initialized;
	protected BATTLE5_MEMBER_TYPE							m_member_type;
	/// <summary>
	/// Both locks start true and are set back to true by release and notifyRoomComeback. m_is_lock
	/// blocks onChangeArthur and onClickSwitchHoldBtn, while the second lock only blocks
	/// onChangeArthur; both stay set until setLock or setLockArthurChange clears them.
	/// </summary>
	protected bool											m_is_lock						= true;
	protected bool											m_is_lock_arthurchange			= true;
	protected bool											m_is_host;
	protected global::battle.TARGET_STATE					m_target_state;
	protected GameObject									m_target_fx;
	/// <summary>
	/// One slot per card that can be played in a turn. setHand fills the first slot whose card type
	/// and sphr slot are both INVALID, so the order of play matches slot order.
	/// </summary>
	protected ArthurSelectCard[]							m_selectcards					= new ArthurSelectCard[(int)Const.BATTLE5_PLAY_MAX];
	/// <summary>
	/// Sized for every deck card plus every sphr slot, so all remaining holds of a member can be
	/// shown at once; setHolds fills them by index from the member's remaining holds.
	/// </summary>
	protected ArthurSelectCard[]							m_holdcards						= new ArthurSelectCard[Const.BATTLE5_CARD_DECK_MAX + Const.DECK_SPHR_MAX];
	protected SoundData2D									m_voice;
	protected BattleCondIcon								m_cond_icon;
	protected ParamPanel									m_parampanel;
	/// <summary>
	/// Zero means nothing played this turn, a positive value counts cards placed by setHand, and
	/// pass sets it to -1 so isCardPlayed still reports true.
	/// </summary>
	protected int											m_cardplay_num;
	/// <summary>
	/// Set in initialize only for panels whose getPanelType returns SELF, and cleared by release;
	/// isCardOpen falls back to it when more than one card was played.
	/// </summary>
	protected bool											m_is_cardopen;
	protected ArthurPlayerInfo								m_player_info;
	protected ArthurMemberInfo								m_member_info;
	protected UISprite										m_attr_icon;
	protected System.Action<BATTLE5_MEMBER_TYPE>			m_cb_select_member;
	/// <summary>
	/// While true, Update calls onMouseOverArthurImg every frame; that method decides whether to
	/// keep polling or to show the parameter panel.
	/// </summary>
	protected bool											m_is_mouse_over;
	protected Status										m_status							= new Status();
	protected TerritoryUIData								m_territory_data				= new TerritoryUIData();
	/// <summary>
	/// Folder prefixes tried by _loadScriptor. release empties the list and initialize inserts both
	/// entries at the front, leaving script/battle/ first and script/ second, so re-initializing
	/// does not make it grow.
	/// </summary>
	protected List<string>									m_head_path_list				= new List<string>();
	/// <summary>
	/// Pending colour clip queued by updateHPAnim; Update plays it once on both colour objects and
	/// then empties it.
	/// </summary>
	protected string										m_face_color_anim_name			= string.Empty;
	/// <summary>
	/// Only read in onChangeArthur, where it allows the mute window to open on other members'
	/// panels.
	/// </summary>
	protected bool m_is_use_stamp_mute = false;
	protected MuteSwitchWindow m_mute_window;
	protected ARTHUR_TYPE									m_arthur_type;

	public bool isInitialized
	{
		// Stays true once any initialize has completed, even after a later release.
		get { return (m_is_initialized && true); }
	}
	
	public BATTLE5_MEMBER_TYPE memberType
	{
		get { return m_member_type; }
	}
	
	public string arthurName
	{
		get { return m_arthur_name_lbl.text; }
	}
	
	public bool isRoomHost
	{
		get { return (m_is_host && true); }
	}

  public ArthurImage ArthurImage
  {
    get { return this.m_arthur_img; }
  }

  public ARTHUR_TYPE iARTHUR_TYPE
  {
    get { return m_arthur_type; }
  }
	
	public ArthurSelectCard[] selectCards
	{
		get { return m_selectcards; }
	}
	
	public bool isAlive
	{
		// Based on the bar's current value, which setHP writes; any value above zero counts as
		// alive.
		get { return (m_hp_bar.val > 0 && true); }
	}
	
	public bool isCardPlayed
	{
		// True both after setHand (count above zero) and after pass (count of -1).
		get { return (m_cardplay_num != 0 && true); }
	}
	
	public bool isCardOpen
	{
		get {
			// Outside NORMAL display every card counts as open. In NORMAL, nothing played means
			// closed, a single played card is always open, and two or more depend on
			// m_is_cardopen, which is only true for SELF panels.
			if (TMonoBehaviourSingleton<ArthurPanelSet>.Instance.display != ArthurPanelSet.DISPLAY.NORMAL)
				return true;
			
			if (isCardPlayed == false)
				return false;

			if (m_cardplay_num == 1)
				return true;
				
			return (m_is_cardopen && true);
		}
	}

  /// <summary>
  /// Separate from the count-based isCardPlayed: set by setHand, pass and setCardPlayedFlag, and
  /// cleared by resetHand and initialize.
  /// </summary>
  private bool _is_card_played = false;
  /// <summary>
  /// カードがプレイされたかどうか
  /// </summary>
  public bool isCardPlayed2
  {
    get { return _is_card_played; }
    protected set { _is_card_played = value; }
  }

  /// <summary>
  /// Set true only when setHand starts the card-play scriptor, and cleared by its end callback,
  /// resetHand, pass and initialize; onChangeArthur refuses to switch while it is true.
  /// </summary>
  private bool _is_card_playing = false;
  /// <summary>
  /// カードプレイ演出中フラグ
  /// </summary>
  public bool isCardPlaying
  {
    get { return _is_card_playing; }
    set { _is_card_playing = value; }
  }

  // The panel waits for its card play direction to end.
  public bool m_is_waiting
  {
    get { return _is_card_playing; }
  }

  // A passive member is not played for by the CPU.
  public bool m_is_passive;

  /// <summary>
  /// カードがオープンされているか（回答済み）
  /// </summary>
  public bool isCardOpen2
  {
    // Same as isCardOpen but without the display-mode override or the single-card shortcut, so for
    // non-SELF panels it reports false whenever cards were played.
    get {
      if (isCardPlayed == false)
        return false;

      return (m_is_cardopen && true);
    }
  }

	public ArthurMemberInfo memberInfo
	{
		get { return m_member_info; }
	}
	
	/// <summary>
	/// Returns the serialized panel root rather than this component's own game object; scriptors
	/// receive this object as player_panel.
	/// </summary>
	public GameObject GameObject { get { return m_panel_obj; } }
  /// <summary> ホールドボタン </summary>
  public GameObject SwitchHoldBtn { get { return m_switchholdbtn_grp.obj; } }
	
	/// <summary>
	/// Wires the card, condition icon and parameter panel parts from the m_parts array filled by
	/// the base class, which is why base.Awake must run first.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Null parts are skipped. Names are tested with Contains in this order, so a part whose
		// name holds SelectCard is never also treated as a hold card or condition icon.
		for (int i = 0; i < m_parts.Length; i++) {
			GameObject			n = m_parts[i];
			if (n == null)
				continue;
			
			if (n.name.Contains(SELECTCARD_PARTS_NAME)) {
				// The text after the prefix is parsed with -1 as the fallback, e.g. SelectCard2
				// gives slot 2; a name with no usable number yields a negative value and is
				// skipped instead of indexing the array.
				int		card_pos = Global.parseInt(n.name.Substring(SELECTCARD_PARTS_NAME.Length), -1);
				if (card_pos < 0)
					continue;
				
				m_selectcards[card_pos] = n.GetComponent<ArthurSelectCard>();
			} else if (n.name.Contains(HOLDCARD_PARTS_NAME)) {
				int		card_pos = Global.parseInt(n.name.Substring(HOLDCARD_PARTS_NAME.Length), -1);
				if (card_pos < 0)
					continue;
				
				m_holdcards[card_pos] = n.GetComponent<ArthurSelectCard>();
			} else if (n.name.Contains(CONDICON_PARTS_NAME)) {
				m_cond_icon = n.GetComponent<BattleCondIcon>();
			} else if (n.name.Contains(PARAMPANEL_PARTS_NAME)) {
				m_parampanel = n.GetComponent<ParamPanel>();
			}
		}
		
		// Looked up on this object, not among the parts; it may be absent.
		m_buddy_group = GetComponent<ArthurPanelBuddyGroup>();
	}
	
	/// <summary>
	/// Each frame, it keeps the mouse-over check alive while requested and applies any face colour
	/// clip that updateHPAnim queued.
	/// </summary>
	protected virtual void Update ()
	{
		if (m_is_mouse_over == true)
		{
			this.onMouseOverArthurImg();
		}
		
		if (string.IsNullOrEmpty(m_face_color_anim_name) == false) {
			// A clip already running is left alone so repeated HP updates do not restart it;
			// otherwise the current clip is stopped and the queued one started on the face object,
			// then separately on the panel colour object.
			if (m_face_anm_color_obj.GetComponent<Animation>().IsPlaying(m_face_color_anim_name) == false) {
				m_face_anm_color_obj.GetComponent<Animation>().Stop();
				m_face_anm_color_obj.GetComponent<Animation>().Play(m_face_color_anim_name);
			}
			
			if (m_panel_anm_color_obj.GetComponent<Animation>().IsPlaying(m_face_color_anim_name) == false) {
				m_panel_anm_color_obj.GetComponent<Animation>().Stop();
				m_panel_anm_color_obj.GetComponent<Animation>().Play(m_face_color_anim_name);
			}
			
			// Cleared after one application so the clips are not restarted every frame.
			m_face_color_anim_name = string.Empty;
		}
	}
	
	/// <summary>
	/// The member info panel and mute window may be created outside this panel's hierarchy, so they
	/// are destroyed here explicitly before the base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		if (m_member_info != null)
		{
			Destroy(m_member_info.gameObject);
			m_member_info = null;
		}

		if (m_mute_window != null) {
			Destroy(m_mute_window.gameObject);
			m_mute_window = null;
		}

		base.OnDestroy();
	}

	// 初期化
	public virtual bool initialize(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur_type, string name, long hp_max, int costume_id, bool is_translate_name)
	{
		// Clears any previous member's state first. Among other things this empties the scriptor
		// prefix list, which is rebuilt further down.
		release();
		
		// 初期化
		m_arthur_img.initialize(81, 30, 97);
		m_arthur_img.setCostume(costume_id);
		
		// Every slot must have been wired in Awake, since each card is initialized without a null
		// check; each card receives this panel and the member type.
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			scard.initialize(this, member_type);
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			hcard.initialize(this, member_type);
		}
		
		// Only panels whose getPanelType override returns SELF show their played cards as open.
		m_is_cardopen	= (getPanelType() == PANEL_TYPE.SELF && true);
		
		m_member_type	= member_type;
    m_arthur_img.setType((int)arthur_type);
		
		// With translation on, the four user member types get the string-table name for their
		// arthur type and all others keep the passed name; with translation off, the passed name
		// is used for everyone.
		if (is_translate_name) {
			switch (member_type) {
				case BATTLE5_MEMBER_TYPE.USER1:
				case BATTLE5_MEMBER_TYPE.USER2:
				case BATTLE5_MEMBER_TYPE.USER3:
				case BATTLE5_MEMBER_TYPE.USER4:
					m_arthur_name_lbl.text	= StrTable.getString(StrTable.MAIN_ID.ARTHUR, 0, (int)arthur_type);
					break;
				default:
					m_arthur_name_lbl.text	= name;
					break;
			}
		} else {
			m_arthur_name_lbl.text	= name;
		}
		
		// Job icons are chosen by arthur type number with two digits, e.g. type value 3 gives
		// BattleLo_Job03_01 and Battle_T_Job03_01.
		m_arthur_type_icon.spriteName		= string.Format("BattleLo_Job{0:d2}_01", (int)arthur_type);
		m_arthur_type_buddy_icon.spriteName	= string.Format("Battle_T_Job{0:d2}_01", (int)arthur_type);
		m_hp_bar.initialize();
		// Ends with full HP, since setHP receives hp_max for both current value and range.
		if (m_buddy_group != null) m_buddy_group.initialize(member_type);
		
		if (m_parampanel != null) {
			m_parampanel.initialize();
			m_parampanel.gameObject.SetActive(false);
		}
		
		setHP(hp_max, hp_max);
		// With ATTR.NULL, updateAttr takes the member's own attribute, and only in PvP; outside
		// PvP the emblem stays hidden as release left it.
		updateAttr(ATTR.NULL);
		
		m_cond_icon.initialize();
		m_cond_icon.setEnable(true);
		
		isCardPlayed2	= false;
		isCardPlaying	= false;

		// Two inserts at index 0 leave script/battle/ ahead of script/ in the list passed to
		// loadCSV.
		m_head_path_list.Insert(0, "script/");
		m_head_path_list.Insert(0, "script/battle/");
		
		m_chat.setArthur(arthur_type, costume_id);
		
		m_switchholdbtn_grp.obj.SetActive(false);
		this.m_arthur_type	= arthur_type;

		// Needs m_member_type to be set already, because the play log and buddy data are looked up
		// by member type.
		updatePlaylog();
		SetBuddy();
		
		m_is_initialized	= true;
		return true;
	}
	
	/// <summary>
	/// Shorthand for the MemberData overload with the third flag false.
	/// </summary>
	public bool initialize(BATTLE5_MEMBER_TYPE member_type, global::battle.MemberData md)
	{
		return initialize(member_type, md, false);
	}
	
	/// <summary>
	/// Builds the panel from battle member data; the third argument is handed to the main
	/// initialize as its translate-name flag.
	/// </summary>
	public bool initialize(BATTLE5_MEMBER_TYPE member_type, global::battle.MemberData md, bool is_force_no_translate)
	{
		int			costume_id = md.arthur.user_data.costume_id;
		
		// During burst, a burst form that changes model shows the buddy model's id instead of the
		// user's costume.
		if (md.arthur.isBurst() == true) {
			if (md.arthur.isBurstChangeModel() == true) {
				costume_id = md.arthur.buddymodel_csvdata.id;
			}
		}
		
		// Runs the main initialize with the member's maximum HP, then applies the full battle
		// parameters and burst gauge, whose setHP call puts the bar at the current HP.
		if (initialize(member_type, md.arthur.user_data.arthur_type, md.name, md.battle_param.hp_max.param, costume_id, is_force_no_translate) == false)
			return false;

		setParam(ref md.battle_param);
		setArthur(md.arthur);
		
		return true;
	}
	
	//ルームからの初期化
	public bool initialize(BATTLE5_MEMBER_TYPE member_type, RoomMemberInfo rmi)
	{
		// Room members with a userid of zero or below get the translated arthur name when they are
		// one of the user member types; others keep the room name.
		return initialize(member_type,
			(ARTHUR_TYPE)rmi.arthur_type,
			rmi.name,
			rmi.hp_max,
			rmi.costume_id,
			(rmi.userid <= 0));
	}
	
	/// <summary>
	/// Returns the panel to an empty, locked, inactive and untargeted state; initialize calls it
	/// first, so anything added here also runs on every re-initialize.
	/// </summary>
	public void release()
	{
		m_is_cardopen		= false;
		m_member_type		= BATTLE5_MEMBER_TYPE.NONE;
		m_arthur_name_lbl.text	= string.Empty;

		m_info_obj.GetComponent<Animation>().Stop();
		m_info_obj.gameObject.SetActive(false);
		
		if (m_parampanel != null) {
			m_parampanel.gameObject.SetActive(false);
		}
		
		m_is_lock					= true;
		m_is_lock_arthurchange		= true;
		
		m_cond_icon.release();
		
		// Only the played-card row is reset here; hold cards keep their objects until setHolds or
		// resetHolds.
		resetHand();
		setActive(false);
		setTarget(global::battle.TARGET_STATE.OFF);
		
		m_host_obj.SetActive(false);
	
		// Clears buffs, UI hold records and scriptor prefixes, so direct methods fail to load
		// until initialize refills the prefixes.
		m_status.initialize();
		m_territory_data.clear();
		m_head_path_list.Clear();
		
		m_attr_obj.SetActive(false);
		m_attr_icon		= null;
		
		if (m_mute_sprite != null) {
			m_mute_sprite.gameObject.SetActive(false);
		}
		this.m_arthur_type					= ARTHUR_TYPE.NULL;
  }
	
	//カード選択UI表示切り替え
	public virtual void setDisplay(ArthurPanelSet.DISPLAY display_type)
	{
		// INIT hides both card rows, NORMAL shows played cards and HOLD shows held cards; any
		// other value leaves the rows as they are.
		switch (display_type) {
		case ArthurPanelSet.DISPLAY.INIT:
			m_selectcards_obj.SetActive(false);
			m_holdcards_obj.SetActive(false);
			break;
		case ArthurPanelSet.DISPLAY.NORMAL:
			m_selectcards_obj.SetActive(true);
			m_holdcards_obj.SetActive(false);
			break;
		case ArthurPanelSet.DISPLAY.HOLD:
			m_selectcards_obj.SetActive(false);
			m_holdcards_obj.SetActive(true);
			break;
		}
	}
	
	// 指定のカードのUI制御を返す
	public ArthurSelectCard getSelectCard(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot)
	{
		// Returns the first played-card slot with the same card type and sphr slot, or null when
		// none matches.
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			if (scard.card_type == card_type && scard.sphr_slot == sphr_slot)
				return scard;
		}
		return null;
	}
	
	// 指定のカードのUI制御を返す
	public ArthurSelectCard getHoldCard(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index)
	{
		// Like getSelectCard but over hold slots, also matching the append index, since several
		// append cards can share a type and slot.
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			if (hcard.card_type == card_type && hcard.sphr_slot == sphr_slot && hcard.appendState == append_card_index)
				return hcard;
		}
		return null;
	}
	
	// 指定のカードの状態を設定
	public void setCardState(BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot, int skill_id, int skill_lv)
	{
		// Unlike the getters, this updates every matching slot in both rows, so a card visible as
		// both played and held is refreshed in both places.
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			if (scard.card_type == type && scard.sphr_slot == slot) {
				scard.set(type, slot, skill_id, skill_lv);
				scard.update();
			}
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			if (hcard.card_type == type && hcard.sphr_slot == slot) {
				hcard.set(type, slot, skill_id, skill_lv);
				hcard.update();
			}
		}
	}
	
	// カードUI制御の更新
	public void updateCard()
	{
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			scard.update();
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			hcard.update();
		}
	}
	
	// カードUI制御の更新
	public void updateCard(BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot)
	{
		// Refreshes the first matching played card, or if there is none, the first matching hold
		// card.
		bool		is_updated = false;
		
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			
			if (scard.card_type != type || scard.sphr_slot != slot)
				continue;
				
			scard.update();
			is_updated = true;
			break;
		}
		
		if (is_updated == false) {
			for (int i = 0; i < m_holdcards.Length; i++) {
				ArthurSelectCard		hcard = m_holdcards[i];
				if (hcard.card_type != type || hcard.sphr_slot != slot)
					continue;
				
				hcard.update();
				break;
			}
		}
		
		// For player member types, a card already decided in the player's hand changes the cost
		// display, so CostSet recomputes what is in use.
		if (global::battle.BattleDefs.isPlayerMemberType(memberType) == true) {
			global::battle.MemberData		player_md = TSingleton<global::battle.BattleParamMgr>.Instance.getPlayerMemberData();
			if (player_md.arthur.hands_data.hands_decide.isDecide(type, slot) == true) {
				TMonoBehaviourSingleton<CostSet>.Instance.updateUse();
			}
		}
	}

	// カードUI制御の更新
	public void updateCard2(BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot)
	{
		// Same search as updateCard but calls update2, stops at the first match in either row and
		// does not refresh costs.
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			
			if (scard.card_type != type || scard.sphr_slot != slot)
				continue;
				
			scard.update2();
      return;
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			if (hcard.card_type != type || hcard.sphr_slot != slot)
				continue;
			
			hcard.update2();
      return;
		}
	}
	
	// HP演出データの更新
	public void updateHP()
	{
		// Does nothing when the member has no data, e.g. before battle data exists.
		global::battle.MemberData	md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null)  
			return;
			
		setHP(md.battle_param.hp, md.battle_param.hp_max.param);
	}
	
	// バフ情報の更新
	public void updateBuffData()
	{
		setBuffData(TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType));
	}
	
	// 属性アイコンの更新
	public void updateAttr(ATTR attr = ATTR.NULL)
	{
		// Attributes are only shown in PvP and only while a battle manager exists; otherwise the
		// call returns and the emblem keeps its state.
		if (TSingleton<global::battle.BattleMgr>.Instance == null) return;
		if (global::battle.BattleDefs.isPvPMode() == false) return;
		
		global::battle.MemberData	md	= TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		
		// ATTR.NULL means take the member's attribute; with no member data it stays NULL. An
		// explicit attribute is always used as given.
		setAttr(attr == ATTR.NULL ? ((md != null) ? md.attr : attr) : attr);
	}
	
	// ホールド状況のUI反映
	public void updateHoldUI()
	{
		// SELF and other panels use different string-table entries for the hold count label.
		if (getPanelType() == PANEL_TYPE.SELF) {
			m_switchholdbtn_grp.lbl.text	= StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 11, m_territory_data.hold_list.Count);
		} else {
			m_switchholdbtn_grp.lbl.text	= StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 12, m_territory_data.hold_list.Count);
		}
		// The hold button is shown only while at least one hold is recorded.
		m_switchholdbtn_grp.obj.SetActive(m_territory_data.hold_list.Count > 0 && true);
		// Curse and bless buffs mirror held append cards: each is set while a card of that type is
		// held and cleared otherwise, which also refreshes the condition icons.
		setBuff(BATTLE5_BUFFLIST_TYPE.NORMAL, BATTLE_BUFF.CURSE, 0, 0, null, m_territory_data.isExistCurse());
		setBuff(BATTLE5_BUFFLIST_TYPE.NORMAL, BATTLE_BUFF.BLESS, 0, 0, null, m_territory_data.isExistBless());
	}

	// RoomMemberReserveInfoからの更新
	public virtual void RoomReserve(RoomMemberReserveInfo rmri)
	{
		// The member info panel is created asynchronously on first use. If another request
		// finished first, the callback destroys its duplicate clone and still passes this
		// reservation to the existing panel.
		if (m_link_member_info != null) {
			if (m_member_info == null) {
				UIMgr.create2DAsync("Party_MemInfo", m_link_member_info, delegate(GameObject go_clone) {
					if (m_member_info != null) {
						Destroy(go_clone);
					} else {
						m_member_info = go_clone.GetComponent<ArthurMemberInfo>();
					}
					
					m_member_info.RoomReserve(rmri);
				}, this);
			} else {
				m_member_info.RoomReserve(rmri);
			}
		}
	}

	// RoomMemberInfoからの更新
	public virtual void RoomIn(RoomMemberInfo rmi)
	{
		// CPU members (is_cpu not zero) use costume 0, an empty name, the 02 colour clip on the
		// panel and a dimmed HP bar; players keep costume and name, get the 00 face clip and a
		// normal bar.
		m_arthur_img.setCostume((rmi.is_cpu == 0) ? rmi.costume_id : 0);
		m_arthur_img.setType(rmi.arthur_type);
		setHP((long)rmi.hp_max, (long)rmi.hp_max);
		setHost(isHost(rmi.member_type));
		m_chat.setArthur((ARTHUR_TYPE)rmi.arthur_type, (rmi.is_cpu == 0) ? rmi.costume_id : 0);
		SetJobIcon((rmi.is_cpu == 0) && rmi.is_buddy);

		if (rmi.is_cpu == 0) {
			m_arthur_name_lbl.text					= rmi.name;
			m_face_anm_color_obj.GetComponent<Animation>().Play(FACE_COLOR00_ANIM_NAME);
			
			SetHpEnableColor(true);
		} else {
			m_arthur_name_lbl.text					= string.Empty;
			m_panel_anm_color_obj.GetComponent<Animation>().Play(FACE_COLOR02_ANIM_NAME);
			
			SetHpEnableColor(false);
		}
		
		// The enter and info-in animations run only when the info object is hidden, so repeated
		// room updates do not replay them.
		if (m_info_obj.gameObject.activeSelf == false) {
			inout(true);
			show(true);
		}

		if (m_link_player_info != null) {
			if (m_player_info == null) {
				// Same pattern as the member info: the first finished clone is kept, later clones
				// are destroyed without applying data, and the kept panel receives this room info.
				UIMgr.create2DAsync("Party_PlayerInfo", m_link_player_info, andPlayerInfoObj => {
					if (m_player_info != null) {
						Destroy(andPlayerInfoObj);
						return;
					}
					m_player_info = andPlayerInfoObj.GetComponent<ArthurPlayerInfo>();
					m_player_info.RoomIn(rmi);
				}, this);
			} else {
				m_player_info.RoomIn(rmi);
			}
		}

		// Unlike the player info callback, a duplicate clone here still forwards the data to the
		// panel that already exists.
		if (m_link_member_info != null) {
			if (m_member_info == null) {
				UIMgr.create2DAsync("Party_MemInfo", m_link_member_info, delegate(GameObject go_clone) {
					if (m_member_info != null) {
						Destroy(go_clone);
					} else {
						m_member_info = go_clone.GetComponent<ArthurMemberInfo>();
					}
					
					m_member_info.RoomIn(rmi);
				}, this);
			} else {
				m_member_info.RoomIn(rmi);
			}
		}
	}
	
	// コスチュームの設定
	public void setCostume(int costume_id)
	{
		m_arthur_img.setCostume(costume_id);
	}
	
	// アーサーパネルの種類を返す
	public virtual PANEL_TYPE getPanelType()
	{
		// Base panels report NONE; subclasses return SELF or MEMBER, which decides card openness,
		// hold labels and skill info placement.
		return PANEL_TYPE.NONE;
	}
	
	// 入退場アニメ
	public void inout(bool is_in)
	{
		// A request for a clip already playing is ignored, so calling this repeatedly does not
		// restart the animation.
		if (is_in == true) {
			if (m_panel_obj.GetComponent<Animation>().IsPlaying(IN_ANIM_NAME) == false)
				m_panel_obj.GetComponent<Animation>().Play(IN_ANIM_NAME);
		} else {
			if (m_panel_obj.GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME) == false)
				m_panel_obj.GetComponent<Animation>().Play(OUT_ANIM_NAME);
		}
	}
	
	// 情報の表示制御
	public void show(bool is_show)
	{
		// The info object is activated for both directions so the out clip can be played on it.
		m_info_obj.gameObject.SetActive(true);
		
		if (is_show == true) {
			if (m_info_obj.GetComponent<Animation>().IsPlaying(INFO_IN_ANIM_NAME) == false)
				m_info_obj.GetComponent<Animation>().Play(INFO_IN_ANIM_NAME);
		} else {
			if (m_info_obj.GetComponent<Animation>().IsPlaying(INFO_OUT_ANIM_NAME) == false)
				m_info_obj.GetComponent<Animation>().Play(INFO_OUT_ANIM_NAME);
		}
	}
	
	// 指定の文字列を表示
	public void say(int string_id)
	{
		m_chat.play(string_id);
	}

	// プレイログの状態で振る舞いを変える
	public void updatePlaylog()
	{
		// Uses instanceNoCreate so the check does not create the parameter manager just to hide
		// the play log group.
		if (TSingleton<global::battle.BattleParamMgr>.instanceNoCreate == null) {
			m_playlog_grp.obj.SetActive(false);
			return;
		}
		
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null || md.arthur == null || md.arthur.playlog.isPlayPlayLog() == false) {
			m_playlog_grp.obj.SetActive(false);
			return;
		}

		m_playlog_grp.obj.SetActive(true);
		// The warning icon is shown only when the play log result is false.
		m_playlog_grp.warning_icon.enabled = false == md.arthur.playlog.result && true;
	}
	
	// ホスト状態の設定
	public void setHost(bool is_host)
	{
		// Repeated calls with the same state return early and do not replay the host badge
		// animation.
		if (m_is_host == is_host)
			return;
		
		m_is_host = is_host;
		
		// The badge object is activated for both directions so the out clip is visible while it
		// plays.
		m_host_obj.SetActive(true);
		
		if (m_is_host == true) {
			if (m_host_obj.GetComponent<Animation>().IsPlaying(HOST_IN_ANIM_NAME) == false)
				m_host_obj.GetComponent<Animation>().Play(HOST_IN_ANIM_NAME);
		} else {
			if (m_host_obj.GetComponent<Animation>().IsPlaying(HOST_OUT_ANIM_NAME) == false)
				m_host_obj.GetComponent<Animation>().Play(HOST_OUT_ANIM_NAME);
		}
	}
	
	// HPの演出設定
	public virtual void setHP(long hp)
	{
		// Writes the bar value, queues the matching face and colour clip, then enables or disables
		// the condition icons by whether the member is still alive.
		m_hp_bar.setValue(hp);
		
		updateHPAnim();

		if (isAlive == true) {
			m_cond_icon.setEnable(true);
		} else if (isAlive == false) {
			m_cond_icon.setEnable(false);
			// With the GUTS buff active, the hand and holds are kept even though the bar shows
			// zero.
			if (m_status.buff_data.isBuff(BATTLE_BUFF.GUTS) == true) 
				return;
			
			resetHand();
			resetHolds();
			
			// The lose voice plays only when the HP passed in is zero or below and direction is
			// on, or when no direction manager exists.
			bool		is_direct			= (TSingleton<BattleDirectionMgr>.Instance != null) ? TSingleton<BattleDirectionMgr>.Instance.isDirect() : true;
			
			if (is_direct == true) {
				if (hp <= 0) {
					int		sv = ArthurImage.costume_id;
					Sound.onShotArthurVoice("LOSE", m_arthur_type, sv);
				}
			}
		}
	}
	
	// HP設定
	public void setHP(long value, long range_max)
	{
		// The range is set before the value so the bar percentage, and therefore the face chosen
		// in updateHPAnim, uses the new maximum.
		if (m_parampanel != null) {
			m_parampanel.setBattleHPParam(range_max);
		}
		
		m_hp_bar.setRange(0, range_max);
		setHP(value);
	}
	
	// バトルパラメータ設定
	public void setBattleParam(long hp
		, long hp_max
		, long atk
		, long def
		, long atk_percent
		, long def_percent
		, long atkgr
		, long defgr
		, long dexterity
		, long next_time_value)
	{
		// Parameters go to the parameter panel when present; HP always goes to the bar.
		if (m_parampanel != null) {
			m_parampanel.setBattleParam(hp_max, atk, def, atk_percent, def_percent, atkgr, defgr, dexterity, next_time_value);
		}
		
		setHP(hp, hp_max);
	}
	
	// パラメータ設定
	public void setParam(long hp
		, long hp_max
		, long atk
		, long atk_max
		, long mag_atk
		, long mag_atk_max
		, long def
		, long def_max
		, long mag_def
		, long mag_def_max)
	{
		if (m_parampanel != null) {
			m_parampanel.setParam(hp_max, atk, atk_max, mag_atk, mag_atk_max, def, def_max, mag_def, mag_def_max);
		}
		
		setHP(hp, hp_max);
	}
	
	/// <summary>
	/// Same as the long-argument setParam but takes the member's parameter struct by reference.
	/// </summary>
	public void setParam(ref global::battle.MemberData.BATTLE_PARAM p)
	{
		if (m_parampanel != null) {
			m_parampanel.setParam(ref p);
		}
		
		setHP(p.hp, p.hp_max.param);
	}
	
	// アーサーのパラメータ設定
	public void setArthur(global::battle.MemberData.Arthur arthur)
	{
		if (m_parampanel != null) {
			m_parampanel.setArthurParam(arthur);
		}
		// The gauge is applied without animation because this is initial setup.
		setBurstGauge(arthur.burst_gauge, false);
	}
	
	// ホールド情報の設定
	public void setHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index, bool is_hold, bool is_update_ui)
	{
		// Only the UI-side hold list changes here; the label, button and curse or bless icons
		// change only when is_update_ui is true, so batch callers can refresh once at the end.
		m_territory_data.setHold(card_type, sphr_slot, append_card_index, is_hold);
		
		if (is_update_ui == true) {
			updateHoldUI();
		}
	}

	// バフの設定
	public void setBuff(BATTLE5_BUFFLIST_TYPE buffchar_type, BATTLE_BUFF buff_type, int buff_kind, int turn, int[] value, bool is_setting)
	{
		// Each buff change rebuilds the condition list and pushes it to both the condition icons
		// and the parameter panel.
		m_status.buff_data.setBuff(buffchar_type, buff_type, buff_kind, turn, value, is_setting);
		updateBuffUI();
	}
	
	// バフターン変更の保存
	public void setBuffCount(BATTLE5_BUFFLIST_TYPE buffchar_type, BATTLE_BUFF buff_type, int buff_kind, int turn, int[] value, int add_turn)
	{
		m_status.buff_data.setBuffCount(buffchar_type, buff_type, buff_kind, turn, value, add_turn);
		updateBuffUI();
	}

	// バフデータの設定
	public void setBuffData(global::battle.MemberData md)
	{
		// Replaces all buffs with the member's current buff data; null data leaves the panel as it
		// is.
		if (md == null)
      return;

		m_status.buff_data.setAllBuff(md.buff_data);
		updateBuffUI();
  }
	
	// バーストゲージ設定
	public virtual void setBurstGauge(long value, bool is_anim = true)
	{
		// Without member data the burst gauge is not updated at all, including the buddy group.
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null)
			return;

    if (m_buddy_group != null)
    {
      m_buddy_group.setBurstGauge(value, is_anim);
    }
    if (m_parampanel != null)
    {
      m_parampanel.updateBurstParam((int)value, md.arthur.burst_state);
    }
	}
	
	public virtual void changeBurstGaugeState(USER_BURST_GAUGE_STATE state)
	{
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(m_arthur_type);
		if (md == null)
			return;

    if (m_buddy_group != null) {
      m_buddy_group.changeBurstGaugeState(md);
    }

    if (m_parampanel != null) {
      m_parampanel.setArthurParam(md.arthur);
    }
	}
	
	// ハンド設定
	public virtual Scriptor setHand(BATTLE5_CARD_TYPE ope_card, BATTLE5_SPHR_SLOT sphr_slot, int skill_id, int skill_lv, bool is_exec, bool is_dispscript = true)
	{
		// A card with both type and sphr slot INVALID is treated as empty and is not placed.
		if (ope_card == BATTLE5_CARD_TYPE.INVALID && sphr_slot == BATTLE5_SPHR_SLOT.INVALID)
			return null;

		ArthurSelectCard		select_card = null;
		
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			
			// Finds the first empty played-card slot, makes its icon visible and fills it.
			if (scard.card_type == BATTLE5_CARD_TYPE.INVALID && scard.sphr_slot == BATTLE5_SPHR_SLOT.INVALID) {
				select_card	= scard;
				select_card.icon.gameObject.SetActive(true);
				select_card.set(ope_card, sphr_slot, skill_id, skill_lv);
				break;
			}
		}
		
		// When every slot is taken nothing is counted and null is returned.
		if (select_card == null)
			return null;

		// The count drives isCardPlayed and isCardOpen; marking the member's hand selected keeps
		// the battle data in step with the panel.
		m_cardplay_num++;
		isCardPlayed2				= true;
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md != null)
			md.arthur.hands_data.is_selected = true;
		Scriptor			s = null;
		
		// The card-play scriptor runs only in NORMAL display; in other modes, or with
		// is_dispscript false, the card is placed silently and null is returned.
		if (is_dispscript == true && TMonoBehaviourSingleton<ArthurPanelSet>.Instance.display == ArthurPanelSet.DISPLAY.NORMAL) {
			if (_loadScriptor(out s, DIRECT_PLAYER_CARDPLAY_FILE_PATH) == true) {
				isCardPlaying	= true;
				
				// The icon is hidden so the scriptor, which receives it as card_icon, can animate
				// it in.
				select_card.icon.gameObject.SetActive(false);
				s.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(GameObject, false));
				s.setValue(DIRECT_PLAYER_FACE_VALUE_NAME, new ScriptorVariableImage(m_arthur_img.image.gameObject, false));
				s.setValue(DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject(select_card.icon.gameObject, false));
				s.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(getPanelType() == PANEL_TYPE.SELF ? 1 : 0));
				// A chain count above zero is sent one higher, e.g. chain 2 becomes 3, while 0
				// stays 0.
				s.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt((select_card.icon.chain_num > 0) ? (select_card.icon.chain_num + 1) : (0)));
				s.setValue(DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt((int)select_card.icon.skill_data.attr));
				s.start(false, onCardPlayScriptorEnd);
			} else {
				// When the script fails to load, the end handler runs at once so isCardPlaying is
				// left false.
				onCardPlayScriptorEnd(null);
			}
		}

		return s;
	}
	
	// ハンド情報のリセット
	public virtual void resetHand()
	{
		// Clears the played count and both play flags, then hides and empties every played-card
		// slot; hold slots are untouched.
		m_cardplay_num				= 0;
		isCardPlayed2				= false;
		isCardPlaying				= false;

		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			scard.icon.gameObject.SetActive(false);
			scard.reset();
		}
	}

	// パス
	public virtual void pass()
	{
		// A pass starts from an empty hand but counts as played: the count becomes -1 and
		// isCardPlayed2 is true, so isCardPlayed also reports true.
		resetHand();
		isCardPlayed2				= true;
		isCardPlaying				= false;
		
		m_cardplay_num				= -1;
		
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.isPassing = false;
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md != null)
			md.arthur.hands_data.is_selected = true;
	}
	
	// スキル情報の表示
	public void showSkillInfo(bool is_show, ArthurSelectCard select_card)
	{
		// Does nothing without a skill info manager or a card.
		if (TSingleton<SkillInfoPanelMgr>.Instance == null)
			return;
		
		if (select_card == null)
			return;
		
		setSkillInfo(is_show, select_card);
		
		if (is_show == true) {
			// The skill panel is anchored top-left; panels that are not SELF apply an extra
			// position revision.
			TSingleton<SkillInfoPanelMgr>.Instance.setTransform(Global.getAnchor(Global.ANCHOR.LT).transform, false, true );
			if (getPanelType() != PANEL_TYPE.SELF) {
				TSingleton<SkillInfoPanelMgr>.Instance.addRevisePos();
			}
		}
		
		TSingleton<SkillInfoPanelMgr>.Instance.show(is_show, select_card.card_type);
	}
	
	// オン/オフ演出
	public void setActive(bool is_active)
	{
		if (is_active == true) {
			// Swaps the last two characters of each sprite name for 01 when active and 00 when
			// inactive, e.g. PanelBase_00 becomes PanelBase_01; this relies on every sprite name
			// ending in a two-digit suffix.
			m_panel_base.spriteName	= string.Format("{0}{1:d2}", m_panel_base.spriteName.Substring(0, m_panel_base.spriteName.Length - 2), 1);
			m_face_frame.spriteName	= string.Format("{0}{1:d2}", m_face_frame.spriteName.Substring(0, m_face_frame.spriteName.Length - 2), 1);
		} else {
			m_panel_base.spriteName	= string.Format("{0}{1:d2}", m_panel_base.spriteName.Substring(0, m_panel_base.spriteName.Length - 2), 0);
			m_face_frame.spriteName	= string.Format("{0}{1:d2}", m_face_frame.spriteName.Substring(0, m_face_frame.spriteName.Length - 2), 0);
		}
	}
	
	// ターゲット選択の演出
	public void setTarget(global::battle.TARGET_STATE target_state)
	{
		// Plain targeting: a click on the target effect calls onClickTarget.
		setTarget(target_state, "onClickTarget");
	}

	// ターゲット選択の演出
	public void setTargetChangePlayer(global::battle.TARGET_STATE target_state, System.Action<BATTLE5_MEMBER_TYPE> cb)
	{
		// Stores the callback first, because onClickTargetChangePlayer and
		// notifySelectArthurTimerEnd invoke it with this member type.
		m_cb_select_member	= cb;
		setTarget(target_state, "onClickTargetChangePlayer");
	}
	
	// ロック状態を設定
	public void setLock(bool is_lock)
	{
		m_is_lock = is_lock;
	}
	
	// ロック状態を設定
	public void setLockArthurChange(bool is_lock)
	{
		m_is_lock_arthurchange = is_lock;
	}
	
	// パラメータパネルの表示制御
	public void setShowParamPanel(bool is_show)
	{
		if (m_parampanel != null) {
			m_parampanel.show(is_show);
		}
	}
	
	// カードプレイ済みフラグ
	public void setCardPlayedFlag(bool flag)
	{
		isCardPlayed2 = flag;
	}
	
	// ダメージ
	public void setDamage(int combo, int hp, ATTR attr, int rate, int critical)
	{
		setHP(hp);
	}
	
	// 回復
	public void setHeal(int combo, int hp)
	{
		setHP(hp);
	}
	
	// メッセージスクリプター共通設定
	public void setScriptorCommonValue(ScriptorBase scriptor)
	{
		// Shared variables set on every direct scriptor: name, member type, hold button, SELF
		// flag, link number object, panel, face image, arthur type and costume.
		if (scriptor == null)
			return;
		
		scriptor.setValue(DIRECT_NAME_VALUE_NAME, new ScriptorVariableString(m_arthur_name_lbl.text));
		scriptor.setValue(DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)memberType));
		scriptor.setValue(DIRECT_HOLD_BTN_VALUE_NAME, new ScriptorVariableGameObject(SwitchHoldBtn, false));
		scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt(getPanelType() == PANEL_TYPE.SELF ? 1 : 0));
		scriptor.setValue(DIRECT_LINK_NUM_VALUE_NAME, new ScriptorVariableGameObject(m_link_num_obj, false));
		scriptor.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(GameObject, false));
		scriptor.setValue(DIRECT_PLAYER_FACE_VALUE_NAME, new ScriptorVariableImage(m_arthur_img.image != null ? m_arthur_img.image.gameObject : null, false));
		scriptor.setValue(DIRECT_ARTHUR_TYPE_NAME, new ScriptorVariableInt(m_arthur_img.type));
		scriptor.setValue(DIRECT_COSTUME_ID_NAME, new ScriptorVariableInt(m_arthur_img.costume_id));
		// Voice is on in PvP, or when the direction manager reports direction on, or when no
		// direction manager exists.
		scriptor.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt((global::battle.BattleDefs.isPvPMode() == true && true) || ((TSingleton<BattleDirectionMgr>.Instance != null) ? TSingleton<BattleDirectionMgr>.Instance.isDirect() : true) ? 1 : 0));
	}
	
	// ダメージ時のダメージウィンドウ表示
	public Scriptor directDamage(long damage, long hp, ATTR attr, int rate, int critical, int target_count, int physics, BATTLE_DMG_TYPE damage_type)
	{
		// The HP bar is updated before the damage script starts, even when the script fails to
		// load.
		setHP(hp);

		Scriptor		s = null;
		if (_loadScriptor(out s, DIRECT_PLAYER_DAMAGECOUNT_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_TARGET_COUNT_VALUE_NAME, new ScriptorVariableInt(target_count));
			s.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableLong(damage));
			s.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
			s.setValue(DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt((int)attr));
			s.setValue(DIRECT_ATTR_RATE_VALUE_NAME, new ScriptorVariableInt(rate));
			s.setValue(DIRECT_CRITICAL_VALUE_NAME, new ScriptorVariableInt(critical));
			s.setValue(DIRECT_PHYSICS_VALUE_NAME, new ScriptorVariableInt(physics));
			s.setValue(DIRECT_DAMAGE_TYPE_VALUE_NAME, new ScriptorVariableInt((int)damage_type));
			
			// 同じユーザのダメージボイスは一度だけ再生する
			if (TSingleton<global::battle.BattleMgr>.Instance != null && TSingleton<global::battle.BattleMgr>.Instance.isOnline) {
				// Online, each user's damage voice plays once: if that user's flag is already set
				// the voice is muted, otherwise the flag is set only when the scriptor's is_voice
				// value reads as true.
				int		user_index = global::battle.BattleDefs.getUserMemberTypeIndex(memberType);
				if (TSingleton<BattleDirectionMgr>.Instance.direction.skillDirection.is_play_damage_voices[user_index]) {
					s.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt(0));
				} else {
					ScriptorVariableInt		is_voice = s.getValue<ScriptorVariableInt>(DIRECT_IS_VOICE_VALUE_NAME);
					if (is_voice != null && is_voice.getBool()) {
						TSingleton<BattleDirectionMgr>.Instance.direction.skillDirection.is_play_damage_voices[user_index] = true;
					}
				}
			}
			s.start(false);
		}
		
		return s;
	}
	
	// 回復ウィンドウ表示
	public Scriptor directHeal(long heal, long hp)
	{
		// Like directDamage, HP is applied before the script regardless of whether it loads.
		setHP(hp);
		
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_HEALCOUNT_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_HEAL_VALUE_NAME, new ScriptorVariableLong(heal));
			s.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
			s.start(false);
		}
		
		return s;
	}
	
	// バーストゲージ上昇メッセージ
	public Scriptor directBurst(bool is_dispmsg, string target_name, bool is_burst_skill)
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_BURST_GAGE_ADD_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// バフメッセージ
	public Scriptor directBuff(bool is_dispmsg, string target_name, BATTLE_BUFF buff, BATTLE_BUFF_KIND buff_kind, bool is_failed, bool is_burst_skill)
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_BUFF_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_BUFF_VALUE_NAME, new ScriptorVariableInt((int)buff));
			s.setValue(DIRECT_BUFF_KIND_VALUE_NAME, new ScriptorVariableInt((int)buff_kind));
			s.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt( is_failed ? 1 : 0));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// バフ解除メッセージ
	public Scriptor directBuffRelease(bool is_dispmsg, string target_name, SKILL_ROLE_KIND_BUFF[] buff_list, SKILL_ROLE_KIND_DEBUFF[] debuff_list, bool is_failed, bool is_burst_skill)
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_BUFF_RELEASE_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			
			if (buff_list != null) {
				for (int i = 0; i < buff_list.Length; i++) {
					s.setValue(string.Format(DIRECT_SKILL_ROLL_KIND_BUFF_VALUE_NAME_FMT, i), new ScriptorVariableInt((int)buff_list[i]));
				}
			}
			
			if (debuff_list != null) {
				for (int i = 0; i < debuff_list.Length; i++) {
					s.setValue(string.Format(DIRECT_SKILL_ROLL_KIND_DEBUFF_VALUE_NAME_FMT, i), new ScriptorVariableInt((int)debuff_list[i]));
				}
			}
			
			s.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt( is_failed ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// ゲームオーバー
	public Scriptor directGameOver()
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_GAMEOVER_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.start(false);
		}
		
		return s;
	}
	
	// 復活
	public Scriptor directRevive(long heal, long hp)
	{
		// Revival uses the heal script with the same HP handling.
		return directHeal(heal, hp);
	}
	
	// コンティニュー
	public Scriptor directContinueRevive(bool is_assist, bool is_self)
	{
		// The revive script runs only for the member's own continue; assisted continues and other
		// members return null.
		if (is_assist == true || is_self == false) {
			return null;
		}
		
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_CONTINUE_REVIVE_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.start(false);
		}
		
		return s;
	}
	
	// ターン進行
	public Scriptor directBuffEffectCount(BATTLE_BUFF buff, int rest_count)
	{
		Scriptor		s = null;
		
		// The script name depends on the buff, e.g. buff value 12 loads
		// player_buffeffect_count_012.
		if (_loadScriptor(out s, string.Format(DIRECT_PLAYER_BUFFEFFECT_COUNT_FILE_PATH_FMT, (int)buff)) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME, new ScriptorVariableInt(rest_count));
			s.start(false);
		}
		
		return s;
	}
	
	// バフ効果値上昇
	public Scriptor directBuffValueUp(bool is_dispmsg, string target_name, bool is_failed, bool is_burst_skill)
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_BUFF_VALUEUP_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(is_failed ? 1 : 0));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// タイマー延長実行
	public Scriptor directExecContinue()
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_CONTINUE_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			// The first played-card slot's icon is passed to the script, so that slot must exist.
			s.setValue(DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject(selectCards[0].icon.gameObject, false));
			s.setValue(DIRECT_IS_TEAMRACE_VALUE_NAME, new ScriptorVariableInt((TSingleton<global::battle.BattleMgr>.Instance.battleMode == BATTLE5_MODE.TEAMRACE) ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// HP減算
	public Scriptor directHpCut(long combo, long hp)
	{
		setHP(hp);
		
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_HPCUT_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableLong(combo));
			s.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableLong(hp));
			s.start(false);
		}
		
		return s;
	}
	
	// ホールド確定
	public Scriptor directHoldStore()
	{
		Scriptor		s = null;
		
		// The UI hold list is rebuilt from the member's remaining holds before the scriptor sees
		// it; without member data the method returns null.
		if (_loadScriptor(out s, DIRECT_PLAYER_HOLD_STORE_FILE_PATH) == true) {
			global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
			if (md == null || md.arthur == null) {
				return null;
			}
			
			m_territory_data.clear();
			for (int i = 0; i < md.arthur.territory_data.remaind_holds.Count; i++) {
				global::battle.TerritoryData.Hold		hold = md.arthur.territory_data.remaind_holds[i];
				this.m_territory_data.setHold(hold.card_type, hold.sphr_slot, hold.append_card_index, true);
			}
			
			setScriptorCommonValue(s);
			
			int					append_index = 0;
			
			// Only visible played cards are passed, numbered consecutively: the first visible one
			// becomes card_icon0 and is_hold_store0, skipping hidden slots. is_hold_store is 1
			// when that card has a remaining hold.
			for (int i = 0; i < m_selectcards.Length; i++) {
				ArthurSelectCard		scard = m_selectcards[i];
				if (scard.icon.gameObject.activeSelf == false)
					continue;
				
				global::battle.TerritoryData.Hold		hold = md.arthur.territory_data.getHoldRemaind(scard.card_type, scard.sphr_slot, 0);
				
				s.setValue(DIRECT_CARD_ICON_VALUE_NAME + append_index.ToString(), new ScriptorVariableGameObject(scard.icon.gameObject, false));
				s.setValue(DIRECT_IS_HOLD_STORE_VALUE_NAME + append_index.ToString(), new ScriptorVariableInt(hold != null ? 1 : 0));
				append_index++;
			}
			
			int					hold_limit_num = 0;
			
			// The limit is reported only when holds exceed a positive maximum, e.g. max 3 with 5
			// holds sends 3; otherwise 0.
			if(md.arthur.territory_data.hold_max > 0
				&& md.arthur.territory_data.holds.Count > md.arthur.territory_data.hold_max) {
				hold_limit_num = md.arthur.territory_data.hold_max;
			}
			s.setValue(DIRECT_HOLD_LIMIT_NUM_VALUE_NAME, new ScriptorVariableInt(hold_limit_num));
			// The script's HoldStore signal refreshes the hold label, button and curse or bless
			// icons at that point in the animation.
			s.AddSignalFunc("HoldStore", notifySignalHoldStore);
			s.start(false);
		}
		
		return s;
	}
	
	// アペンドカード・ホールド
	public Scriptor directAppendHoldStore(bool is_dispmsg, string target_name, BATTLE5_CARD_TYPE append_card_type, int skill_id, int skill_lv, int skill_power, int hold_turn, bool is_burst_skill)
	{
		Scriptor		s = null;
		
        if (_loadScriptor(out s, DIRECT_PLAYER_HOLD_STORE_APPENDCARD_FILE_PATH) == true) {
			global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
			if (md == null || md.arthur == null) {
				return null;
			}

			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_CARD_TYPE_VALUE_NAME, new ScriptorVariableInt((int)append_card_type));
			s.setValue(DIRECT_SKILL_ID_VALUE_NAME, new ScriptorVariableInt(skill_id));
			s.setValue(DIRECT_SKILL_LV_VALUE_NAME, new ScriptorVariableInt(skill_lv));
			s.setValue(DIRECT_POWER_VALUE_NAME, new ScriptorVariableInt(skill_power));
			s.setValue(DIRECT_HOLD_TURN_VALUE_NAME, new ScriptorVariableInt(hold_turn));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt( is_burst_skill ? 1 : 0));
			
			int					hold_limit_num = 0;
			
			// Unlike directHoldStore, the count compared against the maximum comes from the UI
			// hold list.
			if(md.arthur.territory_data.hold_max > 0
				&& m_territory_data.hold_list.Count > md.arthur.territory_data.hold_max) {
				hold_limit_num = md.arthur.territory_data.hold_max;
			}
			s.setValue(DIRECT_HOLD_LIMIT_NUM_VALUE_NAME, new ScriptorVariableInt(hold_limit_num));
			s.AddSignalFunc("HoldStore", notifySignalHoldStore);
			s.start(false);
		}
		
		return s;
	}
	
	// リリース
	public Scriptor directHoldRelease(bool is_dispmsg, string target_name, bool is_burst_skill)
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_HOLD_RELEASE_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}
	
	// 行動実行メッセージ
	public Scriptor directAct()
	{
		Scriptor		s = null;
		
		if (_loadScriptor(out s, DIRECT_PLAYER_ACT_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.start(false);
		}
		
		return s;
	}
	
	// アペンドカードターン加算メッセージ
	public virtual Scriptor directAppendCardTurnAdd(bool is_dispmsg, string target_name, bool is_burst_skill)
	{
		Scriptor		s = null;

		if (_loadScriptor(out s, DIRECT_PLAYER_APPENDCARD_TURN_ADD_FILE_PATH) == true) {
			setScriptorCommonValue(s);
			s.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt( is_dispmsg ? 1 : 0));
			s.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
			s.setValue(DIRECT_IS_BURST_SKILL_VALUE_NAME, new ScriptorVariableInt(is_burst_skill ? 1 : 0));
			s.start(false);
		}
		
		return s;
	}

	public bool isAnimEnd()
	{
		// True only when no clip at all is playing on the panel root.
		if (m_panel_obj.GetComponent<Animation>().isPlaying == true)
			return false;
		
		return true;
	}

	public virtual void changePlayer(BATTLE5_MEMBER_TYPE member)
	{
	}

	public virtual void battleEnd()
	{
		// At battle end, played cards are cleared and the hold UI is redrawn from the current hold
		// list.
		resetHand();
		updateHoldUI();
	}
		
	public virtual void SetBuddy()
	{
		if (m_buddy_group != null) m_buddy_group.SetBuddy();
	}
	
	public void SetJobIcon(bool is_show)
	{
		if (m_buddy_group != null) m_buddy_group.SetJobIcon(is_show);
	}
	
	// ArthurImageにMouseOverイベントが無いのでここで拾う
	public void onMouseOverArthurImg()
	{
		// Dead members or panels without a parameter panel return before the flag is touched.
		if (m_parampanel == null) return;
		if (!isAlive) return;
		
		// While switching members is allowed and nothing is dragged, the flag is set again and
		// Update keeps calling this each frame; once that no longer holds, the parameter panel is
		// shown and the flag stays cleared.
		this.m_is_mouse_over = false;
		
		if (global::battle.BattleDefs.isCanChangeArthur(false)
			&& TSingleton<InputMgr>.Instance.isDrag() == false) {
			this.m_is_mouse_over = true;
			return;
		}
		
		if (TSingleton<global::battle.BattleParamMgr>.Instance == null) return;
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null) return;
		
		// Loads the member's grail sphr data before showing the panel.
		m_parampanel.setGrailSphr(md);
		m_parampanel.show(true);
	}
	
	// ArthurImageにMouseOutイベントが無いのでここで拾う
	public void onMouseOutArthurImg()
	{
		if (m_parampanel == null) return;
		
		this.m_is_mouse_over = false;
		
		m_parampanel.show(false);
	}
	
	// 操作するアーサーの切り替え
	public void onChangeArthur()
	{
		// When switching is not allowed, a tap on another member's panel opens the mute window if
		// stamp mute is used and the window exists.
		if (global::battle.BattleDefs.isCanChangeArthur(false) == false) {
			if (m_is_use_stamp_mute == true
				&& this.getPanelType() != PANEL_TYPE.SELF
				&& m_mute_window != null) {
				m_mute_window.OpenWindow();
			}
			return;
		}
		
		// Each guard returns silently: locks, non-manual mode, a card-play animation or a dead
		// member all block the switch.
		if(m_is_lock) return;
		if(global::battle.BattleDefs.isManualArthurOperateMode() == false) return;
		if(m_is_lock_arthurchange) return;
		if (isCardPlaying) return;
		if (isAlive == false) return;
		
		// The previous deck is restored before the switch and the new one saved after the change
		// notice, so the order of these calls matters.
		TSingleton<global::battle.BattleParamMgr>.Instance.returnPrevArthurDeck();
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.isPassing = false;
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.changePlayer(memberType);
		TSingleton<BattleDirectionMgr>.Instance.notifyPlayerChange();
		TSingleton<global::battle.BattleParamMgr>.Instance.savePrevArthurDeck();
	}
	
	protected void onCardPlayScriptorEnd(ScriptorBase scriptor)
	{
		// End callback of the card-play scriptor; the scriptor argument is not needed.
		isCardPlaying	= false;
	}
	
	public void onClickTarget()
	{
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.selectTarget(memberType);
	}
	
	public void onClickTargetChangePlayer()
	{
		// In PvP, clicks are ignored while it is not this client's turn.
		if(TSingleton<PvPsvMgr>.Instance != null && TSingleton<PvPsvMgr>.Instance.enable_turn == false) {
			return;
		}

		Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);
		
		if (m_cb_select_member != null) {
			m_cb_select_member(memberType);
		}

		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetChangePlayerDecide();
	}
	
	// ホールドボタン押下
	public void onClickSwitchHoldBtn()
	{
		if (m_is_lock) return;
		if (isAlive == false) return;
		
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifySwitchDisplay();
	}
	
	// ターゲット通知
	public void notifyUpdateTarget()
	{
		global::battle.MemberData		player_md = TSingleton<global::battle.BattleParamMgr>.Instance.getPlayerMemberData();
		// Looks for this member among the burst skill's chosen targets.
		int				target_index	= player_md.arthur.hands_data.burstskill_decide.target_value_list.FindIndex(value => (value == (int)memberType && true));
		if (target_index >= 0) {
			// Already chosen: OFF first forces setTarget to rebuild the effect, since it ignores a
			// state it already holds.
			setTarget(global::battle.TARGET_STATE.OFF);
			setTarget(global::battle.TARGET_STATE.SELECT);
		} else {
			// Not chosen: ON or SELECT panels become OFF once the target count is full, and ON
			// otherwise; OFF panels stay OFF.
			switch (m_target_state) {
			case global::battle.TARGET_STATE.ON:
			case global::battle.TARGET_STATE.SELECT:
				setTarget(player_md.arthur.hands_data.burstskill_decide.isTargetMax() ? global::battle.TARGET_STATE.OFF : global::battle.TARGET_STATE.ON);
				break;
			}
		}
	}
	
	// 対象選択の時間切れ
	public void notifySelectArthurTimerEnd()
	{
		// On timeout the callback and decide notice run as for a click, without the sound or PvP
		// turn check.
		if (m_cb_select_member != null) {
			m_cb_select_member(memberType);
		}
		
		TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetChangePlayerDecide();
	}
	
	// ターン開始フェーズ
	public virtual void notifyTurnPhase()
	{
		updatePlaylog();
	}
	
	// ユーザフェーズ
	public virtual void notifyUserPhase()
	{
	}
	
	// ユーザフェーズ：入力開始
	public virtual void notifyInputStart()
	{
		// Holds are loaded before the cards are notified so held cards already show their data.
		setHolds();
		
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			scard.notifyInputStart();
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			hcard.notifyInputStart();
		}
	}
	
	// ユーザフェーズ：入力
	public virtual void notifyInput()
	{
	}

	
	// ユーザフェーズ：入力終了
	public virtual void notifyInputEnd()
	{

	}
	
	// ユーザフェーズ：攻撃
	public virtual void notifyUserAttack()
	{
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			scard.notifyUserAttack();
		}
		
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			hcard.notifyUserAttack();
		}

		//ミュートウィンドウが開いていたら閉じる
		if (m_mute_window != null && m_mute_window.isOpen) {
			m_mute_window.Close();
		}
	}
		
	// ユーザフェーズ
	public virtual void notifyUserPhaseEnd()
	{
	}
	
	// 盃の欠片実行(ユーザフェーズ)
	public virtual void notifyChaliceSphrExecUserPhase()
	{
	}
	
	// 敵フェーズ：攻撃
	public virtual void notifyEnemyAttack()
	{
	}

	// 敵フェーズ
	public virtual void notifyEnemyPhaseEnd()
	{
	}
	
	// 盃の欠片実行(敵フェーズ)
	public virtual void notifyChaliceSphrExecEnemyPhase()
	{
	}
	
	// ターン終了フェーズ
	public virtual void notifyTurnEnd()
	{
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null)
			return;
		
		for (int i = 0; i < m_selectcards.Length; i++) {
			ArthurSelectCard		scard = m_selectcards[i];
			// Played cards that are not held (append index 0) are hidden and cleared; held ones
			// stay visible into the next turn.
			if (md.arthur.territory_data.isExistHold(scard.card_type, scard.sphr_slot, 0) == false) {
				scard.icon.gameObject.SetActive(false);
				scard.reset();
			}
		}

		// Any open skill info panel is closed at turn end.
		if (TSingleton<SkillInfoPanelMgr>.Instance != null) {
			TSingleton<SkillInfoPanelMgr>.Instance.hide();
		}
	}

	// ゲームオーバー
	public virtual void notifyGameOver()
	{
	}
	
	//ルーム中の場合、前衛/後衛が切り替わった後に更新
	public virtual void notifyRoomComeback()
	{
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null)
			return;
			
		//パラメータ設定
		setParam(ref md.battle_param);
		setBuffData(md);
	
		//カード設定
		resetHand();
		
		int				append_index = 0;
		// Rebuilds played cards from the member's holds, skipping append cards and holds that are
		// still remaining; each one takes the next slot with skill id and level 0.
		for (int i = 0; i < md.arthur.territory_data.holds.Count; i++) {
			global::battle.TerritoryData.Hold		hold = md.arthur.territory_data.holds[i];
			
			if (global::battle.BattleDefs.isAppendCard(hold.card_type) == true)
				continue;
			
			if (md.arthur.territory_data.isExistHoldRemaind(hold.card_type, hold.sphr_slot, hold.append_card_index) == true)
				continue;
			
			ArthurSelectCard		sel_card = m_selectcards[append_index];
			sel_card.icon.gameObject.SetActive(true);
			sel_card.set(hold.card_type, hold.sphr_slot, 0, 0);
			append_index++;
		}
		//ホールドを設定
		setHolds();
		// The hold UI is refreshed after setHolds has rebuilt the list, so the count and curse or
		// bless icons match.
		updateHoldUI();
		
		// After returning to the room the panel is left locked, inactive and untargeted.
		m_is_lock					= true;
		m_is_lock_arthurchange		= true;
		
		setActive(false);
		setTarget(global::battle.TARGET_STATE.OFF);
	}
	
	// ホールドのシグナル通知
	public void notifySignalHoldStore(ScriptorBase scriptor)
	{
		updateHoldUI();
	}
	
	// スクリプターの読み込み
	protected bool _loadScriptor(out Scriptor out_scriptor, string scirptor_path)
	{
		// The out value is null on every failure path.
		out_scriptor = null;
		
		if (string.IsNullOrEmpty(scirptor_path) == true)
			return false;
		
		ScriptorMgr		smgr = TSingleton<ScriptorMgr>.Instance;
		List<string>	load_path_list = new List<string>();
		
		// The scriptor is created before the load, so a failed load removes it from the manager
		// again.
		out_scriptor = smgr.createScriptor<BattleScriptor>(scirptor_path);
		
		for (int i = 0; i < m_head_path_list.Count; i++) {
			load_path_list.Add(m_head_path_list[i] + scirptor_path);
		}
		
		// All prefixed paths are passed at once, in list order, e.g. script/battle/player_act then
		// script/player_act.
		if (out_scriptor.loadCSV(load_path_list.ToArray()) == true)
			return true;
		
		smgr.removeScriptor(out_scriptor);
		out_scriptor = null;
		
		return false;
	}
	
	// バフのアニメを更新
	protected void updateBuffUI()
	{
		// Builds the condition list once and pushes it to both the parameter panel and the icon
		// row.
		List<BattleCondIcon.Cond>		cond_list = m_status.buff_data.getCondList();
		if (m_parampanel != null) {
			m_parampanel.setCondIcon(cond_list);
		}
		m_cond_icon.setCond(cond_list);
	}
	
	// HPアニメを更新
	protected void updateHPAnim()
	{
		if (isAlive == true) {
			// Above half HP uses BATTLE01, above a quarter up to half BATTLE02, and a quarter or
			// less BATTLE03 with the 01 colour; e.g. 30% gives BATTLE02 with colour 00. The colour
			// clip is only queued for Update.
			if (m_hp_bar.per > 0.5f) {
				m_arthur_img.setFace(ArthurImage.FACE.BATTLE01);
				m_face_color_anim_name	= FACE_COLOR00_ANIM_NAME;
			} else if (0.5f >= m_hp_bar.per && m_hp_bar.per > 0.25f) {
				m_arthur_img.setFace(ArthurImage.FACE.BATTLE02);
				m_face_color_anim_name	= FACE_COLOR00_ANIM_NAME;
			} else {
				m_arthur_img.setFace(ArthurImage.FACE.BATTLE03);
				m_face_color_anim_name	= FACE_COLOR01_ANIM_NAME;
			}
		} else {
			m_arthur_img.setFace(ArthurImage.FACE.BATTLE03);
			m_face_color_anim_name	= FACE_COLOR02_ANIM_NAME;
		}
	}

  // HPバーの有効/無効色
  protected void SetHpEnableColor(bool is_enable)
	{
    // Enabled bars tween to white; disabled bars tween to a uniform grey factor on all three
    // sprites over 0.1 seconds.
    float color_control = (is_enable) ? 1f : 0.45882353f;

    Color next_color = new Color(color_control, color_control, color_control, 1f);
    TweenColor.Begin(m_hp_bar_sprite.gameObject, 0.1f, next_color);
    TweenColor.Begin(m_hp_base_sprite.gameObject, 0.1f, next_color);
    TweenColor.Begin(m_hp_frame_sprite.gameObject, 0.1f, next_color);
  }

	
	// ターゲット演出の更新
	protected void setTarget(global::battle.TARGET_STATE state, string function_name)
	{
		// 死亡時はターゲット演出を消す
		if (isAlive == false) {
			m_target_state	= global::battle.TARGET_STATE.OFF;
			Destroy(m_target_fx);
			m_target_fx	= null;
			return;
		}
		
		// Asking for the current state again does nothing, so callers that need a fresh effect
		// switch to OFF first.
		if (state == this.m_target_state)
			return;
		
		this.m_target_state	= state;
		
		// The old effect is removed before the new one is requested; OFF therefore just removes
		// it.
		Destroy(m_target_fx);
		m_target_fx	= null;
		switch (m_target_state) {
		case global::battle.TARGET_STATE.ON:
			// The position is computed from the portrait now and captured by the callback.
			Vector3		pos = Global.convPos3DToRoot2DAnchor(this.m_arthur_img.transform.position, Global.ANCHOR.LT);
			pos.z			= -50;
			TSingleton<EffectMgr>.Instance.create2DAsync(TARGET00_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0f,
				delegate(GameObject go_clone) {
					if (go_clone == null)
						return;
					
					// The effect arrives asynchronously, so the callback discards its clone if the
					// state changed meanwhile, and removes any effect set in between.
					Destroy(m_target_fx);
					if (m_target_state != global::battle.TARGET_STATE.ON) {
						Destroy(go_clone);
						return;
					}
					
					m_target_fx					= go_clone;
					m_target_fx.transform.localPosition	= pos;
					// The ON effect pulses between half and full alpha and forwards clicks to the
					// named method on this panel's object.
					TweenAlpha.Begin(go_clone, 0.5f, 0.5f, 1f, UITweener.Method.PingPong);
					UIButtonMessage				btn_msg = m_target_fx.AddComponent<UIButtonMessage>();
					btn_msg.target				= gameObject;
					btn_msg.trigger				= UIButtonMessage.Trigger.OnClick;
					btn_msg.functionName		= function_name;
				});
			break;
		case global::battle.TARGET_STATE.SELECT:
			Vector3		select_pos = Global.convPos3DToRoot2DAnchor(this.m_arthur_img.transform.position, Global.ANCHOR.LT);
			select_pos.z	= -50;
			TSingleton<EffectMgr>.Instance.create2DAsync(TARGET00_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0f,
				delegate(GameObject go_clone) {
					if (go_clone == null)
						return;
					
					Destroy(m_target_fx);
					// The SELECT effect is placed the same way but gets no click handler.
					if (m_target_state != global::battle.TARGET_STATE.SELECT) {
						Destroy(go_clone);
						return;
					}
					
					m_target_fx					= go_clone;
					m_target_fx.transform.localPosition	= select_pos;
				});
			break;
		}
	}
	
	// 属性アイコンの設定
	protected void setAttr(ATTR attr)
	{
		if (m_attr_obj == null) {
			return;
		}
		
		// The emblem sprite is found lazily under the child named EmEmblem; without it, the call
		// returns without showing anything.
		if (m_attr_icon == null) {
			Transform		t = m_attr_obj.transform.FindChild("EmEmblem");
			if (t != null) {m_attr_icon = t.GetComponent<UISprite>();}
		}
		if (m_attr_icon == null) {
			return;
		}
		
		// The last two characters of the sprite name are replaced by the attribute number, e.g.
		// attribute value 2 turns Emblem_00 into Emblem_02.
		m_attr_icon.spriteName	= string.Format("{0}{1:d2}", m_attr_icon.spriteName.Substring(0, m_attr_icon.spriteName.Length - 2), (int)attr);
		m_attr_obj.SetActive(true);
	}
	
	// ホールド系カードにホールド回答で返した字面を入れる
	protected virtual void setHolds()
	{
		global::battle.MemberData		md = TSingleton<global::battle.BattleParamMgr>.Instance.getMemberData(memberType);
		if (md == null)
			return;
		
		//データの初期化
		m_territory_data.clear();
		// The UI hold list is rebuilt together with the slots: slot i shows remaining hold i, and
		// slots beyond the remaining holds are hidden and reset.
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			global::battle.TerritoryData.Hold		hold = i < md.arthur.territory_data.remaind_holds.Count ? md.arthur.territory_data.remaind_holds[i] : null;
			
			if (hold != null) {
				hcard.icon.gameObject.SetActive(true);
				hcard.setHold(hold.card_type, hold.sphr_slot, hold.append_card_index);
				m_territory_data.setHold(hold.card_type, hold.sphr_slot, hold.append_card_index, true);
			} else {
				hcard.icon.gameObject.SetActive(false);
				hcard.reset();
			}
		}
	}
	
	// ホールド情報のみ無条件でリセットする
	protected virtual void resetHolds()
	{
		//データの初期化
		m_territory_data.clear();
		// Clears holds without reading member data, so it also works when the member has died.
		for (int i = 0; i < m_holdcards.Length; i++) {
			ArthurSelectCard		hcard = m_holdcards[i];
			hcard.icon.gameObject.SetActive(false);
			hcard.reset();
		}
		
		m_switchholdbtn_grp.obj.SetActive(false);
	}
	
	// ルーム用のホスト情報
	protected virtual bool isHost(BATTLE5_MEMBER_TYPE member_type)
	{
		BattlesvMgr		svmgr = TSingleton<BattlesvMgr>.Instance;
		if (svmgr == null) {
			return false;
		}
		
		bool result = false;
		
		// Team race rooms ask by room id, other modes by member type; with no battle server
		// manager nobody is host.
		switch (svmgr.m_play_mode) {
		case BattlesvMgr.PLAY_MODE.TEAMRACE:
			result = svmgr.IsRaceHostMember(member_type, TSingleton<TeamRaceMgr>.Instance.RoomId);
			break;
		default:
			result = svmgr.IsHostMember(member_type);
			break;
		}
		
		return result;
	}
	
	protected virtual void setSkillInfo(bool is_show, ArthurSelectCard select_card)
	{
		// Subclasses can override this to fill the skill info panel differently.
		TSingleton<SkillInfoPanelMgr>.Instance.setFromSelectCard(select_card);
	}
	
	// アーサーパネルの種類
	public enum PANEL_TYPE
	{
		NONE,		// 不明
		SELF,		// 自分のアーサーパネル
		MEMBER,		// メンバーのアーサーパネル
	}
	
	//ホールドボタン
	[System.Serializable] protected struct SWITCHHOLDBTN_GROUP {
		public GameObject obj;
		public UILabel lbl;
	}
	
	//プレイログの状態
	[System.Serializable] protected struct PLAYLOG_GROUP {
		public GameObject obj;
		public UISprite icon;
		public UISprite warning_icon;
		
	}
		
	// ステータス情報
	public class Status
	{
		/// <summary>
		/// Holds the panel's own copy of buff state, reset by release through initialize.
		/// </summary>
		public global::battle.BuffData		buff_data = new global::battle.BuffData();
		
		public Status()
		{
		}
		
		public void initialize()
		{
			buff_data.clear();
		}
	}

	// テリトリーのUI用データ
	protected class TerritoryUIData
	{
		/// <summary>
		/// Identifies one held card by type, sphr slot and append index.
		/// </summary>
		public class Hold
		{
			public BATTLE5_CARD_TYPE		card_type;
			public BATTLE5_SPHR_SLOT		sphr_slot;
			public int						append_card_index;
		}
		
		/// <summary>
		/// The UI-side list of held cards; updateHoldUI counts it and checks it for curse and bless
		/// cards.
		/// </summary>
		public List<Hold>		hold_list = new List<Hold>();

		public TerritoryUIData()
		{
		}
		
		public void clear()
		{
			hold_list.Clear();
		}

		public void setHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index, bool is_hold)
		{
			// Adding a hold that is already recorded is ignored, so the list never holds
			// duplicates.
			if (is_hold == true) {
				if (isExistHold(card_type, sphr_slot, append_card_index)) {
					return;
				}
				
				Hold		hold			= new Hold();
				
				hold.card_type				= card_type;
				hold.sphr_slot				= sphr_slot;
				hold.append_card_index		= append_card_index;
				hold_list.Add(hold);
			} else {
				// Removal deletes every matching entry and advances the index only when nothing
				// was removed, so no entry is skipped.
				for (int i = 0; i < hold_list.Count;) {
					Hold		hold	= hold_list[i];
					if (hold.card_type == card_type
						&& hold.sphr_slot == sphr_slot
						&& hold.append_card_index == append_card_index) {
						hold_list.RemoveAt(i);
					} else {
						i++;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true only when type, sphr slot and append index all match one entry.
		/// </summary>
		public bool isExistHold(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index)
		{
			for (int i = 0; i < hold_list.Count; i++) {
				Hold		hold		= hold_list[i];
				
				if (hold.card_type != card_type)
					continue;
				
				if (hold.sphr_slot != sphr_slot)
					continue;
				
				if (hold.append_card_index != append_card_index)
					continue;
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// True if any held card is a curse append card; isExistBless does the same for bless.
		/// </summary>
		public bool isExistCurse()
		{
			for (int i = 0; i < hold_list.Count; i++) {
				Hold		hold		= hold_list[i];
				if (hold.card_type == BATTLE5_CARD_TYPE.APPEND_CARD_CURSE)
					return true;
			}
			
			return false;
		}
		
		public bool isExistBless()
		{
			for (int i = 0; i < hold_list.Count; i++) {
				Hold		hold		= hold_list[i];
				if (hold.card_type == BATTLE5_CARD_TYPE.APPEND_CARD_BLESS)
					return true;
			}
			
			return false;
		}
	}
}

}
}
