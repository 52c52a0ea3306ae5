/*
 * Coordinates the battle screen's arthur panels and their cards. ArthurPanelSet is a singleton
 * that holds an inspector-assigned array of ArthurPanelBase panels and forwards display, lock,
 * target and battle-phase notifications to each of them. It also owns one party-wide target effect
 * and runs a one-shot callback from Update once the non-player panels finish animating.
 * changePlayer swaps which member the player controls and reassigns member types across the panels
 * so the new player's type lands in panel 0. ArthurPlayerInfo shows the player's honor name.
 * ArthurSelectCard is one card icon on a panel: it turns hand-slot and card-state bit flags into
 * effects, shows a play-log marker, and opens skill info when a press becomes a drag.
 */
using System;
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		//############################################################################
		//############################################################################
		// アーサーパネル管理
		//############################################################################
		//############################################################################
		public class ArthurPanelSet : TMonoBehaviourSingleton<ArthurPanelSet>
		{
			//------------------------------------------------------------------------
			// 定数.
			//------------------------------------------------------------------------
			private static readonly string ALLTARGET_FX_NAME = "ef_Btl_Target_04";

			//------------------------------------------------------------------------
			// パブリック変数.
			//------------------------------------------------------------------------
			public ArthurPanelBase[] arthurpanels
			{
				// Returns the serialized array itself, so callers see and act on the same panel
				// instances this class iterates.
				get{ return m_arthurpanels; }
			}

			public DISPLAY display
			{
				get{ return m_display; }
			}

			public bool isAnimEnd
			{
				// True when every panel except the one whose memberType equals the current player
				// type reports isAnimEnd(); with no other panels it is trivially true. Update
				// polls this to decide when to fire the pending callback.
				get
				{
					BATTLE5_MEMBER_TYPE playertype = BattleDefs.getPlayerMemberType();
					for( int i=0 ; i<m_arthurpanels.Length ; i++ )
					{
						if( m_arthurpanels[i].memberType == playertype ){ continue; }	// プレイヤーは除く
						if( !m_arthurpanels[i].isAnimEnd() ){ return false; }
					}
					return true;
				}
			}
			/// <summary>
			/// Inverse of isAnimEnd, so it ignores the player's own panel in the same way.
			/// </summary>
			public bool isMotionUpdating(){ return !isAnimEnd; }

			public bool isSphrEffect
			{
				// Set by outside code and cleared by Update right after the animation-end callback
				// fires.
				get{ return m_issphreffect; }
				set{ m_issphreffect = value; }
			}

			// Pass-in-progress flag; the panels clear it when a pass is made or the arthur changes.
			public bool isPassing
			{
				get{ return m_ispassing; }
				set{ m_ispassing = value; }
			}

			// Skill info can be viewed while the skill info panel exists.
			public bool m_is_use_skill_info
			{
				get{ return TSingleton<SkillInfoPanelMgr>.Instance != null; }
			}

			// The arthur select ended with the shared card play skipped.
			public bool is_share_selected
			{
				get{ return m_is_share_selected; }
				set{ m_is_share_selected = value; }
			}
			bool m_is_share_selected = false;

			//------------------------------------------------------------------------
			// メンバ変数.
			//------------------------------------------------------------------------
			[SerializeField] ArthurPanelBase[]	m_arthurpanels = null;
			/// <summary>
			/// Destroyed in OnDestroy only when non-null, so the inspector may leave it unset.
			/// </summary>
			[SerializeField] UIPanel[]			m_ui_panel     = null;

			/// <summary>
			/// Starts at NONE; setDisplay ignores a request for the mode already held, so the first
			/// real mode always propagates.
			/// </summary>
			DISPLAY					m_display        = DISPLAY.NONE;
			/// <summary>
			/// At most one party-wide target effect is held; setAllTarget destroys the previous one
			/// before any new load starts.
			/// </summary>
			GameObject				m_alltarget_fx   = null;
			/// <summary>
			/// Last requested party-wide target state, read by the asynchronous effect load to
			/// decide whether the arriving effect is still wanted.
			/// </summary>
			TARGET_STATE			m_target_state   = TARGET_STATE.OFF;
			/// <summary>
			/// One-shot callback; setAnimEndCallback replaces it, and Update clears it after
			/// running it.
			/// </summary>
			Action					m_anim_end_cb    = null;
			bool					m_issphreffect   = false;
			bool					m_ispassing      = false;

			protected void Update()
			{
				// Each frame with a pending callback, this waits until all non-player panels have
				// ended their animation, then runs the callback once. The field is nulled only
				// after the call, so a callback registered from inside the callback is cleared at
				// the same moment.
				if( m_anim_end_cb == null ){ return; }
				if( !isAnimEnd ){ return; }
				m_anim_end_cb();
				isSphrEffect = false;
				m_anim_end_cb = null;
			}

			// 解放
			protected override void OnDestroy()
			{
				// Destroy is given the panel components, not their GameObjects, so only the
				// components are removed. Unlike m_ui_panel, this array is not null-checked here.
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					GameObject.Destroy( m_arthurpanels[i] );
				}
				m_arthurpanels = null;
				GameObject.Destroy( m_alltarget_fx );
				m_alltarget_fx = null;
				if( m_ui_panel != null )
				{
					for( int i=0,max=m_ui_panel.Length ; i<max ; i++ )
					{
						GameObject.Destroy( m_ui_panel[i] );
						m_ui_panel[i] = null;
					}
					m_ui_panel = null;
				}

				// Base cleanup runs only after the panels, effect and UI panels have been
				// released.
				base.OnDestroy();
			}

			// 表示状態を設定
			public void setDisplay( DISPLAY t )
			{
				// Repeating the current mode is a no-op, so BuddyBtn is notified only on a real
				// change. It is notified before m_display is updated, and only when
				// instanceNoCreate is non-null.
				if( t == m_display ){ return; }
				if( BuddyBtn.instanceNoCreate != null )
				{
					BuddyBtn.instance.notifyChangeDisplay();
				}
				m_display = t;
				// Every panel receives the same mode. Panels are not filtered by type here.
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.setDisplay( m_display );
				}
			}

			// ハンド状態のリセット
			public void resetHand()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.resetHand();
				}
			}

			// 切り替え演出
			public void inout( bool b_in )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.inout( b_in );
				}
			}

			// 保持優先順位表示を更新
			public void updateHoldUI()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.updateHoldUI();
				}
			}

			// 自分のアーサーパネルを取得
			public ArthurPanelBase getSelfArthurPanel()
			{
				// Returns null when no panel carries the player's member type. notifySelectDecide
				// uses the result without checking for null.
				return getArthurPanel( BattleDefs.getPlayerMemberType() );
			}

			// 指定アーサーパネルを取得
			public ArthurPanelBase getArthurPanel( BATTLE5_MEMBER_TYPE type )
			{
				// Linear scan that returns the first panel whose memberType matches, or null. If
				// two panels share a type, only the earlier one is ever returned.
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					if( type == arthurpanel.memberType )
					{
						return arthurpanel;
					}
				}
				return null;
			}

			// 指定アーサーパネルを取得
			public ArthurPanelBase getArthurPanel( ARTHUR_TYPE arthurtype )
			{
				// Same first-match search as the overload above, but keyed on the panel's
				// iARTHUR_TYPE.
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					if( arthurtype == arthurpanel.iARTHUR_TYPE )
					{
						return arthurpanel;
					}
				}
				return null;
			}

			// ターゲットの有効化
			public void setTarget( TARGET_STATE targetstate )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					arthurpanel.setTarget( targetstate );
				}
			}

			// [全体]ターゲットの有効化
			public void setAllTarget( TARGET_STATE targetstate )
			{
				// Any current effect is destroyed first, so OFF (or any state other than ON)
				// leaves no effect. Only ON starts an asynchronous load.
				GameObject.Destroy( m_alltarget_fx );
				m_alltarget_fx = null;

				m_target_state = targetstate;
				switch( targetstate )
				{
				case TARGET_STATE.ON:
					EffectMgr.Instance.create2DAsync( ALLTARGET_FX_NAME, Global.ANCHOR.L, Global.LAYER.N, 0.0f, delegate( GameObject obj )
							{
								// The load can finish after the state has changed. For example, ON
								// followed by OFF before the load completes means the state is OFF
								// on arrival, so the new object is destroyed and nothing is kept.
								if( obj == null ){ return; }
								// Covers two ON requests in a row: whichever load finishes later
								// destroys the one stored first, so only one effect remains.
								GameObject.Destroy( m_alltarget_fx );
								if( m_target_state != TARGET_STATE.ON )
								{
									GameObject.Destroy( obj );
									return;
								}
								m_alltarget_fx = obj;
								// A click on the effect is delivered to this object's
								// onClickAllTarget by name, so renaming that method breaks
								// party-wide targeting.
								UIButtonMessage btnmsg = m_alltarget_fx.AddComponent<UIButtonMessage>();
								btnmsg.target       = gameObject;
								btnmsg.trigger      = UIButtonMessage.Trigger.OnClick;
								btnmsg.functionName = "onClickAllTarget";
							} );
					break;
				}
			}

			// プレイヤー交代操作ターゲットの有効化
			public void setTargetChangePlayer( TARGET_STATE targetstate, Action<BATTLE5_MEMBER_TYPE> callback )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					// The same callback goes to every panel; notifyTargetChangePlayerDecide turns
					// this off by passing OFF with a null callback.
					arthurpanel.setTargetChangePlayer( targetstate, callback );
				}
			}

			// 入力をロック
			public void setLock( bool islock )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					arthurpanel.setLock( islock );
				}
			}

			// プレイヤー交代をロック
			public void setLockArthurChange( bool islock )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					// Only MEMBER panels take the arthur-change lock; SELF and any other panel
					// types are skipped.
					if( arthurpanel.getPanelType() != ArthurPanelBase.PANEL_TYPE.MEMBER ){ continue; }
					arthurpanel.setLockArthurChange( islock );
				}
			}

			// パラメータ表示パネルを表示
			public void setShowParamPanel( bool isshow )
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					arthurpanel.setShowParamPanel( isshow );
				}
			}

			// アニメーション終了時のコールバック設定
			public void setAnimEndCallback( Action action )
			{
				// Replaces any pending callback without running it; passing null cancels. The
				// callback runs from Update once isAnimEnd is true.
				m_anim_end_cb = action;
			}

			// 初期化が完了しているかチェック
			public bool isInitialized()
			{
				// Returns true for an empty array; otherwise it returns false at the first panel
				// not yet initialized.
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					if( !arthurpanel.isInitialized ){ return false; }
				}
				return true;
			}

			// カードプレイ中かチェック
			public bool isAllCardPlay()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					// Panels with no member assigned do not count. The result is true only if
					// every assigned panel has played its card.
					if( arthurpanel.memberType == BATTLE5_MEMBER_TYPE.NONE ){ continue; }
					if( !arthurpanel.isCardPlayed )
					{
						return false;
					}
				}
				return true;
			}

			// アーサー切り替え
			public int changePlayer( BATTLE5_MEMBER_TYPE type )
			{
				// Returns 0 and changes nothing when asked to switch to the member already being
				// played; otherwise it returns 1 after the swap.
				if( type == BattleDefs.getPlayerMemberType() ){ return 0; }

				MemberData        memberdata = BattleParamMgr.instance.getPlayerMemberData();
				HandsData.HandSlot[] handslots = memberdata.arthur.hands_data.handslots;
				bool isdecide = false;
				for( int j=0 ; j<handslots.Length ; j++ )
				{
					if( handslots[j].hand.isDecide() )
					{
						isdecide = true;
						break;
					}
				}
				// If the player's hand was never confirmed as selected, or no slot holds a decided
				// card, all slots are deselected and the decided list is emptied, so nothing
				// half-chosen carries over.
				if( !memberdata.arthur.hands_data.is_selected || !isdecide )
				{
					for( int j=0 ; j<handslots.Length ; j++ )
					{
						HandsData.HandSlot handslot = handslots[j];
						handslot.hand.setSelect( false );
					}
					memberdata.arthur.hands_data.hands_decide.clear();
				}
				// Decided cards survive this pass; only undecided slots are deselected after the
				// last-select marker is reset.
				memberdata.arthur.hands_data.resetLastSelect();
				for( int j=0 ; j<handslots.Length ; j++ )
				{
					HandsData.HandSlot handslot = handslots[j];
					if( handslot.hand.isDecide() ){ continue; }
					handslot.hand.setSelect( false );
				}

				BATTLE5_MEMBER_TYPE defaulttype = BattleDefs.getPlayerMemberType();
				// The previous player type is stored first because it becomes the card-play member
				// when isCanChangeArthur(false) allows it, and it is also written into the panel
				// that used to show the new player.
				BattleDefs.setPlayerMemberType( type );
				if( BattleDefs.isCanChangeArthur( false ) ) { BattleDefs.setCardPlayMemberType( defaulttype ); }

				// Panel 0 always receives the new player type. The panel that showed that type
				// receives the old player type, and the rest keep their own. For example, panels
				// [A,B,C] with player A switching to C become [C,B,A]. This requires at least one
				// panel.
				BATTLE5_MEMBER_TYPE[] membertypes = new BATTLE5_MEMBER_TYPE[ arthurpanels.Length ];
				membertypes[0] = type;
				for( int i=1 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					if( arthurpanel.memberType == type )
					{
						membertypes[i] = defaulttype;
					}
					else
					{
						membertypes[i] = arthurpanel.memberType;
					}
				}
				// Types are all computed before any panel is changed, so each panel's change does
				// not affect the memberType values read above.
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					arthurpanel.changePlayer( membertypes[i] );
				}
				return 1;
			}

			public int changePlayerSelectEnd()
			{
				// Picks the first panel, in array order, whose member is not the player, has data,
				// is alive and has not yet selected a hand, and switches to it. Returns 0 when no
				// member qualifies.
				for( int i=0,max=arthurpanels.Length ; i<max ; i++ )
				{
					BATTLE5_MEMBER_TYPE membertype = arthurpanels[i].memberType;
					if( BattleDefs.isPlayerMemberType( membertype ) ){ continue; }
					MemberData memberdata = BattleParamMgr.instance.getMemberData( membertype );
					if( memberdata == null ){ continue; }
					if( memberdata.isDead() ){ continue; }		// 死亡時は候補から取り除く
					if( memberdata.arthur.hands_data.is_selected ){ continue; }
					return changePlayer( membertype );
				}
				return 0;
			}

			public int changePlayerDead()
			{
				// プレイヤー死亡時のみ発生する処理

				MemberData memberdata = BattleParamMgr.instance.getMemberData( BattleDefs.getPlayerMemberType() );
				// Does nothing unless the current player's member data exists and that member is
				// dead.
				if( memberdata == null ){ return 0; }
				if( !memberdata.isDead() ){ return 0; }

				// Switches to the first living non-player member in panel order, whether or not
				// that member has already selected a hand.
				for( int i=0,max=arthurpanels.Length ; i<max ; i++ )
				{
					BATTLE5_MEMBER_TYPE membertype = arthurpanels[i].memberType;
					if( BattleDefs.isPlayerMemberType( membertype ) ){ continue; }
					MemberData memberdata2 = BattleParamMgr.instance.getMemberData( membertype );
					if( memberdata2 == null ){ continue; }
					if( memberdata2.isDead() ){ continue; }		// 死亡時は候補から取り除く
					return changePlayer( membertype );
				}
				return 0;
			}

			// バトル終了演出
			public void battleEnd()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.battleEnd();
				}
			}

			// 対象キャラクター指定
			public void selectTarget( BATTLE5_MEMBER_TYPE type )
			{
				MemberData memberdata = BattleParamMgr.instance.getPlayerMemberData();
				// Routes the pick by what the player selected last: a hand slot goes to
				// HandSlotSet and a burst skill goes to BuddySlotSet. Any other kind is ignored.
				switch( memberdata.arthur.hands_data.getLastSelectKind() )
				{
				case SELECT_KIND.HANDSLOT:    HandSlotSet.instance.selectTarget( type );    break;
				case SELECT_KIND.BURST_SKILL: BuddySlotSet.instance.selectTarget( type );   break;
				}
			}

			// アーサーアイコンパネルをクリック
			public void onClickAllTarget()
			{
				// Reached through the party-wide effect's click message; it passes NONE rather
				// than a specific member.
				selectTarget( BATTLE5_MEMBER_TYPE.NONE );
			}

			//------------------------------------------------------------------------
			// 各イベント通知.
			//------------------------------------------------------------------------
			// 選択決定
			public void notifySelectDecide( SKILL_TARGET skilltarget )
			{
				// Every target marker is cleared first, so only the markers for the new skill
				// target show. Any target kind not listed in the switch leaves them all off.
				setTarget( TARGET_STATE.OFF );
				setAllTarget( TARGET_STATE.OFF );
				switch( skilltarget )
				{
				case SKILL_TARGET.SELF:
				case SKILL_TARGET.SELF_INVOLVE_DEAD:
					ArthurPanelBase arthurpanel = getSelfArthurPanel();
					// Only the player's own panel is lit for self-targeting skills.
					arthurpanel.setTarget( TARGET_STATE.ON );
					break;
				case SKILL_TARGET.USER_ONE:
				case SKILL_TARGET.USER_ONE_INVOLVE_DEAD:
					// Lights every panel so any single member can be picked, while USER_ALL below
					// uses the single party-wide effect instead.
					setTarget( TARGET_STATE.ON );
					break;
				case SKILL_TARGET.USER_ALL:
				case SKILL_TARGET.USER_ALL_INVOLVE_DEAD:
					setAllTarget( TARGET_STATE.ON );
					break;
				}
			}

			// 選択キャンセル
			public void notifySelectCancel()
			{
				setTarget( TARGET_STATE.OFF );
				setAllTarget( TARGET_STATE.OFF );
			}

			// 選択ターゲット更新
			public void notifyUpdateTarget()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = m_arthurpanels[i];
					arthurpanel.notifyUpdateTarget();
				}
			}

			// ターゲット決定
			public void notifyTargetDecide( SELECT_KIND selectkind )
			{
				// selectkind is not used; both kinds of target markers are turned off.
				setTarget( TARGET_STATE.OFF );
				setAllTarget( TARGET_STATE.OFF );
			}

			// プレイヤー交代ターゲット決定
			public void notifyTargetChangePlayerDecide()
			{
				setTargetChangePlayer( TARGET_STATE.OFF, null );
			}

			public void notifySelectArthurTimerEnd()
			{
				// Starts at index 1, so panel 0 is never a candidate. It notifies only the first
				// living non-player member's panel, found again through getArthurPanel, and then
				// stops.
				for( int i=1,max=arthurpanels.Length ; i<max ; i++ )
				{
					BATTLE5_MEMBER_TYPE membertype = arthurpanels[i].memberType;
					if( BattleDefs.isPlayerMemberType( membertype ) ){ continue; }
					MemberData memberdata = BattleParamMgr.instance.getMemberData( membertype );
					if( memberdata == null ){ continue; }
					if( memberdata.isDead() ){ continue; }		// 死亡時は候補から取り除く
					ArthurPanelBase arthurpanel = getArthurPanel( membertype );
					if( arthurpanel == null ){ continue; }
					arthurpanel.notifySelectArthurTimerEnd();
					break;

				}
			}

			public void notifySelectAuto()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					if( arthurpanel.getPanelType() != ArthurPanelBase.PANEL_TYPE.SELF ){ continue; }
					// The as-cast relies on every SELF panel being an ArthurPanel; auto mode is
					// read from BattleDefs for each one.
					ArthurPanel self_arthurpanel = arthurpanel as ArthurPanel;
					self_arthurpanel.setAuto( BattleDefs.isAutoArthurOperateMode() );
				}
			}

			public void notifySwitchDisplay()
			{
				// Toggles between NORMAL and HOLD; NONE and INIT are left unchanged.
				switch( m_display )
				{
				case DISPLAY.NORMAL: setDisplay( DISPLAY.HOLD );     break;
				case DISPLAY.HOLD:   setDisplay( DISPLAY.NORMAL );   break;
				}
			}

			public void notifyTurnPhase()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyTurnPhase();
				}
			}
			public void notifyUserPhase()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyUserPhase();
				}
			}

			public void notifyInputStart()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyInputStart();
				}
			}

			public void notifyInput()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyInput();
				}
				// Input and arthur changes are unlocked only after every panel has handled the
				// input notice.
				setLock( false );
				setLockArthurChange( false );
			}

			public void notifyInputEnd()
			{
				// Targets are cleared and arthur changes are locked before the panels hear that
				// input has ended.
				setTarget( TARGET_STATE.OFF );
				setAllTarget( TARGET_STATE.OFF );
				setLockArthurChange( true );
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyInputEnd();
				}
			}

			public void notifyUserAttack()
			{
				// Parameter panels are hidden and input is locked before the panels react.
				// Afterwards the display is forced to NORMAL, which is a no-op if it is already
				// NORMAL.
				setShowParamPanel( false );
				setLock( true );
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyUserAttack();
				}
				setDisplay( DISPLAY.NORMAL );
			}

			public void notifyUserPhaseEnd()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyUserPhaseEnd();
				}
			}

			public void notifyChaliceSphrExecUserPhase()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyChaliceSphrExecUserPhase();
				}
			}

			public void notifyEnemyAttack()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyEnemyAttack();
				}
			}

			public void notifyEnemyPhaseEnd()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyEnemyPhaseEnd();
				}
			}

			public void notifyChaliceSphrExecEnemyPhase()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyChaliceSphrExecEnemyPhase();
				}
			}

			public void notifyTurnEnd()
			{
				for( int i=0 ; i<m_arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyTurnEnd();
				}
			}

			public void notifyRoomComeback()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					arthurpanel.notifyRoomComeback();
				}
			}

			public void notifyBtlDbgCmd()
			{
				for( int i=0 ; i<arthurpanels.Length ; i++ )
				{
					ArthurPanelBase arthurpanel = arthurpanels[i];
					// Reloads each panel's parameters from current member data after a debug
					// command; panels without member data are skipped. The parameters are passed
					// by ref.
					MemberData memberdata = BattleParamMgr.instance.getMemberData( arthurpanel.memberType );
					if( memberdata == null ){ continue; }
					arthurpanel.setParam( ref memberdata.battle_param );
				}
			}

			//--------------------------------------------------------------------
			//--------------------------------------------------------------------
			public enum DISPLAY
			{
				/// <summary>
				/// NONE is the starting mode. notifySwitchDisplay only ever toggles between NORMAL
				/// and HOLD.
				/// </summary>
				NONE = 0,
				INIT,
				NORMAL,	// 通常
				HOLD,	// 保持を表示
			};
		}	// class ArthurPanelSet

		//############################################################################
		//############################################################################
		// アーサーのプレイヤー情報
		//############################################################################
		//############################################################################
		public class ArthurPlayerInfo : INSMonoBehaviour
		{
			/// <summary>
			/// Pairs the honor root object with its label so both can be set from the inspector as
			/// one field.
			/// </summary>
			[Serializable]
			struct HONOR_GROUP
			{
				public GameObject   obj;
				public UILabel      lbl;
			}
			[SerializeField] HONOR_GROUP m_honor_grp;

			public void RoomIn( RoomMemberInfo info )
			{
				// info is not used; the honor shown is always the local player's own deck honor
				// name.
				setHonor( honor.HonorDefs.getSelfHonorDeckName() );
			}

			// 称号名を変更
			void setHonor( string name )
			{
				// A null or empty name hides the whole honor group instead of showing an empty
				// label.
				if( !string.IsNullOrEmpty( name ) )
				{
					m_honor_grp.obj.SetActive( true );
					m_honor_grp.lbl.text = name;
				}
				else
				{
					m_honor_grp.obj.SetActive( false );
				}
			}
		}	// class ArthurPlayerInfo
			
		//-------------------------------------------------------------
		// 選択チェックカード.
		//-------------------------------------------------------------
		public class ArthurSelectCard : INSMonoBehaviour
		{
			//-------------------------------------------------------------
			[Serializable]
			struct PLAYLOG_GROUP
			{
				public GameObject   obj;
				public UISprite     icon;
			}

			//-------------------------------------------------------------
			private static readonly string HANDSLOTSTATE_DARKNESS_FX_NAME = "ef_Btl_AllyDarkness00";
			private static readonly string STATE_TRAP_FX_NAME             = "ef_Btl_2D_TrapCard00";
			private static readonly string STATE_BURST_FX_NAME            = "ef_Btl_TranceAbilityLoop00";

			//-------------------------------------------------------------
			public ui.common.BattleCardIcon icon{ get{ return m_icon; } }
			/// <summary>
			/// Values are fixed by initialize, set, setHold and reset, and update reads them to
			/// refresh the icon.
			/// </summary>
			public BATTLE5_MEMBER_TYPE member_type{ get{ return m_member_type; } }
			public BATTLE5_CARD_TYPE card_type{ get{ return m_card_type; } }
			public BATTLE5_SPHR_SLOT sphr_slot{ get{ return m_sphr_slot; } }
			/// <summary>
			/// Holds the append card index: set only by setHold and zeroed by set and reset.
			/// </summary>
			public int appendState  { get{ return m_append_card_index; } }
			
			[SerializeField] ui.common.BattleCardIcon m_icon            = null;
			[SerializeField] PLAYLOG_GROUP            m_playlog_grp     = new PLAYLOG_GROUP();

			UIButtonScale              m_uibtnscale                     = null;
			/// <summary>
			/// Slot 0 is mouse-over, slot 1 is mouse-out and slot 2 is click, all filled by
			/// initialize and destroyed by release.
			/// </summary>
			UIButtonMessage[]          m_uibtnmsgs                      = new UIButtonMessage[3];
			BATTLE5_MEMBER_TYPE        m_member_type                    = BATTLE5_MEMBER_TYPE.NONE;
			BATTLE5_CARD_TYPE          m_card_type                      = BATTLE5_CARD_TYPE.NONE;
			BATTLE5_SPHR_SLOT          m_sphr_slot                      = BATTLE5_SPHR_SLOT.NONE;
			int                        m_append_card_index              = 0;
			ArthurPanelBase            m_panel                          = null;
			bool                       m_is_press                       = false;
			// 手札スロットの状態
			int                        m_handslotstate_flags            = 0;
			/// <summary>
			/// One effect slot per hand-slot state. update casts each index to
			/// BATTLE_CARD_HAND_SLOT_STATE, so only state 0 is checked.
			/// </summary>
			GameObject[]               m_handslotstate_fx               = new GameObject[1];
			// カードの状態
			int                        m_state_flags                    = 0;
			/// <summary>
			/// Effect slots for card states 0 to 2, indexed by casting the slot index to
			/// BATTLE_CARD_STATE.
			/// </summary>
			GameObject[]               m_state_fxs                      = new GameObject[3];

			/// <summary>
			/// Armed on mouse-over and cleared once Update shows skill info, which limits the
			/// display to once per press.
			/// </summary>
			bool                       m_update_skillinfo               = false;


			protected void Update()
			{
				// Skill info only appears once the press turns into a drag, and only while the
				// panel's cards are open; the flag makes it show a single time per press.
				if( m_panel == null || !m_panel.isCardOpen ){ return; }
				if( !m_is_press ){ return; }
				// スライド状態になったら表示
				if( m_update_skillinfo && InputMgr.instance.isDrag() )
				{
					m_panel.showSkillInfo( true, this );
					m_update_skillinfo = false;
				}
			}

			//-------------------------------------------------------------
			// 初期化
			public bool initialize( ArthurPanelBase panel,  BATTLE5_MEMBER_TYPE member_type )
			{
				// release runs first so that repeated initialization does not stack extra button
				// messages on the icon. The method always returns true.
				release();

				UIButtonMessage btnmsg;
				// Each message targets this object by method name, so onMouseOver, onMouseOut and
				// onClick must keep those names.
				btnmsg               = m_icon.gameObject.AddComponent<UIButtonMessage>();
				btnmsg.target        = gameObject;
				btnmsg.trigger       = UIButtonMessage.Trigger.OnMouseOver;
				btnmsg.functionName  = "onMouseOver";
				m_uibtnmsgs[0]       = btnmsg;
				btnmsg               = m_icon.gameObject.AddComponent<UIButtonMessage>();
				btnmsg.target        = gameObject;
				btnmsg.trigger       = UIButtonMessage.Trigger.OnMouseOut;
				btnmsg.functionName  = "onMouseOut";
				m_uibtnmsgs[1]       = btnmsg;
				btnmsg               = m_icon.gameObject.AddComponent<UIButtonMessage>();
				btnmsg.target        = gameObject;
				btnmsg.trigger       = UIButtonMessage.Trigger.OnClick;
				btnmsg.functionName  = "onClick";
				m_uibtnmsgs[2]       = btnmsg;
				// May be null if the icon has no UIButtonScale; setEnabledUIBtnMsg checks for
				// that.
				m_uibtnscale         = m_icon.gameObject.GetComponent<UIButtonScale>();
				m_panel              = panel;
				m_member_type        = member_type;
				m_is_press           = false;

				return true;
			}

			// 解放
			public void release()
			{
				// Clears the icon and all added effects and messages, but leaves card type, sphere
				// slot and member type as they are; reset clears those.
				m_icon.setDataFromCardInfo( null );
				for( int i=0 ; i<m_uibtnmsgs.Length ; i++ )
				{
					GameObject.Destroy( m_uibtnmsgs[i] );
					m_uibtnmsgs[i] = null;
				}

				m_handslotstate_flags   = 0;
				m_state_flags           = 0;
				for( int i=0 ; i<m_handslotstate_fx.Length ; i++ )
				{
					GameObject.Destroy( m_handslotstate_fx[i] );
					m_handslotstate_fx[i] = null;
				}
				for( int i=0 ; i<m_state_fxs.Length ; i++ )
				{
					GameObject.Destroy( m_state_fxs[i] );
					m_state_fxs[i] = null;
				}
				m_update_skillinfo = false;
			}

			//-------------------------------------------------------------
			// リセット.
			//-------------------------------------------------------------
			public void reset()
			{
				// With both flag sets zeroed, the update call below destroys every state effect
				// and refreshes the icon to an empty card.
				m_card_type           = BATTLE5_CARD_TYPE.NONE;
				m_sphr_slot           = BATTLE5_SPHR_SLOT.NONE;
				m_append_card_index   = 0;
				m_handslotstate_flags = 0;
				m_state_flags         = 0;
				update();
			}

			//-------------------------------------------------------------
			// 更新.コストが変わったり、配置が変わったりしたとき
			//-------------------------------------------------------------
			public void update()
			{
				// Refreshes the icon, then reconciles each effect slot with its flag bit: a set
				// bit with no effect starts a load, and a clear bit destroys the effect. This
				// makes update safe to call repeatedly.
				m_icon.setDataForBattle( member_type, card_type, sphr_slot, appendState);
				m_icon.updateTarget( member_type, card_type, sphr_slot );

				// 手札スロットの状態
				for( int i=0 ; i<m_handslotstate_fx.Length ; i++ )
				{
					BATTLE_CARD_HAND_SLOT_STATE type = (BATTLE_CARD_HAND_SLOT_STATE)i;
					if( isCardHandSlotState( type ) )
					{
						switch( type )
						{
						case BATTLE_CARD_HAND_SLOT_STATE.DARKNESS:
							if( m_handslotstate_fx[i] == null )
							{
								// The loop variable is shared by every iteration, so each
								// asynchronous callback gets its own copy of the slot index.
								int index = i;
								EffectMgr.Instance.create2DAsync( HANDSLOTSTATE_DARKNESS_FX_NAME, m_icon.transform, 0.0f, delegate( GameObject obj )
										{
											// Whatever effect the slot holds when the load
											// finishes is destroyed first, so overlapping loads
											// for one slot leave only the last arrival.
											GameObject.Destroy( m_handslotstate_fx[index] );
											m_handslotstate_fx[index] = obj;
										} );
							}
							break;
						}
					}
					else
					{
						GameObject.Destroy( m_handslotstate_fx[i] );
						m_handslotstate_fx[i] = null;
					}
				}
				// カードの状態
				for( int i=0 ; i<m_state_fxs.Length ; i++ )
				{
					BATTLE_CARD_STATE type = (BATTLE_CARD_STATE)i;
					if( isCardState( type ) )
					{
						switch( type )
						{
						// TRAP always gets an effect. BURST gets one only when CostDownCheck
						// passes for this card type; otherwise fxname stays empty, the slot stays
						// null, and the next update checks again.
						case BATTLE_CARD_STATE.TRAP:
						case BATTLE_CARD_STATE.BURST:
							if( m_state_fxs[i] == null )
							{
								string fxname = string.Empty;
								switch( type )
								{
								case BATTLE_CARD_STATE.TRAP:  fxname = STATE_TRAP_FX_NAME;   break;
								case BATTLE_CARD_STATE.BURST:
									MemberData memberdata = BattleParamMgr.instance.getMemberData( member_type );
									if( memberdata.arthur.cardbuff_data.CostDownCheck( card_type ) )
									{
										fxname = STATE_BURST_FX_NAME;
									}
									break;
								}
								if( !string.IsNullOrEmpty( fxname ) )
								{
									int index = i;
									EffectMgr.Instance.create2DAsync( fxname, m_icon.transform, 0.0f, delegate( GameObject obj )
											{
												GameObject.Destroy( m_state_fxs[index] );
												m_state_fxs[index] = obj;
											} );
								}
							}
							break;
						}
					}
					else
					{
						GameObject.Destroy( m_state_fxs[i] );
						m_state_fxs[i] = null;
					}
				}
				updatePlaylog();
			}

			//-------------------------------------------------------------
			// 更新.アペンドがオンオフされたときなど
			//-------------------------------------------------------------
			public void update2()
			{
				// Refreshes only the icon, leaving state effects and the play-log marker
				// untouched, unlike update.
				m_icon.updateForBattle( member_type, card_type, sphr_slot, appendState);
				m_icon.updateTarget( member_type, card_type, sphr_slot);
			}

			/// <summary>
			/// The marker is hidden when the battle parameter manager, member data, arthur data or
			/// matching hand slot is missing, or when the play log is not running.
			/// </summary>
			public void updatePlaylog()
			{
				MemberData memberdata = null;
				if( BattleParamMgr.instanceNoCreate != null )
				{
					memberdata = BattleParamMgr.instance.getMemberData( member_type );
				}
				HandsData.HandSlot slot = null;
				if( memberdata != null && memberdata.arthur != null )
				{
					slot = memberdata.arthur.hands_data.getHandSlot( m_card_type, m_sphr_slot );
				}
				if( slot == null || !memberdata.arthur.playlog.isPlayPlayLog() )
				{
					m_playlog_grp.obj.SetActive( false );
					return;
				}
				m_playlog_grp.obj.SetActive( true );
				// Keeps the sprite name except its last two characters and appends a two-digit
				// suffix: 00 when the slot's card is in the play log, 01 otherwise. For example, a
				// name ending in 01 becomes ...00 for a logged card. The name must be at least two
				// characters long.
				m_playlog_grp.icon.spriteName
					= string.Format( "{0}{1:D2}", m_playlog_grp.icon.spriteName.Substring( 0, m_playlog_grp.icon.spriteName.Length-2 ), slot.hand.is_playlog ? 0:1 );
			}

			//-------------------------------------------------------------
			// 完全に新規セット.
			//-------------------------------------------------------------
			public void set( BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT sphr_slot, int flags, int state )
			{
				// Replaces everything with the given flags and a zero append index, then redraws
				// and re-enables input.
				m_card_type           = type;
				m_sphr_slot           = sphr_slot;
				m_append_card_index   = 0;
				m_handslotstate_flags = flags;
				m_state_flags         = state;
				update();
				setEnabledUIBtnMsg(true);
			}

			//-------------------------------------------------------------
			// 保持カードをセット.
			//-------------------------------------------------------------
			public void setHold( BATTLE5_CARD_TYPE type, BATTLE5_SPHR_SLOT sphr_slot, int append_card_index )
			{
				m_card_type           = type;
				m_sphr_slot           = sphr_slot;
				m_append_card_index   = append_card_index;
				// Held cards carry no hand-slot or card-state flags, so update removes any state
				// effects they had.
				m_handslotstate_flags = 0;
				m_state_flags         = 0;
				update();
				setEnabledUIBtnMsg(true);
			}

			//-------------------------------------------------------------
			// 空にする.
			//-------------------------------------------------------------
			public void setBlank()
			{
				// reset redraws the icon as an empty card first; icon.setBlank then overrides
				// that, and input is disabled last.
				reset();
				icon.setBlank();
				setEnabledUIBtnMsg(false);
			}
			
			//-------------------------------------------------------------
			// スキル情報表示.
			//-------------------------------------------------------------
			public void onMouseOver()
			{
				// If the panel's cards are closed, hovering acts as a click first. That click only
				// has an effect on MEMBER panels.
				if( m_panel == null ){ return; }
				// While the panel's cards are closed, hovering is treated as a click, which opens them.
				if( !m_panel.isCardOpen ){
					onClick();
				}
				// A card under DARKNESS never arms the press, so it never shows skill info.
				if( isCardHandSlotState( BATTLE_CARD_HAND_SLOT_STATE.DARKNESS ) ){ return; }
				m_is_press = true;
				m_update_skillinfo = true;
			}

			public void onMouseOut()
			{
				if( m_panel == null ){ return; }
				// Ending the press stops Update from showing skill info, and any open skill info
				// is hidden if the manager exists.
				m_is_press = false;
				if( SkillInfoPanelMgr.instance != null )
				{
					SkillInfoPanelMgr.instance.hide();
				}
			}

			//-------------------------------------------------------------
			// カードタップ.
			//-------------------------------------------------------------
			public void onClick()
			{
				if( m_panel == null ){ return; }
				// Only MEMBER panels react to a card click, and the as-cast relies on such panels
				// being ArthurMemberPanel instances.
				if( m_panel.getPanelType() == ArthurPanelBase.PANEL_TYPE.MEMBER )
				{
					ArthurMemberPanel panel = m_panel as ArthurMemberPanel;
					panel.notifySelectCardClick();
				}
			}

			//-------------------------------------------------------------
			// Input開始.
			//-------------------------------------------------------------
			public void notifyInputStart()
			{
				// Clears any press left over from before input began, so a stale drag cannot show
				// skill info.
				m_is_press = false;
			}
			
			//-------------------------------------------------------------
			// パーティアタック開始
			public void notifyUserAttack()
			{
				// Clears the press when the party attack starts, for the same reason as at input
				// start.
				m_is_press = false;
			}

			private void setEnabledUIBtnMsg( bool b )
			{
				// Null entries are skipped, so calling this before initialize or after release has
				// no effect on those slots.
				if( m_uibtnscale != null ){ m_uibtnscale.enabled = b; }
				for( int i=0 ; i<m_uibtnmsgs.Length ; i++ )
				{
					if( m_uibtnmsgs[i] == null ){ continue; }
					m_uibtnmsgs[i].enabled = b;
				}
			}

			//-------------------------------------------------------------
			// 指定の手札スロット状態があるかチェック
			private bool isCardHandSlotState( BATTLE_CARD_HAND_SLOT_STATE type )
			{
				// Tests bit (1 << state). For example, state 2 with flags 0b101 gives 4 & 5 = 4,
				// which is non-zero, so the result is true.
				return ( ( 1<<(int)type ) & m_handslotstate_flags ) != 0 ? true : false;
			}
			private bool isCardState( BATTLE_CARD_STATE type )
			{
				// Same single-bit test, applied to the card-state flags.
				return ( ( 1<<(int)type ) & m_state_flags ) != 0 ? true : false;
			}
		}	// class ArthurSelectCard
	}	// namespace battle
}	// namespace ui
