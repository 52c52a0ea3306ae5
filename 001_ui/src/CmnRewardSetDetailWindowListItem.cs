//----------------------------------------------
using UnityEngine;

using ui.common;
//----------------------------------------------
public class CmnRewardSetDetailWindowListItem : DynamicListItem
{
    // 親へのアクセス
    [SerializeField] private CmnRewardSetDetailWindow m_window_instance;

    // 景品
    [SerializeField] private RewardIcon m_reward_icon;

    // チャッピー背景
    [SerializeField] private GameObject m_back_obj;
    //-------------------------------

    protected override bool updateItem()
    {
        // index comes from DynamicListItem; out-of-range slots get null and return false without
        // touching the icon.
        proto.RewardInfo reward_info = m_window_instance.GetLineupRewardInfo(index);
        if (reward_info == null)
        {
            return false;
        }

        //
        // 景品
        //
        m_reward_icon.setReward(reward_info, true, false);

        //
        // 背景
        //
        switch ((REWARD_TYPE)reward_info.type)
        {
            // Card rewards hide the background object; every other reward type shows it.
            case REWARD_TYPE.CARD:
            case REWARD_TYPE.CARD_STACK:
            {
                m_back_obj.SetActive(false);
            }
            break;

            default:
            {
                m_back_obj.SetActive(true);
            }
            break;
        }
        return true;
    }

    //----------------------------
    private bool m_is_over = false;

    /// <summary>
    /// Pointer position at mouse-over, which notifyScroll uses to measure how far the finger has
    /// dragged.
    /// </summary>
    private Vector3 m_press_pos = Vector3.zero;


    protected void Update()
    {
        if (!m_is_over)
        {
            return;
        }


        //長押しで詳しく見る。
        if(InputMgr.instance.getPressTime() >= 0.3f)
        {
            // Fires once per hover: clearing m_is_over stops Update from opening the view again on
            // later frames while the press is still held past 0.3 seconds.
            m_window_instance.OnOpenInfoWindow(index);
            m_is_over = false;
        }
    }

    public override void notifyMouseOver()
    {
        m_is_over = true;
        m_press_pos = InputMgr.instance.getLastPos(0);
    }

    public override void notifyMouseOut()
    {
        m_is_over = false;
    }

    /// <summary>
    /// Release clears the hover, so a press shorter than 0.3 seconds never opens the view.
    /// </summary>
    public override void notifyRelease(bool isOverRelease)
    {
        m_is_over = false;
    }

    public override void notifyScroll()
    {
        base.notifyScroll();

        if (m_is_over)
        {
            //スワイプ中の場合は.
            if (InputMgr.instance.isPush() == false)
            {
                Vector3 pos = InputMgr.instance.getLastPos(0);
                Vector3 distance = pos - m_press_pos;

                // An sqrMagnitude of 100 is a distance of 10 units, so a move of (6, 8) from the
                // press position cancels the pending long press and a move of (3, 4) does not.
                if (distance.sqrMagnitude >= 100.0f)
                {
                    m_is_over = false;
                }
            }
        }
    }
}
