/*
 * Counts a regenerating point (now out of max) up toward its cap using server time. Set must come
 * before SetTimer, because SetTimer reads m_now and m_max to decide whether to start the Timer
 * coroutine. Each time the coroutine wakes it calls UpdateTime, which adds one point and moves
 * m_next_time on by heal_sec once that time has passed. Set and SetTime raise the two events that
 * report the count and the minutes and seconds left, and subclasses override UpdateLocalData to
 * mirror the count elsewhere.
 */
using UnityEngine;
using System.Collections;
using System;

public class PointTimer : INSMonoBehaviour
{
	protected DateTime m_max_time;
	protected DateTime m_next_time;
	protected int m_heal_sec;
	protected int m_now;
	protected int m_max;
	protected int m_min;
	protected int m_sec;
	protected int m_millisec;

	public event Action<int, int> me_update_callback;
	public event Action<int, int> me_time_update_callback;
	public DateTime max_time { get { return this.m_max_time; } }
	public DateTime next_time { get { return this.m_next_time; } }

	public int heal_sec { get { return this.m_heal_sec; } }
	public int now { get { return this.m_now; } }
	public int max { get { return this.m_max; } }
	public int min { get { return this.m_min; } }
	public int sec { get { return this.m_sec; } }
	/// <summary>
	/// The wait is only the millisecond part of the remaining time, so the coroutine wakes as the
	/// shown seconds value changes.
	/// </summary>
	protected float waitSec { get { return (0<this.m_millisec) ? ((float)this.m_millisec/1000f) : 0.0f; } }

	//	set process, override here
	protected virtual void UpdateLocalData()
	{
	}

	protected void Set(int now, int max)
	{
		this.m_now = now;
		this.m_max = max;

		this.UpdateLocalData();

		if (this.me_update_callback != null) this.me_update_callback(this.m_now, this.m_max);
	}

	protected void SetTimer(int next_sec, int heal_sec)
	{
		SVTime svtime = TSingleton<SVTime>.instance;
		if (svtime == null) svtime = TSingleton<SVTime>.instance;

		this.m_next_time = svtime.GetNow().AddSeconds(next_sec);
		this.m_heal_sec = heal_sec;

		if(this.m_now >= this.m_max)
			this.SetTime(0, 0, 0);
		else
		{
			int range = (0 < next_sec) ? 1 : 0;
			// Example: now 3, max 5, next_sec 40, heal_sec 300 gives range 1 and total 40 + (5 -
			// 4) * 300 = 340 seconds until full.
			int total_sec = next_sec + ((this.m_max - (this.m_now + range)) * heal_sec);

			this.m_max_time = svtime.GetNow().AddSeconds(total_sec);
			this.UpdateTime(false);
			StartCoroutine(Timer());
		}
	}

	protected void SetTime(int min, int sec, int millisec)
	{
		if (this.m_now >= this.m_max) min = sec = millisec = 0;	//	最大なら 00:00:00 を入れて更新

		this.m_min = min;
		this.m_sec = sec;
		this.m_millisec = millisec;

		if (this.me_time_update_callback != null) this.me_time_update_callback(min, sec);
	}

	protected IEnumerator Timer()
	{
		yield return new WaitForSeconds(waitSec);
		while(this.m_now < this.m_max)
		{
			this.UpdateTime(true);
			yield return new WaitForSeconds(waitSec);
		}
	}

	protected void UpdateTime(bool count_up)
	{
		if (0 >= this.m_heal_sec) return;

		if (this.m_now < this.m_max)
		{
			DateTime localTime = TSingleton<SVTime>.instance.GetNow();
			if (this.m_next_time <= localTime)
			{
				this.m_next_time = this.m_next_time.AddSeconds(this.m_heal_sec);
				if (count_up) this.Set(this.m_now+1, this.m_max);
			}

			var time_span = this.m_next_time.Subtract(localTime);
			this.SetTime(time_span.Minutes+(time_span.Hours*60), time_span.Seconds, time_span.Milliseconds);
		}
	}
}
