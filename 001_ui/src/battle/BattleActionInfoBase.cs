namespace battle
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A step driven by one ActionInfo. It animates the players and the enemy, sets the camera, and
    /// can play a movie.
    /// </summary>
    public class BattleActionInfoBase : BattleActionBase
    {
        protected BattleActionMgr.ActionInfo m_action_info;
        /// <summary>
        /// Members whose animation end callback is still pending. Skip, Cancel and ForceExit clear
        /// their model callbacks so that late completions cannot re-enter.
        /// </summary>
        protected List<BATTLE5_MEMBER_TYPE> m_callback_entry_list;

        public BattleActionInfoBase()
        {
            this.m_callback_entry_list = new List<BATTLE5_MEMBER_TYPE>();
            this.m_action_info = null;
        }

        public override void SetActionInfo(BattleActionMgr.ActionInfo action_info)
        {
            this.m_action_info = action_info;
        }

        public override void Init()
        {
            base.Init();
            this.m_callback_entry_list.Clear();
        }

        public override void Exit()
        {
            // Cleared before base.Exit so that a re-entrant call sees no active info.
            this.m_action_info = null;
            this.m_callback_entry_list.Clear();
            base.Exit();
        }

        public override void ForceExit()
        {
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage != null)
            {
                for (int i = 0; i < this.m_callback_entry_list.Count; i++)
                {
                    BattleModelManage.ModelInfo info = model_manage.GetModelInfo(this.m_callback_entry_list[i]);
                    if ((info != null) && (info.modelAnimation != null))
                    {
                        // Detaches the model's pending callback before exiting, so a later
                        // animation end cannot call EndCallback on this step again.
                        info.modelAnimation.set_end_callback = null;
                    }
                }
            }
            this.m_callback_entry_list.Clear();
            base.ForceExit();
        }

        public override void Cancel()
        {
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage != null)
            {
                for (int i = 0; i < this.m_callback_entry_list.Count; i++)
                {
                    BattleModelManage.ModelInfo info = model_manage.GetModelInfo(this.m_callback_entry_list[i]);
                    if ((info != null) && (info.modelAnimation != null))
                    {
                        info.modelAnimation.set_end_callback = null;
                    }
                }
            }
            this.m_callback_entry_list.Clear();
            base.Cancel();
        }

        public override void Skip()
        {
            // Skip is ignored unless the info allows it.
            if (!this.IsCanSkip())
            {
                return;
            }
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage != null)
            {
                for (int i = 0; i < this.m_callback_entry_list.Count; i++)
                {
                    BattleModelManage.ModelInfo info = model_manage.GetModelInfo(this.m_callback_entry_list[i]);
                    if ((info != null) && (info.modelAnimation != null))
                    {
                        info.modelAnimation.set_end_callback = null;
                    }
                }
            }
            this.m_callback_entry_list.Clear();
            base.Skip();
        }

        protected override void OnActionStart()
        {
            // Each Setting* call below adds to this count for every callback it registers.
            this.m_entry_end_callback_num = 0;
            if (this.m_action_info != null)
            {
                bool is_omit = TSingleton<BattleActionMgr>.instance.IsCallOmit;
                bool is_event_skip = TSingleton<BattleActionMgr>.instance.EventSkipMode;
                // In normal mode, an action flagged not_omit_skip is dropped at once, without
                // animating.
                if (!is_omit && this.m_action_info.not_omit_skip)
                {
                    this.ForceExit();
                }
                else if ((is_omit && this.m_action_info.omit_skip) || (is_event_skip && this.IsCanSkip()))
                {
                    this.EndCallback();
                }
                else
                {
                    this.SettingCamera();
                    this.SettingPlayer(is_omit);
                    this.SettingEnemy(is_omit);
                    this.SettingOther();
                    // When nothing registered a callback, for example everything was hidden, the
                    // step ends immediately.
                    if (this.m_entry_end_callback_num <= 0)
                    {
                        this.EndCallback();
                    }
                }
            }
            else
            {
                this.EndCallback();
            }
        }

        protected bool SettingCamera()
        {
            if (this.m_action_info == null)
            {
                return false;
            }
            if (BattleManageBase<BattleCameraManage>.instance == null)
            {
                return false;
            }
            switch (this.m_action_info.genre)
            {
                case BattleActionMgr.ACTION_GENRE.PlayerAll:
                case BattleActionMgr.ACTION_GENRE.PlayerOne:
                case BattleActionMgr.ACTION_GENRE.EnemyOnly:
                {
                    BattleCameraManage.CameraInfo info;
                    // Omit mode uses its own camera setup.
                    if (TSingleton<BattleActionMgr>.instance.IsCallOmit)
                    {
                        info = this.m_action_info.camera_omit_info;
                    }
                    else
                    {
                        info = this.m_action_info.camera_info;
                    }
                    if (!BattleManageBase<BattleCameraManage>.instance.ChangeCamera(info, null))
                    {
                        return false;
                    }
                    break;
                }
                case BattleActionMgr.ACTION_GENRE.Movie:
                    break;

                default:
                    return false;
            }
            // The action tag is recorded only when the camera step succeeded or the genre is
            // Movie.
            BattleManageBase<BattleCameraManage>.instance.BattleEventStr = this.m_action_info.action_tag;
            return true;
        }

        protected bool SettingPlayer(bool is_omit)
        {
            // Omit mode also jumps the event animation to its end frame.
            bool is_skip_anim_frame = is_omit;
            if (this.m_action_info == null)
            {
                return false;
            }
            BATTLE5_MEMBER_TYPE none = BATTLE5_MEMBER_TYPE.NONE;
            BattleModelManage.ModelInfo model_info = null;
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage == null)
            {
                return false;
            }
            switch (this.m_action_info.genre)
            {
                case BattleActionMgr.ACTION_GENRE.PlayerAll:
                {
                    // Player member types are numbered 1 to BATTLE5_USER_MAX, matching
                    // player_infos by index.
                    for (int player_index = 0; player_index < Const.BATTLE5_USER_MAX; player_index++)
                    {
                        none = (BATTLE5_MEMBER_TYPE) (1 + player_index);
                        model_info = model_manage.GetModelInfo(none);
                        if ((model_info != null) && !(model_info.modelControl == null))
                        {
                            if (this.m_action_info.player_infos[player_index].hide)
                            {
                                this.m_change_hide_list.Add(none);
                                model_info.modelControl.SetActive(false);
                            }
                            else
                            {
                                // The count is raised before playAnimation because its callbacks
                                // may fire synchronously.
                                this.m_entry_end_callback_num++;
                                this.m_callback_entry_list.Add(none);
                                string name = this.m_action_info.player_infos[player_index].anim;
                                string event_anim_name = this.m_action_info.player_infos[player_index].event_anim;
                                BATTLE5_MEMBER_TYPE local_model_type = none;

                                Action<bool> res_ca = delegate (bool res)
                                {
                                    // If the animation could not start, the pending entry is
                                    // undone. EndCallback will not be called for it.
                                    if (!res)
                                    {
                                        this.m_entry_end_callback_num--;
                                        this.m_callback_entry_list.Remove(local_model_type);
                                    }
                                    else if (((event_anim_name != null) && (0 < event_anim_name.Length)) && !model_info.modelControl.ChangeEventAnimation(event_anim_name, is_skip_anim_frame))
                                    {
                                        // The increment and decrement around StopAnimation keep
                                        // the count above zero in case StopAnimation fires
                                        // EndCallback synchronously. The entry is then released.
                                        this.m_entry_end_callback_num++;
                                        model_info.modelControl.StopAnimation();
                                        this.m_entry_end_callback_num--;
                                        this.m_callback_entry_list.Remove(local_model_type);
                                    }
                                };

                                model_info.modelControl.playAnimation(name, null, res_ca, new Action(this.EndCallback), 0f, false, ModelCmnAnimData.ANIMATION_TYPE.none);
                            }
                        }
                    }
                    break;
                }
                case BattleActionMgr.ACTION_GENRE.PlayerOne:
                {
                    BATTLE5_MEMBER_TYPE actor_type = TSingleton<BattleActionMgr>.instance.ActorType;
                    if (actor_type != BATTLE5_MEMBER_TYPE.NONE)
                    {
                        model_info = model_manage.GetModelInfo(actor_type);
                        if ((model_info != null) && !(model_info.modelControl == null))
                        {
                            // Entry 0 applies to the acting player only. Entry 1, if present,
                            // controls hiding the other players.
                            if (!this.m_action_info.player_infos[0].hide)
                            {
                                this.m_entry_end_callback_num++;
                                this.m_callback_entry_list.Add(actor_type);
                                
                                string name = this.m_action_info.player_infos[0].anim;
                                string event_anim_name = this.m_action_info.player_infos[0].event_anim;
                                BATTLE5_MEMBER_TYPE local_model_type = actor_type;

                                Action<bool> res_ca = delegate (bool res)
                                {
                                    if (!res)
                                    {
                                        this.m_entry_end_callback_num--;
                                        this.m_callback_entry_list.Remove(local_model_type);
                                    }
                                    else if (((event_anim_name != null) && (0 < event_anim_name.Length)) && !model_info.modelControl.ChangeEventAnimation(event_anim_name, is_skip_anim_frame))
                                    {
                                        this.m_entry_end_callback_num++;
                                        model_info.modelControl.StopAnimation();
                                        this.m_entry_end_callback_num--;
                                        this.m_callback_entry_list.Remove(local_model_type);
                                    }
                                };
                                
                                model_info.modelControl.playAnimation(name, null, res_ca, new Action(this.EndCallback), 0f, false, ModelCmnAnimData.ANIMATION_TYPE.none);
                            }
                            else
                            {
                                // This hide is not added to m_change_hide_list, so Exit does not
                                // reshow this model.
                                model_info.modelControl.SetActive(false);
                            }
                        }
                    }
                    if ((this.m_action_info != null) && (this.m_action_info.player_infos != null) && (this.m_action_info.player_infos.Count >= 2) && this.m_action_info.player_infos[1].hide)
                    {
                        for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                        {
                            none = (BATTLE5_MEMBER_TYPE) (1 + i);
                            if (actor_type != none)
                            {
                                BattleModelManage.ModelInfo other_info = model_manage.GetModelInfo(none);
                                if ((other_info == null) || (other_info.modelControl == null))
                                {
                                    continue;
                                }
                                // Other players hidden here are reshown on Exit.
                                this.m_change_hide_list.Add(none);
                                other_info.modelControl.SetActive(false);
                            }
                        }
                    }
                    break;
                }
                case BattleActionMgr.ACTION_GENRE.EnemyOnly:
                    // For enemy-only actions, entry 0's hide flag hides every player.
                    if ((this.m_action_info != null) && (this.m_action_info.player_infos != null) && (this.m_action_info.player_infos.Count >= 1) && this.m_action_info.player_infos[0].hide)
                    {
                        for (int j = 0; j < Const.BATTLE5_USER_MAX; j++)
                        {
                            none = (BATTLE5_MEMBER_TYPE) (1 + j);
                            model_info = model_manage.GetModelInfo(none);
                            if ((model_info == null) || (model_info.modelControl == null))
                            {
                                continue;
                            }
                            this.m_change_hide_list.Add(none);
                            model_info.modelControl.SetActive(false);
                        }
                        break;
                    }
                    break;

                case BattleActionMgr.ACTION_GENRE.Movie:
                    break;

                default:
                    return false;
            }
            return true;
        }

        protected bool SettingEnemy(bool is_omit)
        {
            bool is_skip_anim_frame = is_omit;
            if (this.m_action_info == null)
            {
                return false;
            }
            BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
            if (model_manage == null)
            {
                return false;
            }
            BattleModelManage.ModelInfo model_info = model_manage.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
            if ((model_info == null) || (model_info.modelControl == null))
            {
                return false;
            }
            switch (this.m_action_info.genre)
            {
                case BattleActionMgr.ACTION_GENRE.PlayerAll:
                case BattleActionMgr.ACTION_GENRE.PlayerOne:
                case BattleActionMgr.ACTION_GENRE.EnemyOnly:
                {
                    if (!this.m_action_info.enemy_info.hide)
                    {
                        if (model_info.modelControl != null)
                        {
                            this.m_entry_end_callback_num++;
                            this.m_callback_entry_list.Add(BATTLE5_MEMBER_TYPE.ENEMY1);
                            string motion_name = this.m_action_info.enemy_info.anim;
                            string event_anim_name = this.m_action_info.enemy_info.event_anim;
                            string vib_file_name = motion_name;
                            // The vibration file name is built from the motion name when it has
                            // more than 9 characters. It takes characters 4 to 7 and everything
                            // after index 9, plus the last two characters of the model id, as
                            // "mot_{id}_{chars}_{rest}". Shorter names are used unchanged.
                            if (!string.IsNullOrEmpty(motion_name) && (9 < motion_name.Length))
                            {
                                string strA = motion_name.Substring(4, 4);
                                string motion_rest = motion_name.Substring(9);
                                string model_id = model_info.model_id;
                                // Assumes model_id has at least 2 characters, otherwise Substring
                                // throws.
                                string model_suffix = model_id.Substring(model_id.Length - 2);
                                vib_file_name = string.Format("mot_{0}_{1}_{2}", model_suffix, strA, motion_rest);
                            }
                            model_info.modelControl.playAnimation(vib_file_name, motion_name, delegate (bool res) {
                                if (!res)
                                {
                                    this.m_entry_end_callback_num--;
                                    this.m_callback_entry_list.Remove(BATTLE5_MEMBER_TYPE.ENEMY1);
                                }
                                else if (((event_anim_name != null) && (0 < event_anim_name.Length)) && !model_info.modelControl.ChangeEventAnimation(event_anim_name, is_skip_anim_frame))
                                {
                                    this.m_entry_end_callback_num++;
                                    model_info.modelControl.StopAnimation();
                                    this.m_entry_end_callback_num--;
                                    this.m_callback_entry_list.Remove(BATTLE5_MEMBER_TYPE.ENEMY1);
                                }
                            }, new Action(this.EndCallback), 0f, false, ModelCmnAnimData.ANIMATION_TYPE.none);
                        }
                        BattlePlacementManage placement_manage = BattleManageBase<BattlePlacementManage>.instance;
                        if (placement_manage != null)
                        {
                            BATTLE5_MEMBER_TYPE selfMemberType = BattleDefs.getSelfMemberType();
                            switch (this.m_action_info.enemy_info.placement)
                            {
                                case BattlePlacementManage.PLACEMENT_TYPE.Near:
                                {
                                    BATTLE5_MEMBER_TYPE target_type = TSingleton<BattleActionMgr>.instance.TargetType;
                                    if (target_type != BATTLE5_MEMBER_TYPE.NONE)
                                    {
                                        // Converts the target into a slot on the placement layout.
                                        // Slot 0 is the own player. Other players are shifted up
                                        // by one when they come before self in type order.
                                        int userMemberTypeIndex = BattleDefs.getUserMemberTypeIndex(target_type);
                                        if (selfMemberType > target_type)
                                        {
                                            userMemberTypeIndex++;
                                        }
                                        else if (selfMemberType == target_type)
                                        {
                                            userMemberTypeIndex = 0;
                                        }
                                        // Slots at or beyond BATTLE5_USER_MAX leave the enemy
                                        // where it is.
                                        if (userMemberTypeIndex < Const.BATTLE5_USER_MAX)
                                        {
                                            BattlePlacementManage.PlacementInfo.Player player = placement_manage.Placement.GetPlayer(userMemberTypeIndex);
                                            model_info.SetPosition(player.enemy_position);
                                            // Turns the enemy to face the targeted player.
                                            model_manage.SetDirection(player.player_position, BATTLE5_MEMBER_TYPE.ENEMY1);
                                        }
                                    }
                                    break;
                                }
                                case BattlePlacementManage.PLACEMENT_TYPE.Far:
                                    model_info.SetPosition(placement_manage.GetEnemyPosition());
                                    break;
                            }
                        }
                    }
                    else
                    {
                        this.m_change_hide_list.Add(BATTLE5_MEMBER_TYPE.ENEMY1);
                        model_info.modelControl.SetActive(false);
                    }
                    break;
                }
                case BattleActionMgr.ACTION_GENRE.Movie:
                    break;

                default:
                    return false;
            }
            return true;
        }

        protected bool SettingOther()
        {
            if (this.m_action_info == null)
            {
                return false;
            }
            switch (this.m_action_info.genre)
            {
                case BattleActionMgr.ACTION_GENRE.PlayerAll:
                case BattleActionMgr.ACTION_GENRE.PlayerOne:
                case BattleActionMgr.ACTION_GENRE.EnemyOnly:
                    break;

                case BattleActionMgr.ACTION_GENRE.Movie:
                {
                    // Uses the movie name published by the skill setup step. If it is empty, the
                    // Movie genre does nothing.
                    string movie_name = TSingleton<BattleActionMgr>.instance.MovieName;
                    if (!string.IsNullOrEmpty(movie_name))
                    {
                        BattleModelManage model_manage = BattleManageBase<BattleModelManage>.instance;
                        if (model_manage != null)
                        {
                            for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                            {
                                BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE) (1 + i);
                                BattleModelManage.ModelInfo info = model_manage.GetModelInfo(member_type);
                                if (info != null)
                                {
                                    this.m_change_hide_list.Add(member_type);
                                    info.modelControl.SetActive(false);
                                }
                            }
                            BattleModelManage.ModelInfo enemy_info = model_manage.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
                            if (enemy_info != null)
                            {
                                this.m_change_hide_list.Add(BATTLE5_MEMBER_TYPE.ENEMY1);
                                enemy_info.modelControl.SetActive(false);
                            }
                        }
                        // The movie counts as one pending callback. On failure it is released
                        // without ending, and the zero check in OnActionStart then ends the step.
                        this.m_entry_end_callback_num++;
                        TSingleton<BattleMgr>.instance.playMovie(movie_name, delegate(bool res)
                        {
                            if(!res)
                            {
                                this.m_entry_end_callback_num--;
                            }
                            else
                            {
                                this.EndCallback();
                            }
                        });
                    }
                    break;
                }

                default:
                    return false;
            }
            return true;
        }

        protected bool IsCanSkip()
        {
            return ((this.m_action_info != null) && this.m_action_info.can_skip);
        }
    }
}
