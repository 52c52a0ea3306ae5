/*
 * A singleton that shows the remaining turn count, or a line object in its place when the count is
 * negative, and plays an in or out animation.
 */
using ui.common;
using UnityEngine;

namespace ui.battle {
	// 残りターン数表示
	public class LimitTurnDisplay : TMonoBehaviourSingleton<LimitTurnDisplay> {
		private const string IN_ANIM_NAME = "Battle_Turn_In_00";
		private const string OUT_ANIM_NAME = "Battle_Turn_Out_00";
		
		[SerializeField] private NumberTipSpriteLong m_turn;	// 残りターン数表示用
		[SerializeField] private GameObject m_line_obj;			// 残りターン数が未定時のオブジェクト
		
		/// 残りターン数をセット 負の値にすると「―」を表示する
		public void setTurn( int a ) {
			// -1以下の場合は「-」を表示する
			bool bActivie = a >= 0;
			m_turn.gameObject.SetActive( bActivie );
            m_line_obj.SetActive(!bActivie);
			
			m_turn.Value = a;
		}
		
		public void inout( bool b ) {
			GetComponent<Animation>().Stop();
			// Stopping first cuts off any running clip before the chosen one plays.
			GetComponent<Animation>().Play( b? IN_ANIM_NAME: OUT_ANIM_NAME );
		}
	}
}
