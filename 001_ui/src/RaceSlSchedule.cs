/*
 * Copies the inherited session flag onto the team race manager singleton, if that manager exists.
 */
using UnityEngine;

public class RaceSlSchedule : TeamSlPlSchedule
{
	protected override void DoSetDateTime()
	{
		TeamRaceMgr settingMgr = TSingleton<TeamRaceMgr>.Instance;
		if (settingMgr != null)
		{
			settingMgr.m_IsSession = m_is_session;
		}
	}
}
