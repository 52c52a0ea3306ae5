/*
 * Drives one on-screen hand slot in battle. Awake finds the child Hand component, and setDisplay
 * maps the slot's position to an index into the player's hands data. Lifecycle calls (initialize,
 * set, update, clear, release) are forwarded to that Hand. For cards the index is the position
 * itself; for spheres it is the position plus Const.BATTLE5_CARD_HAND_MAX. After the data changes,
 * updateState creates, shows, hides or ends a darkness effect that follows the slot's DARKNESS
 * state.
 */
using UnityEngine;
using System;

namespace ui.battle
{
	public class HandSlot : ui.common.GroupClone
	{

		//---------------------------------------------------
		private		Hand				m_hand;
		public		Hand				hand
		{
			get
			{
				return m_hand;
			}
		}

		//---------------------------------------------------
		// The drawn card is kept hidden until the draw direction shows it.
		public		bool				drawHide;

		/// <summary>
		/// m_index is the position passed to initialize. m_handslot_index starts out equal to it
		/// and is the value setDisplay shifts.
		/// </summary>
		private		int					m_index = -1;
		public		int					index
		{	get{	return m_index;	}	}

		private		int					m_handslot_index = -1;
		public		int					handslot_index
		{	get{	return m_handslot_index;	}	}

		/// <summary>
		/// Reads and writes the draw flag on the data-side hand of the slot currently mapped. If no
		/// slot exists at that index, the getter returns false and the setter does nothing.
		/// </summary>
		public		bool				is_draw_turn
		{
			get
			{
				global::battle.MemberData		member		= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
				global::battle.HandsData.HandSlot		hand_slot	= member.arthur.hands_data.getHandSlot( this.handslot_index );

				if ( hand_slot != null	)	{	return hand_slot.hand.is_draw_turn;	}

				return false;
			}
			set
			{
				global::battle.MemberData		member		= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
				global::battle.HandsData.HandSlot		hand_slot	= member.arthur.hands_data.getHandSlot( this.handslot_index );

				if	( hand_slot == null )
				{
					return;
				}

				hand_slot.hand.is_draw_turn = value;
			}
		}

		protected override void Awake()
		{
			//--------------------------------------
			// スーパークラス
			//--------------------------------------
			base.Awake();

			//--------------------------------------
			// 子供
			//--------------------------------------
			for ( int i = 0; i < m_parts.Length; ++i )
			{
				GameObject		obj		= m_parts[ i ];

				if ( obj == null	)		{	continue;	}

				// Only children whose name contains "Hand" count; if several match, the last one
				// in m_parts wins. One must exist, because every other method calls m_hand without
				// a null check.
				if ( ! obj.name.Contains( PARTS_NAME ) )	{	continue;	}

				m_hand		= obj.GetComponent<Hand>();
			}
		}

		//---------------------------------------------------
		public bool initialize
		(
			int		arg_index
		)
		{
			//--------------------------------------
			release();

			// Calling release first lets initialize be repeated without keeping old effects. Both
			// indices are reset to arg_index, so the slot returns to the card view.
			m_index				= arg_index;
			m_handslot_index	= arg_index;

			//--------------------------------------
			m_hand.initialize	( this );

			return true;
		}

		//--------------------------------------------------
		public void release()
		{
			m_hand.release();

			//============================

			for ( int i = 0; i < m_state_fxs.Length; ++i )
			{
				for ( int j = 0; j < m_state_fxs[ i ].Length; ++j )
				{
					// The reference is cleared after Destroy so that updateState will start a new
					// effect the next time the state applies.
					UnityEngine.GameObject.Destroy( m_state_fxs[ i ][ j ] );
					m_state_fxs[ i ][ j ]	= null;
				}
			}


		}

		//--------------------------------------------------
		public void clear()
		{
			// Same teardown as release, except that it calls Hand.clear instead of Hand.release.
			m_hand.clear();

			//============================

			for ( int i = 0; i < m_state_fxs.Length; ++i )
			{
				for ( int j = 0; j < m_state_fxs[ i ].Length; ++j )
				{
					UnityEngine.GameObject.Destroy( m_state_fxs[ i ][ j ] );
					m_state_fxs[ i ][ j ]	= null;
				}
			}
		}

		//--------------------------------------------------
		public void set()
		{
			global::battle.MemberData		member		= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
			global::battle.HandsData.HandSlot		hand_slot	= member.arthur.hands_data.getHandSlot( this.handslot_index );

			// hand_slot is passed on without a null check.
			m_hand.set( hand_slot );

			updateState();
		}

		//--------------------------------------------------
		public void update()
		{
			m_hand.update();

			updateState();
		}

		static private readonly string PARTS_NAME		= "Hand";


		static private readonly	string		STATE_DARKNESS_FX_NAME	= "ef_Btl_Darkness00";

		/// <summary>
		/// The first index is the display kind (0 card, 1 sphere). The second is cast to
		/// BATTLE_CARD_HAND_SLOT_STATE, so with one entry per row only the state whose value is 0
		/// is checked.
		/// </summary>
		private		 GameObject[][] m_state_fxs =
		{
			new GameObject[ 1 ],
			new GameObject[ 1 ]
		};

		//--------------------------------------------------
		public void updateState()
		{
			global::battle.MemberData		member		= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
			global::battle.HandsData.HandSlot		hand_slot	= member.arthur.hands_data.getHandSlot( this.handslot_index );


			// d selects the row for the current display. If the max were 5, index 2 gives row 0,
			// index 7 gives row 1, and -1 gives d = -1, which hides every row.
			int d = -1;
			if( isCard() ) d = 0;
			if( isSphr() ) d = 1;



			for ( int i = 0; i < m_state_fxs.Length; ++i )
			{
				if ( i == d )
				{
					for ( int j = 0; j < m_state_fxs[ i ].Length; ++j )
					{
						BATTLE_CARD_HAND_SLOT_STATE		state	= (BATTLE_CARD_HAND_SLOT_STATE) j;

						if ( hand_slot != null && hand_slot.isState( state ) )
						{
							BATTLE_CARD_HAND_SLOT_STATE		s	= state;

							// States other than DARKNESS leave any existing effect as it is.
							if ( s != BATTLE_CARD_HAND_SLOT_STATE.DARKNESS )
							{	continue;	}

							if	( m_state_fxs[ i ][ j ]	== null )
							{
								// The indices are copied for the async callback. The callback
								// destroys whatever is already stored in that cell, so a later
								// load replaces an earlier one.
								int		fx_i	= i;
								int		fx_j	= j;

								TSingleton<EffectMgr>.Instance.create2DAsync
								(
									STATE_DARKNESS_FX_NAME,
									this.transform,
									0,

									(GameObject fx_obj) =>
									{
										UnityEngine.GameObject.Destroy( m_state_fxs[ fx_i ][ fx_j ] );
										m_state_fxs[ fx_i ][ fx_j ]	= fx_obj;
									}

								);
							}
							else
							{
								m_state_fxs[ i ][ j ].SetActive( true );
							}

						}
						else if ( m_state_fxs[ i ][ j ] != null	)
						{
							// When the state ends, the effect is stopped through LoopEnd and the
							// reference is dropped, so a new effect is made if the state returns.
							m_state_fxs[ i ][ j ].SetActive( true );
							rhyme.rymFX		fx	= m_state_fxs[ i ][ j ].GetComponent<rhyme.rymFX>();
							fx.LoopEnd				= true;


							m_state_fxs[ i ][ j ]	= null;
						}

					}
				}
				else
				{
					// Rows for the other display kind are only hidden, which keeps them for reuse
					// when the display switches back.
					for ( int j = 0; j < m_state_fxs[ i ].Length; ++j )
					{
						if	( m_state_fxs[ i ][ j ]	!= null	)
						{
							m_state_fxs[ i ][ j ].SetActive( false );
						}
					}
				}
			}


		}

		//--------------------------------------------------
		public void updateSelect()
		{
			m_hand.updateSelect();
		}

		//--------------------------------------------------
		public void setDisplay( HandSlotSet.DISPLAY arg_display )
		{
			//--------------------------------
			int			old_index	= this.handslot_index;

			//--------------------------------
			switch ( arg_display )
			{
				case HandSlotSet.DISPLAY.CARD:
					m_handslot_index	= this.index;
					break;

				case HandSlotSet.DISPLAY.SPHERE:
					// Sphere entries follow the card entries in hands data. For example, position
					// 1 maps to 1 + BATTLE5_CARD_HAND_MAX.
					m_handslot_index	= this.index + Const.BATTLE5_CARD_HAND_MAX;
					break;
			}

			// An unchanged index, including one left by an unmatched display value, skips the
			// rebinding.
			if	( this.handslot_index == old_index )	{	return;	}

			//--------------------------------
			global::battle.MemberData		member		= TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();

			m_hand	.change( member.arthur.hands_data.getHandSlot( this.handslot_index ) );

			updateState();

		}

		//--------------------------------------------------
		public void setTarget( global::battle.TARGET_STATE state, SkillCsvData skill = null )
		{
			m_hand.setTarget( state, skill );
		}

		//--------------------------------
		public bool isCard()
		{
			if	(		0 <= m_handslot_index
					&&		m_handslot_index	< Const.BATTLE5_CARD_HAND_MAX )
			{
				return true;
			}

			return false;
		}

		//--------------------------------
		public bool isSphr()
		{
			// There is no upper bound here: any index at or above the card max counts as a sphere.
			if	(		Const.BATTLE5_CARD_HAND_MAX <= m_handslot_index )
			{
				return true;
			}

			return false;
		}

		//--------------------------------
		public bool isAnimEnd()
		{
			return m_hand.isAnimEnd();
		}


	}
}
