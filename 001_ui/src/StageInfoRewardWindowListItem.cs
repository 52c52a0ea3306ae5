/*
 * Fills one row of the raid reward list: the row whose index matches an entry in the clear or
 * attack reward array of the selected stage's raid boss, chosen by the owning window's type. Each
 * row has four Reward slots; each slot pairs a reward icon with a touch control so that a long
 * press opens the owning window's info screen. updateItem shows the required points, whether they
 * are already earned, and up to four rewards.
 */
using System;
using proto;
using UnityEngine;

public class StageInfoRewardWindowListItem : ui.common.DynamicListItem
{
    [SerializeField] private StageInfoRewardWindow m_admin_window;
    [SerializeField] private UILabel m_achievement_pt_label;
    [SerializeField] private UISprite m_get_sprite;

    /// <summary>
    /// Exactly four slots are expected; Start, SetReward and notifyScroll all loop over indexes 0
    /// to 3.
    /// </summary>
    [SerializeField] StageInfoRewardWindowListItem.Reward[] m_reward = new StageInfoRewardWindowListItem.Reward[4];

    [Serializable]
    public class Reward
    {
        [SerializeField] private ui.common.RewardIcon m_reward_icon;
        [SerializeField] private ui.decksl.DeckListItemTouchControl m_touch_control;

        private StageInfoRewardWindow m_admin_window;

        public proto.RewardInfo info
        {
            get { return this.m_reward_icon.rewardInfo; }
        }

        public void Initialize(StageInfoRewardWindow awd)
        {
            this.m_admin_window = awd;
            // Touch handling is tied to the owning window's reward list, with a plain click doing
            // nothing and a long press opening the info window.
            this.m_touch_control.initialize(awd.reward_list, 0, OnClick, OnLongPress);
        }
        //報酬情報をセット
        public void SetRewardInfo(RewardInfo reward_info)
        {
            this.m_reward_icon.setReward(reward_info, true, false);
            return;
        }
        public void SetVisible(bool vible)
        {
            this.m_reward_icon.gameObject.SetActive(vible);
        }
        void OnClick(int touch_idx)
        {
            //クリックで情報表示はなし
        }
        void OnLongPress(int idx)
        {
            // Uses the reward held by the icon, so it shows the slot's latest SetRewardInfo.
            this.m_admin_window.OnOpenInfoWindow(this.info);
        }
        public void notifyScroll()
        {
            this.m_touch_control.notifyScroll();
        }

    }

    protected void Start()
    {
        for (int i = 0; i < 4; ++i)
        {
            this.m_reward[i].Initialize(m_admin_window);
        }
        return;
    }
    protected override bool updateItem()
    {
        StageQuestRaidBoss info = StageMgr.Instance.select_stage.raid_boss;
        // Returning false signals the list that this index has nothing to show: no raid boss, no
        // array for the type, or an index past its end.
        if(info == null) {
            return false;
        }
        if( m_admin_window.type == StageInfoRewardWindow.TYPE.CLEAR ) {
            if(info.clear_reward == null) {
                return false;
            }
            if( info.clear_reward.Length <= this.m_index ) {
                return false;
            }
            StageQuestRaidBossClearRewardInfo reward_info = info.clear_reward[this.m_index];
            // For clear rewards the earned mark follows the server's is_already flag being
            // non-zero.
            SetAchievementPt(reward_info.need_point, reward_info.is_already != 0);
            SetReward(ref reward_info.rewards);
        } else {
            if(info.attack_reward == null) {
                return false;
            }
            if(info.attack_reward.Length <= this.m_index) {
                return false;
            }
            int point = info.attack_reward[this.m_index].need_point;
            // Attack rewards count as earned once the boss's point reaches need_point; for example
            // need_point 500 with point 800 shows the mark, 900 with 800 does not.
            SetAchievementPt(point, point <= info.point);
            SetReward(ref info.attack_reward[this.m_index].rewards);
        }
        return base.updateItem();
    }
    //必要スコアをセット
    void SetAchievementPt(int point, bool is_get)
    {
        //スコア
        this.m_achievement_pt_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 30, 20, point);
        //取得済みかどうか
        this.m_get_sprite.gameObject.SetActive(is_get);
        return;
    }
    //報酬情報をセット
    void SetReward(ref RewardInfo[] rewards)
    {
        // Shows slots up to the reward count and hides the rest; with 2 rewards slots 0 and 1 are
        // filled and 2 and 3 are hidden, and rewards beyond the fourth are not shown.
        for (int i = 0; i < 4; ++i) {
            bool is_reward = i < rewards.Length;
            this.m_reward[i].SetVisible(is_reward);
            if (is_reward) {
                this.m_reward[i].SetRewardInfo(rewards[i]);
            }
        }
        return;
    }
    public override void notifyScroll()
    {
        // Slots are told about scrolling before the row itself.
        for (int i = 0; i < 4; ++i)
        {
            this.m_reward[i].notifyScroll();
        }
        base.notifyScroll();
    }
}
