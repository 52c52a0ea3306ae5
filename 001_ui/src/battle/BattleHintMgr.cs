/*
 * Shows an enemy-party hint in a window and a toggle button during a battle, for every mode except
 * PVP, PVP_ONLINE and TEAMRACE. initialize creates both UI objects asynchronously under the
 * top-right anchor. Until both loads have finished, isGiveHint is false and every notify or update
 * call does nothing. At each user phase, notifyUserPhase looks up the hint for the current enemy
 * party and turn. It then either opens the window at once or only shows the button, depending on a
 * saved option. The window's animation callbacks, the button click and the press tracking in
 * update move control between the window and the button. notifyUserAttack closes both.
 */
using UnityEngine;
using ui.battle;

namespace battle
{
	/// <summary>
	/// 戦闘ヒント表示マネージャ
	/// </summary>
	public class BattleHintMgr : TSingleton<BattleHintMgr> {
		/// <summary>
		/// Set only from the async load callback in initialize, and reset to null in release.
		/// </summary>
		private BattleHintWindow m_hint_window;
		private BattleHintBtn m_hint_btn;
		/// <summary>
		/// Set once a press is seen while the window is open. A later frame with no press then
		/// closes the window.
		/// </summary>
		private bool m_is_press;
		/// <summary>
		/// True between notifyUserAttack and the next notifyUserPhase. While true, the
		/// end-of-animation callbacks do nothing, so a closing window can't bring the button back
		/// after an attack.
		/// </summary>
		private bool m_is_action;
		/// <summary>
		/// The saved option defaults to 1 when the key is missing, so hints open automatically
		/// unless the player has turned them off.
		/// </summary>
		private bool m_is_auto_show;

		/// <summary>
		/// Always returns true. In the three listed modes it returns before loading anything, so
		/// isGiveHint stays false and the manager is inert for that battle.
		/// </summary>
		public bool initialize( BATTLE5_MODE battle_mode ) {
			switch( battle_mode ) {
				case BATTLE5_MODE.PVP:
				case BATTLE5_MODE.PVP_ONLINE:
				case BATTLE5_MODE.TEAMRACE:
					return true;
			}

			m_is_auto_show = PlayerPrefs.GetInt( menu.OptionWindow.SAVE_IS_SHOW_HINT_VALUE_NAME, 1 ) > 0;

			// ヒントウィンドウ.
			if( m_hint_window == null ) {
				// Created only if no window exists yet. Calling initialize again keeps the
				// existing objects and does not load duplicates.
				UIMgr.create2DAsync( "Battle_NaviWindow", Global.getAnchor( Global.ANCHOR.RT ).transform,
					delegate( GameObject asset ){
						if( asset == null ) {
							return;
						}
						m_hint_window = asset.GetComponent< BattleHintWindow >();
						if( m_hint_window == null ) {
							return;
						}
						// The window starts hidden and only appears through Open. The three
						// subscriptions tie its animation stages back into this manager.
						m_hint_window.gameObject.SetActive( false );
						m_hint_window.endedConstantTimeDisplayFunc += this.endedConstantTimeDisplayFunc;
						m_hint_window.endedOpenAnimationFunc += this.endedOpenAnimationFunc;
						m_hint_window.endedCloseAnimationFunc += this.endedCloseAnimationFunc;
					}, null );
			}

			// ボタン.
			if( m_hint_btn == null ) {
				UIMgr.create2DAsync( "Battle_HintBtn", Global.getAnchor( Global.ANCHOR.RT ).transform,
					delegate( GameObject asset ){
						if( asset == null ) {
							return;
						}
						m_hint_btn = asset.GetComponent< BattleHintBtn >();
						if( m_hint_btn == null ) {
							return;
						}
						// The button is hidden until a user phase or a finished close animation
						// shows it. Its click is routed to onClickHintBtn.
						m_hint_btn.showUI( false );
						m_hint_btn.m_event_cb += this.onClickHintBtn;
					}, null );
			}

			return true;
		}

		/// <summary>
		/// Handlers are removed before the objects are destroyed. Deleting the singleton means the
		/// next battle gets a fresh manager with null UI references.
		/// </summary>
		public void release() {
			if( m_hint_window != null ) {
				m_hint_window.endedConstantTimeDisplayFunc -= this.endedConstantTimeDisplayFunc;
				m_hint_window.endedOpenAnimationFunc -= this.endedOpenAnimationFunc;
				m_hint_window.endedCloseAnimationFunc -= this.endedCloseAnimationFunc;
				// Destroy is given the GameObject, so the whole window is removed.
				GameObject.Destroy( m_hint_window.gameObject );
				m_hint_window = null;
			}
			if( m_hint_btn != null ) {
				m_hint_btn.m_event_cb -= this.onClickHintBtn;
				GameObject.Destroy( m_hint_btn.gameObject );
				m_hint_btn = null;
			}
			TSingleton< BattleHintMgr >.delete();
		}

		/// <summary>
		/// Meant to be called every frame. A press followed by a release closes the window, which
		/// takes at least two frames: the press frame sets the flag, and the first unpressed frame
		/// afterwards closes the window. While the window is closed, the flag is cleared, so a
		/// press that started earlier does not count.
		/// </summary>
		public void update() {
			if( !isGiveHint() ) {
				return;
			}
			if( !m_hint_window.isOpen ) {
				m_is_press = false;
				return;
			}
			if( TSingleton< InputMgr >.instance.isPress() ) {
				m_is_press = true;
			}
			if( !m_is_press ) {
				return;
			}
			if( !TSingleton< InputMgr >.instance.isPress() ) {
				m_hint_window.ForceClose();
				m_hint_btn.enableCollider( true );
				m_is_press = false;
			}
		}

		/// <summary>
		/// Clearing m_is_action first lets the animation callbacks react again in this phase. With
		/// no hint row for this party and turn, nothing is shown.
		/// </summary>
		public void notifyUserPhase() {
			if( !isGiveHint() ) {
				return;
			}
			m_is_action = false;
			int enemy_party_id = TSingleton< BattleMgr >.instance.battleFunction.getEnemyPartyID();
			int internal_turn = TSingleton< BattleParamMgr >.instance.turn;
			EnemyPartyHintCsvData csv_data = TSingleton< EnemyPartyDataContainer >.instance.getEnemyPartyHintCsvDataForPartyID( enemy_party_id, internal_turn );
			if( csv_data == null ) {
				return;
			}
			m_hint_window.setIconID( csv_data.char_id, csv_data.face_id );
			m_hint_window.setMessage( csv_data.msg );
			if( m_is_auto_show ) {
				m_hint_window.Open( true );
			} else {
				m_hint_btn.showUI( true );
			}
		}

		/// <summary>
		/// Also clears m_is_press, so a press still held during the attack cannot close a later
		/// window.
		/// </summary>
		public void notifyUserAttack() {
			if( !isGiveHint() ) {
				return;
			}
			m_is_action = true;
			m_hint_window.ForceClose();
			m_hint_btn.showUI( false );
			m_is_press = false;
		}

		/// <summary>
		/// Re-enables the button that onClickHintBtn disabled when it opened the window.
		/// </summary>
		public void endedConstantTimeDisplayFunc() {
			m_hint_btn.enableCollider( true );
		}

		/// <summary>
		/// The open animation leads into the timed display, unless the user has already attacked.
		/// </summary>
		public void endedOpenAnimationFunc() {
			if( !isGiveHint() ) {
				return;
			}
			if( m_is_action ) {
				return;
			}
			m_hint_window.constantTimeDisplay();
		}

		/// <summary>
		/// After the window closes, the button is shown again so the hint can be reopened.
		/// </summary>
		public void endedCloseAnimationFunc() {
			if( !isGiveHint() ) {
				return;
			}
			if( m_is_action ) {
				return;
			}
			m_hint_btn.showUI( true );
		}

		/// <summary>
		/// Ignored while the window reports isOpen or isClose. The collider stays off until the
		/// timed display ends or update closes the window.
		/// </summary>
		public void onClickHintBtn() {
			if( !isGiveHint() ) {
				return;
			}
			if( m_hint_window.isOpen || m_hint_window.isClose ) {
				return;
			}
			m_hint_window.Open( false );
			m_hint_btn.enableCollider( false );
		}

		public void SetBuddy( bool is_buddy ) {
			if( !isGiveHint() ) {
				return;
			}
			m_hint_btn.SetBuddy( is_buddy );
		}

		/// <summary>
		/// ヒント表示がされているかチェック.
		/// </summary>
		private bool isGiveHint() {
			// Both objects must have finished loading. Before that, every public entry point
			// returns early.
			return ( m_hint_window != null ) && ( m_hint_btn != null );
		}
	}
}
