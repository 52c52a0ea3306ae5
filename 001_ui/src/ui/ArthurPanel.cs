using UnityEngine;
using System;
using battle;

namespace ui
{
	namespace battle
	{
		/// <summary>
		/// Panel for the player's own member: adds deck name, HP number, auto marker and the look
		/// after transformation.
		/// </summary>
		public class ArthurPanel : ArthurPanelBase
		{
			[SerializeField] protected UILabel m_deck_name = null;
			[SerializeField] protected GameObject m_deck_obj = null;
			[SerializeField] protected ui.common.NumberTipSpriteLong m_hp_num = null;
			[SerializeField] protected GameObject m_auto_obj = null;
			[SerializeField] protected Vector3 m_skillinfo_pos = Vector3.zero;

			/// <summary>
			/// Names a color animation to start on the next Update, then cleared. An empty name
			/// means nothing is pending.
			/// </summary>
			protected string m_hp_num_color_anim_name = string.Empty;
		
			protected override void Update()
			{
				base.Update();

				if(!string.IsNullOrEmpty(m_hp_num_color_anim_name)) {
					// If the animation is already playing, it is not restarted; the request is
					// dropped either way.
					if(!m_hp_num.GetComponent< Animation >().IsPlaying( m_hp_num_color_anim_name )) {
						m_hp_num.GetComponent< Animation >().Stop();
						m_hp_num.GetComponent< Animation >().Play( m_hp_num_color_anim_name );
					}
					m_hp_num_color_anim_name = string.Empty;
				}
			}

			public override bool initialize( BATTLE5_MEMBER_TYPE type, ARTHUR_TYPE arthur_type, string name, long max_hp, int conti_win, bool is_buddy_skill_status_normal ) 
			{
				if(!base.initialize(
				   	type,
				   	arthur_type,
				   	name,
				   	max_hp,
				   	conti_win,
					is_buddy_skill_status_normal
				)) {
					return false;
				}

				// Hidden until RoomIn fills in the deck name.
				m_deck_obj.SetActive( false );

				setAuto( BattleDefs.isAutoArthurOperateMode() );

				return true;
			}

			public override void RoomIn( RoomMemberInfo info )
			{
				base.RoomIn( info );

				m_deck_obj.SetActive( true );

				sbyte deck_category = TSingleton<CardMgr>.instance.select_deck_arthur_type;
				sbyte deck_index = TSingleton<CardMgr>.instance.select_deck_arthur_type_idx;
				// The deck shown is the one at the stored category/index pair.
				proto.DeckInfo deck_info = TSingleton<CardMgr>.instance.GetDeckInfo( deck_category, deck_index );
				m_deck_name.text = deck_info.name;

				// The player's own panel never shows the host marker.
				m_host_obj.SetActive( false );
			}

			public override PANEL_TYPE getPanelType()
			{
				return PANEL_TYPE.SELF;
			}

			public override void setDisplay( ArthurPanelSet.DISPLAY display )
			{
				base.setDisplay( display );

				do {
					if(TSingleton<BattleDirectionMgr>.instance.direction == null)break;
					switch(TSingleton<BattleDirectionMgr>.instance.direction.step) {
						case BattleDirectionBase.STEP.USER_PHASE_INPUTSTART:
						case BattleDirectionBase.STEP.USER_PHASE_INPUT: {
							switch(display) {
								case ArthurPanelSet.DISPLAY.NORMAL:
									if(TMonoBehaviourSingleton<HandSlotSet>.instance != null) {
										TMonoBehaviourSingleton<HandSlotSet>.instance.setMode( HandSlotSet.MODE.IN );
									}
									break;
								case ArthurPanelSet.DISPLAY.HOLD:
									if(TMonoBehaviourSingleton<HandSlotSet>.instance != null) {
										// Entering HOLD cancels pending hand slot picks before the
										// slots slide out.
										TMonoBehaviourSingleton<HandSlotSet>.instance.cancelHandSlots(false);
										TMonoBehaviourSingleton<HandSlotSet>.instance.setMode( HandSlotSet.MODE.OUT );
									}
									break;
							}
						}break;
					}
				}while(false);
			}
		
			public void setAuto( bool is_auto )
			{
				if( m_auto_obj == null ) {
					return;
				}
			
				m_auto_obj.SetActive( is_auto );
			}
		
			public override void setHP( long num )
			{
				base.setHP( num );
				
				m_hp_num.updateNumber( num );
			}
		
			public override void changePlayer( BATTLE5_MEMBER_TYPE member_type )
			{
				if(member_type == m_member_type)return;

				global::battle.MemberData battle_member_data = TSingleton<BattleParamMgr>.instance.getMemberData( member_type );

				initialize(
					member_type,
					battle_member_data
				);

				setBuffData( battle_member_data );

				inout( true );

				show( true );

				// Rebuilds all the player's input UI from battle data for the new member; unlike
				// member panels, no decided cards are replayed during input.
				switch(TSingleton<BattleDirectionMgr>.instance.direction.step) {
					case BattleDirectionBase.STEP.USER_PHASE_INPUTSTART:
					case BattleDirectionBase.STEP.USER_PHASE_INPUT: {
						setLock( false );
						setLockArthurChange( false );

						resetHand();

						// Slots go OUT first and come back IN only when the display is NORMAL, so
						// HOLD leaves them hidden.
						TMonoBehaviourSingleton<HandSlotSet>.instance.setMode( HandSlotSet.MODE.OUT );

						TMonoBehaviourSingleton<SphereBtn>.instance.setMode( SphereBtn.MODE.CARD, false );
						TMonoBehaviourSingleton<SphereBtn>.instance.update();

						TMonoBehaviourSingleton<HandSlotSet>.instance.setHandSlots( HandSlotSet.TARGET.ALL );

						for(int i=0; i<m_selectcards.Length; ++i) {
							ArthurSelectCard selectcard = m_selectcards[i];
							selectcard.notifyInputStart();
						}

						ArthurPanelSet.DISPLAY display = TMonoBehaviourSingleton<ArthurPanelSet>.instance.display;

						switch(display) {
							case ArthurPanelSet.DISPLAY.NORMAL: {
								// The sphere button slides in or out to match whether the deck has
								// a sphere set; this is skipped in buddy mode.
								if(!TMonoBehaviourSingleton<SphereBtn>.instance.m_is_buddy) {
									bool is_select = battle_member_data.arthur.deck_data.isSetSphr();
									if(TMonoBehaviourSingleton<SphereBtn>.instance.IsIn) {
										if(!is_select) {
											TMonoBehaviourSingleton<SphereBtn>.instance.inout( false, true );
										}
									} else {
										if(is_select) {
											TMonoBehaviourSingleton<SphereBtn>.instance.inout( true, true );
										}
									}
								}

								TMonoBehaviourSingleton<HandSlotSet>.instance.setMode( HandSlotSet.MODE.IN );
							}break;
							case ArthurPanelSet.DISPLAY.HOLD:
								break;
						}

						TMonoBehaviourSingleton<HandSlotSet>.instance.updateHandSelect();

						setHolds();

						updateHoldUI();

						for(int i=0; i<m_holdcards.Length; ++i) {
							ArthurSelectCard holdcard = m_holdcards[i];
							holdcard.notifyInputStart();
						}

						TMonoBehaviourSingleton<CostSet>.instance.updateCost();

						TMonoBehaviourSingleton<BuddyBtn>.instance.update();
						TMonoBehaviourSingleton<BuddySlotSet>.instance.set();
					}break;
				default: {
						setLock( true );
						setLockArthurChange( true );

						resetHand();

						TMonoBehaviourSingleton<HandSlotSet>.instance.setMode( HandSlotSet.MODE.OUT );

						TMonoBehaviourSingleton<SphereBtn>.instance.setMode( SphereBtn.MODE.CARD, false );
						TMonoBehaviourSingleton<SphereBtn>.instance.update();

						TMonoBehaviourSingleton<HandSlotSet>.instance.setHandSlots( HandSlotSet.TARGET.ALL );

						HandsData.HandSlot[] hand_slots = battle_member_data.arthur.hands_data.getDecideHandSlots();
						for(int i=0,max=hand_slots.Length; i<max; ++i) {
							HandsData.HandSlot hand_slot = hand_slots[i];
							//手札の設定
							setHand(
								hand_slot.hand.card_type,
								hand_slot.hand.sphr_slot,
								hand_slot.state.flags,
								hand_slot.hand.state.flags,
								false,
								false
							);
						}

						for(int i=0; i<m_selectcards.Length; ++i) {
							ArthurSelectCard selectcard = m_selectcards[i];
							selectcard.notifyUserAttack();
						}

						setHolds();

						updateHoldUI();

						for(int i=0; i<m_holdcards.Length; ++i) {
							ArthurSelectCard holdcard = m_holdcards[i];
							holdcard.notifyUserAttack();
						}

						TMonoBehaviourSingleton<CostSet>.instance.updateCost();

						TMonoBehaviourSingleton<BuddyBtn>.instance.update();
						TMonoBehaviourSingleton<BuddySlotSet>.instance.set();
					}break;
				}
			}

			public override void SetBuddy()
			{
				base.SetBuddy();
				// The look after transformation is passed to every in-battle UI singleton; any
				// that are missing are skipped.
				bool is_after_config = (m_buddy_group.type == ArthurPanelBuddyGroup.Type.AfterTransformation);

				if( Chat.Instance != null ) {
					Chat.Instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<GetItemSet>.instance != null ) {
					TMonoBehaviourSingleton<GetItemSet>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<SphereBtn>.instance != null ) {
					TMonoBehaviourSingleton<SphereBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<SphrSelectWindow>.instance != null ) {
					TMonoBehaviourSingleton<SphrSelectWindow>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<CostSet>.instance != null ) {
					TMonoBehaviourSingleton<CostSet>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<SpeedChangeBtn>.instance != null ) {
					TMonoBehaviourSingleton<SpeedChangeBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<RetireBtn>.instance != null ) {
					TMonoBehaviourSingleton<RetireBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<AutoBtn>.instance != null ) {
					TMonoBehaviourSingleton<AutoBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<BuddyBtn>.instanceNoCreate != null ) {
					TMonoBehaviourSingleton<BuddyBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<EndBtn>.instance != null ) {
					TMonoBehaviourSingleton<EndBtn>.instance.SetBuddy( is_after_config );
				}
				if( TMonoBehaviourSingleton<CancelBtn>.instance != null ) {
					TMonoBehaviourSingleton<CancelBtn>.instance.SetBuddy( is_after_config );
				}
				if( TSingleton<BattleHintMgr>.instance != null ) {
					TSingleton<BattleHintMgr>.instance.SetBuddy( is_after_config );
				}
				if( InputTimeCounter.Instance != null ) {
					InputTimeCounter.Instance.SetBuddy( is_after_config );
				}
			}

			public override void notifyInputStart()
			{
				base.notifyInputStart();

				// The base reaction runs first, then the hand is cleared for the new input.
				resetHand();
			}

			protected override void setHolds()
			{
				global::battle.MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type );
				if(member_data == null) return;

				// Rebuilt from battle data each time, so stale holds are not kept.
				m_territory_data.clear();

				for(int i=0,max=m_holdcards.Length; i<max; ++i) {
					ArthurSelectCard holdcard = m_holdcards[i];
					// Decided holds fill the first slots. Empty slots below hold_max show blank,
					// and the rest are hidden; for example, with 1 hold, hold_max 3 and 4 cards,
					// the result is hold, blank, blank, hidden.
					TerritoryData.Hold hold = (i < member_data.arthur.territory_data.remaind_holds.Count) ? member_data.arthur.territory_data.remaind_holds[i] : null;
					if(hold != null) {
						holdcard.gameObject.SetActive( true );
						holdcard.setHold( hold.card_type, hold.sphr_slot, hold.append_card_index );

						m_territory_data.setHold( hold.card_type, hold.sphr_slot, hold.append_card_index, true );
					} else {
						if(i < member_data.arthur.territory_data.hold_max) {
							holdcard.gameObject.SetActive( true );
							holdcard.setBlank();
						} else {
							holdcard.gameObject.SetActive( false );
						}

						holdcard.reset();
					}
				}
			}

			protected override void resetHolds()
			{
				global::battle.MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type );
				if(member_data == null) return;

				m_territory_data.clear();

				for(int i=0,max=m_holdcards.Length; i<max; ++i) {
					ArthurSelectCard holdcard = m_holdcards[i];
					if(i < member_data.arthur.territory_data.hold_max) {
						holdcard.gameObject.SetActive( true );
						holdcard.setBlank();
					} else {
						holdcard.gameObject.SetActive( false );
					}

					holdcard.reset();
				}

				// With no holds there is nothing to switch, so the switch button is hidden.
				m_switchholdbtn_grp.obj.SetActive( false );
			}

			protected override void setSkillInfo( bool is_remove, ArthurSelectCard selectcard )
			{
				TSingleton<SkillInfoPanelMgr>.instance.setFromSelectCard( selectcard );

				if( is_remove ) {
					TSingleton<SkillInfoPanelMgr>.instance.initPos();
					TSingleton<SkillInfoPanelMgr>.instance.setTransform( selectcard.transform, true, true );
					// m_skillinfo_pos is set while the panel is still parented to the card, before
					// it moves to the anchor, so the offset is relative to the card.
					TSingleton<SkillInfoPanelMgr>.instance.setLocalPos( m_skillinfo_pos );
					TSingleton<SkillInfoPanelMgr>.instance.setTransform( Global.getAnchor( Global.ANCHOR.LT ).transform, false, true );

					TSingleton<SkillInfoPanelMgr>.instance.addRevisePos();
				}
			}
		}
	}
}
