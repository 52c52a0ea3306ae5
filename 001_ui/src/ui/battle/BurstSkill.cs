/*
 * Drives one burst-skill button in the battle UI. It reads the player's BUDDY1 burst skill for its
 * assigned slot from BattleParamMgr and shows it through the icon, background frame, gauge-cost
 * label and turn counter. initialize adds three UIButtonMessage handlers to the icon; these ignore
 * input while the button is locked, and notifyInputStart unlocks it. Hovering arms a flag, and
 * Update then caches skill parameters and opens the skill info panel once a drag is reported.
 * Clicks pass through BuddySlotSet, while decide and cancel write the selection into the hand
 * data, play a sound and toggle a select effect.
 */
using UnityEngine;

namespace ui.battle
{
	public class BurstSkill : INSMonoBehaviour
	{
		[SerializeField] private common.BurstSkillIcon m_icon;
		[SerializeField] private UISprite m_bg_img;
		[SerializeField] private GAUGECOST_GROUP m_gaugecost_grp;
		[SerializeField] private TURNCOUNTER_GROUP m_turncouter_grp;
		[SerializeField] private Vector3 m_skillinfo_pos;

		/// <summary>
		/// Set only by initialize.
		/// </summary>
		private BurstSkillSlot m_parentslot;
		/// <summary>
		/// NONE means the button holds no skill; SKILL1 and later values index the buddy's burst
		/// skills.
		/// </summary>
		private BATTLE5_BURST_SKILL_SLOT m_skill_slot;
		/// <summary>
		/// Pending request to open the skill info panel; Update polls it.
		/// </summary>
		private bool m_update_skillinfo;
		/// <summary>
		/// Starts locked, so mouse handlers do nothing until setLock(false).
		/// </summary>
		private bool m_is_lock = true;
		/// <summary>
		/// Effect object under the icon, present only while the skill is shown as selected.
		/// </summary>
		private GameObject m_select_fx;

		#region SerializeField
		[System.Serializable]
		private struct GAUGECOST_GROUP
		{
			public GameObject 	obj;
			public UISprite		bg_img;
			public UILabel 		num_lbl;
			public Color 		color;
			public Color 		over_color;
			public Color 		empty_color;
		}	// GAUGECOST_GROUP

		[System.Serializable]
		private struct TURNCOUNTER_GROUP
		{
			public GameObject 	obj;
			public UILabel 		num_lbl;
		}	// TURNCOUNTER_GROUP
		#endregion	// SerializeField

		#region property
		public common.BurstSkillIcon icon { get { return m_icon; } }
		public BATTLE5_BURST_SKILL_SLOT	skill_slot { get{ return m_skill_slot; } }

		/// <summary>
		/// Always reads the player's BUDDY1 buddy, whatever slot this button holds, and returns
		/// null when there is no buddy battle data.
		/// </summary>
		public BuddyCsvData buddy_csvdata 
		{ 
			get
			{ 
				global::battle.MemberData	member_data	= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
				global::battle.DeckData.BuddyBattleData tmp = member_data.arthur.deck_data.getBuddyBattleData( BATTLE5_BUDDY_TYPE.BUDDY1 );
				return (tmp != null) ? tmp.csvdata : null;
			} 
		}

		/// <summary>
		/// Returns null while the slot is NONE.
		/// </summary>
		public SkillCsvData skill_csvdata {
			get {
				if (isEmpty ())
					return null;

				global::battle.MemberData data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData ();
				return data.arthur.deck_data.getBurstSkillCsvData (BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot);
			}
		}
		#endregion	// property

		#region interface
		/// <summary>
		/// Calling release first removes earlier UIButtonMessage components, so repeated initialize
		/// calls do not stack handlers. This method always returns true.
		/// </summary>
		public bool initialize( BurstSkillSlot parentslot )
		{
			release();

			// 各コンポーネントのボタンイベントを作成
			UIButtonMessage msg;
			// The handlers are found by function name, so renaming onMouseOver, onMouseOut or
			// onClick disconnects them without any error.
			msg						= m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target				= gameObject;
			msg.trigger				= UIButtonMessage.Trigger.OnMouseOver;
			msg.functionName		= "onMouseOver";

			msg						= m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target				= gameObject;
			msg.trigger				= UIButtonMessage.Trigger.OnMouseOut;
			msg.functionName		= "onMouseOut";

			msg						= m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target				= gameObject;
			msg.trigger				= UIButtonMessage.Trigger.OnClick;
			msg.functionName		= "onClick";

			m_parentslot = parentslot;

			setLock( true );

			return true;
		}

		/// <summary>
		/// Unlike clear, this also removes the icon handlers and relocks the button, so initialize
		/// must run again before it responds to input.
		/// </summary>
		public void			release()
		{
			// ボタンのイベントを削除
			if ( m_icon != null )
			{
				m_icon.setImage( BURST_SKILL_GENRE.NONE );

				UIButtonMessage[] list = m_icon.gameObject.GetComponents<UIButtonMessage>();
				for ( int i = 0; i < list.Length; ++i )
					Object.Destroy( list[i] );
			}

			m_skill_slot = BATTLE5_BURST_SKILL_SLOT.NONE;
			m_update_skillinfo = false;
			setLock( true );

			Object.Destroy( m_select_fx );
			m_select_fx = null;
		}

		// データを空にしてクリアする
		public void			clear()
		{
			// Setting NONE before update makes update take its empty branch. Lock state and
			// handlers are kept.
			m_skill_slot = BATTLE5_BURST_SKILL_SLOT.NONE;
			update ();
			m_update_skillinfo = false;

			Object.Destroy( m_select_fx );
			m_select_fx = null;
		}

		public void			set( int slot_id )
		{
			// slot_id 0 maps to SKILL1 and each higher id to the next slot; the value is not
			// range-checked. The pending tooltip flag is reset so a tooltip is not opened for the
			// previous skill.
			m_skill_slot = BATTLE5_BURST_SKILL_SLOT.SKILL1 + slot_id;
			update();
			m_update_skillinfo = false;

			Object.Destroy( m_select_fx );
			m_select_fx = null;
		}

		// データを更新する
		public void			update()
		{
			// Picks one of three looks. An empty slot or skill shows frame OFF, a SUCCESS cost
			// frame, the empty text and colour, and no icon. A usable skill shows a white icon, a
			// GET cost frame and no turn counter. Otherwise the icon is gray, and the cost colour
			// and frame depend on the gauge.
			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;
			global::battle.HandsData.BuddySlot.BUDDY.Skill	skill		= null;
			bool										is_empty	= true;

			if ( ! isEmpty() )
			{
				skill = member_data.arthur.hands_data.getBurstSkill( BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot );
				if ( skill != null && ! skill.isEmpty() )
				{
					is_empty = false;
				}
			}

			if ( ! is_empty )
			{
				BuddyCsvData		csvdata				= buddy_csvdata;
				bool						enable_skill	= member_data.arthur.isUseBurstSkill();
				bool						enable_gauge	= member_data.arthur.isUseBurstGauge();

				// 背景更新
				m_icon.setImage( csvdata.GetSkillGenre( skill_slot ) );

				// The last SPRITE_NAME_LAST_FRAME_NAME_1 characters of the sprite name are
				// replaced with a two-digit frame number; for example, frame 1 becomes "01".
				m_bg_img.spriteName = m_bg_img.spriteName.Substring( 0 , m_bg_img.spriteName.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1 ) 
						+ string.Format( "{0:d2}" , (int)common.BURST_SKILL_ICON_FRAME_ANIM.ON );

				// ゲージコスト更新
				m_gaugecost_grp.num_lbl.text = StrTable.format( StrTable.MAIN_ID.BATTLE , 13, 10 , skill.gauge_cost );

				// 状態に応じて色やON/OFFを切り替え
				if ( enable_skill && enable_gauge && skill.isUse( member_data.arthur.burst_gauge ) )
				{
					m_icon.setColor( Color.white );
					m_gaugecost_grp.num_lbl.color    = m_gaugecost_grp.color;

					m_gaugecost_grp.bg_img.spriteName      = m_gaugecost_grp.bg_img.spriteName.Substring( 0 , m_gaugecost_grp.bg_img.spriteName.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1 ) 
						+ string.Format( "{0:d2}" , (int)BATTLE_SKILL_DTAIL_COST_ANIM.GET );

					m_turncouter_grp.obj.SetActive( false );
				}
				else
				{
					bool is_recharge 	= skill.isReCharge();
					// When the gauge is disabled this is false, so the cost is drawn in over_color
					// with the CHOISE frame.
					bool is_enough_gauge = enable_gauge && skill.isEnoughGauge( member_data.arthur.burst_gauge );

					m_icon.setColor( Color.gray );
					m_gaugecost_grp.num_lbl.color = ( is_enough_gauge ) ? m_gaugecost_grp.color : m_gaugecost_grp.over_color;
					m_gaugecost_grp.bg_img.spriteName   = m_gaugecost_grp.bg_img.spriteName.Substring( 0 , m_gaugecost_grp.bg_img.spriteName.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1 )
						+ string.Format( "{0:d2}" , (int)(( is_enough_gauge ) ? BATTLE_SKILL_DTAIL_COST_ANIM.GET : BATTLE_SKILL_DTAIL_COST_ANIM.CHOISE) );

					// The turn counter appears only while the skill is recharging.
					m_turncouter_grp.obj.SetActive( is_recharge );
					if ( is_recharge )
					{
						m_turncouter_grp.num_lbl.text = skill.turn.ToString();
					}
				}

			}
			else
			{
				m_bg_img.spriteName = m_bg_img.spriteName.Substring( 0 , m_bg_img.spriteName.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1 ) 
						+ string.Format( "{0:d2}" , (int)common.BURST_SKILL_ICON_FRAME_ANIM.OFF );

				m_gaugecost_grp.bg_img.spriteName		= m_gaugecost_grp.bg_img.spriteName.Substring( 0 , m_gaugecost_grp.bg_img.spriteName.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1 ) 
					+ string.Format( "{0:d2}" , (int)BATTLE_SKILL_DTAIL_COST_ANIM.SUCCESS );

				m_gaugecost_grp.num_lbl.text	= StrTable.format( StrTable.MAIN_ID.BATTLE , 13 , 11 );
				m_gaugecost_grp.num_lbl.color	= m_gaugecost_grp.empty_color;
				m_turncouter_grp.obj.SetActive( false );

				m_icon.setImage( BURST_SKILL_GENRE.NONE );
			}
		}

		/// <summary>
		/// If the slot or skill is empty, the current effect is left unchanged rather than removed.
		/// </summary>
		public void	updateSelect()
		{
			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;
			global::battle.HandsData.BuddySlot.BUDDY.Skill	skill		= null;

			if ( ! isEmpty() )
			{
				skill = member_data.arthur.hands_data.getBurstSkill( BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot );
			}

			// A non-empty slot can still hold a null or empty skill, so both are checked.
			if ( skill == null )	return;

			if ( skill.isEmpty() )	return;

			setSelectFx( skill.isSelect() );
		}

		public void setLock( bool _b ){ m_is_lock = _b; }

		/// <summary>
		/// Performs no lock or gauge checks of its own; onClick makes those checks before passing
		/// control to BuddySlotSet.
		/// </summary>
		public void decide()
		{
			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;

			member_data.arthur.hands_data.setBurstSkillSelect( true , skill_slot , BATTLE5_BUDDY_TYPE.BUDDY1 );
            Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00 , 1.0f );
			setSelectFx( true );
		}

		public void cancel()
		{
			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;

			member_data.arthur.hands_data.setBurstSkillSelect( false , skill_slot , BATTLE5_BUDDY_TYPE.BUDDY1 );
            Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00 , 1.0f );
			setSelectFx( false );
		}
		#endregion	// interface

		#region callback
		/// <summary>
		/// setFromBurstSkill runs when hiding as well as when showing. When showing, positioning
		/// uses this button's transform with m_skillinfo_pos and then the top-left anchor, in that
		/// order, before addRevisePos.
		/// </summary>
		public void showSkillInfo( bool is_show )
		{
			if ( TSingleton<SkillInfoPanelMgr>.instance == null )	return;

			TSingleton<SkillInfoPanelMgr>.instance.setFromBurstSkill( this );

			if ( is_show )
			{
				TSingleton<SkillInfoPanelMgr>.instance.initPos();
				TSingleton<SkillInfoPanelMgr>.instance.setTransform( transform , true , true );
				TSingleton<SkillInfoPanelMgr>.instance.setLocalPos( m_skillinfo_pos );
				TSingleton<SkillInfoPanelMgr>.instance.setTransform( Global.getAnchor( Global.ANCHOR.LT ).transform , false , true );
				TSingleton<SkillInfoPanelMgr>.instance.addRevisePos();
			}

			TSingleton<SkillInfoPanelMgr>.instance.showBurst( is_show );
		}

		// 現在入っているスキルデータが空かどうか
		public bool				isEmpty()
		{
			// Checks only the slot id. The hand data may still hold an empty skill here, so
			// callers also test skill.isEmpty().
			if ( m_skill_slot == BATTLE5_BURST_SKILL_SLOT.NONE ) return true;

			return false;
		}

		// アニメーション中かどうか
		public bool				isAnimEnd()
		{
			// Requires an Animation component on the icon object.
			if ( m_icon.GetComponent<Animation>().isPlaying )	return false;

			return true;
		}
		#endregion	// callback

		#region unity override
		protected void Update()
		{
			// Fires only after onMouseOver has armed the flag and InputMgr reports a drag. The
			// flag is cleared inside the completion callback, after the panel is shown.
			if ( m_update_skillinfo && TSingleton<InputMgr>.instance.isDrag() )
			{
				CacheSkillParameter(
					()=>
					{
						showSkillInfo( true );
						m_update_skillinfo = false;
					}
				);
			}
		}
		#endregion

		#region private method
		/// <summary>
		/// The builder gathers a (skill id, level) entry for every skill that
		/// GetSkillDataAllForSkillInfoPanel reports. The completion action runs whether or not
		/// caching succeeded.
		/// </summary>
		private void CacheSkillParameter( System.Action a )
		{
			System.Action callback = a;
			global::battle.SkillParameterCacheRunner.Start(
				( global::battle.SkillParameterCacheBase d ) =>
				{
					System.Collections.Generic.HashSet<global::battle.CacheSkillInfo> result = d.CreateCacheInfo();
					TSingleton<global::battle.BattleParamMgr>.instance.GetSkillDataAllForSkillInfoPanel( 
						b =>
						{
							// Entries with skill id 0 are skipped.
							if ( b.skill_base.skillid == 0 )
							{
								return;
							}

							result.Add( new global::battle.CacheSkillInfo( b.skill_base.skillid, ( int )b.lv ) );
						}
					);
					return result;
				},
				this ,
				( bool success ) =>
				{
					callback();
				}
			);
		}
		#endregion

		private static readonly string SELECT_FX_NAME = "ef_Btl_TranceAttackSelect00";
		/// <summary>
		/// Any existing effect is removed first, so disabling leaves none. The async callback
		/// ignores a null result and destroys whatever effect was stored in the meantime, so only
		/// one remains.
		/// </summary>
		private void	setSelectFx( bool _enable )
		{
			Object.Destroy( m_select_fx );
			m_select_fx = null;

			if ( _enable )
			{
				TSingleton<EffectMgr>.instance.create2DAsync( SELECT_FX_NAME , m_icon.transform , 0.0f , fx =>
				{
					if ( fx == null ) return;

					Object.Destroy( m_select_fx );
					m_select_fx = fx;
				} );
			}
		}
		#region callback
		public void	onMouseOver()
		{
			// While locked, hover does not arm the tooltip.
			if ( m_is_lock )	return;

			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;
			global::battle.HandsData.BuddySlot.BUDDY.Skill	skill		= null;
			bool										is_empty	= true;

			if ( ! isEmpty() )
			{
				skill = member_data.arthur.hands_data.getBurstSkill( BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot );
				if ( skill != null && ! skill.isEmpty() )
				{
					is_empty = false;
				}
			}

			// Arms the tooltip only for a slot holding a non-empty skill; otherwise it disarms it.
			m_update_skillinfo = ( ! is_empty && ! m_is_lock );
		}

		public void	onMouseOut()
		{
			if ( m_is_lock )	return;

			m_update_skillinfo = false;
			// Hides the panel even if this button never showed it.
			if ( TSingleton<SkillInfoPanelMgr>.instance != null ) TSingleton<SkillInfoPanelMgr>.instance.hide();
		}

		public void	onClick()
		{
			// Checks run in this order: lock, drag, skill permission, slot and skill presence,
			// then the gauge. Only a gauge failure plays the error sound; the other checks return
			// silently.
			if ( m_is_lock )	return;

			// ドラッグされてたら押されなかったことにする
			if ( TSingleton<InputMgr>.instance.isDrag() )	return;

			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;
			global::battle.HandsData.BuddySlot.BUDDY.Skill	skill		= null;

			if ( !member_data.arthur.isUseBurstSkill() )	return;

			if ( ! isEmpty() )
			{
				skill = member_data.arthur.hands_data.getBurstSkill( BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot );
			}
			if ( skill == null )	return;

			if ( skill.isEmpty() )	return;

			if ( ! member_data.arthur.isUseBurstGauge() || ! skill.isUse( member_data.arthur.burst_gauge ) )
			{
                Sound.onShotSE( Sound.SE_ID.BUTTON_ERROR , 1.0f );
				return;
			}

			// 決定してるやつならキャンセルする
			if ( ! skill.isSelect() )
			{
				TMonoBehaviourSingleton<BuddySlotSet>.instance.selectDecide( this );
			}
			else
			{
				TMonoBehaviourSingleton<BuddySlotSet>.instance.selectCancel( this );
			}
		}
		#endregion	// callback

		#region battle callback
		/// <summary>
		/// Only grays the icon, and only when the skill was usable; the next update call recomputes
		/// the full look.
		/// </summary>
		public void notifyBurstSkillExec()
		{
			global::battle.MemberData			member_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData()  ;
			global::battle.HandsData.BuddySlot.BUDDY.Skill	skill		= null;

			if ( ! isEmpty() )
			{
				skill = member_data.arthur.hands_data.getBurstSkill( BATTLE5_BUDDY_TYPE.BUDDY1, skill_slot );
			}
			if ( skill == null )	return;

			if ( skill.isEmpty() )	return;


			bool enable_skill	= member_data.arthur.isUseBurstSkill();
			bool enable_gauge	= member_data.arthur.isUseBurstGauge();

			if ( enable_skill && enable_gauge && skill.isUse( member_data.arthur.burst_gauge ) )
			{
				m_icon.setColor( Color.gray );
			}
		}

		public void notifyInputStart()
		{
			// Clears any select effect before the button accepts input again.
			Object.Destroy( m_select_fx );
			m_select_fx = null;

			// Input演出が始まったらButtonMessageを有効にして演出を見えるようにする
			setLock( false );
		}
		#endregion	// battle callback
	}
}
