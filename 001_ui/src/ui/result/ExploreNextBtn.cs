/*
 * A singleton next button for the explore result that can be clicked only after it has come in.
 * Awake disables its collider. uiInOut enables the collider only on the way in and plays the
 * matching clip. onClick ignores clicks while an animation plays or while the collider is off. It
 * then disables the collider, so Result.onNext runs once per appearance.
 */
using UnityEngine;
    
namespace ui.result {
	public class ExploreNextBtn : TMonoBehaviourSingleton<ExploreNextBtn> {
		//----------------------------
		// 定数リソース名
		//----------------------------
		private const string	UI_IN02_ANIM00_NAME		= "Cmn_Std_In02_00";
		private const string	UI_OUT02_ANIM00_NAME	= "Cmn_Std_Out02_00";
		
		private BoxCollider m_collider;
		
		protected override void Awake()
		{
			base.Awake( );

			m_collider = GetComponentInChildren<BoxCollider>();
			m_collider.enabled = false;
			
		}
		
		// UIのイン、アウト
		public	void	uiInOut( bool a_in ) {
			m_collider.enabled = a_in;

			this.GetComponent<Animation>().Stop();
			if( a_in ) {
				this.GetComponent<Animation>().Play( UI_IN02_ANIM00_NAME );
			}
			else {
				this.GetComponent<Animation>().Play( UI_OUT02_ANIM00_NAME );
			}

		}
		
		public bool isAnimEnd() {
			if (GetComponent<Animation>().isPlaying)
				return false;
			
			return true;
		}
		
		public void onClick () {
			
			if ( !isAnimEnd() )
				return ;
						
			if( !m_collider.enabled ) {
				return;
			}
			m_collider.enabled = false;
			
			TSceneBaseBehaviourSingleton<Result>.instance.onNext();
		}
		
	};
};
