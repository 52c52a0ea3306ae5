/*
 * Gives a 2D enemy its icon, HP gauge and aim point, and feeds them to the entry and break effect
 * scripts. initialize runs only after parts exist: it resolves the child icon and HP set, loads
 * member data from BattleParamMgr and fills m_obj, the target data and the script search paths.
 * getTargetPos, getDispPos and setScriptorCommonValue then read that state. directEntry and
 * directBreak load a script, pass in the common values plus event-specific ones, and start it. A
 * part reads its parent's icon objects and aim point so that one enemy's parts act together.
 */
using UnityEngine;
using ui.common;

namespace ui.battle{
/// <summary>
///スクリプター用の２Ｄ敵のクラス
/// </summary>
public class Enemy2D : Enemy {
    /// <summary>
    /// Child icon found by initialize; null when the prefab has none, and then m_obj falls back to
    /// this enemy's own object.
    /// </summary>
    private EnemyIcon50_00 m_icon;

    #region costom_get

    //============================================================================================================
    //カスタムゲッター
    //============================================================================================================

    /// <summary>
    ///敵アイコンを取得
    /// </summary>
    public GameObject obj_color_anim_icon {
        get {
            // Null when there is no icon, so setScriptorCommonValue passes a null object for the
            // colour-animation icon.
            if (m_icon == null) {
                return null;
            }

            return m_icon.imgMesh.gameObject;
        }
    }

    #endregion

    #region initialize

    public override bool initialize(
            BATTLE5_MEMBER_TYPE member_type,BATTLE5_MEMBER_TYPE parent_member_type,int enemy_id,System.Action end_cb
    ) {
        // Until parts are created, the call is stored as a delegate that repeats it with the same
        // arguments, and true is returned at once; none of the setup below runs and end_cb is not
        // called yet.
        if (m_parts_create == false) {
            m_parts_create_cb = delegate() {
                initialize(member_type,parent_member_type,enemy_id,end_cb);
            };

            return true;
        }

        // The children are looked up only while both references are null; if one was found
        // earlier, the other is not searched for again.
        if (m_icon == null && m_hpset == null) {
            m_icon = GetComponentInChildren<EnemyIcon50_00>();
            m_hpset = GetComponentInChildren<EnemyHPSet>();
        }

        release();
            
        // Returns false when the parameter manager or this member's data is missing; member types,
        // icon and HP set are then left unset.
        m_member_data = TSingleton<global::battle.BattleParamMgr>.instance != null ? 
                        TSingleton<global::battle.BattleParamMgr>.instance.getMemberData(member_type) : null;
        if (m_member_data == null) {
            return false;
        }
        m_member_type = member_type;
        m_parent_member_type = parent_member_type;

        if (m_icon != null) {
            m_icon.setDataFromID(enemy_id);
			m_obj = m_icon.gameObject;
			m_icon.SetRendererActive (true);
		}
		else {
			m_obj = gameObject;
		}

        if (m_hpset != null) {
            Vector3 parent_pos = Global.getAnchor(Global.ANCHOR.T).transform.position;
            // The HP set keeps its own x and z but takes its world y from the top anchor. The
            // per-slot offset for this enemy's member-type index is then added in local space.
            m_hpset.transform.position = new Vector3(m_hpset.transform.position.x,parent_pos.y,m_hpset.transform.position.z);

            m_hpset.transform.localPosition += EnemySet.instance.uiposData.poss[global::battle.BattleDefs.getEnemyMemberTypeIndex(member_type)].hpset;

            // The trance gauge is NORMAL when trance_gauge_limit is non-zero and NONE when it is
            // 0.
            m_hpset.initialize(m_member_data.enemy.is_boss,m_member_data.battle_param.hp,m_member_data.battle_param.hp_max.param,m_member_data.enemy.hp_bar_num,
                (m_member_data.enemy.trance_gauge_limit != 0 ? ENEMY_TRANCE_GAUGE_STATE.NORMAL : ENEMY_TRANCE_GAUGE_STATE.NONE),m_member_data.enemy.trance_gauge_limit,
                m_member_data.name,m_member_data.enemy.tribal_id,this);
            m_hpset.setAttr(m_member_data.attr);
        }

        m_status.target.target_data = TSingleton<EnemyTargetDataContainer>.instance.getEnemyTargetCsvData(enemy_id);

        // Both inserts go to index 0, so the list ends as "script/battle/2d/", then
        // "script/battle/", ahead of any earlier entries.
        m_head_path_list.Insert(0,"script/battle/");
        m_head_path_list.Insert(0,"script/battle/2d/");

        if (end_cb != null) {
            end_cb();
        }

        return true;
    }

    #endregion

    #region interface

    public override Vector3 getTargetPos() {
        // With no object to aim at, only the correction offset from the target data is returned.
        if (m_obj == null) {
            return getTargetRevisePos();
        }

        GameObject obj = m_obj;
        // A part is aimed at through its parent's object, so every part of one enemy shares the
        // parent's point. When no parent is found, the enemy's own object is used.
        if (is_main_body == false) {
            Enemy parent_enemy = EnemySet.instance.getEnemyForMemberType(m_parent_member_type);
            if (parent_enemy != null) {
                obj = parent_enemy.obj;
            }
        }

        // The world position is converted to 2D coordinates relative to the LT anchor and z is
        // cleared. For example, a converted (120,-80,5) plus a correction of (0,30,0) returns
        // (120,-50,0).
        Vector3 target_pos = Global.convPos3DToRoot2DAnchor(obj.transform.position,Global.ANCHOR.LT);
		target_pos.z       = 0.0f;

        return target_pos + getTargetRevisePos();
    }

    public override Vector3 getTargetRevisePos() {
        Vector3 revise = Vector3.zero;
        if (m_status.target.target_data != null) {
            // The 2D correction is the first entry of poss; the 3D enemy reads the second.
            revise = m_status.target.target_data.poss[0].e;
        }

        return revise;
    }

    public override Vector3 getDispPos() {
        // A fixed point that does not depend on the enemy's position or state.
        return new Vector3(84.0f,57.0f,1.0f);
    }

    public override void setScriptorCommonValue(ScriptorBase scriptor) {
        if (scriptor == null) {
            return;
        }
        if (m_member_data == null) {
            return;
        }

        Enemy2D parent_enemy = this;
        if (is_main_body == false) {
            // A part reads its parent's icon objects. The explicit cast requires the parent to be
            // an Enemy2D, and a missing parent leaves this enemy as its own source.
            Enemy2D scanned_parent_enemy = (Enemy2D)EnemySet.instance.getEnemyForMemberType(m_parent_member_type);
            if (scanned_parent_enemy != null) {
                parent_enemy = scanned_parent_enemy;
            }
        }
            
        scriptor.setValue(DIRECT_IS_2D_VALUE_NAME,new ScriptorVariableInt(1));
        scriptor.setValue(DIRECT_NAME_VALUE_NAME,new ScriptorVariableString(m_member_data.name));
        scriptor.setValue(DIRECT_MEMBER_TYPE_VALUE_NAME,new ScriptorVariableInt((int)m_member_type));
        scriptor.setValue(DIRECT_ENEMY_VALUE_NAME,new ScriptorVariableGameObject(gameObject));
        // The root object is preferred when getRootObj returns one; otherwise m_obj is used.
        scriptor.setValue(DIRECT_ENEMY_ICON_VALUE_NAME,new ScriptorVariableGameObject(getRootObj() == null ? m_obj : getRootObj()));
        scriptor.setValue(DIRECT_ENEMY_ANIMICON_VALUE_NAME,new ScriptorVariableGameObject(parent_enemy.m_obj));
        scriptor.setValue(DIRECT_ENEMY_COLORANIMICON_VALUE_NAME,new ScriptorVariableGameObject(parent_enemy.obj_color_anim_icon));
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
        // state and mask are the same value, and the ENTRY flag is written to both state_flags and
        // statedirect_flags.
        uint state = Global.convValuesToFlags(STATUS_STATE.ENTRY);
        uint mask = state;

        Global.setFlags(ref m_status.state_flags,state,mask);
        Global.setFlags(ref m_status.statedirect_flags,state,mask);

        Scriptor scriptor = null;
        // Only the main body plays a script. A part just activates its object and plays every
        // Animation under it, and the method then returns null.
        if (is_main_body) {
            if (_loadScriptor(out scriptor,DIRECT_ENEMY_ENTRY_FILE_PATH)) {
                setScriptorCommonValue(scriptor);

                EnemyVoiceCsvData voice_data = voice_csv_data;
                if (voice_data != null) {
                    // The voice id is taken from the SPAWN slot of the voice table.
                    scriptor.setValue(DIRECT_ENEMY_VOICE_ID_VALUE_NAME,new ScriptorVariableInt(voice_data.ids[(int)EnemyVoiceCsvData.VOICE.SPAWN]));
                }

                scriptor.start();
            }
        }else {
            gameObject.SetActive(true);

            Animation[] anims = gameObject.GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims) {
                anim.Play();
            }
        }

        return scriptor;
    }

    /// <summary>
    ///演出を呼ぶ破壊演出
    /// </summary>
    /// <returns>現在再生中の演出スクリプター</returns>
    public override Scriptor directBreak(int drop_rarity,int drop_type,int drop_num) {
        uint state = Global.convValuesToFlags(STATUS_STATE.BREAK);
        uint mask = state;

        // Unlike entry, only statedirect_flags receives the BREAK flag.
        Global.setFlags(ref m_status.statedirect_flags,state,mask);

        Scriptor scriptor = null;

        if (is_main_body) {
            if (_loadScriptor(out scriptor,DIRECT_ENEMY_BREAK_FILE_PATH)) {
                //共通値を設定
                setScriptorCommonValue(scriptor);

                //パーツをセット
                for (int i=0; i < m_member_data.enemy.child_member_type_list.Count; i++) {
                    // Each child is exposed under a name formatted with its list index, so the
                    // first child fills slot 0 and the second fills slot 1.
                    Enemy enemy = EnemySet.instance.getEnemyForMemberType(m_member_data.enemy.child_member_type_list[i]);
                    scriptor.setValue(string.Format(DIRECT_ENEMY_PART_VALUE_NAME,i),new ScriptorVariableGameObject(enemy.gameObject));
                }

                //報酬カードのランク値を設定
                scriptor.setValue(DIRECT_DROP_VALUE_NAME,new ScriptorVariableInt(drop_rarity));
                // The raw rarity and its converted rank are both passed, so the script can use
                // either.
                scriptor.setValue(DIRECT_DROP_RANK_VALUE_NAME,new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop_rarity)));
                scriptor.setValue(DIRECT_DROP_TYPE_VALUE_NAME,new ScriptorVariableInt(drop_type));
                scriptor.setValue(DIRECT_DROP_NUM_VALUE_NAME,new ScriptorVariableInt(drop_num));

                EnemyVoiceCsvData voice_data = voice_csv_data;
                if (voice_data != null) {
                    scriptor.setValue(DIRECT_ENEMY_VOICE_ID_VALUE_NAME,new ScriptorVariableInt(voice_data.ids[(int)EnemyVoiceCsvData.VOICE.ENEMY_BREAK]));
                }

                scriptor.start();
            }
        }else {
            // A part uses its own break script, gets the same drop values, and does not list
            // children.
            if (_loadScriptor(out scriptor,DIRECT_ENEMY_PART_BREAK_FILE_PATH)) {
                //共通値を設定
                setScriptorCommonValue(scriptor);

                scriptor.setValue(DIRECT_DROP_VALUE_NAME,new ScriptorVariableInt(drop_rarity));
                scriptor.setValue(DIRECT_DROP_RANK_VALUE_NAME,new ScriptorVariableInt((int)CardMgr.convRarity2RarityRank((RARITY)drop_rarity)));
                scriptor.setValue(DIRECT_DROP_TYPE_VALUE_NAME,new ScriptorVariableInt(drop_type));
                scriptor.setValue(DIRECT_DROP_NUM_VALUE_NAME,new ScriptorVariableInt(drop_num));

                EnemyVoiceCsvData voice_data = voice_csv_data;
                if (voice_data != null) {
                    // The voice slot is PARTS1_BREAK offset by parent_index; with parent_index 2
                    // the id comes from PARTS1_BREAK + 2.
                    scriptor.setValue(DIRECT_ENEMY_VOICE_ID_VALUE_NAME,new ScriptorVariableInt(voice_data.ids[(int)EnemyVoiceCsvData.VOICE.PARTS1_BREAK + parent_index]));
                }

                scriptor.start();
            }
        }

        return scriptor;
    }
    #endregion
}
}
