/*
 * Toggles a key button and a schedule button by the current boss type. KEY bosses hide the key
 * button, every other type shows it, and the schedule button is shown in both cases.
 */
using UnityEngine;

public class TeamSlStKeyScheduleBtn : UI_InOutObject
{
    [SerializeField]
    private GameObject m_key_btn;

    [SerializeField]
    private GameObject m_schedule_btn;

    public void UpdateDisp()
    {
        TeamBtMgr.BOSS_TYPE type = TSingleton<TeamBtMgr>.instance.mbossType;
        if (type == TeamBtMgr.BOSS_TYPE.KEY)
        {
            m_key_btn.SetActive(false);
            m_schedule_btn.SetActive(true);
        }
        else
        {
            m_key_btn.SetActive(true);
            m_schedule_btn.SetActive(true);
        }
    }
}
