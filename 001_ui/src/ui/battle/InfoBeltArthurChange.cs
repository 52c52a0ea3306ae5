/*
 * Fades an explanation belt in and out and holds a screen-effect wall during the fade-in. Open
 * activates the object, creates the wall and starts the in-animation coroutine, which clears the
 * wall once the animation stops. Close stops that coroutine, clears the wall itself if it is still
 * up, and runs the out-animation, which deactivates the object at its end. IsOpen makes a repeated
 * Open or Close do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ui.battle
{
	#region クラス
	//説明ベルトクラス
	public class InfoBeltArthurChange : INSMonoBehaviour
	{
		#region 定義
		#endregion
		#region public変数
		[SerializeField]private UILabel		m_bodyText		= null;
		#endregion
		#region private変数
		bool m_is_open = false;
		/// <summary>
		/// Tells Close whether the wall from Open is still up; without it Close would clear a wall
		/// the finished fade had already cleared.
		/// </summary>
		bool m_wall_pending = false;
		#endregion
		#region property
        public string InAnimationName() { return "Cmn_Fade_In_00"; }
        public string OutAnimationName() { return "Cmn_Fade_Out_00"; }
        public bool IsOpen
		{
			get
			{
				return m_is_open;
			}
			private set
			{
				m_is_open = value;
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// インフォベルトを開く
		/// </summary>
		public void Open()
		{
			if( IsOpen ) return;
			IsOpen = true;
			// The wall is created before the fade and cleared once the fade finishes, or by a
			// Close that comes first.
			TSingleton<ScreenEffectMgr>.instance.createWall();
			m_wall_pending = true;
			gameObject.SetActive( true );
			// Coroutines are started and stopped by name, so reopening cancels a close fade still
			// in progress and the object is not deactivated under the new open.
			StopCoroutine( "PlayCloseAnimation" );
			StartCoroutine( "PlayOpenAnimation" );
		}
		/// <summary>
		/// インフォベルトを閉じる
		/// </summary>
		public void Close()
		{
			if( ! IsOpen ) return;
			IsOpen = false;
			StopCoroutine( "PlayOpenAnimation" );
			if( m_wall_pending )
			{
				TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
				m_wall_pending = false;
			}
			StartCoroutine( "PlayCloseAnimation" );
		}

		/// <summary>
		/// インアニメーション処理
		/// </summary>
		IEnumerator PlayOpenAnimation()
		{
			if( ! string.IsNullOrEmpty( InAnimationName() ) )
			{
				gameObject.GetComponent<Animation>().Play( InAnimationName() );
				// 1フレーム待機して、アニメーションが実際に再生されるのを待ち、
				yield return null;

				// The coroutine waits until the Animation component reports nothing playing, so a
				// looping clip would keep the wall up until Close.
				while( gameObject.GetComponent<Animation>().isPlaying )
					yield return null;

			}
			TSingleton<ScreenEffectMgr>.instance.clearCreateWall();
			m_wall_pending = false;
		}
		/// <summary>
		/// アウトアニメーション処理
		/// </summary>
		IEnumerator PlayCloseAnimation()
		{
			if( ! string.IsNullOrEmpty( OutAnimationName() ) )
			{
				gameObject.GetComponent<Animation>().Play( OutAnimationName() );
				// 1フレーム待機して、アニメーションが実際に再生されるのを待ち、
				yield return null;

				while( gameObject.GetComponent<Animation>().isPlaying )
				{
					yield return null;
				}
			}
			// Deactivation happens only after the out-animation, so a Close cut short by Open
			// leaves the object active.
			gameObject.SetActive( false );
		}
		/// <summary>
		/// 説明分のセット
		/// </summary>
		public void setMsg(string msg)
		{
			m_bodyText.text = StrTable.convTag(msg);
		}
		#endregion
		#endregion
	};
}
