/*
 * Prepares an enemy skill action from a result command group, with ENEMY1 always as the actor. It
 * reads the target from slot 2 and the enemy action id from slot 5, then looks up enemy skill
 * data. It registers damage with BattleDamageMgr and publishes actor, target and movie name on
 * BattleActionMgr. While a named playlist is being fetched, it holds off base initialization and
 * reports IsInitWait true.
 */
namespace battle
{
    using System;

    public class BattleActionEnemy : BattleActionListBase
    {
        private bool m_is_init_wait;
        private ResultCmdGroup m_rescmdgrp;

        public BattleActionEnemy()
        {
        }

        public override void SetResultCmdGroup(ResultCmdGroup rescmdgrp)
        {
            this.m_rescmdgrp = rescmdgrp;
        }

        public override void Init()
        {
            m_is_init_wait = true;
            // Used as the playlist callback, this delegate clears the wait flag and then runs base
            // initialization.
            if (CalcResultList(delegate {
                this.m_is_init_wait = false;
                base.Init();
            }))
            {
                return;
            }
            // With no group, no damage manager or no playlist name, initialization happens at
            // once.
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
            // The actor is ENEMY1 whatever the command holds, and the action tag below is derived
            // from it.
            BATTLE5_MEMBER_TYPE actor_type = BATTLE5_MEMBER_TYPE.ENEMY1;
            BATTLE5_MEMBER_TYPE target_type = BattleDefs.cnvMemberType(this.m_rescmdgrp.cmd[2]);
            int enemy_action_id = this.m_rescmdgrp.cmd[5];
            SkillRoleCsvData data = TSingleton<SkillDataContainer>.instance.getEnemySkillRoleCsvData(enemy_action_id);
            bool has_playlist = false;
            TSingleton<BattleDamageMgr>.instance.setDamageData(actor_type, enemy_action_id, this.m_rescmdgrp);
            TSingleton<BattleActionMgr>.instance.ActorType = actor_type;
            TSingleton<BattleActionMgr>.instance.TargetType = target_type;
            TSingleton<BattleActionMgr>.instance.MovieName = (data != null) ? data.direct.movie_name : string.Empty;
            string action_tag = TSingleton<BattleActionMgr>.instance.GetActionTag(actor_type);
            if ((data != null) && !string.IsNullOrEmpty(data.direct.playlist_name))
            {
                has_playlist = true;
                TSingleton<BattleActionMgr>.instance.GetSetPlayList(action_tag, data.direct.playlist_name, delegate (BattleActionMgr.PlayList playlist) {
                    this.SetPlayList(action_tag, playlist);
                    callback.Invoke();
                });
            }
            // Consuming the group means a second Init without a new one skips the playlist wait.
            this.m_rescmdgrp = null;
            return has_playlist;
        }
    }
}
