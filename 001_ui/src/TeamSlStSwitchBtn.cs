using UnityEngine;

/// <summary>
/// Side button that swaps the team battle list between the normal and the special bosses; it
/// shows the list a press switches to.
/// </summary>
public class TeamSlStSwitchBtn : UI_InOutObject
{
    [SerializeField]
    private GameObject m_to_special_obj;	// 「スペシャルへ」表示

    [SerializeField]
    private GameObject m_to_normal_obj;		// 「ノーマルへ」表示

    public void SetType()
    {
        bool is_special = false;
        TeamBtMgr mgr = TSingleton<TeamBtMgr>.instance;
        if (mgr != null)
        {
            TeamBtMgr.BOSS_TYPE type = mgr.mbossType;
            // Key and schedule lists swap by the list they were opened from.
            if (type == TeamBtMgr.BOSS_TYPE.KEY || type == TeamBtMgr.BOSS_TYPE.SCHEDULE)
            {
                type = mgr.mbossTypePrev;
            }
            is_special = (type == TeamBtMgr.BOSS_TYPE.SPECIAL);
        }
        m_to_special_obj.SetActive(!is_special);
        m_to_normal_obj.SetActive(is_special);
    }

    /// <summary>
    /// Places the quest guide pointers again, now that the button is on screen.
    /// </summary>
    public void UpdateGuide()
    {
        if (!isOpen)
        {
            return;
        }
        QuestGuideMgr guide = TSingleton<QuestGuideMgr>.instance;
        if (guide != null && guide.HasGuide())
        {
            guide.SetupGuide();
        }
    }

    private void OnClick()
    {
        TSceneBaseBehaviourSingleton<TeamSlSt>.instance.ChangeType();
        SetType();
    }
}
