/*
 * Draws one reward of the tier selected in the owner window, chosen by this item's index, and
 * opens that reward's detail window on a long press. IsValid guards every read of the owner's
 * reward data. Mouse-over starts tracking a press; release, mouse-out, a long press that fires, or
 * a large drag seen in notifyScroll ends it.
 */
using UnityEngine;
using ui.common;
using proto;

public class TeamSlStPetitRaidRewardWindowListItem : DynamicListItem
{
    /// <summary> 親ウインドウ </summary>
    [SerializeField] TeamSlStPetitRaidRewardWindow m_owner_window;

    /// <summary> 報酬アイコン </summary>
    [SerializeField] RewardIcon m_reward_icon;

    /// <summary> 固定報酬アイコンスプライト </summary>
    [SerializeField] UISprite m_fix_icon;

    /// <summary> 入手済みアイコンスプライト </summary>
    [SerializeField] UISprite m_acquired_icon;

    /// <summary> 背景スプライト </summary>
    [SerializeField] UISprite m_bg_sprite;

    /// <summary> 押してる状態かどうか </summary>
    bool m_is_over = false;

    /// <summary> 押された時の位置 </summary>
    Vector3 m_press_pos;

    protected void Update()
    {
        if (!IsValid())
        {
            return;
        }

        if (!m_is_over)
        {
            return;
        }

        //長押し判定
        if (TSingleton<InputMgr>.GetInstance().getPressTime() >= 0.3f) // 長押し判定と同じ時間
        {
            var rewardinfo = m_owner_window.rewardData.rewards[m_owner_window.selectScoreIndex].reward[index];
            TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().OpenRewardWindow(rewardinfo.reward);
            m_is_over = false;
        }
    }

    protected override bool updateItem()
    {
        if (!IsValid())
        {
            return false;
        }

        var reward = m_owner_window.rewardData.rewards[m_owner_window.selectScoreIndex].reward[index];

        // 報酬をセット
        m_reward_icon.setReward(reward.reward, true);

        // 固定報酬アイコン
        m_fix_icon.enabled = (reward.is_fixed == 1);
        
        // Card types use the card background and show the acquired mark when is_new is 0; every
        // other type uses the list background without the mark.
        switch (reward.reward.type)
        {
            case (int)REWARD_TYPE.CARD:
            case (int)REWARD_TYPE.CARD_STACK:
                m_bg_sprite.spriteName = "Result_CardBase";
                m_acquired_icon.enabled = reward.is_new == 0;
                break;

            default:
                m_bg_sprite.spriteName = "ListBaseItem";
                m_acquired_icon.enabled = false;
                break;
        }

        return true;
    }

    /// <summary>
    /// Checks the whole chain down to the entry: the scene, the owner, its data, the tier array,
    /// the tier index below the tier count, the reward array, and this index below its length.
    /// </summary>
    protected bool IsValid()
    {
        if (TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance() == null)
        {
            return false;
        }
        if (m_owner_window == null)
        {
            return false;
        }
        if (m_owner_window.rewardData == null)
        {
            return false;
        }
        if (m_owner_window.rewardData.rewards == null)
        {
            return false;
        }
        if (m_owner_window.rewardData.rewards.Length <= m_owner_window.selectScoreIndex)
        {
            return false;
        }
        if (m_owner_window.rewardData.rewards[m_owner_window.selectScoreIndex].reward == null)
        {
            return false;
        }
        if (m_owner_window.rewardData.rewards[m_owner_window.selectScoreIndex].reward.Length <= index)
        {
            return false;
        }

        return true;
    }

    public override void notifyMouseOver()
    {
        m_is_over = true;
        // Records where the press started, for the drag check in notifyScroll.
        m_press_pos = TSingleton<InputMgr>.GetInstance().getLastPos(0);
    }

    public override void notifyMouseOut()
    {
        m_is_over = false;
    }

    public override void notifyRelease(bool a_flag)
    {
        m_is_over = false;
    }

    public override void notifyScroll()
    {
        base.notifyScroll();

        // Cancels the pending long press once the pointer is 10 units or more from the start
        // (squared distance 100), checked only while isPush reports false.
        if (m_is_over && !TSingleton<InputMgr>.GetInstance().isPush())
        {
            //距離を測る
            if ((TSingleton<InputMgr>.GetInstance().getLastPos(0) - m_press_pos).sqrMagnitude >= 100f)
            {
                m_is_over = false;
            }
        }
    }
}
