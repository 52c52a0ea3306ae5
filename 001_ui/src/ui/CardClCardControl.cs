/*
 * Handles press and release on a single card in the card collection. It adds two UIButtonMessage
 * components on demand: one calls pressCard on press, the other calls releaseCard on release. Only
 * one of the two is switched on at a time, except after a scroll. A release opens the card info
 * window, unless notifyScroll has seen the pointer move at least DISABLE_CLICK_DIST. Both handlers
 * also forward to the card list so that a press on a card drags the list.
 */
using UnityEngine;
using ui.common;
using ui.cardinfo;


namespace ui
{
	namespace cardcl
	{
		/// <summary>
		/// カード図鑑カード操作登録オブジェクト
		/// </summary>
		public class CardClCardControl : INSMonoBehaviour
		{
			//=====================================================
			// メンバ
			//=====================================================
			[SerializeField]
			private CardClCardList m_card_list = null;

			/// <summary>
			/// カード押した時のボタン処理
			/// </summary>
			private UIButtonMessage m_btn_msg_press;
			/// <summary>
			/// カード離した時のボタン処理
			/// </summary>
			private UIButtonMessage m_btn_msg_release;

			/// <summary>
			/// クリック可能か
			/// </summary>
			private bool m_is_click_enable = false;


			/// <summary>
			/// 無効判定距離
			/// </summary>
			private float DISABLE_CLICK_DIST = 5.0f;

			/// <summary>
			/// Set by the page item to the card shown in this slot, or to null when the slot is
			/// empty.
			/// </summary>
			private proto.CardCollectionCardInfo m_info;

			//=====================================================
			// セッター/ゲッター
			//=====================================================
			/// <summary>
			/// リスト操作オブジェクト
			/// </summary>
			public CardClCardList cardList{ set{ m_card_list = value; } }

			/// <summary>
			/// カード押した時のボタン処理
			/// </summary>
			private UIButtonMessage btnMsgPress
			{
				get{ 
					// Created on first access. The functionName string has to match the private
					// method pressCard, because the message is sent by name.
					if(m_btn_msg_press == null){
						m_btn_msg_press = gameObject.AddComponent<UIButtonMessage>();
						if(m_btn_msg_press != null){
							m_btn_msg_press.target = gameObject;
							m_btn_msg_press.trigger = UIButtonMessage.Trigger.OnPress;
							m_btn_msg_press.functionName = "pressCard";
						}
					}
					return m_btn_msg_press;
				}
			}
			/// <summary>
			/// カード離した時のボタン処理
			/// </summary>
			private UIButtonMessage btnMsgRelease
			{
				get{ 
					// Same lazy creation as the press message, targeting releaseCard on release.
					if(m_btn_msg_release == null){
						m_btn_msg_release = gameObject.AddComponent<UIButtonMessage>();
						if(m_btn_msg_release != null){
							m_btn_msg_release.target = gameObject;
							m_btn_msg_release.trigger = UIButtonMessage.Trigger.OnRelease;
							m_btn_msg_release.functionName = "releaseCard";
						}
					}
					return m_btn_msg_release;
				}
			}

			public proto.CardCollectionCardInfo info {
				get { return m_info; }
				set { m_info = value; }
			}

			//=====================================================
			// イベント
			//=====================================================
			private void Start()
			{
				// Only the press message starts enabled.
				setEnablePress(true);
			}

			private void pressCard()
			{
				// With no card list, a press changes no state, so the release that follows opens
				// nothing.
				if (m_card_list != null)
				{
					m_card_list.sendPressEvent();
					setEnablePress(false);
					setEnableRelease(true);
					m_is_click_enable = true;
				}
			}
			private void releaseCard()
			{
				if (m_card_list != null)
				{
					m_card_list.sendReleaseEvent();
				}

				// m_is_click_enable is true only after a press that notifyScroll has not
				// cancelled.
				if (m_is_click_enable)
				{
					CardInfoOpen();
				}
				// Either way, the slot goes back to waiting for the next press.
				setEnablePress(true);
				setEnableRelease(false);
				m_is_click_enable = false;
			}

			private void setEnablePress(bool enable)
			{
				if (btnMsgPress != null)
				{
					m_btn_msg_press.enabled = enable;
				}
			}
			private void setEnableRelease(bool enable)
			{
				if (btnMsgRelease != null)
				{
					m_btn_msg_release.enabled = enable;
				}
			}
			public void notifyScroll()
			{
				if (TSingleton<InputMgr>.instance != null)
				{
					// A drag of 5 units or more turns the press into a scroll, so the release
					// opens no card info.
					if (TSingleton<InputMgr>.instance.getMove().magnitude >= DISABLE_CLICK_DIST)
					{
						m_is_click_enable = false;
					}
				}

				// After a scroll both messages are switched on, so a release arriving mid-scroll
				// still resets the state.
				setEnablePress(true);
				setEnableRelease(true);
			}

			//=========================================================
			// カード図鑑ウィンドウオープン
			//=========================================================
			/// <summary>
			/// カード図鑑オープン
			/// </summary>
			private bool CardInfoOpen()
			{
				// Opens nothing until the window has finished closing from its last use.
				if( !TMonoBehaviourSingleton<CardInfoWindow>.instance.isCloseEnd() ) {
					return false;
				}

				// Every early return below calls clearCreateWall to undo this. On success,
				// open_end_cb clears it instead.
				TSingleton<ScreenEffectMgr>.instance.createWall();

				// アイコンからカードデータ取得。
				CardIcon10_00 icon = gameObject.GetComponentInChildren<CardIcon10_00>();
				if( icon == null ) {
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					return false;
				}
				CardCsvData cardCsv = icon.Data;
				if( cardCsv == null ) {
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
					return false;
				}

				// Refreshes the visible cards when the window closes, so any change made in it
				// shows on the page.
				TMonoBehaviourSingleton<CardInfoWindow>.instance.close_end_cb = () => {
					m_card_list.updateItems();
				};
				// Assigning open_end_cb likewise replaces any handler from an earlier open.
				TMonoBehaviourSingleton<CardInfoWindow>.instance.open_end_cb = () => {
					TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				};
				TMonoBehaviourSingleton<CardInfoWindow>.instance.set( cardCsv.id, 1, 0 );
				TMonoBehaviourSingleton<CardInfoWindow>.instance.open( CardInfoWindow.DECIDEBTN_TYPE.HOWTO_SINGLE );

				return true;
			}
		}
	}
}
