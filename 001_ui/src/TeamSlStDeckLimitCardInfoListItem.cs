/*
 * One row of the deck-limit card list that shows a reward icon and opens its details after a long
 * press. Card data and the details action arrive through static delegates installed by
 * TeamSlStDeckLimitCardInfoWindow.
 */
using System;
using UnityEngine;

public class TeamSlStDeckLimitCardInfoListItem : ui.common.DynamicListItem
{
    #region Outlet

    [SerializeField]
    private ui.common.RewardIcon m_rewardIcon;

    #endregion


    #region Field

    private proto.RewardInfo m_rewardInfo;

    public static Action<proto.RewardInfo> OnOpenRewardInfoFunc;

    public static Func<int, proto.DeckLimitCardInfo> OnGetCardInfoFunc = null;

    private bool m_is_over;

    private Vector3 m_press_pos;

    #endregion


    #region UnityMethod

    protected void Update()
    {
        if (!m_is_over)
        {
            return;
        }
        if (m_rewardInfo == null)
        {
            return;
        }

        // After 0.3 s of pressing over the row the flag is cleared first, so details open once per
        // press.
        if (TSingleton<InputMgr>.instance.getPressTime() >= 0.3f)
        {
            m_is_over = false;

            if (OnOpenRewardInfoFunc != null)
            {
                OnOpenRewardInfoFunc(m_rewardInfo);
            }
        }
    }

    protected override void OnDestroy()
    {
        // Clearing the static hook lets the next window's Awake, which installs it only when null,
        // bind itself again.
        OnGetCardInfoFunc = null;
        base.OnDestroy();
    }

    /// <summary>
    /// updateItem.
    /// </summary>
    /// <returns></returns>
    protected override bool updateItem()
    {
        if (OnGetCardInfoFunc != null)
        {
            proto.DeckLimitCardInfo cardInfo = OnGetCardInfoFunc(index);
            if (cardInfo == null)
            {
                // With no card for this index, returns false without running the base update.
                return false;
            }
            m_rewardInfo = cardInfo.reward;
            // The icon's last flag is true unless is_new equals 1.
            m_rewardIcon.setReward(cardInfo.reward, false, (cardInfo.is_new != 1));
        }
        return base.updateItem();
    }

    #endregion


    #region ユーザインターフェース
    /// <summary>
    /// Mouse over.
    /// </summary>
    public override void notifyMouseOver()
    {
        m_is_over = true;
        m_press_pos = TSingleton<InputMgr>.instance.getLastPos(0);
    }

    /// <summary>
    /// Mouse out.
    /// </summary>
    public override void notifyMouseOut()
    {
        m_is_over = false;
    }

    /// <summary>
    /// Release.
    /// </summary>
    /// <param name="is_out"></param>
    public override void notifyRelease(bool is_out)
    {
        m_is_over = false;
    }

    /// <summary>
    /// scroll.
    /// </summary>
    public override void notifyScroll()
    {
        base.notifyScroll();

        if (m_is_over && !TSingleton<InputMgr>.instance.isPush())
        {
            // Cancels the pending long press once the pointer is 10 units or more from where it
            // entered (squared distance 100). For example, a move of (6, 8) gives exactly 100 and
            // cancels.
            if (((TSingleton<InputMgr>.instance.getLastPos(0) - m_press_pos).sqrMagnitude < 100f))
            {
            }
            else
            {
                m_is_over = false;
            }
        }
    }
    #endregion
}
