/*
 * Drives one button that reserves a grail sphere for a single arthur during a battle phase. Three
 * flags hold its state: m_is_use mirrors the member's first is_use_grailsphr entry, m_is_ready
 * marks a reservation toggled by clicks, and m_is_lock blocks clicks outside a phase. The expected
 * order is initialize, setArthur, prepare at phase start, clicks, then exec at phase end. prepare
 * unlocks the button and reloads m_is_use; exec locks it, consumes the sphere if it was both
 * flagged and reserved, and sends an offline reservation. Nearly every state change ends in
 * update, which rebuilds the sprite name and the ready effect.
 */
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		//===============================
		//! 聖杯スフィアの使用ボタン
		//===============================
		public class GrailSphrBtn : INSMonoBehaviour
		{
			//============================================================
			// consts.
			//============================================================
			private static readonly string	READY_FX_NAME	= "ef_Btl_GrailSphrReady00";

			// serialize,
			[SerializeField]
			private UISprite		m_btn_img		= null;
			[SerializeField]
			private UISprite		m_ready_img		= null;

			//============================================================
			// private.
			//============================================================
			private ARTHUR_TYPE		m_arthur_type	= ARTHUR_TYPE.NULL;

			private bool			m_is_use		= false;
			private bool			m_is_ready		= false;

			/// <summary>
			/// Starts locked; only prepare unlocks it, while exec, clear and release lock it again.
			/// </summary>
			private bool			m_is_lock		= true;

			/// <summary>
			/// Effect instance from the latest ready request; update replaces or destroys it, and
			/// release destroys it.
			/// </summary>
			private GameObject		m_ready_fx		= null;
			
			//============================================================
			// property.
			//============================================================
			public ARTHUR_TYPE		Arthur_type	{ get{ return m_arthur_type; } }				//!< アーサーのタイプ.
			
			//============================================================
			// unity function.
			//============================================================

			protected override void OnDestroy()
			{
				release();

				base.OnDestroy();
			}

			//============================================================
			// function.
			//============================================================

			//! 初期化.
			//===============================
			public void initialize()
			{
				// Release resets the arthur to NULL, so the update below hides the button until an
				// arthur is assigned.
				release();

				setArthur( ARTHUR_TYPE.NULL );

				update();
			}
			//! 破棄.
			//===============================
			public void release()
			{
				setArthur( ARTHUR_TYPE.NULL );

				m_is_use		= false;
				m_is_ready		= false;

				m_is_lock		= true;

				Destroy(m_ready_fx);
				m_ready_fx		= null;
			}
			//! クリア.
			//===============================
			public void clear()
			{
				m_is_use		= false;
				m_is_ready		= false;

				m_is_lock		= true;

				update();
			}
			//! アーサーが有効か
			//===============================
			public bool isValid()
			{
				// Valid only once an arthur type other than NULL is assigned; invalid buttons
				// ignore prepare, exec and clicks and stay hidden on update.
				return( m_arthur_type != ARTHUR_TYPE.NULL && true );
			}
			//===============================

			//! 更新.
			//===============================
			public void update()
			{
				// アーサーが無効なら非表示
				if( !isValid() )
				{
					gameObject.SetActive( false );
					return ;
				}
				gameObject.SetActive( true );

				// 使用済みアイコン
				//===============================
				if( isSet() )
				{
					// The last five characters of the current sprite name are replaced by a
					// two-digit arthur type, an underscore and a two-digit state, e.g. arthur type
					// 3 with state 1 ends in 03_01. State is 1 when m_is_use is set, 0 when it is
					// not, and 2 when the deck has no grail sphere set.
					if( isUse() )
					{
						// 使用 0 0 1 1
						m_btn_img.spriteName = string.Format( "{0}{1:d2}_{2:d2}",  m_btn_img.spriteName.Substring(0, m_btn_img.spriteName.Length-5), (int)m_arthur_type, 1);
					}
					else
					{
						// 未使用 0 0 0 1
						m_btn_img.spriteName = string.Format( "{0}{1:d2}_{2:d2}",  m_btn_img.spriteName.Substring(0, m_btn_img.spriteName.Length-5), (int)m_arthur_type, 0);
					}
				}
				else
				{
					// なし 0 0 2 0
					m_btn_img.spriteName = string.Format( "{0}{1:d2}_{2:d2}",  m_btn_img.spriteName.Substring(0, m_btn_img.spriteName.Length-5), (int)m_arthur_type, 2);
				}
				// 準備完了画像
				//===============================
				if( isReady() )
				{
					// Each update while ready requests a new effect asynchronously; its callback
					// destroys the previous instance before storing the new one, so only the
					// latest one is kept.
					m_ready_img.enabled = true;
					// 演出
					TSingleton<EffectMgr>.Instance.create2DAsync( READY_FX_NAME, transform, 0.0f, 
						delegate( GameObject obj )
						{
							if(obj==null)
							{
								return;
							}
							Destroy(m_ready_fx);
							m_ready_fx = obj;
						}
					);
				}
				else
				{
					// When not ready, the image is hidden and any existing effect is destroyed at
					// once.
					m_ready_img.enabled = false;
					Destroy(m_ready_fx);
					m_ready_fx = null;
				}
			}

			//! バトル前準備.
			public void prepare()
			{
				if( !isValid() )
				{
					return ;
				}

				m_is_use = false;
				if( BattleParamMgr.Instance != null )
				{
					MemberData data = BattleParamMgr.Instance.getMemberData( m_arthur_type );
					if( data != null )
					{
						// Only entry 0 of is_use_grailsphr is read here and cleared in exec.
						m_is_use		= data.arthur.hands_data.is_use_grailsphr[0];
					}
				}
				// Every phase starts with no reservation and with clicks unlocked.
				m_is_ready		= false;

				m_is_lock		= false;

				update();
			}
			//! バトル実行.
			public void exec()
			{
				if( !isValid() )
				{
					return ;
				}

				m_is_lock = true;

				// The sphere is consumed only when it was both flagged for use and reserved at
				// phase end; the member's flag is cleared too, so the next prepare reads it as
				// spent.
				if( isUse() && isReady() )
				{
					// 使用済み.
					m_is_use = false;
					if( BattleParamMgr.Instance != null )
					{
						MemberData data = BattleParamMgr.Instance.getMemberData( m_arthur_type );
						if( data != null )
						{
							data.arthur.hands_data.is_use_grailsphr[0] = false;
						}
					}
				}
				// Offline battles with no grail sphere already executing send the reservation locally once the phase ends;
				// online reservations go out at click time instead.
				if( isReady())
				{
					// The ready flag is dropped whether or not a reservation is sent.
					m_is_ready = false;

					// 聖杯スフィアの使用予約.
					if( !BattleParamMgr.Instance.isChaliceSphrExecuting && !BattleDefs.isOnlineBattle() )
					{
						MemberData data = BattleParamMgr.Instance.getMemberData( m_arthur_type );
						if( data != null )
						{
							BattlePluginMgr.Instance.ChaliceSphrReserve( data.member_type, BATTLE5_SPHR_SLOT.NONE );
						}
					}
				}

				update();
			}
			//! アーサー設定.
			public void setArthur( ARTHUR_TYPE arthur_type )
			{
				m_arthur_type = arthur_type;
			}
			//! 準備完了状態を設定.
			public void setReady( bool ready )
			{
				m_is_ready = ready;
			}
			//===============================

			//! クリック イベント.
			//===============================
			public void onClick()
			{
				if( !isValid() )
				{
					return ;
				}

				// Clicks count only between prepare and exec, and only while m_is_use is set.
				if( m_is_lock )
				{
					return ;
				}
				if( !isUse() )
				{// 未設定.
					return ;
				}

				// ボタンを押した.
				if( BattleDefs.isOnlineBattle() )
				{
					// Online, the reservation goes to the server straight away and the local ready
					// flag is not changed here.
					if( BattlesvMgr.Instance != null )
					{
						BattlesvMgr.Instance.SendChaliceSphrReserve( BATTLE5_SPHR_SLOT.NONE );
					}
				}
				else
				{
					var panel = ArthurPanelSet.Instance.getArthurPanel( m_arthur_type );
					// Offline, each click toggles the reservation, mirrors it onto the arthur's
					// member panel when that panel is a MEMBER panel, and refreshes the button.
					var ready = !m_is_ready;
					if( panel != null )
					{
						switch( panel.getPanelType() )
						{
						case ArthurPanelBase.PANEL_TYPE.MEMBER:
							{
								((ArthurMemberPanel)panel).setGrailSphrReady( ready );
							}
							break;
						}
					}
					setReady( ready );

					update();
				}
			}
			//===============================

			//! ターンエンド通知.
			public void notifyTurnEnd()
			{
				// Turn end resets the use, ready and lock flags but keeps the assigned arthur
				// type.
				clear();
			}

			//============================================================
			// private function.
			//============================================================

			//! 使用設定.
			private void setUse( bool use )
			{
				m_is_use = use;
			}

			//! 聖杯一式設定済みか
			//===============================
			private bool isSet()
			{
				if( !isValid() )
				{
					return false;
				}

				if( BattleParamMgr.Instance == null )
				{
					return false;
				}

				MemberData data = BattleParamMgr.Instance.getMemberData( m_arthur_type );
				if( data == null )
				{
					return false;
				}

				return data.arthur.deck_data.isSetGrailSphr();
			}
			//! 使用状態か
			//===============================
			private bool isUse()
			{
				return ( m_is_use && true );
			}
			//! 準備完了状態か
			//===============================
			private bool isReady()
			{
				return ( m_is_ready && true );
			}
		}
	}
}
