/*
 * Gives a 3D enemy its HP gauge, aim point and effect scripts, and drives the battle action
 * playlists for entry, death and charge. initialize runs only after parts exist and takes its aim
 * object from the member data's target transform. The aim point is projected through the battle
 * direction camera. The entry, death and charge methods start a script or an action playlist for
 * ENEMY1. Their callbacks set flags on the direction object, such as is_death, the charge
 * start/end flags and the camera-animation flags.
 */
using UnityEngine;
using battle;

using ui.common;

namespace ui.battle{
    /// <summary>
    ///スクリプター用の３Ｄ敵のクラス
    /// </summary>
    public class Enemy3D : Enemy {

        #region initialize

        public override bool initialize(
                BATTLE5_MEMBER_TYPE member_type,BATTLE5_MEMBER_TYPE parent_member_type,int enemy_id,System.Action end_cb
        ) {
            // Before parts are created, the call is stored as a delegate that repeats it with the
            // same arguments, and true is returned without running the setup.
            if (m_parts_create == false) {
                m_parts_create_cb = delegate() {
                    initialize(member_type,parent_member_type,enemy_id,end_cb);
                };

                return true;
            }

            // Unlike the 2D enemy, there is no icon; only the HP set is looked up, and only while
            // it is still null.
            if (m_hpset == null) {
                m_hpset = GetComponentInChildren<EnemyHPSet>();
            }

            release();
            
            m_member_data = TSingleton<BattleParamMgr>.instance != null ?
                            TSingleton<BattleParamMgr>.instance.getMemberData(member_type) : null;
            if (m_member_data == null) {
                return false;
            }
            m_member_type = member_type;
            m_parent_member_type = parent_member_type;

            // The aim object is the member data's target transform. m_obj stays null when there is
            // none, and getTargetPos then returns just the correction offset.
            m_obj = m_member_data.target_transform != null ? m_member_data.target_transform.gameObject : null;

            if (m_hpset != null) {
                Vector3 parent_pos = Global.getAnchor(Global.ANCHOR.T).transform.position;
                m_hpset.transform.position = new Vector3(m_hpset.transform.position.x,parent_pos.y,m_hpset.transform.position.z);

                m_hpset.transform.localPosition += EnemySet.instance.uiposData.poss[BattleDefs.getEnemyMemberTypeIndex(member_type)].hpset;

                // A non-zero trance_gauge_limit gives EXIST, and 0 gives NON_EXIST.
                m_hpset.initialize(m_member_data.enemy.is_boss,m_member_data.battle_param.hp,m_member_data.battle_param.hp_max.param,m_member_data.enemy.hp_bar_num,
                    (m_member_data.enemy.trance_gauge_limit != 0 ? ENEMY_TRANCE_GAUGE_STATE.EXIST : ENEMY_TRANCE_GAUGE_STATE.NON_EXIST),m_member_data.enemy.trance_gauge_limit,
                    m_member_data.name,m_member_data.enemy.tribal_id,this);
                m_hpset.setAttr(m_member_data.attr);
            }

            m_base_data.target.target_data = TSingleton<EnemyTargetDataContainer>.instance.getEnemyTargetCsvData(enemy_id);

            // Inserting at index 0 twice puts "script/battle/3d/" first, then "script/battle/",
            // ahead of any earlier entries.
            m_head_path_list.Insert(0,"script/battle/");
            m_head_path_list.Insert(0,"script/battle/3d/");

            if (end_cb != null) {
                end_cb();
            }

            return true;
        }

        #endregion

        #region interface

        public override Vector3 getTargetPos() {
            // Projection needs both the aim object and the direction camera; if either is missing,
            // only the correction offset is returned.
            if (m_obj == null || TSingleton<BattleDirectionMgr>.instance.getCamera() == null) {
                return getTargetRevisePos();
            }

            // The world position is projected through the camera into NGUI screen space, z is
            // cleared, and the second poss entry of the target data is added as a correction.
            Vector3 target_pos = Global.convPos3DToNGUIScreen(TSingleton<BattleDirectionMgr>.instance.getCamera(),
                                                              m_obj.transform.position);
            target_pos.z       = 0.0f;

            return target_pos + getTargetRevisePos();
        }

        public override Vector3 getTargetRevisePos() {
            Vector3 revise = Vector3.zero;
            if (m_base_data.target.target_data != null) {
                revise = m_base_data.target.target_data.poss[1].e;
            }

            return revise;
        }

        public override Vector3 getDispPos() {
            // The display point is the aim point itself, so it includes the correction and has z
            // cleared.
            return getTargetPos();
        }

        public override void setScriptorCommonValue(ScriptorBase scriptor) {
            if (scriptor == null) {
                return;
            }
            if (m_member_data == null) {
                return;
            }

            // Only common values are set here, with the 2D flag at 0; unlike the 2D enemy, no icon
            // objects are passed.
            scriptor.setValue(DIRECT_IS_2D_VALUE_NAME,new ScriptorVariableInt(0));
            scriptor.setValue(DIRECT_NAME_VALUE_NAME,new ScriptorVariableString(m_member_data.name));
            scriptor.setValue(DIRECT_MEMBER_TYPE_VALUE_NAME,new ScriptorVariableInt((int)m_member_type));
            scriptor.setValue(DIRECT_ENEMY_VALUE_NAME,new ScriptorVariableGameObject(gameObject));
            scriptor.setValue(DIRECT_ENEMY_HPSET_VALUE_NAME,new ScriptorVariableGameObject(m_hpset != null ? m_hpset.gameObject : null));
            scriptor.setValue(DIRECT_ENEMY_IS_BOSS_VALUE_NAME,new ScriptorVariableInt(is_boss ? 1 : 0));
            scriptor.setValue(DIRECT_ENEMY_TARGET_POS_VALUE_NAME,new ScriptorVariableVector3(getTargetPos()));
            scriptor.setValue(DIRECT_DISP_POS_VALUE_NAME,new ScriptorVariableVector3(getDispPos()));
        }

        /// <summary>
        ///演出を呼ぶ入場演出
        /// </summary>
        /// <returns>現在再生中の演出スクリプター</returns>
        public override Scriptor directEntry() {
            uint state = Global.convValuesToFlags(STATUS_STATE.ENTRY);
            uint mask = state;

            // state and mask are the same value, and ENTRY is written to both flag sets.
            Global.setFlags(ref m_base_data.state_flags,state,mask);
            Global.setFlags(ref m_base_data.statedirect_flags,state,mask);

            Scriptor scriptor = null;
            // Only the root member plays the script and the playlist; any other member is only
            // activated, and null is returned.
            if (is_root_member) {
                if (_loadScriptor(out scriptor,DIRECT_ENEMY_ENTRY_FILE_PATH)) {
                    setScriptorCommonValue(scriptor);
                    scriptor.start();

                    {
                        // The action tag and the selected members are hard-coded to ENEMY1, not
                        // this enemy's member type. The entry playlist starts only when the script
                        // loaded.
                        string tag = TSingleton<BattleActionMgr>.instance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);

                        TSingleton<BattleActionMgr>.instance.selected_member = BATTLE5_MEMBER_TYPE.ENEMY1;
                        TSingleton<BattleActionMgr>.instance.selected_member_live = BATTLE5_MEMBER_TYPE.ENEMY1;
                        TSingleton<BattleActionMgr>.instance.ChangeActionPlayList(tag,BattleDefs.ENEMY_ENTRY_PLAYLIST_NAME,
                            delegate() {
                                //カメラのデフォ移動を許可
                                TSingleton<BattleDirectionMgr>.instance.direct_obj.is_default_camera_anim_skip = true;
                                // The first callback sets the camera-animation skip flag and
                                // passes null to ChangeActionAllCamera. The second callback marks
                                // the camera animation as ended.
                                TSingleton<BattleActionMgr>.instance.ChangeActionAllCamera(null);
                            },
                            delegate(bool is_direct_action) {
                                //演出用のカメラ移動が終わったことにする
                                TSingleton<BattleDirectionMgr>.instance.direct_obj.is_default_camera_anim_end = true;
                            }
                        );
                    }
                }
            }else {
                gameObject.SetActive(true);
            }

            return scriptor;
        }

        public override Scriptor directDeath() {
            // Death always returns null and never loads a script. Non-root members do nothing.
            if (is_root_member) {
                string tag = TSingleton<BattleActionMgr>.instance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);
                string playlist_name = BattleActionMgr.GetPlayListName(tag,BattleDefs.ENEMY_DEATH_PLAYLIST_NAME);

                // The check uses the tag-qualified name with ".txt" appended, while
                // ChangeActionPlayList is given the tag and the plain playlist name.
                if (ServiceLocator<FileLoader>.instance.isExistFile(playlist_name + ".txt")) {
                    // Before the death playlist starts, is_death is raised, the running direction
                    // is force-exited and the model's status is cleared.
                    TSingleton<BattleDirectionMgr>.instance.direct_obj.is_death = true;
                    TSingleton<BattleDirectionMgr>.instance.direct_obj.forceExitDirect();

                    BattleModelManage.ModelInfo model_info = BattleModelManage.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
                    if (model_info != null && model_info.modelControl != null) {
                        model_info.modelControl.clearStatus();
                    }

                    TSingleton<BattleActionMgr>.instance.selected_member = BATTLE5_MEMBER_TYPE.ENEMY1;
                    TSingleton<BattleActionMgr>.instance.selected_member_live = BATTLE5_MEMBER_TYPE.ENEMY1;
                    TSingleton<BattleActionMgr>.instance.ChangeActionPlayList(tag,BattleDefs.ENEMY_DEATH_PLAYLIST_NAME,
                        delegate() {
                            // In the first callback, is_death is lowered, the model is set to DOWN
                            // and looped in down_loop, the fade is cleared, and the direction's
                            // end callback runs.
                            TSingleton<BattleDirectionMgr>.instance.direct_obj.is_death = false;

                            if (model_info != null && model_info.modelControl != null) {
                                model_info.modelControl.setStatus(ModelControlBase.STATUS.DOWN);
                                model_info.modelControl.playBaseAnimation(ModelCmnAnimData.ANIMATION_TYPE.down_loop,null,null,0.0f,true);
                            }
    
                            TSingleton<ScreenEffectMgr>.instance.clearFade();
    
                            TSingleton<BattleDirectionMgr>.instance.direct_obj.cbActionDirectEnd();
                        },
                        delegate(bool is_direct_action) {
                            // The skip prompt appears through the second callback when a playlist
                            // plays, or directly when no playlist file exists. In both cases it
                            // requires is_deaddirection_skip.
                            if (m_member_data != null && m_member_data.enemy.is_deaddirection_skip == true) {
                                TSingleton<BattleDirectionMgr>.instance.showSkipDirect();
                            }
                        }
                    );
                }else if (m_member_data != null && m_member_data.enemy.is_deaddirection_skip == true) {
                    TSingleton<BattleDirectionMgr>.instance.showSkipDirect();
                }
            }

            return null;
        }

        public override Scriptor directCharge() {
            // Without a skill role for the stored charge role id, nothing is loaded or played and
            // null is returned.
            SkillRoleCsvData skill_role_data = TSingleton<SkillDataContainer>.instance.getEnemySkillRoleCsvData(m_base_data.charge.role_id);
            if (skill_role_data == null) {
                return null;
            }

            Scriptor scriptor = null;
            // The playlist logic runs only after the charge script has loaded and started.
            if (_loadScriptor(out scriptor,DIRECT_ENEMY_CHARGE_FILE_PATH)) {
                setScriptorCommonValue(scriptor);
                scriptor.start();

                if (string.IsNullOrEmpty(skill_role_data.direct.charge_playlist_name) == false) {
                    string tag = TSingleton<BattleActionMgr>.instance.GetActionTag(BATTLE5_MEMBER_TYPE.ENEMY1);
                    string playlist_name = BattleActionMgr.GetPlayListName(tag,skill_role_data.direct.charge_playlist_name);

                    if (ServiceLocator<FileLoader>.instance.isExistFile(playlist_name + ".txt")) {
                        TSingleton<BattleActionMgr>.instance.selected_member = BATTLE5_MEMBER_TYPE.ENEMY1;
                        TSingleton<BattleActionMgr>.instance.selected_member_live = BATTLE5_MEMBER_TYPE.ENEMY1;
                        // The first callback sets is_charge_start and the second sets
                        // is_charge_end.
                        TSingleton<BattleActionMgr>.instance.ChangeActionPlayList(tag,skill_role_data.direct.charge_playlist_name,
                            delegate() {
                                TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_start = true;
                            },
                            delegate(bool is_direct_action) {
                                TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_end = true;
                            }
                        );
                    }else {
                        Dbg.LogBattle("Enemy3D::directCharge: error! not found playlist! " + m_member_type
                            + " tag=" + tag
                            + " playlist_name=" + playlist_name);

                        // When the playlist file is missing, both charge flags are set at once,
                        // the same end state the two callbacks would reach.
                        TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_end = true;
                        TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_start = true;
                    }
                }else {
                    Dbg.LogBattle("Enemy3D::directCharge: empty playlist_name! " + m_member_type);

                    // An empty playlist name is handled like a missing file: it is logged and both
                    // charge flags are set immediately.
                    TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_end = true;
                    TSingleton<BattleDirectionMgr>.instance.direct_obj.is_charge_start = true;
                }
            }

            return scriptor;
        }

        #endregion
    }
}
