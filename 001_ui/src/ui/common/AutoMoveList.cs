/*
 * Extends DynamicLoopList with timed auto-advance. After Play turns auto-move on, each Update
 * waits until scrolling has stopped and m_update_sec has passed, then moves one item along the
 * scroll axis and sets the next time. While auto-move is on, clicks, releases and double clicks
 * push the next step back by a full interval. Stop only clears the flag.
 */
using UnityEngine;
using System;

/*
	フリック移動できるリスト
*/

namespace ui.common {
	public class AutoMoveList : DynamicLoopList {
		[SerializeField]
		protected float		m_update_sec = 1f;	//!< スクロール間隔

		///< 処理実行時間
		protected System.DateTime	m_scroll_time;
		protected bool		m_auto_move;

		//プロパティ
		public float update_sec
		{
			get { return m_update_sec; }
			set { m_update_sec = value; }
		}

		//-------------------------------------------------------
		protected override void Update()
		{
			base.Update();

			if( isScrollStop() == true && m_auto_move == true  && m_scroll_time <= System.DateTime.Now ){
				Play();
			}
		}


		//再生
		public void Play()
		{
			if( m_items == null  ){
				Stop();
			}
			else{
				if( m_auto_move == true  ){
					switch( this.m_scroll ){
						case SCROLL.H :		setItemIndex( m_item_index_x +1, m_item_index_y, true );		break;
						case SCROLL.V :		setItemIndex( m_item_index_x, m_item_index_y +1, true );		break;
						case SCROLL.HV :	setItemIndex( item_index +1, true );		break;
					}
				}
				else{
					// The first Play only turns auto-move on and sets the time for the first step;
					// it does not move the list.
					m_auto_move		= true;
				}

				SetNextScrollTime();
			}
		}

		//停止
		public void Stop()
		{
			m_auto_move		= false;
		}

		//オートプレイ時はすべてのクリック関連で動かない
		public override void onClick()
		{
			base.onClick();

			SetNextScrollTime();
		}

		public override void onRelease()
		{
			base.onRelease();

			SetNextScrollTime();
		}
		
		public override void onDoubleClick()
		{
			base.onDoubleClick();

			SetNextScrollTime();
		}

		//次に実行される時間を更新
		protected void SetNextScrollTime()
		{
			//オートプレイ中時動かす
			if( m_auto_move == true ){
				m_scroll_time = System.DateTime.Now.AddSeconds( (double)m_update_sec );
			}
		}
	}
}
