/*
 * Singleton "next" button on the result screen. Its collider starts disabled and is enabled by the
 * in animation and disabled by the out animation. A click counts only when no animation is playing
 * and the collider is enabled.
 */
using UnityEngine;

namespace ui.result {
	public class NextBtn : TMonoBehaviourSingleton< NextBtn > {
		const string UI_IN02_ANIM00_NAME = "Cmn_Std_In02_00";
		const string UI_OUT02_ANIM00_NAME = "Cmn_Std_Out02_00";

		private BoxCollider m_collider;

		protected override void Awake() {
			base.Awake();
			m_collider = GetComponentInChildren< BoxCollider >();
			m_collider.enabled = false;
		}

		/**
		 * UIイン/アウト.
		 */
		public void			uiInOut( bool bInFlg ) {
			m_collider.enabled = bInFlg;
			GetComponent< Animation >().Stop();
			if( bInFlg ) {
				GetComponent< Animation >().Play( UI_IN02_ANIM00_NAME );
			} else {
				GetComponent< Animation >().Play( UI_OUT02_ANIM00_NAME );
			}
		}

		/**
		 * アニメの実行完了.
		 */
		public bool			isAnimEnd() {
			return ( GetComponent< Animation >().isPlaying == false );
		}

		// クリック.
		public void			onClick() {
			if( isAnimEnd() == false ) return;
			if( m_collider.enabled == false ) return;
			// Disabled before calling onNext so that further clicks are ignored until
			// uiInOut(true) runs again.
			m_collider.enabled = false;
			Result.getInstance().onNext();
		}
	}
}
