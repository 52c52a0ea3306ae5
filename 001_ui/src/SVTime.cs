/*
 * Estimates server time by keeping the last server clock reading and adding the local time that
 * has passed since then. GetTimeLeft turns a target moment into string-table countdown text in its
 * largest nonzero unit.
 */
using UnityEngine;
using System;

public class SVTime : TSingleton<SVTime>
{
	protected DateTime m_sv_time;
	protected DateTime m_local_last_time;

	public void SetTime(int unix_time)
	{
		this.m_sv_time = Global.UnixTime.FromUnixTime(unix_time).ToLocalTime();
		this.m_local_last_time = DateTime.Now;

		Dbg.Log("sv_time : " + unix_time.ToString());
		Dbg.Log(this.m_sv_time.ToString());
	}

	public DateTime GetNow()
	{
		var span = DateTime.Now - this.m_local_last_time;
		return this.m_sv_time + span;
	}

	public bool GetTimeLeft(DateTime des, ref DateTime target_time_sv, ref string string_id)
	{
		var diff_time = des - TSingleton<SVTime>.instance.GetNow();
		int fmt = 0;
		int time = -1;
		if (0 < diff_time.Days)
		{
			fmt = 0;
			time = diff_time.Days;
			// target_time_sv becomes now plus the remainder below the shown unit, which is when
			// the shown number next changes; for example, 2 days 3 hours left shows 2 with the
			// target 3 hours from now.
			target_time_sv = TSingleton<SVTime>.instance.GetNow().Add(new TimeSpan(0, diff_time.Hours, diff_time.Minutes, diff_time.Seconds, diff_time.Milliseconds));
		}
		else if (0 < diff_time.Hours)
		{
			fmt = 1;
			time = diff_time.Hours;
			target_time_sv = TSingleton<SVTime>.instance.GetNow().Add(new TimeSpan(0, 0, diff_time.Minutes, diff_time.Seconds, diff_time.Milliseconds));
		}
		else if (0 < diff_time.Minutes)
		{
			fmt = 2;
			// Minutes are rounded up when seconds remain, so 4 minutes 30 seconds shows 5.
			time = diff_time.Minutes + ((0 < diff_time.Seconds) ? 1 : 0);
			target_time_sv = TSingleton<SVTime>.instance.GetNow().Add(new TimeSpan(0, 0, 0, diff_time.Seconds, diff_time.Milliseconds));
		}
		else if (0 < diff_time.Seconds)
		{
			fmt = 3;
			time = diff_time.Seconds;
			target_time_sv = TSingleton<SVTime>.instance.GetNow().AddMilliseconds(diff_time.Milliseconds);
		}

		if (time != -1)
		{
			string_id = StrTable.format(100, 40, fmt, time.ToString());
		}
		else
		{
			string_id = StrTable.format(100, 40, 4);
		}

		// Returns true when no day, hour, minute or second part is positive, meaning the target is
		// past or less than a second away; the format 4 text is then used with no number.
		return (time == -1);
	}

	public bool GetTimeLeft( long unixtime, ref DateTime target_time_sv, ref string string_id )
	{
		var date_time = Global.UnixTime.FromUnixTime(unixtime).ToLocalTime();
		return GetTimeLeft(date_time, ref target_time_sv, ref string_id);
	}
}
