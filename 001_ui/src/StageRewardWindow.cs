/*
 * Shows the stage's quest reward summary and, on close, may show a belt message before the window
 * closes. OpenAndSetInfo fills the labels and list from the current team-battle result and opens
 * the window. OnClickClose either closes at once or, when the stage sends presents, raises a
 * screen wall and loads a belt window asynchronously. Update then polls that belt's animation each
 * frame; once it stops, Update destroys the belt, clears the wall and closes, so the wall stays up
 * for the whole belt display.
 */
using UnityEngine;

public class StageRewardWindow : ui.cmn.CmnWindowBase
{
    [SerializeField]
    private GameObject m_scale_obj;

    [SerializeField]
    private UILabel m_title_label;

    [SerializeField]
    private UILabel m_comment_label;

    [SerializeField]
    private ui.common.DynamicList m_reward_list;

    /// <summary>
    /// Copied from the stage result in OpenAndSetInfo; OnClickClose reads it to decide whether the
    /// belt message comes before closing.
    /// </summary>
    private bool m_is_send_present;

    private ui.cmn.CmnBeltWindow m_belt_window;

    protected void Update()
    {
        // CmnBeltWindow.attr_DeletedWithAnimationEnd is set false, so the window is removed here and the wall
        // created in OnClickClose is cleared.
        if (m_belt_window != null && !m_belt_window.GetComponent<Animation>().isPlaying)
        {
            Destroy(m_belt_window.gameObject);
            m_belt_window = null;
            TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
            Close();
        }
    }

    protected override void OnDestroy()
    {
        if (m_belt_window != null)
        {
            Destroy(m_belt_window);
            m_belt_window = null;
        }

        base.OnDestroy();
    }

    public void OpenAndSetInfo()
    {
        gameObject.SetActive(true);
        m_scale_obj.SetActive(true);
        // The cast yields null for any other result type, so this window expects a team-battle
        // result to be current when it opens.
        ResultMgr.TeamBattleResultData teamBattleResultData = TSingleton<ResultMgr>.Instance.res_data as ResultMgr.TeamBattleResultData;
        m_is_send_present = teamBattleResultData.stage.is_send_present;
        m_title_label.text = StrTable.format(StrTable.MAIN_ID.RESULT, 110);
        m_comment_label.text = StrTable.format(StrTable.MAIN_ID.RESULT, 110, 2, teamBattleResultData.stage.quest_reward.get_point);
        int length = teamBattleResultData.stage.quest_reward.attack_rewards.Length;
        // One list entry per attack reward. The list is scrolled to the top and refreshed while
        // m_scale_obj is active, and that object is hidden again before Open.
        m_reward_list.setItemCount(length);
        m_reward_list.setItemIndex(0, false);
        m_reward_list.updateItems();
        m_scale_obj.SetActive(false);
        Open();
    }

    private void OnClickClose()
    {
        if (m_is_send_present)
        {
            TSingleton<ScreenEffectMgr>.Instance.createWall();
            UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N,
                delegate(GameObject a)
                {
                    // Both failure branches, no object or no belt component, clear the wall and
                    // close directly, so the screen is not left blocked.
                    if (a == null)
                    {
                        TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                        Close();
                    }
                    else
                    {
                        m_belt_window = a.GetComponent<ui.cmn.CmnBeltWindow>();
                        if (m_belt_window == null)
                        {
                            TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                            Close();
                        }
                        else
                        {
                            m_belt_window.SetText(StrTable.format(StrTable.MAIN_ID.COMMON, 11));
                            m_belt_window.attr_DeletedWithAnimationEnd = false;
                        }
                    }
                }, this);
        }
        else
        {
            Close();
        }
    }
}
