/*
 * Shows a Timer's whole seconds through a NumberTipSpriteLong and plays a tick sound when the
 * second changes. initialize runs the base range setup, prepares the number display and resets the
 * sound border. Each running frame's change reaches updateTime, while setTime also triggers
 * DoSetTime, which in countdowns switches between the normal and the penalty object.
 */
using UnityEngine;

namespace ui.common {
	/** @class 時間のカウンタ
	 * @brief 時間のカウンタです */
	public class TimeCounter : Timer {
		[SerializeField]
		private NumberTipSpriteLong m_time_num = null;	//!< 表示する秒数
		[SerializeField]
		private GameObject m_time_obj = null;	//!< 通常時オブジェクト
		[SerializeField]
		private GameObject m_penalty_obj = null;	//!< ペナルティ時オブジェクト

		protected int m_last_count;		//!< 最後に表示した秒数
		/// <summary>
		/// -1 means a tick on every second change.
		/// </summary>
		protected int m_boader = -1;	//!< 音を鳴らし始める境界の秒数

		public bool initialized
		{
			get; private set;
		}

		/** 初期化 */
		void Awake()
		{
			initialized = false;
		}

		/** 初期化 */
		public override  bool initialize(float start, float end, bool bRealTime)
		{
			if( !base.initialize(start,end,bRealTime) )
			{
				return false;
			}
			
			m_time_num.Setup();
			// The (int) cast truncates toward zero, so 12.9 shows 12. m_last_count reads back the
			// shown value, which is 0 for a negative start without minus_flag.
			m_time_num.updateNumber((long)(int)start);
			m_last_count = m_time_num.num;
			m_boader = -1;
			initialized = true;
			
			return true;
		}
		
		/** 初期化 */
		public bool initialize(float start, float end, float boader_time, bool bRealTime)
		{
			if( !initialize(start,end,bRealTime) )
			{
				return false;
			}
			
			// Set after initialize, which resets it to -1.
			m_boader = (int)boader_time;
			
			return true;
		}
		
		/** 時間が代わったとき */
		protected override void updateTime(bool is_syouki)
		{
			int _second = (int)current_time;

			//初期化時は必ず数字を変える処理を通るため
			if (is_syouki)
			{
				// Forced updates from setTime always redraw and resync m_last_count.
				m_time_num.updateNumber( _second );

				m_last_count = _second;
			}
			else
			{
				if (_second != m_last_count)
				{
					// With a border of 10 in a countdown, the sound plays on 10, 9 and below;
					// counting up, it plays from 10 upward.
					if( m_boader == -1 ||
					(
					(isCountDown() && _second <= m_boader)
					||( !isCountDown() && _second >= m_boader )
					)
					)
					{
						Sound.onShotSE( Sound.SE_ID.BATTLE_TIME_COUNT, 1.0f );
					}
					
					m_time_num.updateNumber( _second );
					m_last_count = _second;
				}
			}
		}

		/** 時間を設定されたとき */
		protected override void DoSetTime(float setTime_f)
		{
			if( !this.isCountDown() )
			{
				return;
			}

			// Because setTime clamps a countdown to start_time, any value below the start shows
			// the penalty object.
			bool isPenalty = setTime_f < this.start_time;

			if( m_penalty_obj != null ) m_penalty_obj.SetActive(  isPenalty );
			if( m_time_obj    != null ) m_time_obj   .SetActive( !isPenalty );
		}
	}
}
