/*
 * Owns the grail sphere buttons, one per user slot, and slides them in and out with the battle
 * phases. initialize decides from the decks whether any grail sphere is set; if none is, or in
 * PvP, every phase notification does nothing. At the start of a user or enemy attack phase,
 * prepare assigns arthur types and unlocks the buttons before the in animation plays. At phase end
 * the out animation plays, and exec locks the buttons and sends offline reservations.
 */
using UnityEngine;
using battle;

namespace ui
{
	namespace battle
	{
		//===============================
		//! 聖杯スフィアの使用ボタン群
		//===============================
		public class GrailSphrBtnSet : TMonoBehaviourSingleton<GrailSphrBtnSet>
		{
			//============================================================
			// const.
			//============================================================
			private static readonly string	IN_ANIM_NAME	= "Cmn_Std_In02_00";
			private static readonly string	OUT_ANIM_NAME	= "Cmn_Std_Out02_00";
			
			//============================================================
			// serialize.
			//============================================================
			[SerializeField]
			private GrailSphrBtn[]	m_btns	= new GrailSphrBtn[ (int)Const.BATTLE5_USER_MAX ];

			//============================================================
			// private.
			//============================================================
			private bool		m_is_in				= false;
			/// <summary>
			/// True when a relevant deck has a grail sphere set; it gates every notify method.
			/// </summary>
			private bool		m_is_set_grail		= false;

			//============================================================
			// property.
			//============================================================
			public bool	isIn	{ get {return ( m_is_in && true ); } }

			//============================================================
			// function.
			//============================================================

			//! 初期化.
			public void initialize()
			{
				release();

				m_is_in = false;

				m_is_set_grail = false;
				for( int i=0;i<m_btns.Length;i++ )
				{
					// Each button is reset to no arthur and hidden before the battle mode is
					// checked.
					m_btns[ i ].initialize();
				}

				// In multi battles only the local player's member is checked, and only button 0
				// receives its arthur type.
				if( BattleDefs.isMultiBattle() )
				{
					MemberData member = null;
					if( BattleParamMgr.Instance != null )
					{
						member = BattleParamMgr.Instance.getMemberData( BattleDefs.getSelfMemberType() );
						if( member != null )
						{
							m_is_set_grail = member.arthur.deck_data.isSetGrailSphr();
						}
					}
					if( m_is_set_grail )
					{
						m_btns[ 0 ].setArthur( ( member != null ? member.arthur.user_data.arthur_type : ARTHUR_TYPE.NULL ) );
					}
				}
				else if( !BattleDefs.isPvPMode() )
				{
					if( BattleParamMgr.Instance != null )
					{
						// Outside multi battles and PvP, the first user member with a grail sphere
						// set enables the whole set, and arthur types are assigned later in
						// prepare; in PvP the flag stays false.
						for( int i = 0; i < Const.BATTLE5_USER_MAX; i++ )
						{
							MemberData member = BattleParamMgr.Instance.getMemberData( BattleDefs.cnvIndex2UserMemberType( i ) );
							if( member != null )
							{
								m_is_set_grail = member.arthur.deck_data.isSetGrailSphr();
								if( m_is_set_grail )
								{
									break;
								}
							}
						}
					}
				}
			}
			//! 開放.
			public void release()
			{
				for( int i=0;i<m_btns.Length;i++ )
				{
					m_btns[ i ].release();
				}
			}
			//! 更新.
			public void update()
			{
				for( int i=0;i<m_btns.Length;i++ )
				{
					m_btns[ i ].update();
				}
			}

			//===============================
			public GrailSphrBtn getBtn( BATTLE5_MEMBER_TYPE member_type )
			{
				if( BattleParamMgr.Instance == null )
				{
					return null;
				}
				
				MemberData member = BattleParamMgr.Instance.getMemberData( member_type );
				if( member == null )
				{
					return null;
				}
				if( member.arthur == null )
				{
					return null;
				}
				
				// Returns the first button whose assigned arthur type matches the member's, or
				// null when none matches, e.g. before prepare has assigned types.
				for( int i=0;i<m_btns.Length;i++ )
				{
					if( m_btns[ i ].Arthur_type == member.arthur.user_data.arthur_type )
					{
						return m_btns[ i ];
					}
				}

				return null;
			}

			//! イン.
			//===============================
			public void inout( bool is_in, bool is_skip )
			{
				m_is_in = is_in;

				if( is_in )
				{
					// Plays the clip only if it is not already running, stopping any other clip
					// first, so repeated calls do not restart it.
					if( !GetComponent<Animation>().IsPlaying( IN_ANIM_NAME ) )
					{
						GetComponent<Animation>().Stop();
						GetComponent<Animation>().Play( IN_ANIM_NAME );
					}
				}
				else
				{
					if( !GetComponent<Animation>().IsPlaying( OUT_ANIM_NAME ) )
					{
						GetComponent<Animation>().Stop();
						GetComponent<Animation>().Play( OUT_ANIM_NAME );
					}
				}
			}

			//! 通知.
			//===============================
			public void notifyUserAttack()
			{
				if( !m_is_set_grail )
				{
					return ;
				}
				if( BattleDefs.isPvPMode() )
				{
					return ;
				}
				// Arthur types are reassigned from the panels each phase, so button order follows
				// ArthurPanelSet.arthurpanels.
				prepare();
				inout( true, false );
			}
			public void notifyUserPhaseEnd()
			{
				if( !m_is_set_grail )
				{
					return ;
				}
				if( BattleDefs.isPvPMode() )
				{
					return ;
				}
				// Slides out and then runs exec, so the buttons are locked and offline
				// reservations are sent once the phase ends.
				inout( false, false );
				exec();
			}
			public void notifyChaliceSphrExecUserPhase()
			{
			}
			public void notifyEnemyAttack()
			{
				if( !m_is_set_grail )
				{
					return ;
				}
				if( BattleDefs.isPvPMode() )
				{
					return ;
				}
				prepare();
				inout( true, false );
			}
			public void notifyEnemyPhaseEnd()
			{
				if( !m_is_set_grail )
				{
					return ;
				}
				if( BattleDefs.isPvPMode() )
				{
					return ;
				}
				inout( false, false );
				exec();
			}
			public void notifyChaliceSphrExecEnemyPhase()
			{
			}
			//! 全ユーザーターンエンド.
			public void notifyTurnEnd()
			{
				if( !m_is_set_grail )
				{
					return ;
				}
				if( BattleDefs.isPvPMode() )
				{
					return ;
				}
				for( int i=0;i<m_btns.Length;i++ )
				{
					m_btns[i].notifyTurnEnd();
				}
			}

			//============================================================
			// private function.
			//============================================================
			private void prepare()
			{
				for( int i=0;i<m_btns.Length;i++ )
				{
					// In multi battles only button 0 is prepared, and it keeps the arthur type set
					// in initialize.
					if( BattleDefs.isMultiBattle() )
					{
						if( i != 0 )
						{
							continue;
						}
						m_btns[ i ].prepare();
					}
					else
					{
						// Otherwise button i takes the arthur type of panel i, or NULL if the
						// panel set or that panel is missing; a NULL button returns from its own
						// prepare without refreshing.
						ArthurPanelBase panel = ( ArthurPanelSet.Instance != null ? ArthurPanelSet.Instance.arthurpanels[ i ] : null );

						m_btns[ i ].setArthur( ( panel != null ) ? panel.iARTHUR_TYPE : ARTHUR_TYPE.NULL );
						m_btns[ i ].prepare();
					}
				}
			}
			//===============================
			private void exec()
			{
				for( int i=0;i<m_btns.Length;i++ )
				{
					// exec runs on every button; buttons without an arthur return at once.
					m_btns[ i ].exec();
				}
			}
		}
	}
}
