/*
 * One row of the earned-reward list on the stage result. updateItem reads ResultMgr's current
 * result as team battle data and takes the attack_rewards entry at this row's index. It then shows
 * that entry's achievement points and up to four reward icons before the base update.
 */
using ui.common;
using UnityEngine;
using System;

/// <summary>
/// 獲得報酬一覧ウィンドウリストアイテム.
/// </summary>
public class StageRewardWindowListItem :  DynamicListItem
{
    //----------------------------------------------------
    // private methods.
    //----------------------------------------------------    
    #region ListItem Method

    /// <summary>
    /// アイテムを更新する.
    /// </summary>
    protected override bool updateItem()
    {
        // The stored result is read as TeamBattleResultData so that the row can reach
        // stage.quest_reward.attack_rewards by its own index.
        var baseResult = TSingleton<ResultMgr>.Instance.res_data as ResultMgr.TeamBattleResultData;
        var info = baseResult.stage.quest_reward.attack_rewards[m_index];

        SetAchievementPt(info.point);
        SetReward(ref info.rewards);

        return base.updateItem();
    }
    #endregion

    private void SetAchievementPt(int pt)
    {
        m_achievement_pt_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 30, 20, new object[]{pt});
    }

    private void SetReward(ref proto.ResultRewardInfo[] rewards)
    {
        // There are always four slots, matching the size of m_reward_icons. For example, with two
        // rewards, slots 0 and 1 are filled and slots 2 and 3 are hidden. Rewards past the fourth
        // are not shown.
        for (int i = 0; i < 4; ++i)
        {
            bool isVisible = (i < rewards.Length);
            m_reward_icons[i].SetVisible(isVisible);
            if (isVisible)
            {
                m_reward_icons[i].SetRewardInfo(rewards[i].reward);
            }
        }
    }


    //----------------------------------------------------
    // serialize variables.
    //----------------------------------------------------    
    #region
    [SerializeField] private UILabel m_achievement_pt_label = null;
    [SerializeField] private Reward[] m_reward_icons = new Reward[4];
    #endregion


    #region Reward
    /// <summary>
    /// One serialized icon slot. SetVisible toggles only the icon's GameObject. SetRewardInfo draws
    /// the reward.
    /// </summary>
    [Serializable]public class Reward
    {
        //----------------------------------------------------
        // public methods.
        //----------------------------------------------------    
        public void SetRewardInfo(proto.RewardInfo rewardInfo)
        {
            m_reward_icon.setReward(rewardInfo, true, false);
            // The count label is optional, hence the null check. It is hidden whenever a reward is
            // set.
            if (m_num_label != null) m_num_label.gameObject.SetActive(false);
        }
        public void SetVisible(bool isVisible)
        {
            m_reward_icon.gameObject.SetActive(isVisible);
        }


        //----------------------------------------------------
        // serialize variables.
        //----------------------------------------------------    
        #region
        [SerializeField]RewardIcon  m_reward_icon   = null;
        [SerializeField]UILabel     m_num_label     = null;
        #endregion
    }
    #endregion

}
