/*
 * Turns press, release and click messages on a row's collider into short-tap and long-press
 * callbacks that carry the index given to initialize. initialize must run first: it adds three
 * UIButtonMessage components that call the handlers below by name, with press listening on and
 * release off. A press arms m_is_press; Update fires the long-press callback once the press lasts
 * 0.3 seconds and disarms it, and notifyScroll disarms it when the touch moves far. A release
 * turns whatever is still armed into permission for the click that follows.
 */
using UnityEngine;

namespace ui.decksl {
	/// <summary>
	/// デッキリスト用のタッチコントローラー
	/// </summary>
	public class DeckListItemTouchControl : INSMonoBehaviour {
		//===========================================================
		// serialize members.
		//===========================================================
		[SerializeField]
		private BoxCollider	m_box_collider	= null;	//!< タッチ判定のコライダー.

		//===========================================================
		// class members.
		//===========================================================
		private DeckList m_deck_list = null;	// リストウィジェット
		private UIButtonMessage m_btn_msg_press = null;	// プレス用のボタンメッセージ
		private UIButtonMessage m_btn_msg_release = null;	// リリース用のボタンメッセージ
		private UIButtonMessage m_btn_msg_click	= null;	// クリック用のボタンメッセージ
		private int m_idx;	// アイテムのインデックス
		private bool m_is_press	= false;	// プレス状態のフラグ.
		/// <summary>
		/// Copied from m_is_press on release, so a click goes through only if the press was neither
		/// a long press nor cancelled by movement.
		/// </summary>
		private bool m_is_click = false;	// クリック状態のフラグ.
		private System.Action<int> m_click_callback = null;	// クリック時のコールバック。
		private System.Action<int> m_long_press_callback = null;	// ロングプレスのコールバック。
		/// <summary>
		/// Touch position at press time, which notifyScroll measures movement from.
		/// </summary>
		private Vector3 m_press_pos = Vector3.zero;

		/**
		* @brief 初期化関数
		*/
		public void initialize( DeckList deckList,  int idx, System.Action<int> click, System.Action<int> longPress ){
			m_deck_list = deckList;
			m_idx = idx;
			m_click_callback = click;
			m_long_press_callback = longPress;

			// プレス用のボタンメッセージを追加
			m_btn_msg_press	= base.gameObject.AddComponent<UIButtonMessage>();
			if( m_btn_msg_press != null ){
				m_btn_msg_press.target		= base.gameObject;
				m_btn_msg_press.trigger		= UIButtonMessage.Trigger.OnPress;
				// functionName has to match the handler method's name; the same holds for the
				// release and click messages.
				m_btn_msg_press.functionName = "onPressTControl";
			}

			// リリース用のボタンメッセージを追加
			m_btn_msg_release = base.gameObject.AddComponent<UIButtonMessage>();
			if( m_btn_msg_release != null ){
				m_btn_msg_release.target		= base.gameObject;
				m_btn_msg_release.trigger		= UIButtonMessage.Trigger.OnRelease;
				m_btn_msg_release.functionName	= "onReleaseTControl";
			}

			// クリック用のボタンメッセージを追加
			m_btn_msg_click = base.gameObject.AddComponent<UIButtonMessage>();
			if( m_btn_msg_click != null ){
				m_btn_msg_click.target = base.gameObject;
				m_btn_msg_click.trigger = UIButtonMessage.Trigger.OnClick;
				m_btn_msg_click.functionName = "onClickTControl";
			}

			// Only press is listened for at first; onPressTControl enables release once a press
			// arrives.
			setEnablePress( true );
			setEnableRelease( false );
		}

		/**
		* @brief Update.
		*/
		protected virtual void Update() {
			// 長押しか.
			if (m_is_press) {
				// ロングプレスコールバックがあるか.
				if (m_long_press_callback != null) {
					// ロングプレスに確定か.
					if (0.3f <= TSingleton<InputMgr>.instance.getPressTime()) {
						// ロングプレスコールバックをコール.
						m_long_press_callback(m_idx);
						// プレス状態フラグを初期化.
						m_is_press = false;
					}
				}
			}
		}

		/**
		* @brief タッチ有効設定.
		* @param b : 有効フラグ.
		*/
		public void setTouchActive( bool b ){
			m_box_collider.enabled = b;
		}

		/**
		* @brief プレスボタンメッセージの有効設定.
		* @param b : 有効フラグ.
		*/
		private void setEnablePress( bool b ){
			if( m_btn_msg_press != null ){
				m_btn_msg_press.enabled	= b;
			}
		}

		/**
		* @brief リリースボタンメッセージの有効設定.
		* @param b : 有効フラグ.
		*/
		private void setEnableRelease( bool _ ){
			if( m_btn_msg_release != null ){
				m_btn_msg_release.enabled = _;
			}
		}

		/**
		* @brief スクロールを検知したときの通知
		*/
		public void notifyScroll(){
			// Any scroll re-enables both messages before the movement check.
			setEnablePress( true );
			setEnableRelease( true );

			if( m_is_press && !TSingleton<InputMgr>.instance.isPush() ){
				// A squared distance of 100 is 10 units: a press at (0,0) with the last position
				// at (6,8) is cancelled. The check runs only while InputMgr.isPush is false.
				if( ( TSingleton<InputMgr>.instance.getLastPos( 0 ) - m_press_pos ).sqrMagnitude >= 100 ){
					m_is_press = false; // 移動量が10以上ならプレス無効
				}
			}
		}

		/**
		* @brief onClick 関数
		*/
		protected void onClickTControl(){
			if( !m_is_click ){
				return ;
			}
			if( m_click_callback != null ){
				m_click_callback( m_idx );
			}
		}

		/**
		* @brief onPress 関数
		*/
		protected void onPressTControl(){
			if( m_deck_list != null ){
				// Forwards the press to the list, then swaps which message is listened for so that
				// the matching release is caught.
				m_deck_list.sendPressEvent();
				setEnablePress( false );
				setEnableRelease( true );

				m_is_press = true;
				
				m_press_pos	= TSingleton<InputMgr>.instance.getLastPos( 0 ); // プレスしたときのポジションを記憶
			}
		}

		/**
		* @brief onRelease 関数
		*/
		protected void onReleaseTControl(){
			if( m_deck_list != null ){
				m_deck_list.sendReleaseEvent();
			}

			setEnablePress( true );
			setEnableRelease( false );

			m_is_click = m_is_press;
			m_is_press = false;
		}
	}
}
