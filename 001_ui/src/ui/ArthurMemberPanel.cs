/*
 * Drives the battle panel for a party member (panel type MEMBER): a looping select marker while
 * the member is still choosing, a small select/decide icon control, the chosen hand, a grail
 * sphere ready icon and, for non-SELF panels, a mute window. The base class's hand and phase hooks
 * are overridden so the marker and icon control follow the member's hand state read from
 * BattleParamMgr. Opening the card list plays an animation and stores cbCardOpen in m_animend_cb;
 * Update runs it when the animation ends, and only then is m_is_cardopen set. changePlayer
 * rebuilds the panel for another member and replays that member's decided hand by direction step.
 */
using UnityEngine;
using System;
using battle;

namespace ui
{
	namespace battle
	{
		public class ArthurMemberPanel : ArthurPanelBase
		{
			// The panel is shown.
			private bool m_is_view { get { return gameObject.activeInHierarchy; } }
			// The member passed this turn (pass sets the play count to -1).
			private bool m_is_passed { get { return m_cardplay_num < 0; } }
			// Skill info viewing is on (copied from the panel set when input starts).
			private bool m_is_use_skill_info;

			public enum PLAYER_TYPE {
				SELF,
				NPC,
				ONLINE,
			}

			//-------------------------------

			protected static readonly string CARD_SELECT_ANIM_NAME = "Party_MemberSelect_Loop_00";
			protected static readonly string CARD_OPEN_ANIM_NAME = "Party_MemberCard_In_00";
			protected static readonly string CARD_CLOSE_ANIM_NAME = "Party_MemberCard_Out_00";

			[SerializeField] protected GameObject m_card_select_obj = null;
			[SerializeField] protected ArthurMemberSelectAnimCtrl m_card_select_anim_ctrl = null;
			[SerializeField] protected GameObject m_link_skillinfo_obj = null;
			[SerializeField] protected UISprite m_grailsphr_ready_icon = null;

			/// <summary>
			/// One-shot callback that Update polls: it runs once isAnimEnd() reports true and is
			/// then cleared. Only cbCardOpen is stored here, so notifyUserAttack compares against
			/// it to detect a card-open animation that is still playing.
			/// </summary>
			protected Action m_animend_cb = null;

			protected override void Update()
			{
				base.Update();

				// Checked every frame; clearing after the call keeps the callback from firing
				// again on later frames.
				if(m_animend_cb != null) {
					if(isAnimEnd()) {
						m_animend_cb();
						m_animend_cb = null;
					}
				}
			}

			public override bool initialize( BATTLE5_MEMBER_TYPE type, ARTHUR_TYPE arthur_type, string name, long max_hp, int conti_win, bool is_buddy_skill_status_normal )
			{
				// The window is requested asynchronously, so two initialize calls before it
				// arrives can issue two requests; the callback keeps the first result and destroys
				// any later duplicate.
				if(getPanelType() != ArthurPanelBase.PANEL_TYPE.SELF) {
					if(m_mute_window == null) {
						UIMgr.create2DAsync( "Battle_Window03", Global.ANCHOR.LT, Global.LAYER.TOP, (obj) => {
							if(obj==null)return;
							if(m_mute_window != null) {
								GameObject.Destroy( obj );
								return;
							}
							m_mute_window = obj.GetComponent< MuteSwitchWindow >();
							m_mute_window.gameObject.name = "MuteSwitchWindow";
							m_mute_window.gameObject.SetActive( false );
							// Placed at x 310, at the parent's current y so it lines up with this
							// panel's row, and at z -300.
							m_mute_window.transform.localPosition = new Vector3( 310, transform.parent.localPosition.y, -300.0f );
							m_mute_window.owner = this;
						}, this );
					}
				}
				// Resets the icon control for the current battle mode and hides the grail sphere
				// icon before the base initialization runs; the base result is returned unchanged.
				m_card_select_anim_ctrl.initialize();
				setGrailSphrReady( false );
				return base.initialize( type, arthur_type, name, max_hp, conti_win, is_buddy_skill_status_normal );
			}

			public override PANEL_TYPE getPanelType()
			{
				return PANEL_TYPE.MEMBER;
			}

			public override void setDisplay( ArthurPanelSet.DISPLAY display )
			{
				base.setDisplay( display );

				// The do/while(false) lets the missing-direction check break out. The marker is
				// only toggled in the three input steps, NORMAL showing it and HOLD hiding it;
				// other displays and steps leave it as it is.
				do {
					if(TSingleton<BattleDirectionMgr>.instanceNoCreate?.direction == null)break;
					switch(TSingleton<BattleDirectionMgr>.instance.direction.step) {
						case BattleDirectionBase.STEP.USER_PHASE_INPUTSTART:
						case BattleDirectionBase.STEP.USER_PHASE_INPUT:
						case BattleDirectionBase.STEP.USER_PHASE_INPUTEND: {
							switch(display) {
								case ArthurPanelSet.DISPLAY.NORMAL:
									setCardSelectObj( true );
									break;
								case ArthurPanelSet.DISPLAY.HOLD:
									setCardSelectObj( false );
									break;
							}
						} break;
					}
				}while(false);
			}

			/// <summary>
			/// The mute sprite is visible only when both flags are false, and the chat receives the
			/// inverted is_mute. Example: (false, false) shows the sprite and calls setMute(true);
			/// (true, false) hides it and calls setMute(false).
			/// </summary>
			public void setStampSoundState( bool is_mute, bool block_controll ) {
				if(m_mute_sprite != null) {
					m_mute_sprite.gameObject.SetActive( !is_mute && !block_controll );
				}
				if(m_chat != null) {
					m_chat.setMute( !is_mute );
				}
			}

			public override void RoomIn( RoomMemberInfo info )
			{
				base.RoomIn( info );

				// CPU members take is_mute from the stored "Stamp" preference (true when it is 0
				// or missing) with controls blocked, so their mute sprite stays hidden.
				if(info.is_cpu == 1) {
					bool is_mute = PlayerPrefs.GetInt( "Stamp", 0 ) == 0;
					setStampSoundState( is_mute, true );
				}

				// is_cpu 0 is treated as an online player; any other value as an NPC.
				setPlayerType( (info.is_cpu == 0) ? PLAYER_TYPE.ONLINE : PLAYER_TYPE.NPC );
			}

			/// <summary>
			/// SELF and NPC clear this arthur type's mute state on the battle server manager when
			/// it exists and turn stamp muting off. ONLINE, and any other value, use the "Stamp"
			/// preference: at 0 the voice flag starts true and is then taken from the server mute
			/// state; otherwise controls are blocked.
			/// </summary>
			public void setPlayerType( PLAYER_TYPE type ) {
				switch(type) {
					case PLAYER_TYPE.SELF:
					case PLAYER_TYPE.NPC: {
						if(TSingleton<BattlesvMgr>.instanceNoCreate != null) {
							TSingleton<BattlesvMgr>.instance.SetMuteState( m_arthur_type, false );
						}
						m_is_use_stamp_mute = false;
					} break;
					case PLAYER_TYPE.ONLINE:
					default: {
						bool is_use_stamp = PlayerPrefs.GetInt( "Stamp", 0 ) == 0;
						bool is_enable_voice = true;
						if(is_use_stamp) {
							if(TSingleton<BattlesvMgr>.instanceNoCreate != null) {
								is_enable_voice = ! TSingleton<BattlesvMgr>.instance.GetMuteState( m_arthur_type );
							}
							// The voice flag goes in as the first argument: voice on hides the
							// mute sprite and calls chat setMute(false); voice off shows the
							// sprite and calls setMute(true).
							setStampSoundState( is_enable_voice, false );
						} else {
							setStampSoundState( false, true );
						}
						// The window may not exist yet because initialize creates it
						// asynchronously; then only the sprite and chat are updated.
						if(m_mute_window != null) {
							m_mute_window.setMuteState( is_enable_voice );
						}
						m_is_use_stamp_mute = is_use_stamp;
					} break;
				}
			}

			public void setGrailSphrReady( bool is_enable )
			{
				m_grailsphr_ready_icon.enabled = is_enable;
			}

			public override Scriptor setHand( BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, int flags, int default_flags, bool is_hand_decide, bool is_cardopen = true )
			{
				Scriptor scriptor = base.setHand(
					card_type,
					sphr_slot,
					flags,
					default_flags,
					is_hand_decide,
					is_cardopen
				);

				// A non-null scriptor means the base placed a card, so the still-choosing marker
				// is hidden.
				if(scriptor != null) {
					setCardSelectObj( false );
				}

				// Shown with the decision check: the decide icon appears when the hand play state
				// is PLAY or PLAY_SHOW, otherwise the select icon.
				setCardSelectAnimCtrl( true, true );

				return scriptor;
			}

			public override void resetHand()
			{
				// The marker and icon control are hidden before the base clears the hand.
				setCardSelectObj( false );

				setCardSelectAnimCtrl( false, false );

				base.resetHand();
			}

			public override void pass()
			{
				base.pass();

				// A passed member also shows the icon control, with the same decide check as
				// setHand.
				setCardSelectAnimCtrl( true, true );
			}

			public void selectHand()
			{
				// Panels that are not active in the hierarchy ignore the request.
				if(!m_is_view)return;

				// Calls the base reset directly, skipping this class's override, so the marker and
				// icon control are not hidden just before being shown again below.
				if(m_is_passed) {
					base.resetHand();
				}

				setCardSelectObj( true );

				// is_select false keeps the select icon whatever the play state is.
				setCardSelectAnimCtrl( true, false );
			}

			public override void changePlayer( BATTLE5_MEMBER_TYPE member_type )
			{
				// Switching to the member already shown does nothing.
				if(member_type == m_member_type)return;

				global::battle.MemberData battle_member_data = TSingleton<BattleParamMgr>.instance.getMemberData( member_type );
				// Read before initialize so that, if the previous member's card list was open, it
				// is force-closed after the rebuild.
				bool is_cardopen = m_is_cardopen;

				initialize(
					member_type,
					battle_member_data
				);

				setBuffData( battle_member_data );

				inout( true );

				show( true );

				// Input steps unlock the panel and either resume selection or replay the decided
				// hand; all other steps lock it and replay the decided hand for viewing only.
				switch(TSingleton<BattleDirectionMgr>.instance.direction.step) {
					case BattleDirectionBase.STEP.USER_PHASE_INPUTSTART:
					case BattleDirectionBase.STEP.USER_PHASE_INPUT: {
							setLock( false );
							setLockArthurChange( false );

							resetHand();

							m_is_use_skill_info = TMonoBehaviourSingleton<ArthurPanelSet>.instance.m_is_use_skill_info;

							// While the member is still choosing, the marker's loop position is
							// copied from another choosing member so all markers pulse together.
							if(!battle_member_data.arthur.hands_data.is_selected) { //選択中
								selectHand();

								syncCardSelectAnimationTime();
							} else {
								HandsData.HandSlot[] hand_slots = battle_member_data.arthur.hands_data.getDecideHandSlots();
								// An empty decided list is shown as a pass.
								if(hand_slots.Length > 0) {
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

										//閲覧設定ONなら、消費分を非表示
										if(m_is_use_skill_info) {
											// Only the first select card matching both card type
											// and sphere slot is hidden, so two decided slots of
											// the same card hide two different select cards.
											for(int j=0; j<m_selectcards.Length; ++j) {
												ArthurSelectCard selectcard = m_selectcards[ j ];
												if( selectcard.card_type == hand_slot.hand.card_type
												&&  selectcard.sphr_slot == hand_slot.hand.sphr_slot ) {
													selectcard.gameObject.SetActive( false );
													break;
												}
											}
										}
									}
								} else { //パス
									pass();
								}
							}

							// Runs after the hand is replayed, for chosen and passed members
							// alike.
							for(int i=0; i<m_selectcards.Length; ++i) {
								ArthurSelectCard selectcard = m_selectcards[ i ];
								selectcard.notifyInputStart();
							}

							if(is_cardopen) {
								openSelectCards( false, true );
							}

							setHolds();

							updateHoldUI();

							for(int i=0; i<m_holdcards.Length; ++i) {
								ArthurSelectCard holdcard = m_holdcards[ i ];
								holdcard.notifyInputStart();
							}
						}break;
					default: {
							setLock( true );
							setLockArthurChange( true );

							resetHand();

							// The skill-info flag is refreshed here too, although this branch
							// hides no consumed cards.
							m_is_use_skill_info = TMonoBehaviourSingleton<ArthurPanelSet>.instance.m_is_use_skill_info;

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

							// Select and hold cards get notifyUserAttack instead of
							// notifyInputStart because input is over in these steps.
							for(int i=0; i<m_selectcards.Length; ++i) {
								ArthurSelectCard selectcard = m_selectcards[i];
								selectcard.notifyUserAttack();
							}

							if(is_cardopen) {
								openSelectCards( false, true );
							}

							setHolds();

							updateHoldUI();

							for(int i=0; i<m_holdcards.Length; ++i) {
								ArthurSelectCard holdcard = m_holdcards[i];
								holdcard.notifyUserAttack();
							}
						}break;
				}
			}

			public override void battleEnd()
			{
				base.battleEnd();

				setGrailSphrReady( false );
			}

			private void cbCardOpen()
			{
				// Reached only through m_animend_cb when the open animation ends, so m_is_cardopen
				// stays false while it plays.
				m_is_cardopen = true;
			}

			public void notifySelectCardClick()
			{
				// Clicks toggle the card list only in the NORMAL display and never force, so an
				// open request while already open is ignored.
				if(TMonoBehaviourSingleton<ArthurPanelSet>.instance.display != ArthurPanelSet.DISPLAY.NORMAL) return;

				openSelectCards( !m_is_cardopen, false );
			}

			public override void notifyUserPhase()
			{
				base.notifyUserPhase();

				selectHand();
			}

			public override void notifyUserAttack()
			{
				base.notifyUserAttack();

				// Closes the list if it is open or still opening; clearing the callback stops a
				// pending open from marking the list open after the close.
				if(m_is_cardopen || m_animend_cb == cbCardOpen) {
					openSelectCards( false, true );
					m_animend_cb = null;
				}

				// The icon control is hidden once the attack phase starts.
				setCardSelectAnimCtrl( false, false );
			}

			public override void notifyChaliceSphrExecUserPhase()
			{
				base.notifyChaliceSphrExecUserPhase();

				setGrailSphrReady( false );
			}
			public override void notifyChaliceSphrExecEnemyPhase()
			{
				base.notifyChaliceSphrExecEnemyPhase();

				setGrailSphrReady( false );
			}

			public override void notifyGameOver()
			{
				base.notifyGameOver();

				setGrailSphrReady( false );
			}
			public override void notifyRoomComeback()
			{
				base.notifyRoomComeback();

				setGrailSphrReady( false );
			}

			private float getCardSelectAnimationTime()
			{
				// Reads the playback position of the select loop from the marker's Animation
				// component.
				return m_card_select_obj.GetComponent< Animation >()[ CARD_SELECT_ANIM_NAME ].time;
			}

			private void setCardSelectAnimationTime( float time )
			{
				m_card_select_obj.GetComponent< Animation >()[ CARD_SELECT_ANIM_NAME ].time = time;
			}

			/// <summary>
			/// Copies the loop position from the first other MEMBER panel whose member exists, is
			/// not game over and is still choosing; with none found, the loop is set to 0.0.
			/// Example: if another choosing member's loop is at 0.4s, this marker jumps to 0.4s.
			/// </summary>
			private void syncCardSelectAnimationTime()
			{
				float time = 0.0f;
				for(int i=0; i<Const.BATTLE5_USER_MAX; ++i) {
					ArthurPanelBase panel = TMonoBehaviourSingleton<ArthurPanelSet>.instance.arthurpanels[ i ];
					if(panel.getPanelType() != PANEL_TYPE.MEMBER)continue;
					if(panel.memberType == m_member_type)continue;
					global::battle.MemberData member_data = TSingleton<BattleParamMgr>.instance.getMemberData( panel.memberType );
					if(member_data == null)continue;
					if(member_data.is_gameover)continue;
					if(member_data.arthur.hands_data.is_selected)continue;
					// The MEMBER check above is what this cast relies on.
					time = ((ArthurMemberPanel)panel).getCardSelectAnimationTime();
					break;
				}
				setCardSelectAnimationTime( time );
			}

			/// <summary>
			/// Opening returns if already open unless forced and does not restart an open animation
			/// in progress; m_is_cardopen becomes true later via cbCardOpen. Closing returns if
			/// already closed unless forced, clears the flag at once and plays the close animation.
			/// </summary>
			private void openSelectCards( bool is_open, bool force )
			{
				if(is_open) {
					if(!force && m_is_cardopen)return;

					if(!m_panel_obj.GetComponent< Animation >().IsPlaying( CARD_OPEN_ANIM_NAME )) {
						m_animend_cb = cbCardOpen;
						m_panel_obj.GetComponent< Animation >().Play( CARD_OPEN_ANIM_NAME );
					}
				} else {
					if(!force && !m_is_cardopen)return;

					m_is_cardopen = false;

					m_panel_obj.GetComponent< Animation >().Play( CARD_CLOSE_ANIM_NAME );
				}
			}
			/// <summary>
			/// Enabling is turned into disabling with no member data, a game-over member, or a
			/// display other than NORMAL. A passed member's enable request returns without changes,
			/// leaving the marker as it was.
			/// </summary>
			private void setCardSelectObj( bool is_enable )
			{
				global::battle.MemberData member_data = (TSingleton<BattleParamMgr>.instanceNoCreate != null) ? TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type ) : null;
				if( member_data == null ||
					member_data.is_gameover ) {
					is_enable = false;
				}

				if(TMonoBehaviourSingleton<ArthurPanelSet>.instance.display != ArthurPanelSet.DISPLAY.NORMAL) {
					is_enable = false;
				}

				if(is_enable) {
					if(m_is_passed)return;

					m_card_select_obj.SetActive( true );

					// Started only when not already playing, so a running loop, or one positioned
					// by syncCardSelectAnimationTime, keeps its position.
					if(!m_card_select_obj.GetComponent< Animation >().IsPlaying( CARD_SELECT_ANIM_NAME )) {
						m_card_select_obj.GetComponent< Animation >().Play( CARD_SELECT_ANIM_NAME );
					}
				} else {
					m_card_select_obj.GetComponent< Animation >().Stop();
					m_card_select_obj.SetActive( false );
				}
			}

			/// <summary>
			/// Without member data or after game over the control is hidden. When enabled it shows
			/// the select icon, switching to the decide icon only if is_select is true and the hand
			/// play state is PLAY or PLAY_SHOW. Example: setHand passes (true, true), so a member
			/// in state PLAY sees the decide icon; selectHand passes (true, false) and gets the
			/// select icon.
			/// </summary>
			private void setCardSelectAnimCtrl( bool is_enable, bool is_select )
			{
				global::battle.MemberData member_data = (TSingleton<BattleParamMgr>.instanceNoCreate != null) ? TSingleton<BattleParamMgr>.instance.getMemberData( m_member_type ) : null;
				if( member_data == null ||
					member_data.is_gameover ) {
					is_enable = false;
				}

				if(is_enable) {
					m_card_select_anim_ctrl.setVisible( true );

					m_card_select_anim_ctrl.setSelect( true );

					if(is_select && member_data.arthur != null) {
						switch(member_data.arthur.hands_data.play_state) {
							case HAND_PLAY_STATE.PLAY:
							case HAND_PLAY_STATE.PLAY_SHOW:
								m_card_select_anim_ctrl.setSelect( false );
								break;
						}
					}
				} else {
					m_card_select_anim_ctrl.setVisible( false );
				}
			}

			/// <summary>
			/// Fills the skill info panel from the card; when is_remove is true it resets its
			/// position, then passes the link object's transform and the top-left anchor's
			/// transform to setTransform in that order.
			/// </summary>
			protected override void setSkillInfo( bool is_remove, ArthurSelectCard selectcard )
			{
				TSingleton<SkillInfoPanelMgr>.instance.setFromSelectCard( selectcard );

				if( is_remove ) {
					TSingleton<SkillInfoPanelMgr>.instance.initPos();
					TSingleton<SkillInfoPanelMgr>.instance.setTransform( m_link_skillinfo_obj.transform, true, true );
					TSingleton<SkillInfoPanelMgr>.instance.setTransform( Global.getAnchor( Global.ANCHOR.LT ).transform, false, true );
				}
			}
		}
	}
}
