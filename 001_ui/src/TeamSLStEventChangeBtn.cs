/*
 * Shows or hides the event change button by TeamBtMgr's boss type. For EVENT it closes itself and
 * hides the button; for any other type it shows the button. In both cases it applies the same
 * fixed sprite name.
 */
using UnityEngine;

public class TeamSLStEventChangeBtn : UI_InOutObject
{
    [SerializeField]
    private UISprite m_event_btn;

    private static readonly string EVENT_ICON_NAME = "SideBtn_StoryMenuChange_02";

    public void UpdateDisp()
    {
        string spr_name = EVENT_ICON_NAME;
        
        switch (TSingleton<TeamBtMgr>.instance.mbossType)
        {
            case TeamBtMgr.BOSS_TYPE.EVENT:
                Close();
                m_event_btn.gameObject.SetActive(false);
                break;
            default:
                m_event_btn.gameObject.SetActive(true);
                break;
        }
        m_event_btn.spriteName = spr_name;
    }
}
