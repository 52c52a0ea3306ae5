/*
 * Base lifecycle for one battle action: Init resets its state, Exec starts it once through
 * OnActionStart, and Exit shows hidden models again, tells BattleActionMgr the action ended and
 * fires the stored end callback. Subclasses count the completions they still await in
 * m_entry_end_callback_num. Each EndCallback lowers that count, and once it reaches zero or below
 * it triggers Exit. Cancel, Skip, Omit and ForceExit either cut that count or jump straight to
 * Exit.
 */
namespace battle
{
    using System;
    using System.Collections.Generic;

    public class BattleActionBase
    {
        /// <summary>
        /// Each stored callback runs at most once, because Exit clears it before calling it.
        /// </summary>
        protected Action m_end_callback;
        private bool m_is_exec_action;
        /// <summary>
        /// Number of completions still awaited. EndCallback exits when this drops to zero or below,
        /// so with 2 pending the second completion triggers Exit.
        /// </summary>
        protected int m_entry_end_callback_num;
        /// <summary>
        /// Member types whose models ChangeShowAll switches back on when the action exits.
        /// </summary>
        protected List<BATTLE5_MEMBER_TYPE> m_change_hide_list = new List<BATTLE5_MEMBER_TYPE>();

        public BattleActionBase()
        {
        }

        public bool IsExecAction
        {
            get
            {
                return this.m_is_exec_action;
            }
            protected set
            {
                this.m_is_exec_action = value;
            }
        }

        public virtual void SetActionInfo(BattleActionMgr.ActionInfo aki)
        {
        }

        public virtual void SetPlayList(string action_tag, BattleActionMgr.PlayList playlist)
        {
        }

        public virtual void SetActionInfoList(List<BattleActionMgr.ActionInfo> aki_list)
        {
        }

        public virtual void SetCameraInfo(BattleCameraManage.CameraInfo camera_info)
        {
        }

        public virtual void SetResultCmdGroup(ResultCmdGroup rescmdgrp)
        {
        }

        public void SetEndCallback(Action action)
        {
            this.m_end_callback = action;
        }

        public virtual void Init()
        {
            // Exec does nothing while this flag is set, and Exit leaves it set, so Init must run
            // again before the action can start anew.
            this.m_is_exec_action = false;
            this.m_change_hide_list.Clear();
            this.m_entry_end_callback_num = 0;
        }

        public virtual void Exec()
        {
            if (this.m_is_exec_action)
            {
                return;
            }
            this.m_is_exec_action = true;
            this.OnActionStart();
        }

        public virtual void Exit()
        {
            this.m_entry_end_callback_num = 0;
            this.ChangeShowAll();
            if (TSingleton<BattleActionMgr>.instance != null)
            {
                TSingleton<BattleActionMgr>.instance.OnActionEnd();
            }
            if (this.m_end_callback != null)
            {
                // The field is cleared before the call so that an Exit triggered from inside the
                // callback cannot fire it a second time.
                Action m_end_callback = this.m_end_callback;
                this.m_end_callback = null;
                m_end_callback();
            }
        }

        public virtual void Update()
        {
        }

        public virtual void ForceExit()
        {
            this.Exit();
        }

        public virtual void Cancel()
        {
            // The callback is dropped first, so Exit ends the action without notifying whoever set
            // it.
            this.m_end_callback = null;
            this.Exit();
        }

        public virtual void Omit()
        {
            // This only zeroes the count; unlike Skip, it neither calls EndCallback nor exits.
            this.m_entry_end_callback_num = 0;
        }

        public virtual void Skip()
        {
            if (TSingleton<BattleActionMgr>.instance != null)
            {
                TSingleton<BattleActionMgr>.instance.EventSkipMode = true;
            }
            // With the count at zero, the base EndCallback drops it to -1 and so reaches Exit,
            // unless a subclass override defers that step.
            this.m_entry_end_callback_num = 0;
            this.EndCallback();
        }

        public virtual bool IsInitWait()
        {
            return false;
        }

        protected virtual void OnInitWait()
        {
            // Base IsInitWait is false, so Exec runs at once here; subclasses that return true
            // keep the action idle.
            if (this.IsInitWait())
            {
                return;
            }
            this.Exec();
        }

        protected virtual void OnActionStart()
        {
        }

        protected void ChangeShowAll()
        {
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage != null)
            {
                foreach (BATTLE5_MEMBER_TYPE type in this.m_change_hide_list)
                {
                    BattleModelManage.ModelInfo info = model_manage.GetModelInfo(type);
                    if (info != null)
                    {
                        info.modelControl.SetActive(true);
                    }
                }
            }
            // The list is cleared even when no model manager exists, so entries never carry into
            // the next action.
            this.m_change_hide_list.Clear();
        }

        protected ATTR GetDamageAttr(ResultCmdGroup rescmdgrp)
        {
            if (rescmdgrp != null)
            {
                for (int i = 0; i < rescmdgrp.res_cmd_list.Count; i++)
                {
                    ResultCmd cmd = rescmdgrp.res_cmd_list[i];
                    // Only damage commands count. Slot 5 holds the attribute, the first non-NULL
                    // one wins, and NULL is returned when none is found or the group is null.
                    if ((cmd.cmd == BATTLE5_RESULT_CMD.DMG) && (((ATTR) cmd[5]) != ATTR.NULL))
                    {
                        return (ATTR) cmd[5];
                    }
                }
            }
            return ATTR.NULL;
        }

        protected virtual void EndCallback()
        {
            this.m_entry_end_callback_num--;
            if (this.m_entry_end_callback_num <= 0)
            {
                this.Exit();
            }
        }
    }
}
