/*
 * Builds and drives the row of enemy UI objects in a battle. initialize picks a position layout
 * and a prefab for each enemy slot according to the battle mode and creates each enemy
 * asynchronously under its own position object. It counts outstanding creations so that a callback
 * given to getNotifyInitialize runs once all of them have reported back. The notify methods then
 * pass battle events on to every enemy in m_enemy_list and switch the single-target and all-target
 * highlights. Update and the mouse hooks share m_select_enemy and m_is_create_target_fx to show an
 * HP highlight on the hovered enemy, and a request counter throws away stale action effects.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;


namespace ui.battle
{
    public class EnemySet : TMonoBehaviourSingleton<EnemySet>
    {
        // Set by the direction to force the enemy set visible again.
        public static bool m_globalVisible = true;

        static readonly string ALLTARGET_FX_NAME = "ef_Btl_Target_02";
        /// <summary>
        /// Indexed by the int value of an enemy's size, as is ACTION_FX_NAME; a size at or beyond
        /// the array length, or an entry of length zero, makes the create methods return without an
        /// effect.
        /// </summary>
        static readonly string[] TARGET_HP_HIGHLIGHT_FX_NAME = new string[] {
            "ef_Btl_HpTarget00",
            "ef_Btl_HpTarget00",
            "ef_Btl_HpTarget01",
            "ef_Btl_HpTarget00",
        };
        static readonly string[] ACTION_FX_NAME = new string[] {
            "ef_Btl_HpAction00",
            "ef_Btl_HpAction00",
            "ef_Btl_HpAction01",
            "ef_Btl_HpAction00",
        };
        /// <summary>
        /// Prefix of each per-enemy position object; a two-digit slot index is appended, so slot 3
        /// becomes "EnemyPos03".
        /// </summary>
        static readonly string CONNECT_OBJ_NAME = "EnemyPos";
        static readonly float SELECT_TIME_MOD = 0.25f;

        /// <summary>
        /// First index selects the row: 0 for 2D and 1 for 3D in the explore, team battle, story
        /// and team race modes, and 2 for both PvP modes. The second index is the enemy size cast
        /// to int, except that row 2 has one entry, which every PvP slot uses.
        /// </summary>
        static readonly string[][] ENEMY_PREFAB_NAME = {
            new string[] {
                "Battle_EnemyS",
                "Battle_EnemyM",
                "Battle_EnemyL",
                "Battle_EnemyPart",
            },
            new string[] {
                "TeamBt_EnemyS",
                "TeamBt_EnemyM",
                "TeamBt_EnemyL",
                "TeamBt_EnemyPart",
            },
            new string[] {
                "Battle_EnemyArthur",
            },
        };

        //-------------------------------
        // method
        //-------------------------------
        protected override void OnDestroy()
        {
            // Destroys the enemies, their position objects and the effects before the singleton
            // base tears itself down.
            release();
            base.OnDestroy();
        }
        /// <summary>
        /// Runs every frame. While input is not pressed it clears the hover selection and its
        /// highlight. While pressed it starts a highlight for the hovered enemy unless one is
        /// already loading; createTargetEffect clears m_select_enemy on success, so this stops
        /// until the next onMouseOverTarget.
        /// </summary>
        protected void Update()
        {
            if (!InputMgr.instance.isPress()) {
                onMouseOutTarget();
                return;
            }
            if (m_select_enemy == null) {
                return;
            }
            if (m_is_create_target_fx) {
                return;
            }
            createTargetEffect();
            return;
        }
        /// <summary>
        /// Returns false only when no layout record exists for the computed key; otherwise it
        /// returns true at once, before the async enemy creations finish. Callers that need the
        /// enemies must wait through getNotifyInitialize.
        /// </summary>
        public bool initialize(bool is_2d)
        {
            // Clears any previous enemies and effects so that calling initialize again does not
            // stack a second set.
            release();
            m_wait_create_num = 0;
            m_is_create_target_fx = false;

            switch (BattleMgr.instance.battleMode) {
            case BATTLE5_MODE.EXPLORE:
            case BATTLE5_MODE.TEAMBATTLE:
            case BATTLE5_MODE.STORY:
            case BATTLE5_MODE.TEAMRACE: {
                    EnemyDataContainer enemy_container = EnemyDataContainer.instance;
                    List<EnemyCsvData> enemys = new List<EnemyCsvData>();
                    List<BATTLE5_MEMBER_TYPE> enemy_types = new List<BATTLE5_MEMBER_TYPE>();
                    // Collects, in slot order, only the slots that resolve to enemy CSV data.
                    // Empty slots are dropped, so list index i no longer matches slot ENEMY1 + i,
                    // and enemy_types keeps the real member type for each entry.
                    for (int i = 0; i < Const.ENEMY_BATTLE_MAX; i++) {
                        BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.ENEMY1 + i;
                        int enemy_id = BattleParamMgr.instance.getEnemyID(type);
                        EnemyCsvData csv_data = enemy_container.getEnemyCsvData(enemy_id);
                        if(csv_data == null) {
                            continue;
                        }
                        enemys.Add(csv_data);
                        enemy_types.Add(type);
                    }

                    // The layout key is every collected enemy's size name joined in order, so
                    // three enemies give a key of three size names one after another; the same
                    // sizes in a different order give a different key.
                    string position_key = string.Empty;
                    for (int i = 0; i < enemys.Count; ++i) {
                        var csv_data = enemys[i];
                        position_key += csv_data.size.ToString();
                    }
                    m_uipos_data = EnemyUIPosDataContainer.instance.getEnemyUIPosCsvData(position_key);
                    if (m_uipos_data == null) {
                        return false;
                    }
                    // Row 0 of ENEMY_PREFAB_NAME for 2D and row 1 otherwise; is_2d also chooses
                    // obj_2d or obj_3d from the layout for each position.
                    int enemy_prefab_array_col = is_2d ? 0 : 1;


                    //---------------- CreateEnemy
                    m_wait_create_num = enemys.Count;
                    // Each loop iteration declares its own member_type and csv_data, so every
                    // async callback below captures that iteration's values rather than the last
                    // ones.
                    for (int i = 0; i < enemys.Count; i++) {
                        BATTLE5_MEMBER_TYPE member_type = enemy_types[i];
                        EnemyCsvData csv_data = enemys[i];

                        //---- Position
                        GameObject connect_obj = new GameObject(CONNECT_OBJ_NAME + i.ToString("D2"));
                        GameObjectMgr.setTransform(ref connect_obj, base.transform);
                        // Position i of the layout goes to the i-th collected enemy, so the layout
                        // must hold at least as many positions as there are enemies.
                        connect_obj.transform.localPosition = is_2d ? m_uipos_data.poss[i].obj_2d : m_uipos_data.poss[i].obj_3d;

                        //---- Object
                        string prefab_name = ENEMY_PREFAB_NAME[enemy_prefab_array_col][(int)csv_data.size];
                        // Every outcome of this callback (no object, no Enemy component, or
                        // finished enemy initialization) calls notifyInitialize once, so
                        // m_wait_create_num reaches zero only after every enemy has reported.
                        UIMgr.create2DAsync(prefab_name, connect_obj.transform, (GameObject obj) => {
                            if (obj == null) {
                                notifyInitialize();
                                return;
                            }
                            Enemy o = obj.GetComponent<Enemy>();
                            if (o != null) {
                                MemberData member_data = BattleParamMgr.instance.getMemberData(member_type);
                                // The completion delegate runs after the enemy has initialized;
                                // only then is the enemy added to m_enemy_list, so the list holds
                                // only enemies that finished.
                                o.initialize(member_type, member_data.enemy.parent_member_type, member_data.enemy.battle_data.data.enemyid, delegate {
                                    // 親を設定
                                    if (!o.hasBodyParent) {
                                        o.setRootObj(this.gameObject);
                                    }
                                    // Newly initialized enemies are left inactive here.
                                    obj.SetActive(false);
                                    
                                    //-----------------------------------------
                                    // 横幅が最も短い敵を中央に配置する
                                    //-----------------------------------------
                                    foreach (Enemy e in m_enemy_list) {
                                        if (e == null) {
                                            continue;
                                        }
                                        int enemy_id = BattleParamMgr.instance.getEnemyID(e.member_type);
                                        EnemyCsvData other_csv_data = enemy_container.getEnemyCsvData(enemy_id);
                                        // Only already-registered enemies whose CSV size is P are
                                        // candidates for a position swap with the new enemy.
                                        if (other_csv_data == null || other_csv_data.size != EnemyCsvData.SIZE.P) {
                                            continue;
                                        }
                                        
                                        // The swap happens when the new enemy's target x is not
                                        // greater than the other's. With the new one at x=100 and
                                        // a P-sized one at x=200, the two position objects trade
                                        // local positions; at x=300 the pair is skipped.
                                        if (o.getTargetPos().x > e.getTargetPos().x) {
                                            continue;
                                        }
                                        
                                        // The swap moves the parent position objects, not the
                                        // enemies, so both enemies need a parent.
                                        if(e.transform.parent == null || o.transform.parent == null) {
                                            continue;
                                        }
                                        Vector3 temp = e.transform.parent.localPosition;
                                        e.transform.parent.localPosition = o.transform.parent.localPosition;
                                        o.transform.parent.localPosition = temp;
                                    }
                                    //-----------------------------------------

                                    m_enemy_list.Add(o);
                                    notifyInitialize();
                                });
                            }
                            else {
                                notifyInitialize();
                            }
                        }, this);
                    }
                }
                break;
                
            case BATTLE5_MODE.PVP:
                // Both PvP modes use one fixed layout key instead of building it from enemy sizes,
                // and they create all Const.ENEMY_BATTLE_MAX slots whatever the data holds.
                m_uipos_data = EnemyUIPosDataContainer.instance.getEnemyUIPosCsvData("AAAA");
                if (m_uipos_data == null) {
                    return false;
                }
                
                //---------------- CreateEnemy
                m_wait_create_num = Const.ENEMY_BATTLE_MAX;
                // Offline PvP maps slot i directly to member type ENEMY1 + i.
                for (int i = 0; i < Const.ENEMY_BATTLE_MAX; i++) {
                    BATTLE5_MEMBER_TYPE member_type = BATTLE5_MEMBER_TYPE.ENEMY1 + i;
                    
                    //---- Position
                    GameObject connect_obj = new GameObject(CONNECT_OBJ_NAME + i.ToString("D2"));
                    GameObjectMgr.setTransform(ref connect_obj, base.transform);
                    connect_obj.transform.localPosition = is_2d ? m_uipos_data.poss[i].obj_2d : m_uipos_data.poss[i].obj_3d;
                    
                    //---- Object
                    string prefab_name = ENEMY_PREFAB_NAME[2][0];
                    UIMgr.create2DAsync(prefab_name, connect_obj.transform, (GameObject obj) => {
                        if (obj == null) {
                            notifyInitialize();
                            return;
                        }
                        Enemy o = obj.GetComponent<Enemy>();
                        if (o != null) {
                            // PvP enemies are initialized with no parent member type and an id of
                            // -1, and unlike the other modes they do no position swap.
                            o.initialize(member_type, BATTLE5_MEMBER_TYPE.NONE, -1, delegate {
                                m_enemy_list.Add(o);
                                obj.SetActive(false);
                                notifyInitialize();
                            });
                        }
                        else {
                            notifyInitialize();
                        }
                    }, this);
                }
                
                break;
                
            case BATTLE5_MODE.PVP_ONLINE:
                m_uipos_data = EnemyUIPosDataContainer.instance.getEnemyUIPosCsvData("AAAA");
                if (m_uipos_data == null) {
                    return false;
                }
                
                //---------------- CreateEnemy
                m_wait_create_num = Const.ENEMY_BATTLE_MAX;
                
                // Cursor shared across iterations through getPvPOnlineMemberType, so each later
                // slot takes the next member type not yet used.
                BATTLE5_MEMBER_TYPE pvp_type = BATTLE5_MEMBER_TYPE.ENEMY1;
                for (int i = 0; i < Const.ENEMY_BATTLE_MAX; i++) {
                    BATTLE5_MEMBER_TYPE member_type = getPvPOnlineMemberType(i, ref pvp_type);
                    
                    //---- Position
                    GameObject connect_obj = new GameObject(CONNECT_OBJ_NAME + i.ToString("D2"));
                    GameObjectMgr.setTransform(ref connect_obj, base.transform);
                    connect_obj.transform.localPosition = is_2d ? m_uipos_data.poss[i].obj_2d : m_uipos_data.poss[i].obj_3d;
                    
                    //---- Object
                    string prefab_name = ENEMY_PREFAB_NAME[2][0];
                    UIMgr.create2DAsync(prefab_name, connect_obj.transform, (GameObject obj) => {
                        if (obj == null) {
                            notifyInitialize();
                            return;
                        }
                        Enemy o = obj.GetComponent<Enemy>();
                        if (o != null) {
                            o.initialize(member_type, BATTLE5_MEMBER_TYPE.NONE, -1, delegate {
                                m_enemy_list.Add(o);
                                obj.SetActive(false);
                                notifyInitialize();
                            });
                        }
                        else {
                            notifyInitialize();
                        }
                    }, this);
                }
                
                break;
            }
            return true;
        }
        /// <summary>
        /// Destroys each enemy together with its parent object, which for enemies created by
        /// initialize is the EnemyPos position object. It then resets targeting, hover and effect
        /// state and drops the layout, leaving the object ready for a fresh initialize.
        /// </summary>
        public void release()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                if (enemy == null) {
                    continue;
                }
                enemy.release();
                if (enemy.transform.parent != null) {
                    GameObject.Destroy(enemy.transform.parent.gameObject);
                }
                GameObject.Destroy(enemy.gameObject);
            }
            m_enemy_list.Clear();
            
            // setAllTarget(OFF) also destroys the all-target effect and enables the colliders of
            // enemy target effects.
            setAllTarget(TARGET_STATE.OFF);
            m_select_enemy = null;
            selectHpSet = null;
            m_is_create_target_fx = false;
            deleteTargetEffect();
            deleteActionEffect();
            
            m_uipos_data = null;
        }
        /// <summary>
        /// Applies one target state to every enemy in the list; the all-target effect is handled
        /// separately by setAllTarget.
        /// </summary>
        public void setTarget(TARGET_STATE target_state)
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                enemy.setTarget(target_state);
            }
        }
        /// <summary>
        /// Destroys any existing all-target effect first, then records the state. An ON request
        /// loads the effect asynchronously, and the state is read again in the callback.
        /// </summary>
        public void setAllTarget(TARGET_STATE target_state)
        {
            GameObject.Destroy(m_alltarget_fx);
            m_alltarget_fx = null;
            m_target_state = target_state;
            switch (m_target_state) {
            case TARGET_STATE.ON:
                EffectMgr.instance.create2DAsync(ALLTARGET_FX_NAME, Global.ANCHOR.C, Global.LAYER.BTL_FX_TOP, 0.0f, delegate(GameObject target_fx) {
                    if (target_fx == null) {
                        return;
                    }
                    // Two ON requests can both finish; destroying the stored effect here keeps
                    // only the latest one.
                    GameObject.Destroy(m_alltarget_fx);
                    // If the state changed to something other than ON while loading, the loaded
                    // effect is discarded instead of being shown.
                    if (m_target_state != TARGET_STATE.ON) {
                        GameObject.Destroy(target_fx);
                        return;
                    }
                    m_alltarget_fx = target_fx;
                    // Clicking the all-target effect sends onClickAllTarget to this object, which
                    // selects with member type NONE.
                    UIButtonMessage com = m_alltarget_fx.AddComponent<UIButtonMessage>();
                    com.target = this.gameObject;
                    com.trigger = UIButtonMessage.Trigger.OnClick;
                    com.functionName = "onClickAllTarget";
                });
                break;
            default:
                break;
            }
            
            foreach (Enemy e in enemyList) {
                if (e == null) {
                    continue;
                }
                if (e.target_fx == null) {
                    continue;
                }
                Collider collider = e.target_fx.GetComponent<Collider>();
                if (collider != null) {
                    // Individual target colliders are enabled only when the all-target state is
                    // OFF, so ON and any other state disable clicks on single enemies.
                    collider.enabled = m_target_state == TARGET_STATE.OFF;
                }
            }
        }
        /// <summary>
        /// Sends the damage to every enemy whose member type matches; normally that is at most one.
        /// </summary>
        public void setDamage(BATTLE5_MEMBER_TYPE member_type, int hp, int dmg_hp, ATTR dmg_hp_attr, int parts_hp, int parts_dmg_hp)
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                if (enemy.member_type == member_type) {
                    enemy.setDamage(hp, dmg_hp, dmg_hp_attr, parts_hp, parts_dmg_hp);
                }
            }
        }
        /// <summary>
        /// Linear search returning the first enemy with this member type, or null if none matches.
        /// </summary>
        public Enemy getEnemyForMemberType(BATTLE5_MEMBER_TYPE index)
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                if (enemy.member_type == index) {
                    return enemy;
                }
            }
            return null;
        }
        public Enemy getEntryTarget()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                // Returns the first enemy whose ENTRY state is not directly set, or null if every
                // enemy has it.
                if (!enemy.status.isStateDirect(Enemy.STATUS_STATE.ENTRY)) {
                    return enemy;
                }
            }
            return null;
        }
        public Enemy getBreakTarget()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                // Picks the first enemy for which isState reports BREAK while isStateDirect does
                // not; null when there is none.
                if (enemy.status.isState(Enemy.STATUS_STATE.BREAK) &&
                        !enemy.status.isStateDirect(Enemy.STATUS_STATE.BREAK)) {
                    return enemy;
                }
            }
            return null;
        }
        /// <summary>
        /// Only in PvP mode, where every list entry is cast to EnemyArthur to reset its hand.
        /// </summary>
        public void resetHand()
        {
            if (!BattleDefs.isPvPMode()) {
                return;
            }
            for (int i = 0; i < m_enemy_list.Count; i++) {
                var enemy = m_enemy_list[i] as EnemyArthur;
                enemy.resetHand();
            }
        }
        /// <summary>
        /// Keeps a single waiting callback, so a second call before creation finishes replaces the
        /// first. With nothing pending, for example zero enemies collected, the action runs
        /// immediately.
        /// </summary>
        public void getNotifyInitialize(System.Action action)
        {
            if (0 < m_wait_create_num) {
                m_wait_create_cb = action;
            }
            else {
                action();
            }
        }
        /// <summary>
        /// Dead enemies are skipped, so the result is true when every living enemy has played a
        /// card, and also when the list is empty.
        /// </summary>
        public bool isEnemyCardPlayed()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                var enemy = m_enemy_list[i] as EnemyArthur;
                if (!enemy.is_alive) {
                    continue;
                }
                if (!enemy.IsCardPlayed) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Routes the choice to the hand slots or the burst skill slots according to the player's
        /// last selection kind; any other kind does nothing.
        /// </summary>
        public void selectTarget(BATTLE5_MEMBER_TYPE member_type)
        {
            MemberData player = BattleParamMgr.instance.getPlayerMemberData();
            switch (player.arthur.hands_data.getLastSelectKind()) {
            case SELECT_KIND.HANDSLOT:
                HandSlotSet.instance.selectTarget(member_type);
                break;
            case SELECT_KIND.BURST_SKILL:
                BuddySlotSet.instance.selectTarget(member_type);
                break;
            }
        }
        //-------------------------------
        // Notify
        //-------------------------------
        public void onClickAllTarget()
        {
            selectTarget(BATTLE5_MEMBER_TYPE.NONE);
        }
        /// <summary>
        /// Hides the all-target effect before each enemy reacts to input starting.
        /// </summary>
        public void notifyInputStart()
        {
            setAllTarget(TARGET_STATE.OFF);
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                enemy.notifyInputStart();
            }
        }
        /// <summary>
        /// Reinitializes each enemy's charge, then turns off both single and all targeting.
        /// </summary>
        public void notifyInputEnd()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                enemy.status.charge.initialize();
            }
            setTarget(TARGET_STATE.OFF);
            setAllTarget(TARGET_STATE.OFF);
        }
        public void notifyUpDownHandSlotSet()
        {
            // When the hand slot set is UP, targets are turned off; in any other mode they are
            // shown at ON_LOW.
            switch (HandSlotSet.instance.mode) {
            case HandSlotSet.MODE.UP:
                setTarget(TARGET_STATE.OFF);
                break;
            default:
                setTarget(TARGET_STATE.ON_LOW);
                break;
            }
        }
        /// <summary>
        /// Both highlights are first reset to the idle state, then raised by skill target:
        /// single-enemy skills set every enemy to ON and all-enemy skills show the all-target
        /// effect. Other skill targets leave the enemies at ON_LOW.
        /// </summary>
        public void notifySelectDecide(SKILL_TARGET skill_target)
        {
            // 現在かかっている状態を戻す
            setTarget(TARGET_STATE.ON_LOW);
            setAllTarget(TARGET_STATE.OFF);
            switch (skill_target) {
            case SKILL_TARGET.ENEMY_ONE:
            case SKILL_TARGET.ENEMY_ONE_INVOLVE_DEAD:
                setTarget(TARGET_STATE.ON);
                break;
            case SKILL_TARGET.ENEMY_ALL:
            case SKILL_TARGET.DEAD_ENEMY_ALL:
            case SKILL_TARGET.ENEMY_ALL_INVOLVE_DEAD:
                setAllTarget(TARGET_STATE.ON);
                break;
            }
        }
        public void notifySelectCancel()
        {
            setTarget(TARGET_STATE.ON_LOW);
            setAllTarget(TARGET_STATE.OFF);
        }
        public void notifyTargetDecide(SELECT_KIND select_kind)
        {
            setTarget(TARGET_STATE.ON_LOW);
            setAllTarget(TARGET_STATE.OFF);
        }
        /// <summary>
        /// PvP only: tells each enemy of the user's attack, then clears the hover selection and its
        /// highlight.
        /// </summary>
        public void notifyUserAttack()
        {
            if (!BattleDefs.isPvPMode()) {
                return;
            }
            for (int i = 0; i < m_enemy_list.Count; i++) {
                var enemy = m_enemy_list[i] as EnemyArthur;
                enemy.notifyUserAttack();
            }
            onMouseOutTarget();
        }
        public void notifyTurnEnd()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                Enemy enemy = m_enemy_list[i];
                enemy.notifyTurnEnd();
            }
        }
        /// <summary>
        /// Lets each enemy react to the room comeback, then hides the all-target effect.
        /// </summary>
        public void notifyRoomComeback()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                m_enemy_list[i].notifyRoomComeback();
            }
            setAllTarget(TARGET_STATE.OFF);
        }
        public void notifyBtlDbgCmd()
        {
            for (int i = 0; i < m_enemy_list.Count; i++) {
                m_enemy_list[i].notifyBtlDbgCmd();
            }
        }
        /// <summary>
        /// PvP only: starts the hand selection direction on every enemy.
        /// </summary>
        public void notifyCardDirection()
        {
            if (BattleDefs.isPvPMode()) {
                for (int i = 0; i < m_enemy_list.Count; i++) {
                    var enemy = m_enemy_list[i] as EnemyArthur;
                    enemy.selectHandDirection();
                }
            }
        }

        //-------------------------------
        // mouse call
        //-------------------------------
        public void onMouseOverTarget(Enemy enemy)
        {
            // Hovers are ignored while a highlight is loading, so the selection cannot change
            // under the pending callback.
            if (m_is_create_target_fx) {
                return;
            }
            m_select_enemy = enemy;
            selectHpSet = enemy.hpset;
        }
        /// <summary>
        /// Clears the selection, hides the name on the selected HP set and removes the highlight.
        /// Update calls it on every frame without input.
        /// </summary>
        public void onMouseOutTarget()
        {
            m_select_enemy = null;
            if (selectHpSet != null) {
                selectHpSet.SetNameVisible(false);
                selectHpSet = null;
            }
            deleteTargetEffect();
        }

        //-------------------------------
        // TurnObject Notify
        //-------------------------------
        public void onExecSkillBegin(BATTLE5_MEMBER_TYPE member_type)
        {
            // Looks for the first living enemy with this member type; nothing is shown if that
            // enemy is dead or missing.
            Enemy enemy = null;
            foreach (Enemy e in enemyList) {
                if (e == null) {
                    continue;
                }
                if (e.member_type != member_type) {
                    continue;
                }
                if (!e.is_alive) {
                    continue;
                }
                enemy = e;
                break;
            }
            if (enemy != null) {
                createActionEffect(enemy);
            }
        }

        public void onExecSkillEnd()
        {
            deleteActionEffect();
        }


        //------------------------------------------------
        // protected & private method
        //------------------------------------------------
        protected void notifyInitialize()
        {
            // Called once per enemy creation outcome. When the count drops to zero or below and a
            // callback is waiting, the callback runs; the callback field is not cleared here.
            --m_wait_create_num;
            if (m_wait_create_num <= 0 && m_wait_create_cb != null) {
                m_wait_create_cb();
            }
        }
        /// <summary>
        /// Index 0 takes the member type of the enemy room member. Later indexes walk from the
        /// cursor up to ENEMY4, skip that member's type and move the cursor past the chosen one.
        /// With the room member on ENEMY2 the slots get ENEMY2, ENEMY1, ENEMY3 and ENEMY4. When the
        /// range runs out the result is NONE.
        /// </summary>
        protected BATTLE5_MEMBER_TYPE getPvPOnlineMemberType(int index, ref BATTLE5_MEMBER_TYPE pvp_type)
        {
            BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.NONE;
            if (index == 0) {
                type = PvPsvMgr.instance.getEnemyRoomMemberInfo().member_type;
            }
            else {
                for (BATTLE5_MEMBER_TYPE i = pvp_type; i <= BATTLE5_MEMBER_TYPE.ENEMY4; ++i) {
                    if (i == PvPsvMgr.instance.getEnemyRoomMemberInfo().member_type) {
                        continue;
                    }
                    type = i;
                    pvp_type = type + 1;
                    break;
                }
            }
            return type;
        }
        void deleteTargetEffect()
        {
            if (m_target_hp_fx == null) {
                return;
            }
            GameObject.Destroy(m_target_hp_fx);
            m_target_hp_fx = null;
        }
        /// <summary>
        /// Only one highlight exists at a time: the old one is removed before a new one is
        /// requested. PvP modes never show one because isShowTargetEffectMode returns false for
        /// them.
        /// </summary>
        void createTargetEffect()
        {
            deleteTargetEffect();
            
            if (m_select_enemy == null) {
                return;
            }
            if (m_select_enemy.hpset == null) {
                return;
            }
            if (m_is_create_target_fx) {
                return;
            }
            if (!isShowTargetEffectMode()) {
                return;
            }
            
            int size = 0;
            switch (BattleMgr.instance.battleMode) {
            case BATTLE5_MODE.EXPLORE:
            case BATTLE5_MODE.TEAMBATTLE:
            case BATTLE5_MODE.STORY:
            case BATTLE5_MODE.TEAMRACE:
                size = (int)m_select_enemy.enemy_csv_data.size;
                break;
            case BATTLE5_MODE.PVP:
            case BATTLE5_MODE.PVP_ONLINE:
                size = 3;
                break;
            }
            
            if (size >= TARGET_HP_HIGHLIGHT_FX_NAME.Length) {
                return;
            }
            if (TARGET_HP_HIGHLIGHT_FX_NAME[size].Length <= 0) {
                return;
            }
            // Set before the async request so that Update and onMouseOverTarget do not start or
            // change another highlight until the callback clears it.
            m_is_create_target_fx = true;
            EffectMgr.instance.create2DAsync(TARGET_HP_HIGHLIGHT_FX_NAME[size], m_select_enemy.hpset.gameObject.transform, 0.0f, delegate(GameObject fx) {
                // If loading failed or the selection was cleared while loading, any loaded effect
                // is dropped, the hover state is reset and the pending flag is released.
                if (fx == null || m_select_enemy == null) {
                    if (fx != null) {
                        GameObject.Destroy(fx);
                    }
                    onMouseOutTarget();
                    m_is_create_target_fx = false;
                    return;
                }
                m_target_hp_fx = fx;
                m_target_hp_fx.gameObject.SetActive(true);
                if (selectHpSet != null) {
                    selectHpSet.SetNameVisible(true);
                }
                // Clearing the selection on success stops Update from rebuilding the highlight
                // every frame while input stays pressed.
                m_select_enemy = null;
                m_is_create_target_fx = false;
            });
        }
        /// <summary>
        /// Every call increases m_action_fx_request, which marks all action effects still loading
        /// as stale.
        /// </summary>
        void deleteActionEffect()
        {
            ++m_action_fx_request;
            if (m_action_hp_fx == null) {
                return;
            }
            GameObject.Destroy(m_action_hp_fx);
            m_action_hp_fx = null;
        }
        void createActionEffect(Enemy enemy)
        {
            deleteActionEffect();
            // Taken after the delete so that this request's number is the current one. If
            // onExecSkillEnd or another createActionEffect runs before loading finishes, for
            // example moving the count from 5 to 6, the arriving effect is destroyed.
            int request = m_action_fx_request;
            
            if (enemy == null) {
                return;
            }
            if (enemy.hpset == null) {
                return;
            }
            if (!isShowTargetEffectMode()) {
                return;
            }
            
            int size = 0;
            switch (BattleMgr.instance.battleMode) {
            case BATTLE5_MODE.EXPLORE:
            case BATTLE5_MODE.TEAMBATTLE:
            case BATTLE5_MODE.STORY:
            case BATTLE5_MODE.TEAMRACE:
                // Enemies without CSV data fall back to size 0.
                if (enemy.enemy_csv_data != null) {
                    size = (int)enemy.enemy_csv_data.size;
                }
                break;
            case BATTLE5_MODE.PVP:
            case BATTLE5_MODE.PVP_ONLINE:
                size = 3;
                break;
            }
            
            if (size >= ACTION_FX_NAME.Length) {
                return;
            }
            if (ACTION_FX_NAME[size].Length <= 0) {
                return;
            }
            EffectMgr.instance.create2DAsync(ACTION_FX_NAME[size], enemy.hpset.gameObject.transform, 0.0f, delegate(GameObject fx) {
                if (fx == null) {
                    return;
                }
                if (request != m_action_fx_request) {
                    GameObject.Destroy(fx);
                    return;
                }
                m_action_hp_fx = fx;
                m_action_hp_fx.gameObject.SetActive(true);
            });
        }
        /// <summary>
        /// Both PvP modes suppress the hover highlight and the action effect; every other mode
        /// allows them.
        /// </summary>
        bool isShowTargetEffectMode()
        {
            switch (BattleMgr.instance.battleMode) {
            case BATTLE5_MODE.PVP:
            case BATTLE5_MODE.PVP_ONLINE:
                return false;
            }
            return true;
        }

        
        //------------------------------------------------
        // メンバ変数
        //------------------------------------------------
        List<Enemy> m_enemy_list = new List<Enemy>();                   // 敵リスト
        
        TARGET_STATE m_target_state;                                    // ターゲット状態.
        GameObject m_alltarget_fx;                                      // 全体ターゲットエフェクト.

        /// <summary>
        /// Creations still outstanding from the latest initialize; set before the async requests
        /// and counted down by notifyInitialize.
        /// </summary>
        int m_wait_create_num;                                          // 待ち敵作成数.
        System.Action m_wait_create_cb;                                 // 待ち終了通知.
        Enemy m_select_enemy;                                           // 現在選択中の敵.
        EnemyHPSet selectHpSet;                                         // 選択中の敵のEnemyHPSet.
        GameObject m_target_hp_fx;                                      // ハイライトポップアップ演出.
        GameObject m_action_hp_fx;                                      // 敵にアクションが発生した時の演出.
        /// <summary>
        /// Only increases; compared with the value captured by each action effect request to detect
        /// stale loads.
        /// </summary>
        int m_action_fx_request;                                        // Action effect request count.
        /// <summary>
        /// True while a hover highlight is loading; guards Update, onMouseOverTarget and
        /// createTargetEffect.
        /// </summary>
        bool m_is_create_target_fx;                                     // ターゲットのエフェクト作成状態.

        EnemyUIPosCsvData m_uipos_data;                                 // 現在の配置データ.
        
        // accessor
        public List<Enemy> enemyList {																					//!< 敵リスト.
            // Returns the live list itself, not a copy, so callers see enemies as they are added
            // and cleared.
            get {return m_enemy_list; }
        }
        public EnemyUIPosCsvData uiposData {                                                                            //!< 配置データ.
            get {return m_uipos_data; }
        }
    }
}
