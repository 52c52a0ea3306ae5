/*
 * Moves a float value from a start toward an end each frame while running, counting down when
 * start is at least end and up otherwise, and clamps it at the end. Subclasses hook updateTime,
 * called with true from every setTime and with false from each running frame, and DoSetTime,
 * called just before it in setTime. Real-time mode measures frames with Time.realtimeSinceStartup
 * instead of Time.deltaTime and is on whenever m_last_time is positive. Reaching the end stops the
 * timer and runs the end callback.
 */
using UnityEngine;

namespace ui.common {
	/** @class 時間管理
	 * @brief 時間を管理するクラスです
	 * @note 設定値は基底クラスの中で値を持っており、ここでは参照用の変数も用意しています<br/>
	 * ここに値のセットをするのは測定開始直前とか測定開始直後とかにしてくれるとバグらないかと思います。 */
	public class Timer : INSMonoBehaviour {
		public delegate  void notifyTimerEventFunc(Timer timer );
		private float m_s;	//!< 開始時刻
		private float m_e;	//!< 終了時刻
		private float m_val;	//!< 現在値
		private bool m_run = false;		//!< 動作フラグ
		private notifyTimerEventFunc m_end_func = null;	//!< 終了時のイベント
		/// <summary>
		/// Positive only in real-time mode; initialize sets it to -1 otherwise.
		/// </summary>
		private float m_last_time = -1;		//!< 経過時間

		protected float start_time
		{
			get { return m_s; }
		}
		protected float end_time
		{
			get { return m_e; }
		}
		protected float current_time
		{
			get { return m_val; }
		}

		/*=============================================================================
		 * このクラスで定義された関数
		 =============================================================================*/

		/** 更新 */
		private void Update() 
		{
			if ( !isRun() ) 
			{
				if ( isRealTime() )
				{
					// Keeping the timestamp current while stopped means resuming doesn't count the
					// paused interval.
					m_last_time = Time.realtimeSinceStartup;	// 止まっているときも時間更新
				}
				return;
			}

			float delta_time = Time.deltaTime;
			if ( isRealTime() )
			{
				delta_time = Time.realtimeSinceStartup - m_last_time;
			}

			if (isCountDown())
			{
				m_val -= delta_time;
				// Clamping assigns end_time exactly, which lets isEnd use an equality test.
				if (m_val < end_time)
				{
					m_val = end_time;
				}
			}
			else
			{
				m_val += delta_time;
				if (m_val > end_time )
				{
					m_val = end_time;
				}
			}

			if ( isRealTime() ) 
			{
				m_last_time = Time.realtimeSinceStartup;
			}

			updateTime(false);
			
			if ( isEnd() ) {
				// m_run is cleared before the callback, so the callback fires once per finish and
				// may restart the timer.
				m_run = false;
				if ( m_end_func != null ){
					m_end_func( this );
				}
			}
		}

		/** 初期化 */
		public virtual bool initialize( float start, float end, bool bRealTime )
		{
			// setRange already calls setTime with the old value. setTime(start) then sets the real
			// start, and both calls run DoSetTime and updateTime(true).
			setRange(start,end);
			setTime(start);
			// Reading realtimeSinceStartup here turns real-time mode on.
			this.m_last_time = bRealTime ? Time.realtimeSinceStartup : -1;

			m_run = false;

			return true;
		}

		/** 終了時に呼ばれる関数を登録 */
		public void setNotifyEndFunc(notifyTimerEventFunc func)
		{
			m_end_func = func;
		}

		/** 範囲をセットする
		 * @param[in] start セットする時刻
		 * */
		public void setRange( float start, float end )
		{
			m_s = start;
			m_e = end;
			// Re-clamps the current value into the new range and notifies subclasses.
			setTime(m_val);
		}

		/** 時刻をセットする
		 * @param[in] time セットする時刻
		 * @note 時刻の設定できる範囲の限界はs,eの範囲になります<br/> */
		public void setTime( float time )
		{
			// Clamps into the range. Counting down from 60 to 0, setTime(75) stores 60 and
			// setTime(-3) stores 0.
			if (isCountDown())
			{
				if (time > start_time)
				{
					time = start_time;
				}
				if (time < end_time)
				{
					time = end_time;
				}
			}
			else
			{
				if (time < start_time)
				{
					time = start_time;
				}
				if (time > end_time)
				{
					time = end_time;
				}
			}

			m_val = time;
			DoSetTime( time ); 

			updateTime(true);
		}
		
		/** 動作フラグを設定する */
		public void setRun(bool is_run)
		{
			if( is_run == m_run )
			{
				return;
			}
			
			m_run = is_run;

			if (m_run)
			{
				if (isRealTime())
				{
					// Starting resets the reference time, so the first frame measures only from
					// now.
					m_last_time = Time.realtimeSinceStartup;
				}
			}
		}
		
		/** 動作しているか
		 * @retval true 動作していいる */
		public bool isRun()
		{
			return (m_run == true);
		}
		
		/** 経過時間を使っているか
		 * @retval true 経過時間で動作する */
		public bool isRealTime()
		{
			return (m_last_time > 0);
		}
		
		/** カウントダウンしているか
		 * @retval true カウントダウンしている*/
		public bool isCountDown()
		{
			// Equal start and end count as a countdown, and isEnd is then already true.
			return (start_time >= end_time);
		}

		/** 終了したか
		 * @retval true 終わった */
		public bool isEnd()
		{
			return (m_val == end_time);
		}

		/** 時刻表示が変わったとき呼ばれる */
		protected virtual void updateTime(bool is_syouki)
		{
		}

		/** 時刻をセットしたいとき呼ばれる */
		protected virtual void DoSetTime(float second)
		{
		}
	}
}
