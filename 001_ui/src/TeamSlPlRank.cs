/*
 * Shows a rank star display for a point value by running the star component's coroutine. In QUEST
 * mode, Open and Close do nothing, so setMode must be called before them to take effect.
 */
using System;
using UnityEngine;

public class TeamSlPlRank : UI_InOutObject
{
    [SerializeField]
    private PvP_RankStar m_star;
    private TeamSlPl.MODE m_mode;

    public void setMode(TeamSlPl.MODE mode)
    {
        m_mode = mode;
    }

    public void setRank(int point)
    {
        if (m_star == null)
        {
            return;
        }
        StartCoroutine(m_star.setPvPPoint(point));
    }

    public override void Open(Action callback = null)
    {
        if (m_mode == TeamSlPl.MODE.QUEST)
        {
            return;
        }
        base.Open(callback);
    }

    public override void Close(Action callback = null)
    {
        if (m_mode == TeamSlPl.MODE.QUEST)
        {
            return;
        }
        base.Close(callback);
    }
}  // 終了
