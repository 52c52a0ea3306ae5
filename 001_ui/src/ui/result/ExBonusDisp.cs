/*
 * Shows an extra-bonus reward icon and, when the reward is new, plays a reveal sequence before
 * reporting completion through is_play_end. setReward must run before PlayEffect, because the
 * coroutine reads the stored reward. A new reward of type 6 or 13 shows a card cut-in, then the
 * card info window. Type 0x12 shows a buddy cut-in, then the buddy info scene. During each cut-in
 * the screen effect wall is up, and the coroutine waits on a flag that a callback clears.
 */
namespace ui.result
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class ExBonusDisp : UI_InOutObject
    {
        [SerializeField]
        private ui.common.RewardIcon m_reward_icon;
        [SerializeField]
        private NewCardAnimSet newCardAnimSet;
        [SerializeField]
        private NewBuddyAnimSet newBuddyAnimSet;
        private proto.ResultRewardInfo rewardInfo;
        private IEnumerator effectCoroutine;
        private bool isCutinPlayAnimation;
        private bool m_is_play_end;

        protected override void Awake()
        {
            base.Awake();
            // The icon starts empty until setReward supplies a reward.
            this.m_reward_icon.initialize(null);
            this.isCutinPlayAnimation = false;
            this.is_play_end = false;
        }

        /// <summary>
        /// Passed to the cut-in's play call; clearing the flag ends the coroutine's wait loop for
        /// that cut-in.
        /// </summary>
        public void cbOpenNewCardInfo()
        {
            this.isCutinPlayAnimation = false;
        }

        public bool is_play_end
        {
            get
            {
                return this.m_is_play_end;
            }
            set
            {
                this.m_is_play_end = value;
            }
        }

        public void PlayEffect()
        {
            // is_play_end goes false at once, so anything polling it waits for this run.
            this.is_play_end = false;
            this.isCutinPlayAnimation = true;
            this.effectCoroutine = this.PlayEffectCoroutine();
            base.StartCoroutine(this.effectCoroutine);
        }

        private IEnumerator PlayEffectCoroutine()
        {
            bool isWaitCardInfo = false;
            if (this.rewardInfo.is_new != 0)
            {
                if ((this.rewardInfo.reward.type == 6) || (this.rewardInfo.reward.type == 13))
                {
                    isWaitCardInfo = true;
                    // Uses the first unique id, or 0 when none was sent.
                    long uid = (this.rewardInfo.uniqid == null) ? 0L : this.rewardInfo.uniqid[0];
                    TSingleton<ScreenEffectMgr>.instance.wall();
                    this.newCardAnimSet.setInfo(CardUtility.GetCardInfoFromID(uid, this.rewardInfo.reward.reward_typeid, 0));
                    this.newCardAnimSet.setHonor(TSingleton<HonorMgr>.instance.GetHonorNewHonorIDs(this.rewardInfo, true));
                    this.newCardAnimSet.play(new Action(this.cbOpenNewCardInfo));
                    this.isCutinPlayAnimation = true;
                    while (this.isCutinPlayAnimation)
                    {
                        yield return null;
                    }
                    TSingleton<ScreenEffectMgr>.instance.clearWall();
                    // The close callback is installed before the window opens. It clears
                    // isWaitCardInfo, which ends the final wait loop, and it hides the cut-in.
                    TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.close_end_cb = delegate {
                        isWaitCardInfo = false;
                        this.newCardAnimSet.hide();
                    };
                    TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.set(CardUtility.GetCardInfoFromID(uid, this.rewardInfo.reward.reward_typeid, 0), false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL);
                    TMonoBehaviourSingleton<ui.cardinfo.CardInfoWindow>.instance.open(ui.cardinfo.CardInfoWindow.DECIDEBTN_TYPE.OK, true, true, 1, ui.cardinfo.CardInfoWindow.BACKBTN_TYPE.NONE, ui.cardinfo.CardInfoStatus.DISP_TYPE.NONE);
                }
            }
            if ((this.rewardInfo.is_new != 0) && (this.rewardInfo.reward.type == 0x12))
            {
                isWaitCardInfo = true;
                long uid = (this.rewardInfo.uniqid == null) ? 0L : this.rewardInfo.uniqid[0];
                TSingleton<ScreenEffectMgr>.instance.wall();
                this.newBuddyAnimSet.setInfo(this.rewardInfo.reward.reward_typeid);
                this.newBuddyAnimSet.setHonor(TSingleton<HonorMgr>.instance.GetHonorNewHonorIDs(this.rewardInfo, true));
                this.newBuddyAnimSet.play(new Action(this.cbOpenNewCardInfo));
                this.isCutinPlayAnimation = true;
                while (this.isCutinPlayAnimation)
                {
                    yield return null;
                }
                TSingleton<ScreenEffectMgr>.instance.clearWall();
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose = delegate {
                    isWaitCardInfo = false;
                    this.newBuddyAnimSet.hide();
                    // The handler removes itself, so later closes of the buddy scene no longer
                    // touch this reward.
                    TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.onClose = null;
                };
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.Open(this.rewardInfo.reward, true, false);
                TSceneBaseBehaviourSingleton<BuddyInfoScene>.instance.SetDecideBtnType(ui.buddyinfo.BuddyInfoDecideBtn.MODE.OK);
            }
            // With no new reward, isWaitCardInfo stays false and the run ends without yielding, so
            // is_play_end is already true when PlayEffect returns.
            while (isWaitCardInfo)
            {
                yield return null;
            }
            this.is_play_end = true;
        }

        public void setReward(proto.ResultRewardInfo info)
        {
            this.m_reward_icon.setReward(info, true, false);
            this.rewardInfo = info;
        }
    }
}
