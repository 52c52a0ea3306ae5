/*
 * Singleton that plays a fade-in or fade-out clip on its Animation component and lets callers seek
 * to a time in the clip or check whether it is still playing.
 */
using UnityEngine;

namespace ui.gacha
{
	public class GachaRe_Black : TMonoBehaviourSingleton<GachaRe_Black>
	{
		//アニメーションコントロール
		private Animation		m_anim;
		private AnimationState	m_anim_state;

		protected override void Awake() {
			base.Awake();
			m_anim = GetComponent<Animation>();
		}

		//リセット
		public void clear()
		{
			// After clearing, setAnimCurrentTime does nothing until inout is called again.
			m_anim_state = null;
		}

		//表示フラグ設定
		public void setVisible( bool a_bool )
		{
			gameObject.SetActive( a_bool );
		}

		//アニメーション再生
		static private readonly string	ANIM_IN_NAME	= "Cmn_Fade_In_00";
		static private readonly string	ANIM_OUT_NAME	= "Cmn_Fade_Out_00";
		public void inout( bool a_in, bool a_end = false )
		{
			if( !gameObject.activeSelf )
			{
				setVisible( true );
			}
			string	anim_name	= a_in ? ANIM_IN_NAME : ANIM_OUT_NAME;
			m_anim.Stop();
			m_anim.Play( anim_name );
			m_anim_state	= m_anim[ anim_name ];

			if( a_end )
			{
				// a_end jumps straight to the clip's length, so the fade shows its final state at
				// once.
				m_anim_state.time	= m_anim_state.length;
			}
		}

		//現在のアニメーション時間セット
		public void setAnimCurrentTime( float a_time )
		{
			if( m_anim_state == null ) { return; }
			m_anim_state.time	= a_time;
		}

		//アニメーション中かどうか
		public bool isAnim()
		{
			return m_anim.isPlaying ? true : false;
		}
	}
}
