/*
 * Prepares a player card, sphere or hold skill action from a result command group. It resolves
 * actor, target and skill data, registers damage with BattleDamageMgr, and publishes actor, target
 * and movie name on BattleActionMgr. When the skill names a playlist, Init defers base
 * initialization until BattleActionMgr delivers that playlist, and IsInitWait stays true
 * meanwhile. Otherwise base Init runs immediately.
 */
namespace battle
{
    using System;

    public class BattleActionCardSkill : BattleActionListBase
    {
        private bool m_is_init_wait;
        private ResultCmdGroup m_rescmdgrp;

        public BattleActionCardSkill()
        {
        }

        public override void SetResultCmdGroup(ResultCmdGroup rescmdgrp)
        {
            this.m_rescmdgrp = rescmdgrp;
        }

        public override void Init()
        {
            m_is_init_wait = true;
            // Passed on as the playlist callback, this delegate lowers the wait flag and completes
            // base initialization.
            if (CalcResultList(delegate {
                this.m_is_init_wait = false;
                base.Init();
            }))
            {
                // True means a playlist request is pending, so initialization resumes from the
                // delegate above.
                return;
            }
            m_is_init_wait = false;
            base.Init();
        }

        public override bool IsInitWait()
        {
            return (this.m_is_init_wait || base.IsInitWait());
        }

        private bool CalcResultList(Action init_callback)
        {
            Action callback = init_callback;
            if (this.m_rescmdgrp == null)
            {
                return false;
            }
            if (TSingleton<BattleDamageMgr>.instance == null)
            {
                return false;
            }
            BATTLE5_MEMBER_TYPE actor_type = BATTLE5_MEMBER_TYPE.NONE;
            BATTLE5_MEMBER_TYPE target_type = BATTLE5_MEMBER_TYPE.NONE;
            int skill_id = -1;
            SkillRoleCsvData data = null;
            bool has_playlist = false;
            // Any other command type leaves actor and target NONE, skill id -1 and no skill data,
            // and damage data is still registered with those values.
            switch (this.m_rescmdgrp.cmd.cmd)
            {
                case BATTLE5_RESULT_CMD.CARD_SKILL:
                case BATTLE5_RESULT_CMD.SPHR_SKILL:
                    // Card and sphere skills read the actor from slot 0, the target from slot 3
                    // and the skill id from slot 8, then look up player skill data.
                    actor_type = BattleDefs.cnvMemberType(this.m_rescmdgrp.cmd[0]);
                    target_type = BattleDefs.cnvMemberType(this.m_rescmdgrp.cmd[3]);
                    skill_id = this.m_rescmdgrp.cmd[8];
                    data = TSingleton<SkillDataContainer>.instance.getPlayerSkillRoleCsvData(skill_id);
                    break;

                case BATTLE5_RESULT_CMD.HOLD_SKILL:
                    target_type = BattleDefs.cnvMemberType(this.m_rescmdgrp.cmd[4]);
                    skill_id = this.m_rescmdgrp.cmd[8];
                    // Hold skills take the member in slot 4 as both target and actor, and use the
                    // general skill table.
                    actor_type = target_type;
                    data = TSingleton<SkillDataContainer>.instance.getSkillRoleCsvData(skill_id);
                    break;
            }
            TSingleton<BattleDamageMgr>.instance.setDamageData(actor_type, skill_id, this.m_rescmdgrp);
            TSingleton<BattleActionMgr>.instance.ActorType = actor_type;
            TSingleton<BattleActionMgr>.instance.TargetType = target_type;
            // An empty name is published when no skill data was found.
            TSingleton<BattleActionMgr>.instance.MovieName = (data != null) ? data.direct.movie_name : string.Empty;
            string action_tag = TSingleton<BattleActionMgr>.instance.GetActionTag(actor_type);
            if ((data != null) && !string.IsNullOrEmpty(data.direct.playlist_name))
            {
                has_playlist = true;
                TSingleton<BattleActionMgr>.instance.GetSetPlayList(action_tag, data.direct.playlist_name, delegate (BattleActionMgr.PlayList playlist) {
                    SetPlayList(action_tag, playlist);
                    // SetPlayList stores the playlist first, because this callback goes on to run
                    // base initialization.
                    callback.Invoke();
                });
            }
            // The group is cleared so a repeated Init without a new group initializes directly.
            this.m_rescmdgrp = null;
            return has_playlist;
        }
    }
}
