/*
 * Drives a battle card icon: card art, frame, attribute emblem, skill kind, target, cost, skill
 * power, turn counter and two pooled effects, for a hand card, a sphere card or a card added
 * during battle. The setDataForBattle and setAppendCard methods fill the icon from battle state or
 * arguments and route into _setData, _setDataFromSphrInfo or _setDataFromAppend. Those three
 * decide which of m_data, m_sphr_data or neither is set, and updateImage branches on that. The
 * update methods then refresh single overlays and rely on the skill data the setters left in
 * m_skill_data. Any setup failure falls back to a cleared icon.
 */
using System;
using System.IO;
using UnityEngine;
using battle;
using proto;

namespace ui.common
{
	/// <summary>
	/// Extends CardImage with battle overlays; m_info, m_data, m_img, m_size and the image loading
	/// fields come from that base class.
	/// </summary>
	public class BattleCardIcon : CardImage
	{
		/// <summary>
		/// Inspector group of number patterns for the skill power value, one PATTERN per show type,
		/// of which at most one is visible.
		/// </summary>
		[Serializable]
		private struct SKILLPOWER_GROUP
		{
			public GameObject obj;
			public PATTERN[] patterns;
			/// <summary>
			/// Cache of the pattern index last shown; -1 means nothing is known to be shown, so the
			/// next setShow always redraws.
			/// </summary>
			public int show_type_idx;

			/// <summary>
			/// Show types are numbered from 1 and patterns from 0, so type value 1 maps to
			/// patterns[0], value 2 to patterns[1], and so on.
			/// </summary>
			public int getShowTypeIndex (SKILL_INFO_PARAM_SHOW_TYPE t)
			{
				return (int)t-1;
			}
			/// <summary>
			/// Shows the pattern for the given show type and hides the rest; a negative index hides
			/// all of them, since the loop skip never matches.
			/// </summary>
			public void setShow (SKILL_INFO_PARAM_SHOW_TYPE t)
			{
				int idx = getShowTypeIndex(t);
				// An unchanged index returns at once, so repeated calls with the same type do no
				// sprite work.
				if( show_type_idx==idx )
				{
					return;
				}

				show_type_idx = idx;
				// A type beyond the pattern array is still cached, but every pattern is left
				// exactly as it was.
				if( idx>=patterns.Length )
				{
					return;
				}

				// Others are hidden first so only the chosen pattern ends up visible.
				for( int i=0; i<patterns.Length; i++ )
				{
					if( i==idx ) {	continue;	}
					if( !patterns[i].setVisible(false) ) { goto INIT_ERROR; }
				}

				if( idx>=0 && !patterns[idx].setVisible(true) )
				{
					goto INIT_ERROR;
				}
				return;
			// On a failed toggle the cache is reset to -1, so the next call with the same type
			// tries again instead of returning early.
			INIT_ERROR:
				show_type_idx = -1;
			}
			/// <summary>
			/// Writes the value into the type's pattern even when that pattern is hidden;
			/// visibility is left to setShow.
			/// </summary>
			public void setPower (SKILL_INFO_PARAM_SHOW_TYPE t, int param)
			{
				int idx = getShowTypeIndex(t);
				if( idx>=patterns.Length )
				{
					return;
				}
				patterns[idx].num.num = param;
			}

			/// <summary>
			/// One way to draw the value: a number plus extra sprites, each with the color it takes
			/// when shown.
			/// </summary>
			[Serializable]
			public struct PATTERN
			{
				public NumberTipSpriteLong num;
				public Color num_color;
				public OBJ[] objs;

				/// <summary>
				/// Colors are applied only when turning on, so hiding keeps whatever colors were
				/// set before.
				/// </summary>
				public bool setVisible (bool f)
				{
					num.setEnabledSprite(f);
					for( int i=0; i<objs.Length; i++ )
					{
						objs[i].img.enabled = f;
					}
					if( f )
					{
						num.num_Color = num_color;
						for( int j=0; j<objs.Length; j++ )
						{
							objs[j].img.color = objs[j].img_color;
						}
					}
					return true;
				}

				[Serializable]
				public struct OBJ
				{
					public UISprite img;
					public Color img_color;
				}
			}
		}
		/// <summary>
		/// Inspector group for the delay counter: either a turn count label over its base sprite,
		/// or a plain icon.
		/// </summary>
		[Serializable]
		private struct DELAYCOUNTER_GROUP
		{
			public GameObject	obj;
			public UISprite		turnbase;
			public UILabel		lbl;
			public UISprite		icon;

			/// <summary>
			/// With a turn of 0 or more the label and base show the formatted count and the icon
			/// hides; the default of -1 shows the icon alone. The group does nothing when its root
			/// object is unassigned.
			/// </summary>
			public void show (bool f, int turn=-1)
			{
				if( obj==null )
				{
					return;
				}
				obj.SetActive(f);
				if( turn>=0 )
				{
					turnbase.enabled	= true;
					lbl.enabled			= true;
					lbl.text			= StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 10, turn);
					icon.enabled		= false;
				}
				else
				{
					turnbase.enabled	= false;
					lbl.enabled			= false;
					icon.enabled		= true;
				}
			}
		}

		[SerializeField] private UISprite m_emb_icon			= null;
		[SerializeField] private UISprite m_frame_icon			= null;
		[SerializeField] private UISprite m_skill_icon			= null;
		[SerializeField] private UISprite m_job_icon			= null;
		[SerializeField] private UISprite m_all_icon			= null;
		[SerializeField] private NumberTipSpriteLong m_cost_num	= null;
		[SerializeField] private SKILLPOWER_GROUP m_skillpower_grp;
		[SerializeField] private UISprite m_costover_icon		= null;
		[SerializeField] private UISprite m_decide_icon			= null;
		[SerializeField] private UISprite m_boost_icon			= null;
		[SerializeField] private DELAYCOUNTER_GROUP m_delaycounter_grp;
		[SerializeField] private UISprite m_target_icon			= null;

		/// <summary>
		/// Effect name templates; the number is padded to two digits, so a value of 3 fills the
		/// slot as "03".
		/// </summary>
		private static readonly string JOB_FX_NAME_FMT = "ef_Cmn_ArthurIcon{0:d2}";
		private static readonly string CHAIN_FX_NAME_FMT = "ef_Btl_CardAttrAgree{0:d2}";

		/// <summary>
		/// Kept so updateImage and _setDataFromAppend can tell added cards from normal ones after
		/// data is set.
		/// </summary>
		private BATTLE5_CARD_TYPE	m_card_type		= BATTLE5_CARD_TYPE.NONE;
		private GameObject			m_chain_fx		= null;
		private GameObject			m_job_fx		= null;
		/// <summary>
		/// Battle flags copied from the hand slot or hold; _setData reads m_is_arousal to choose
		/// between the normal and the other skill id.
		/// </summary>
		private bool				m_is_arousal	= false;
		private int					m_chain_num		= 0;
		private bool				m_is_boost		= false;

		private SphrCsvData			m_sphr_data		= null;
		private SkillCsvData		m_skill_data	= null;

		/// <summary>
		/// Amount the cost is reduced by in hand; above 0 the cost number is tinted
		/// COST_DOWN_COLOR, otherwise white.
		/// </summary>
		private int					m_cost_down		= 0;
		private static readonly Color	COST_DOWN_COLOR	= new Color32(137, 221, 144, 255);

		//--------------------------------------------------------
		// プロパティ

		public SphrCsvData sphr_data
		{
			get { return m_sphr_data;	}
		}
		public SkillCsvData skill_data
		{
			get { return m_skill_data; }
		}
		public int cost
		{
			// Returns the number currently shown, not a value read from card data, so it reflects
			// the last setDataForBattle.
			get { return m_cost_num.num; }
		}
		public int chain_num
		{
			get { return m_chain_num; }
		}

		//--------------------------------------------------------
		// イベント

		void Awake ()
		{
			// The cached show index is reset after setup because an inspector-serialized struct
			// starts at 0, which would wrongly match patterns[0].
			initialize (20, false);
			m_skillpower_grp.show_type_idx = -1;
		}

		//--------------------------------------------------------
		// オーバーライド

		public override void release ()
		{
			// Both effect objects are destroyed before the data is cleared, so no effect stays
			// attached to an emptied icon.
			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;

			m_info			= null;
			m_data			= null;
			m_sphr_data		= null;
			m_skill_data	= null;
		}
		public override bool isValid ()
		{
			// Added cards set neither m_data nor m_sphr_data, so for them this is false and
			// setArthurType and setChain return at once.
			bool f = ( m_data != null || m_sphr_data != null );
			return f;
		}

		//--------------------------------------------------------
		// 戦闘用

		// バトル用パラメータから引数で指定した「状態」を設定
		public void setDataForBattle (
			BATTLE5_MEMBER_TYPE member_type,
			BATTLE5_CARD_TYPE type,
			BATTLE5_SPHR_SLOT slot,
			int index)
		{
			// 味方か敵のみセット可能
			if( member_type==BATTLE5_MEMBER_TYPE.NONE ){	goto SETUP_ERROR;	}
			// Either a card type or a sphere slot must be given; both NONE cannot locate any card.
			if( type==BATTLE5_CARD_TYPE.NONE && slot==BATTLE5_SPHR_SLOT.NONE ){	goto SETUP_ERROR;	}

			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			if( member_data==null ){		goto SETUP_ERROR;	}
			if( member_data.arthur==null ){	goto SETUP_ERROR;	}

			HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot(type, slot);
			TerritoryData.Hold hold = member_data.arthur.territory_data.getHold(type, slot, index);
			// A card is found either in hand or as a hold; when both exist the hand slot wins in
			// every choice below. The flags just below are set before any data is loaded, because
			// _setData depends on m_is_arousal.
			if( hand_slot==null && hold==null ){	goto SETUP_ERROR;	}

			// 戦闘用の各種フラグ値を設定
			m_is_arousal	= (hand_slot!=null)? hand_slot.hand.isArousal()	: hold.isArousal();
			m_chain_num		= (hand_slot!=null)? hand_slot.hand.getChainNum()	: hold.getChainNum();
			m_is_boost		= (hand_slot!=null)? hand_slot.hand.isBoost()		: hold.isBoost();

			// 各種データを設定
			m_card_type = type;
			// Added cards must come from a hold, since only the hold carries their skill id; other
			// types load by card type first and by sphere slot only when the type is NONE.
			switch( m_card_type )
			{
			case BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
			case BATTLE5_CARD_TYPE.APPEND_CARD_BLESS:
				{
					if( hold==null )		{	goto SETUP_ERROR;	}
					if( !_setDataFromAppend(hold.skill_id) )		{	goto SETUP_ERROR;	}
				}
				break;
			default:
				if( type!=BATTLE5_CARD_TYPE.NONE )
				{
					var card_data = member_data.arthur.deck_data.getCardBattleData(type);
					if( card_data==null )	{				goto SETUP_ERROR;	}
					if( !setDataFromCardInfo(card_data.info) )	{		goto SETUP_ERROR;	}
				}
				else if( slot!=BATTLE5_SPHR_SLOT.NONE )
				{
					var sphr_data = member_data.arthur.deck_data.getSphrBattleData(slot);
					if( sphr_data==null )	{				goto SETUP_ERROR;	}
					if( !_setDataFromSphrInfo(sphr_data.info) )	{		goto SETUP_ERROR;	}
				}
				break;
			}

			// Every loading path must leave skill data set; later steps read it without further
			// checks.
			if( m_skill_data==null )
			{
				goto SETUP_ERROR;
			}

			// 付加情報を設定
			bool is_darkness = (hand_slot!=null && hand_slot.isState(BATTLE_CARD_HAND_SLOT_STATE.DARKNESS));
			// Darkness and seal can only come from a hand slot; a hold is never treated as either.
			bool is_seal = (hand_slot!=null && hand_slot.hand.isState(BATTLE_CARD_STATE.SEAL));
			// コスト
			m_cost_num.num	= (hand_slot!=null)? hand_slot.hand.cost : hold.cost;
			// Holds report no reduction, so their cost is always drawn in white.
			m_cost_down		= (hand_slot!=null)? hand_slot.hand.cost_down : 0;

			//======================================================
			// コスト減少中

			var widget = m_cost_num.GetComponent<WidgetChildColorChange>();
			// The tint widget is optional; without it the cost keeps its prior color.
			if( widget != null )
			{
				if( m_cost_down > 0 )
				{
					widget.color = COST_DOWN_COLOR;
				}
				else
				{
					widget.color = Color.white;
				}
			}

			// スキル効果値
			if( m_skill_data.skill_info_param_show_type!=SKILL_INFO_PARAM_SHOW_TYPE.NULL )
			{
				// The value comes from battle state, not from skill data, so buffs already applied
				// are shown.
				var show_type = m_skill_data.skill_info_param_show_type;
				var param = (hand_slot!=null)? hand_slot.hand.power : hold.power;
				m_skillpower_grp.setPower(show_type, param);
			}
			// 星晶獣の場合はアイコン無し
			if( BattleDefs.isPlayerMemberType(member_type) )
			{
				// ジョブ演出
				setArthurType(member_data.arthur.user_data.arthur_type, is_seal);
			}
			// 連携中
			setChain(m_chain_num, is_seal);

			// ブースト
			if( m_boost_icon!=null )
			{
				// Delay skills, darkened slots and cards that are not boosted hide the boost icon;
				// all three conditions are needed to show it.
				m_boost_icon.enabled = ( !m_skill_data.isDelay() && !is_darkness && m_is_boost );
			}

			// 効果ターン数
			if( m_skill_data.isDelay() )
			{
				bool f = true;
				// A hold has its own running turn count; a hand card shows the skill's default
				// hold turns instead.
				int turn = (hold==null)? m_skill_data.hold.turn : hold.turn;
				m_delaycounter_grp.show( f, turn );
			}
			else if( m_skill_data.isAppendCard() )
			{
				// Added cards without a delay show the counter icon without a number.
				m_delaycounter_grp.show( true );
			}
			else
			{
				m_delaycounter_grp.show( false );
			}

			return;

		// Shared failure path: effects are destroyed, data is cleared and the image is redrawn
		// empty, so a failed call never leaves a stale card showing.
		SETUP_ERROR:

			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
			_setData(null);
			updateImage();

			return;
		}

		// 追加で付与されたカード設定
		public void setAppendCard (BATTLE5_CARD_TYPE type, int skillid, int lv, int power, int limit)
		{
			// Only added card types are accepted; any other type takes the failure path.
			if( !BattleDefs.isAppendCard(type) )
			{
				goto SETUP_ERROR;
			}

			// Added cards never carry arousal, chain or boost, so the flags are cleared instead of
			// read from battle state.
			m_is_arousal	= false;
			m_chain_num		= 0;
			m_is_boost		= false;

			// 各種データを設定
			m_card_type = type;
			switch( m_card_type )
			{
			case BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
			case BATTLE5_CARD_TYPE.APPEND_CARD_BLESS:
				{
					if( !_setDataFromAppend(skillid) ) { goto SETUP_ERROR; }
				}
				break;
			}

			if( m_skill_data==null )
			{
				goto SETUP_ERROR;
			}

			// 付加情報を設定
			// コストは追加カードでは非表示
			if( m_cost_num!=null )
			{
				m_cost_num.setEnabledSprite(false);
			}

			// スキル効果値
			if( m_skill_data.skill_info_param_show_type!=SKILL_INFO_PARAM_SHOW_TYPE.NULL )
			{
				SkillCsvData skill_data = m_skill_data;
				if( power>=0 )
				{
					// A power of 0 or more is shown as given; a negative power asks the plugin
					// manager for the skill's value at level lv, and nothing is written if that
					// lookup fails.
					m_skillpower_grp.setPower(m_skill_data.skill_info_param_show_type, power);
				}
				else if( TSingleton<BattlePluginMgr>.Instance.GetSkillParam(out power, ref skill_data, lv) )
				{
					m_skillpower_grp.setPower(m_skill_data.skill_info_param_show_type, power);
				}
			}

			// 効果ターン数
			if( m_skill_data.isDelay() )
			{
				// Here the counter shows the passed limit rather than a hold's turns.
				m_delaycounter_grp.show( true, limit );
			}
			else if( m_skill_data.isAppendCard() )
			{
				m_delaycounter_grp.show( true );
			}
			else
			{
				m_delaycounter_grp.show( false );
			}

			return;

		SETUP_ERROR:

			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
			_setData(null);
			updateImage();

			return;
		}

		// 空表示処理
		public void setBlank ()
		{
			// Clears the icon to an empty card: data and effects go first, then every overlay is
			// hidden and the frame becomes the blank frame.
			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
			_setData(null);
			updateImage();

			m_boost_icon.enabled			= false;
			m_job_icon.gameObject.SetActive(false);
			m_emb_icon.gameObject.SetActive(false);
			m_skill_icon.gameObject.SetActive(false);
			m_all_icon.gameObject.SetActive(false);
			m_cost_num.setEnabledSprite(false);
			m_delaycounter_grp.show(false);
			m_skillpower_grp.obj.SetActive(false);
			m_frame_icon.spriteName = TextureMgr.getCardFrameBlankIconName(40);
		}

		// 状態を更新
		// setDataForBattle で設定済みの前提
		public void updateForBattle (
			BATTLE5_MEMBER_TYPE member_type,
			BATTLE5_CARD_TYPE type,
			BATTLE5_SPHR_SLOT slot,
			int index)
		{
			// 味方か敵のみセット可能
			if( member_type==BATTLE5_MEMBER_TYPE.NONE ){	goto UPDATE_ERROR;	}
			// Expects setDataForBattle to have run for the same card, since it reads m_skill_data
			// without a null check; only the boost flag, boost icon and skill power are refreshed,
			// while cost, chain and turn counter keep their earlier values.
			if( type==BATTLE5_CARD_TYPE.NONE && slot==BATTLE5_SPHR_SLOT.NONE ){	goto UPDATE_ERROR;	}

			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			if( member_data==null ){		goto UPDATE_ERROR;	}
			if( member_data.arthur==null ){	goto UPDATE_ERROR;	}

			// 手札状態を取得
			HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot(type, slot);
			TerritoryData.Hold hold = member_data.arthur.territory_data.getHold(type, slot, index);
			if( hand_slot==null && hold==null ){	goto UPDATE_ERROR;	}

			// 付加情報を設定
			bool is_darkness = (hand_slot!=null && hand_slot.isState(BATTLE_CARD_HAND_SLOT_STATE.DARKNESS));

			// 戦闘用の各種フラグ値を設定
			m_is_boost = (hand_slot!=null)? hand_slot.hand.isBoost() : hold.isBoost();

			// スキル効果値
			if( m_skill_data.skill_info_param_show_type!=SKILL_INFO_PARAM_SHOW_TYPE.NULL )
			{
				var show_type = m_skill_data.skill_info_param_show_type;
				var param = (hand_slot!=null)? hand_slot.hand.power : hold.power;
				m_skillpower_grp.setPower(show_type, param);
			}

			// ブースト
			if( m_boost_icon!=null )
			{
				m_boost_icon.enabled = ( !m_skill_data.isDelay() && !is_darkness && m_is_boost );
			}

			return;

		UPDATE_ERROR:
			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
			_setData(null);
			updateImage();

			return;
		}
		/// <summary>
		/// Shows the cost over mark only for player members' hand cards that are not selected;
		/// every other case hides it.
		/// </summary>
		public void updateCostOver (BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot)
		{
			// 味方か敵のみセット可能
			if( member_type==BATTLE5_MEMBER_TYPE.NONE ){	goto UPDATE_ERROR;	}
			if( type==BATTLE5_CARD_TYPE.NONE && slot==BATTLE5_SPHR_SLOT.NONE ){	goto UPDATE_ERROR;	}

			if( !BattleDefs.isPlayerMemberType(member_type) ){		goto UPDATE_ERROR;	}
			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			if( member_data==null ){		goto UPDATE_ERROR;	}
			if( member_data.arthur==null ){	goto UPDATE_ERROR;	}

			// 手札状態を取得(選択中の場合はコスト上限判定不要)
			HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot(type, slot);
			// Selected cards skip the check and have the mark hidden, since cost over does not
			// apply to them.
			if( hand_slot==null || hand_slot.hand.isSelect() ){	goto UPDATE_ERROR;	}

			// コスト超過中演出
			m_costover_icon.gameObject.SetActive( member_data.arthur.hands_data.isCostOver( cost ) );

			return;

		UPDATE_ERROR:
			m_costover_icon.gameObject.SetActive(false);
			return;
		}
		/// <summary>
		/// Shows the decide mark when the hand card is decided; any lookup failure hides it.
		/// </summary>
		public void updateDecide (BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot)
		{
			// 味方か敵のみセット可能
			if( member_type==BATTLE5_MEMBER_TYPE.NONE ){	goto UPDATE_ERROR;	}
			if( type==BATTLE5_CARD_TYPE.NONE && slot==BATTLE5_SPHR_SLOT.NONE ){	goto UPDATE_ERROR;	}

			if( !BattleDefs.isPlayerMemberType(member_type) ){		goto UPDATE_ERROR;	}
			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			if( member_data==null ){		goto UPDATE_ERROR;	}
			if( member_data.arthur==null ){	goto UPDATE_ERROR;	}

			// 手札状態を取得
			HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot(type, slot);
			if( hand_slot==null ){	goto UPDATE_ERROR;	}

			// 決定済みカード
			m_decide_icon.gameObject.SetActive(hand_slot.hand.isDecide()&&true);

			return;

		UPDATE_ERROR:
			m_decide_icon.gameObject.SetActive(false);
			return;
		}
		/// <summary>
		/// Sets the target mark for a user member's decided card by rewriting the last three
		/// characters of the current sprite name. For example, a name ending "A01" with the first
		/// enemy as target ends "E01" instead.
		/// </summary>
		public void updateTarget (BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT slot)
		{
			// 味方か敵のみセット可能
			if( member_type==BATTLE5_MEMBER_TYPE.NONE ){	goto UPDATE_ERROR;	}
			if( type==BATTLE5_CARD_TYPE.NONE && slot==BATTLE5_SPHR_SLOT.NONE ){	goto UPDATE_ERROR;	}

			// m_skill_data is needed to know the target type, so an icon that was never filled
			// hides the mark.
			if( m_skill_data==null ){	goto UPDATE_ERROR;	}

			if( !BattleDefs.isUserMember(member_type) ){	goto UPDATE_ERROR;	}
			MemberData member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(member_type);
			if( member_data==null ){		goto UPDATE_ERROR;	}
			if( member_data.arthur==null ){	goto UPDATE_ERROR;	}

			// 手札状態を取得
			HandsData.HandSlot hand_slot = member_data.arthur.hands_data.getHandSlot(type, slot);
			if( hand_slot==null ){	goto UPDATE_ERROR;	}

			// 決定済みカード
			if( !hand_slot.hand.isDecide() ){	goto UPDATE_ERROR;	}

			// スキルのターゲットタイプ
			switch( m_skill_data.target )
			{
			// 自分のみ
			case	SKILL_TARGET.SELF:
			case	SKILL_TARGET.USER_ONE:
			case	SKILL_TARGET.SELF_INVOLVE_DEAD:
			case	SKILL_TARGET.USER_ONE_INVOLVE_DEAD:
				{
					// The picked target decides the sprite; a user target gives "P" plus that
					// member's type as two digits.
					BATTLE5_MEMBER_TYPE target_member_type = member_data.arthur.hands_data.hands_decide.getTarget(hand_slot);
					if( BattleDefs.isUserMember(target_member_type) )
					{
						m_target_icon.gameObject.SetActive(true);
						MemberData target_member_data = TSingleton<BattleParamMgr>.Instance.getMemberData(target_member_type);
						m_target_icon.spriteName = string.Format("{0}P{1:D2}", m_target_icon.spriteName.Substring(0,m_target_icon.spriteName.Length-3), (int)target_member_data.arthur.user_data.arthur_type);
					}
				}
				break;
			// 相手対象で選択済み
			case	SKILL_TARGET.ENEMY_ONE:
			case	SKILL_TARGET.DEAD_ENEMY_ONE:
			case	SKILL_TARGET.ENEMY_ONE_INVOLVE_DEAD:
				{
					BATTLE5_MEMBER_TYPE target_member_type = member_data.arthur.hands_data.hands_decide.getTarget(hand_slot);
					if( BattleDefs.isEnemyMember(target_member_type) )
					{
						m_target_icon.gameObject.SetActive(true);
						// Enemy targets use a 1-based index, so the enemy at index 0 gives "E01".
						m_target_icon.spriteName = string.Format("{0}E{1:D2}", m_target_icon.spriteName.Substring(0,m_target_icon.spriteName.Length-3), BattleDefs.getEnemyMemberTypeIndex(target_member_type)+1);
					}
				}
				break;
			// 自分の味方全体
			case	SKILL_TARGET.USER_ALL:
			case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
				m_target_icon.gameObject.SetActive(true);
				// Group targets need no picked target: A01 for all allies, A02 for all enemies,
				// A03 for everyone.
				m_target_icon.spriteName = string.Format("{0}A01", m_target_icon.spriteName.Substring(0,m_target_icon.spriteName.Length-3));
				break;
			// 自分の敵全体
			case	SKILL_TARGET.ENEMY_ALL:
			case	SKILL_TARGET.DEAD_ENEMY_ALL:
			case	SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
				m_target_icon.gameObject.SetActive(true);
				m_target_icon.spriteName = string.Format("{0}A02", m_target_icon.spriteName.Substring(0,m_target_icon.spriteName.Length-3));
				break;
			// 全体
			case	SKILL_TARGET.ALL:
				m_target_icon.gameObject.SetActive(true);
				m_target_icon.spriteName = string.Format("{0}A03", m_target_icon.spriteName.Substring(0,m_target_icon.spriteName.Length-3));
				break;
			// その他
			default:
				// Any other target type hides the mark.
				m_target_icon.gameObject.SetActive(false);
				break;
			}

			return;

		UPDATE_ERROR:
			m_target_icon.gameObject.SetActive(false);
			return;
		}
		//--------------------------------------------------------
		// 内部用

		protected override bool _setDataFromID (int id)
		{
			// Loads card data by id; an unknown id clears the data and returns false.
			var container = TSingleton<CardDataContainer>.Instance;
			var data = container.getCardCsvData(id);
			if( data==null )
			{
				_setData(null);
				return false;
			}
			_setData(data);

			return true;
		}
		/// <summary>
		/// Fills all overlays for a normal card and clears sphere data first, so isValid and
		/// updateImage take the card path. A null card only clears m_data and leaves the overlays
		/// unchanged.
		/// </summary>
		protected override void _setData (CardCsvData data)
		{
			m_sphr_data = null;

			if( data==null )
			{
				m_data = null;
				return;
			}

			// 親クラスの方の情報を設定
			base._setData(data);

			// ジョブアイコン
			ARTHUR_TYPE job = CardUtility.GetArthurType(m_data);
			m_job_icon.gameObject.SetActive(true);
			m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(job, 40);
			// スキル情報
			var skill_data = TSingleton<SkillDataContainer>.Instance;
			// m_is_arousal must be set by the caller beforehand; this is the only place it picks
			// the skill.
			m_skill_data = skill_data.getPlayerSkillCsvData( (!m_is_arousal)? m_data.skill_id.normal_skillid : m_data.skill_id.arthur_skillid );

			// 属性
			m_emb_icon.gameObject.SetActive(true);
			m_emb_icon.spriteName = TextureMgr.getEmblemIconName(m_skill_data.attr, 40);
			// レアリティ
			m_frame_icon.spriteName = TextureMgr.getCardFrameIconName((RARITY)m_data.rarity, 40, false);
			// スキル種別アイコン
			m_skill_icon.gameObject.SetActive(true);
			m_skill_icon.spriteName = TextureMgr.getSkillKindIconName(m_skill_data.kind, 40);
			// 全体対象アイコン
			switch( m_skill_data.target )
			{
			case	SKILL_TARGET.USER_ALL:
			case	SKILL_TARGET.ENEMY_ALL:
			case	SKILL_TARGET.DEAD_ENEMY_ALL:
			case	SKILL_TARGET.ALL:
			case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
			case	SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
				{
					int icon_index = 0;
					m_all_icon.gameObject.SetActive(true);
					// USER_ALL, USER_ALL_INVOLVE_DEAD and ALL give index 1; ENEMY_ALL,
					// DEAD_ENEMY_ALL and ENEMY_ALL_INVOLVE_DEAD give 0.
					switch( m_skill_data.target )
					{
					case	SKILL_TARGET.USER_ALL:
					case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:		icon_index = 1;	break;
					default:	icon_index = 0;	break;
					case	SKILL_TARGET.ALL:		icon_index = 1;	break;
					}
					// The last two characters of the sprite name are replaced by the index, so a
					// name ending "00" ends "01" for index 1.
					m_all_icon.spriteName = string.Format("{0}{1:d2}", m_all_icon.spriteName.Substring(0,m_all_icon.spriteName.Length-2), icon_index);
				}
				break;
			// その他
			default:
				m_all_icon.gameObject.SetActive(false);
				break;
			}
			// スキル効果値
			m_skillpower_grp.obj.SetActive(true);
			m_skillpower_grp.setShow(m_skill_data.skill_info_param_show_type);
			// コスト
			m_cost_num.setEnabledSprite(true);
			m_cost_num.setHyphen(false);

			// The color widget is refreshed after the children above were switched on or off.
			var widget = base.GetComponent<WidgetChildColorChange>();
			if( widget!=null )
			{
				widget.updateWidgetList(false, false);
			}

			return;
		}

		/// <summary>
		/// Fills the overlays for a sphere card and clears card data, so isValid and updateImage
		/// take the sphere path. It returns false when the info is null or its id is unknown.
		/// </summary>
		protected bool _setDataFromSphrInfo (SphrInfo info)
		{
			m_info = null;
			m_data = null;

			if( info==null )
			{
				m_sphr_data = null;
				return false;
			}

			// 星晶獣用
			var container = TSingleton<SphrContainer>.Instance;
			SphrCsvData data = container.getData(info.sphrid);
			if( data==null )
			{
				m_sphr_data = null;
				return false;
			}

			// すでに同じの画像を表示してたら引数の画像は無視
			if( isValid() && m_sphr_data!=null && m_sphr_data.id==data.id ){	return true;	}

			// When the same sphere is already shown, the check above returns true and keeps the
			// current image and skill data, so no reload happens.
			m_sphr_data = data;
			// The sphere data is set first because updateImage chooses the sphere branch from it.
			setImage(m_size, m_is_max);

			// ジョブアイコン
			m_job_icon.gameObject.SetActive(false);
			// スキル情報
			var skill_data = TSingleton<SkillDataContainer>.Instance;
			m_skill_data = skill_data.getPlayerSkillCsvData(m_sphr_data.skill_id);

			// 属性
			m_emb_icon.gameObject.SetActive(true);
			m_emb_icon.spriteName = TextureMgr.getEmblemIconName(m_skill_data.attr, 40);
			// レアリティ
			m_frame_icon.spriteName = TextureMgr.getSphereFrameIconName(40);
			// スキル種別アイコン
			m_skill_icon.gameObject.SetActive(true);
			m_skill_icon.spriteName = TextureMgr.getSkillKindIconName(m_skill_data.kind, 40);
			// 全体対象アイコン
			switch( m_skill_data.target )
			{
			case	SKILL_TARGET.USER_ALL:
			case	SKILL_TARGET.ENEMY_ALL:
			case	SKILL_TARGET.DEAD_ENEMY_ALL:
			case	SKILL_TARGET.ALL:
			case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
			case	SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
				{
					int icon_index = 0;
					m_all_icon.gameObject.SetActive(true);
					switch( m_skill_data.target )
					{
					case	SKILL_TARGET.USER_ALL:
					case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:		icon_index = 1;	break;
					default:	icon_index = 0;	break;
					case	SKILL_TARGET.ALL:		icon_index = 1;	break;
					}
					m_all_icon.spriteName = string.Format("{0}{1:d2}", m_all_icon.spriteName.Substring(0,m_all_icon.spriteName.Length-2), icon_index);
				}
				break;
			// その他
			default:
				m_all_icon.gameObject.SetActive(false);
				break;
			}
			// スキル効果値
			m_skillpower_grp.obj.SetActive(true);
			m_skillpower_grp.setShow(m_skill_data.skill_info_param_show_type);
			// コスト
			m_cost_num.setEnabledSprite(true);
			// The cost shows a hyphen only for spheres whose data says isGrail.
			m_cost_num.setHyphen( data.isGrail() );

			var widget = base.GetComponent<WidgetChildColorChange>();
			if( widget!=null )
			{
				widget.updateWidgetList(false, false);
			}

			return true;
		}

		// ダークネス、コンフリクト、ルミナスの付加カードから情報を取得
		protected bool _setDataFromAppend (int skill_id)
		{
			// All three data fields are cleared, so isValid is false for added cards and
			// updateImage must rely on m_card_type.
			m_info = null;
			m_data = null;
			m_sphr_data = null;

			// Skill ids of 0 or below cannot be looked up, so the call fails without touching the
			// overlays.
			if( skill_id<=0 )
			{
				return false;
			}

			setImage(m_size, m_is_max);

			// ジョブアイコン
			if( m_job_icon!=null )
			{
				m_job_icon.gameObject.SetActive(false);
			}
			// スキル情報
			var skill_data = TSingleton<SkillDataContainer>.Instance;
			// This uses getSkillCsvData, not getPlayerSkillCsvData as the card and sphere paths
			// do.
			m_skill_data = skill_data.getSkillCsvData(skill_id);

			// 属性
			m_emb_icon.gameObject.SetActive(true);
			m_emb_icon.spriteName = TextureMgr.getEmblemIconName(m_skill_data.attr, 40);
			// レアリティ
			{
				// m_card_type must already be set by the caller; any type other than curse or
				// bless keeps the previous frame.
				switch( m_card_type )
				{
				case	BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
					m_frame_icon.spriteName = TextureMgr.getCurseFrameIconName(40);
					break;
				case	BATTLE5_CARD_TYPE.APPEND_CARD_BLESS:
					m_frame_icon.spriteName = TextureMgr.getBlessFrameIconName(40);
					break;
				}
			}
			// スキル種別アイコン
			m_skill_icon.gameObject.SetActive(true);
			m_skill_icon.spriteName = TextureMgr.getSkillKindIconName(m_skill_data.kind, 40);
			// 全体対象アイコン
			switch( m_skill_data.target )
			{
			case	SKILL_TARGET.USER_ALL:
			case	SKILL_TARGET.ENEMY_ALL:
			case	SKILL_TARGET.DEAD_ENEMY_ALL:
			case	SKILL_TARGET.ALL:
			case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
			case	SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
				{
					int icon_index = 0;
					m_all_icon.gameObject.SetActive(true);
					switch( m_skill_data.target )
					{
					case	SKILL_TARGET.USER_ALL:
					case	SKILL_TARGET.USER_ALL_INVOLVE_DEAD:		icon_index = 1;	break;
					default:	icon_index = 0;	break;
					case	SKILL_TARGET.ALL:		icon_index = 1;	break;
					}
					m_all_icon.spriteName = string.Format("{0}{1:d2}", m_all_icon.spriteName.Substring(0,m_all_icon.spriteName.Length-2), icon_index);
				}
				break;
			// その他
			default:
				m_all_icon.gameObject.SetActive(false);
				break;
			}
			// スキル効果値
			m_skillpower_grp.obj.SetActive(true);
			m_skillpower_grp.setShow(m_skill_data.skill_info_param_show_type);
			// コスト（非表示）
			if( m_cost_num!=null ){ m_cost_num.setEnabledSprite(false); }

			var widget = base.GetComponent<WidgetChildColorChange>();
			if( widget!=null )
			{
				widget.updateWidgetList(false, false);
			}

			return true;
		}

		/// <summary>
		/// Shows the job effect on the job icon only when a normal unsealed card matches the
		/// member's arthur type; every other case destroys the effect.
		/// </summary>
		protected void setArthurType (ARTHUR_TYPE type, bool is_seal)
		{
			if( !isValid() ){	return;	}

			if( m_data!=null && !is_seal )
			{
				var type2 = CardUtility.GetArthurType(m_data);
				if( type==type2 )
				{
					string name = string.Format(JOB_FX_NAME_FMT, (int)type);
					// The name is checked with Contains, so an object whose name has extra text
					// around the formatted one still counts as the same effect and is kept.
					if( m_job_fx!=null && !m_job_fx.name.Contains(name) )
					{
						UnityEngine.Object.Destroy(m_job_fx);
						m_job_fx = null;
					}

					if( m_job_fx==null )
					{
						// Loading is async; the callback destroys any effect that arrived in the
						// meantime, so two overlapping requests never leave two effects attached.
						TSingleton<EffectMgr>.Instance.create2DAsync (name, null, 0.0f, (GameObject obj)=>{
							GameObject.Destroy(m_job_fx);
							m_job_fx = obj;
							GameObjectMgr.setTransform(ref m_job_fx, m_job_icon.transform, true, true);
						});
					}
					return;
				}
			}
			GameObject.Destroy(m_job_fx);
			m_job_fx = null;
		}

		/// <summary>
		/// Shows the chain effect, chosen by the skill's attribute, on the icon root while the
		/// chain count is nonzero and the card is not sealed; otherwise it destroys the effect.
		/// </summary>
		protected void setChain (int chain, bool is_seal)
		{
			if( !isValid() ){	return;	}

			if( m_skill_data!=null && !is_seal )
			{
			// 連携チェック
				if( chain!=0 )
				{
					// The attribute picks the effect, so a card that changes attribute replaces
					// its effect by the name check below.
					string name = string.Format(CHAIN_FX_NAME_FMT, (int)m_skill_data.attr);
					if( m_chain_fx!=null && !m_chain_fx.name.Contains(name) )
					{
						UnityEngine.Object.Destroy(m_chain_fx);
						m_chain_fx = null;
					}

					if( m_chain_fx==null )
					{
						TSingleton<EffectMgr>.Instance.create2DAsync (name, null, 0.0f, (GameObject obj)=>{
							GameObject.Destroy(m_chain_fx);
							m_chain_fx = obj;
							GameObjectMgr.setTransform(ref m_chain_fx, base.transform, true, true);
						});
					}
				}
				else
				{
					GameObject.Destroy(m_chain_fx);
					m_chain_fx = null;
				}
				return;
			}
		
			GameObject.Destroy(m_chain_fx);
			m_chain_fx = null;
		}

		/// <summary>
		/// Added cards have no art, so their image, background and pending path are cleared;
		/// spheres load their own icon and background; normal cards use the base loader.
		/// </summary>
		protected override void updateImage ()
		{
			if( BattleDefs.isAppendCard(m_card_type) )
			{
				m_img.enabled = false;
				m_img.mainTexture = null;
				m_last_load_icon_path = string.Empty;
				if( m_bg_img!=null )
				{
					m_bg_img.enabled = false;
					m_bg_img.mainTexture = null;
				}
			}
			else if( m_sphr_data!=null )
			{
				// 読み込み待ち
				m_is_load_end = false;
				// The flag is cleared before the load because the callback may run at once; then
				// the loading display is skipped.
				m_img.enabled = false;
				m_last_load_icon_path = TextureMgr.getSphereIconName(m_sphr_data.pict_id);
				TextureMgr.loadSphereIconAsync (m_sphr_data.pict_id, onLoadSphereIcon, this);
				if( !m_is_load_end ){	setLoadingDisplay();	}

				// 背景更新
				if( m_bg_img!=null )
				{
					m_bg_img.enabled = false;
					// The background stays hidden until onLoadSphereBG gets a texture.
					TextureMgr.loadSphereBGAsync( m_sphr_data, m_size, onLoadSphereBG, this );
				}
			}
			else
			{
				base.updateImage();
			}
		}
		/// <summary>
		/// Any arriving result marks the load as ended; a null texture clears the image and the
		/// pending path.
		/// </summary>
		private void onLoadSphereIcon (Texture2D tex)
		{
			m_is_load_end = true;

			if( tex==null )
			{
				m_img.mainTexture = tex;
				m_last_load_icon_path = string.Empty;
				return;
			}

			// Only a texture whose name equals the file name of the last requested path is used,
			// so a late result from an earlier request is ignored.
			if( tex.name == Path.GetFileName(m_last_load_icon_path) )
			{
				m_img.enabled = true;
				if( m_img.mainTexture==null || tex.name!=m_img.mainTexture.name )
				{
					m_img.mainTexture = tex;
				}
				m_last_load_icon_path = string.Empty;
			}
		}
		/// <summary>
		/// Applies the background; unlike the icon, a result is not matched against a pending
		/// request.
		/// </summary>
		private void onLoadSphereBG (Texture2D tex)
		{
			if( m_bg_img==null )
			{
				return;
			}

			if( tex==null )
			{
				m_bg_img.enabled = false;
				m_bg_img.mainTexture = tex;
				return;
			}

			m_bg_img.enabled = true;
			// The texture is assigned only when its name differs, so one already shown is not set
			// again.
			if( m_bg_img.mainTexture==null || tex.name!=m_bg_img.mainTexture.name )
			{
				m_bg_img.mainTexture = tex;
			}
		}
	}
}
