/*
 * Shows a rank as a sprite plus a single digit. -1 stands for "no rank", and isValid reports
 * whether a rank is set.
 */
using UnityEngine;

using proto;

namespace ui.common
{
	//=========================================================================================
	/// <summary>
	/// アーサーランクコンポーネント.
	/// </summary>
	public class ArthurRank : INSMonoBehaviour
	{
		//=====================================================================================
		// public 変数
		public int rank{
			
			get{
				return m_curRank;
			}
		}
		
		//=====================================================================================
		// serialize 変数
		[SerializeField] private UISprite m_ui_sprite_rank = null;
		[SerializeField] private NumberTipSpriteLong m_ui_number_long_num = null;

		//=====================================================================================
		// private 変数
		private int m_curRank	= -1;

		//=====================================================================================
		public bool isValid(){
			return m_curRank != -1;
		}
		
		//=====================================================================================
		public bool setRank(int rank){
			
			// -1 only resets the stored rank and returns false; the sprite and number keep their
			// previous display.
			if( rank == -1 ){
				m_curRank = -1;
				return false;
			}
			// Setting the same valid rank again returns true without redrawing.
			if( isValid() && rank == m_curRank ){
				return true;
			}
			m_curRank = rank;

			// Tens pick the sprite and the ones digit goes to the number. For example, rank 23
			// passes 2 to getArthurRankIconName and shows 3.
			m_ui_sprite_rank.spriteName	= TextureMgr.getArthurRankIconName(rank/10,1);
			m_ui_number_long_num.updateNumber(rank%10);
			
			return true;
		}
	}
}
