/*
 * Plays burst-gauge animations for the members named in a result command group and ends the action
 * once the started animations have reported back. CalcResultList adds one to
 * m_entry_end_callback_num for each trance entry or break animation it starts and passes
 * EndCallback as that animation's completion. The EndCallback override moves the camera to the
 * all-members view before handing off to the base countdown and Exit. Init consumes the stored
 * group, so SetResultCmdGroup must be called before it.
 */
namespace battle
{
    using System;

    public class BattleActionBurst : BattleActionListBase
    {
        private bool m_is_init_wait;
        private ResultCmdGroup m_rescmdgrp;

        public BattleActionBurst()
        {
        }

        public override void SetResultCmdGroup(ResultCmdGroup rescmdgrp)
        {
            this.m_rescmdgrp = rescmdgrp;
        }

        public override void Init()
        {
            m_is_init_wait = true;
            if (CalcResultList(delegate {
                this.m_is_init_wait = false;
                base.Init();
            }))
            {
                return;
            }
            // Reached when CalcResultList returns false because there is no group or no model
            // manager; the flag is dropped and base initialization runs directly.
            m_is_init_wait = false;
            base.Init();
        }

        public override bool IsInitWait()
        {
            return (this.m_is_init_wait || base.IsInitWait());
        }

        protected override void EndCallback()
        {
            this.m_entry_end_callback_num--;
            if (this.m_entry_end_callback_num <= 0)
            {
                BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
                info.type = BattleCameraManage.CAMERA_TYPE.All;
                info.move_time = 0.5f;
                // Base EndCallback decrements once more, so the count is already at or below zero
                // and Exit follows the camera move. For example, with two animations the count
                // goes 2 to 1 to 0, the camera moves, and then the base drops it to -1 and exits.
                BattleManageBase<BattleCameraManage>.instance.ChangeCamera(info, delegate {
                    base.EndCallback();
                });
            }
        }

        private bool CalcResultList(Action callback)
        {
            if (this.m_rescmdgrp == null)
            {
                return false;
            }
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage == null)
            {
                return false;
            }
            // Counting restarts here. Each animation adds one before it starts, and its finish
            // calls EndCallback to take one off.
            this.m_entry_end_callback_num = 0;
            for (int i = 0; i < this.m_rescmdgrp.res_cmd_list.Count; i++)
            {
                if (this.m_rescmdgrp.res_cmd_list[i].cmd == BATTLE5_RESULT_CMD.USER_BURST_GAUGE_STATE_CHANGE)
                {
                    BATTLE5_MEMBER_TYPE type = BattleDefs.cnvMemberType(this.m_rescmdgrp.res_cmd_list[i][0]);
                    BattleModelManage.ModelInfo info = model_manage.GetModelInfo(type);
                    if ((info != null) && !(info.modelControl == null))
                    {
                        // The model is shown before the game-over check, so a member in game-over
                        // state still becomes visible.
                        info.modelControl.SetActive(true);
                        if (!info.modelControl.isGameOverState())
                        {
                            // Slot 0 named the member and slot 1 holds the new gauge state. States
                            // other than BURST and BREAK play nothing and add nothing to the
                            // count.
                            switch (((USER_BURST_GAUGE_STATE) this.m_rescmdgrp.res_cmd_list[i][1]))
                            {
                                case USER_BURST_GAUGE_STATE.BURST:
                                    this.m_entry_end_callback_num++;
                                    info.modelControl.playTranceEntryAnimation(null, new Action(this.EndCallback));
                                    break;

                                case USER_BURST_GAUGE_STATE.BREAK:
                                    this.m_entry_end_callback_num++;
                                    info.modelControl.playTranceBreakAnimation(null, new Action(this.EndCallback));
                                    break;
                            }
                        }
                    }
                }
            }
            // When no animation started, EndCallback runs now: the count goes to -1, the camera
            // moves and the action exits.
            if (this.m_entry_end_callback_num <= 0)
            {
                this.EndCallback();
            }
            // Consuming the group means a second Init without a new group goes straight to base
            // initialization.
            this.m_rescmdgrp = null;
            return true;
        }
    }
}
