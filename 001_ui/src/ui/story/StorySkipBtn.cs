/*
 * Singleton toggle for story fast-forward. onClick flips the state and raises on_skip_state_change
 * only when skip turns on. setSkip only updates the flag and the icon. Update cancels skip on any
 * released touch, except the one flagged by the button's own click.
 */
using System;
using UnityEngine;

namespace ui.story
{
	//============================================================
	///
	/// ストーリースキップボタン.
	///
	//============================================================
	public class StorySkipBtn:TMonoBehaviourSingleton<StorySkipBtn>
	{
        /// <summary>
        /// Skip状態が変更されたか.
        /// </summary>
        public event Action<bool> on_skip_state_change;

		[SerializeField]
		protected UISprite			m_icon = null;			// アイコン.

		private bool				m_is_skip = false;			// スキップ中かフラグ.
		private	bool				m_is_click = false;			// ボタンがクリックされたかどうかフラグ.

        /// <summary>
        /// スキップ中かどうか.
        /// </summary>
		public bool isSkip
		{
			get { return m_is_skip; }
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	生成時に呼ばれます.
		*/
		//----------------------------------------------------------------------------
		protected override void Awake()
		{
			base.Awake();
			// Starts with skip off and the _00 icon.
			setSkip(false);
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	更新.
		*/
		//----------------------------------------------------------------------------
		private void Update()
		{
			// スキップ中に画面に触れたらキャンセル.
			if( isSkip && TSingleton<InputMgr>.instance.isRelease() )
			{
				// m_is_click lets the release that belongs to the button press itself pass once
				// without cancelling skip.
				if(m_is_click == false)
				{
					setSkip(false);
				}
				m_is_click = false;
			}
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	強制スキップ設定.
		*/
		//----------------------------------------------------------------------------
		public void setSkip(bool a_is_skip)
		{
			m_is_skip = a_is_skip;
			m_icon.spriteName = string.Format("Story_SkipBtn_{0:d2}", (a_is_skip)?1:0);
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	スキップボタンクリック.
		*/
		//----------------------------------------------------------------------------
		public void onClick()
		{
			// ScrollViewがスクロール終着地点と判断しないようにフラグ.
			m_is_click = true;
			
			// クリック時にSkip状態を切り替える.
			setSkip (!isSkip);

			// Listeners hear only about skip turning on; turning it off, by click or by touch,
			// raises nothing.
			if(m_is_skip
				&& on_skip_state_change != null)
			{
				on_skip_state_change.Invoke(m_is_skip);
			}
		}
	}

}
