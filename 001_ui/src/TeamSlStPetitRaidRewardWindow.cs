/*
 * Shows the score-tier reward lineup for one boss. SetData must store the reward, boss and group
 * data before Open; otherwise DoOpen closes the window at once. A coroutine waits for the lists to
 * become active, fills the rank picker and selects picker entry 0. OnSelectScoreRank then fills
 * the reward list and score label for the chosen tier, and list items read rewardData and
 * selectScoreIndex back from here. Closing reopens the stage info window.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using ui.cardinfo;
using proto;

public class TeamSlStPetitRaidRewardWindow : ui.cmn.CmnWindowBase
{
    [SerializeField] DynamicList m_reward_list;
    [SerializeField] DynamicPicker m_rank_list;
    [SerializeField] UILabel m_cond_point_label;

    /// <summary> 選択しているスコアindex </summary>
    public int selectScoreIndex { get; private set; }

    /// <summary> 報酬データ </summary>
    public TeamBattleScoreRewardLineupReceiveData rewardData { get; private set; }

    /// <summary> ボス情報 </summary>
    public TeamBattleBossInfo bossInfo { get; private set; }

    /// <summary> ボスグループ情報 </summary>
    public TeamBattleBossGroupInfo lineupInfo { get; private set; }

    /// <summary>
    /// 初期化呼び出し
    /// </summary>
    protected override bool DoInitialize()
    {
        // Back presses go through NotifyBack and DoNotifyBack below instead of closing the window
        // automatically.
        isBackButtonAutoClose = false;

        return base.DoInitialize();
    }

    /// <summary>
    /// Open呼び出し.
    /// </summary>
    protected override void DoOpen()
    {
        if (rewardData == null || bossInfo == null || lineupInfo == null){
            Close();
            return;
        }

        // Started by name, so the coroutine method must keep the name setupRewardList.
        StartCoroutine("setupRewardList");

        base.DoOpen();
    }

    /// <summary>
    /// コールバック
    /// </summary>
    protected override void DoClose()
    {
        if (bossInfo != null && lineupInfo != null)
        {
            // Reopens stage info with the stored boss and group whenever both are set.
            TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().OpenStageInfoWindow(bossInfo, lineupInfo, null);
        }
        base.DoClose();
    }

    System.Collections.IEnumerator setupRewardList()
    {
        // The lists appear only with exactly nine tiers, which matches the 8 - index reversal in
        // OnSelectScoreRank; any other count hides both lists and the label.
        bool is_active = rewardData.rewards != null && rewardData.rewards.Length == 9;
        m_reward_list.gameObject.SetActive(is_active);
        m_rank_list.gameObject.SetActive(is_active);
        m_cond_point_label.enabled = is_active;

        if (is_active)
        {
            // Waits one frame at a time until both lists are active in the hierarchy, then fills
            // them.
            while (!m_reward_list.gameObject.activeInHierarchy)
            {
                yield return true;
            }
            while (!m_rank_list.gameObject.activeInHierarchy)
            {
                yield return true;
            }

            m_rank_list.setItemCount(rewardData.rewards.Length);
            m_rank_list.setItemIndex(0, false);
            m_rank_list.updateItems();

            // Reset so that OnSelectScoreRank(0) isn't skipped as an unchanged tier.
            selectScoreIndex = -1;
            OnSelectScoreRank(0);
        }
    }

    /// <summary>
    /// データセット.
    /// </summary>
    public void SetData(TeamBattleScoreRewardLineupReceiveData data, TeamBattleBossInfo bossInfo, TeamBattleBossGroupInfo lineupInfo)
    {
        this.rewardData = data;
        this.bossInfo = bossInfo;
        this.lineupInfo = lineupInfo;
    }

    public void OnSelectScoreRank(int index)
    {
        // The picker index runs in reverse: index 0 shows tier 8 and index 8 shows tier 0.
        int rank = 8 - index;

        if (selectScoreIndex == rank)
        {
            return;
        }
        // クッラスで保持しているスコア段階を切り替え
        selectScoreIndex = rank;

        // 切り替わったスコア段階での情報表示更新
        m_reward_list.setItemCount(rewardData.rewards[selectScoreIndex].reward != null ? rewardData.rewards[selectScoreIndex].reward.Length : 0);
        // The count set above is 0 when the tier has no reward array; the list restarts at its
        // first item either way.
        m_reward_list.setItemIndex(0, false);
        m_reward_list.updateItems();

        // Formats the score with thousands separators and a fixed suffix, so 12345 gives
        // "12,345以上".
        m_cond_point_label.text = string.Format("{0:#,0}以上", rewardData.rewards[selectScoreIndex].score);
    }


    private void OnClickClose() {
        Close();
    }

    protected override bool NotifyBack()
    {
        // Back first closes an open card info or detail window and reports the press as handled,
        // so this window stays open.
        if (CardInfoWindow.instance.isOpen())
        {
            CardInfoWindow.instance.notifyBack();
            return true;
        }
        if (SphrInfoScene.GetInstance() != null && SphrInfoScene.GetInstance().isOpenDetailWindow)
        {
            SphrInfoScene.GetInstance().notifyBack();
            return true;
        }

        

        return base.NotifyBack();
    }

    protected override void DoNotifyBack()
    {
        // While the scene's reward window is open, back doesn't close this window.
        if (TSceneBaseBehaviourSingleton<TeamSlSt>.GetInstance().IsOpenRewardWindow())
        {
            return;
        }

        OnClickClose();
    }
}
