/*
 * Drives the battle hand-slot panel by fanning requests out to an inspector-assigned HandSlot
 * array while tracking a panel mode, a card or sphere display and a target state. Battle-flow
 * notifications call setMode, which plays a legacy Animation clip and may raise a ScreenEffectMgr
 * wall; Update then waits for the panel, hand, end-button and sphere-button animations to stop
 * before clearing the mode-change flag and deleting the wall. Selection, cancel and target methods
 * read and write the player member's hands_data, then refresh every hand's cost-over, decide and
 * target flags plus the cost and end buttons. In automatic operation, Update counts down a short
 * wait and then tells BattleDirectionMgr to end input and play.
 */
using UnityEngine;
using battle;

/// <summary>
/// バトル : ハンドスロットセット
/// </summary>
namespace ui.battle
{
    /// <summary>
    /// Other code reaches the panel through the singleton accessor ins, and every method loops over
    /// m_handslots directly, so the array has to be assigned before initialize runs.
    /// </summary>
    public class HandSlotSet : TMonoBehaviourSingleton<HandSlotSet>
    {
        /// <summary>定数.ターゲット状況</summary>
        public enum TARGET
        {
            /// <summary>
            /// checkTarget decides which hand-slot refreshes run: CARD passes only while the
            /// display is CARD, SPHERE only while it is SPHERE, and ALL always passes.
            /// </summary>
            CARD = 0,
            SPHERE,
            ALL,
        };

        /// <summary>列挙.状態</summary>
        public enum MODE
        {
            /// <summary>
            /// isInputMode treats IN, UP and DOWN as input modes. IN, OUT, UP and DOWN raise a
            /// screen wall when entered, and SHOW and HIDE only play clips.
            /// </summary>
            NONE = 0,
            SHOW,                           // カード風のまま描画だけすればOK
            HIDE,                           // カード風のまま描画だけすればOK
            IN,
            OUT,
            UP,
            DOWN,
        };

        /// <summary>列挙.表示</summary>
        public enum DISPLAY
        {
            /// <summary>
            /// Passed to every HandSlot by setDisplay and read by checkTarget.
            /// </summary>
            CARD = 0,
            SPHERE,
        };

        /// <summary>定数.IN/OUTアニメ名</summary>
        private static readonly string IN_ANIM_NAME = "Battle_CardSelPanel_In_00";
        private static readonly string OUT_ANIM_NAME = "Battle_CardSelPanel_Out_00";
        /// <summary>
        /// The loop clip counts as idle: isAnimEnd treats the panel as finished while it plays, and
        /// Update starts it after a transition into an input mode.
        /// </summary>
        private static readonly string LOOP_ANIM_NAME = "Battle_CardSelPanel_Loop_00";
        private static readonly string UP_ANIM_NAME = "Battle_CardSelPanel_Up_00";
        private static readonly string DOWN_ANIM_NAME = "Battle_CardSelPanel_Down_00";
        /// <summary>
        /// Effect created by setAllTarget while all-target selection is on; a click on it calls
        /// onClickAllTarget.
        /// </summary>
        private static readonly string ALLTARGET_FX_NAME = "ef_Btl_Target_05";
        /// <summary>
        /// In seconds. notifyInput assigns it to m_auto_wait, and Update subtracts Time.deltaTime
        /// each eligible frame, so at about 0.016 s per frame the countdown ends after roughly 63
        /// frames.
        /// </summary>
        private const float AUTO_WAIT_TIME = 1f;

        /// <summary>メンバ変数.ハンドスロットリスト</summary>
        [SerializeField] HandSlot[] m_handslots = null;
        /// <summary>
        /// Its text is set once in initialize. notifySelectDecide opens it when no hand can be
        /// targeted, and cancel, target decide and input end close it.
        /// </summary>
        [SerializeField] InfoBeltArthurChange m_cardtarget_infobelt = null;

        /// <summary>メンバ変数.モード</summary>
        private MODE m_mode = MODE.NONE;

        /// <summary>メンバ変数.表示</summary>
        private DISPLAY m_display = DISPLAY.CARD;

        /// <summary>メンバ変数.モード切替中か</summary>
        private bool m_is_modechange = false;

        /// <summary>メンバ変数.全カード対象表示FX</summary>
        private GameObject m_alltarget_fx = null;

        /// <summary>メンバ変数.ターゲット状態</summary>
        private TARGET_STATE m_target_state = TARGET_STATE.OFF;

        /// <summary>メンバ: 操作モードじゃなかった場合に次のコマンドに進む遅延余裕値</summary>
        /// <remarks>負数の場合は余裕値無視</remarks>
        private float m_auto_wait = -1;

        /// <summary>アクセサ.モード</summary>
        public MODE mode
        {
            get { return m_mode; }
        }

        /// <summary>アクセサ.表示</summary>
        public DISPLAY display
        {
            get { return m_display; }
        }

        /// <summary>
        /// 更新.
        /// </summary>
        protected void Update()
        {
            // The two branches exclude each other: while a mode change is pending, the auto-wait
            // countdown is suspended.
            if (m_is_modechange)
            {
                // True only when the panel's non-loop clip, all hand slots, EndBtn and SphereBtn
                // have stopped animating.
                if (isAnimEnd())
                {
                    // モードチェンジ終了
                    m_is_modechange = false;
                    // setMode raised a wall only for these four modes, so only their completion
                    // deletes it; NONE, SHOW and HIDE just clear the flag.
                    switch (m_mode)
                    {
                        case MODE.IN:
                        case MODE.OUT:
                        case MODE.UP:
                        case MODE.DOWN:
                            TSingleton<ScreenEffectMgr>.instance.deleteWall();
                            // inの終了で操作モード
                            if (isInputMode() && !GetComponent<Animation>().IsPlaying(LOOP_ANIM_NAME))
                            {
                                // The IsPlaying check keeps an already running loop from
                                // restarting at each transition end.
                                GetComponent<Animation>().Play(LOOP_ANIM_NAME);
                            }
                            switch (m_mode)
                            {
                                // 強制終了の場合は操作モードへ
                                case MODE.DOWN:
                                    // DOWN is transient: once its animation ends the mode is set
                                    // to IN directly rather than through setMode, so no clip or
                                    // wall is started and isInputMode stays true.
                                    m_mode = MODE.IN;
                                    break;
                            }
                            break;
                    }
                }
            }
            else if (isAnimEndHands() && !TSingleton<BattleResultCmdMgr>.instance.isDirect() && !BattleDefs.isManualArthurOperateMode() && isInputMode() && (m_auto_wait >= 0))
            {
                // 操作モードで、既定の余裕値があったら、一定時間経過で勝手に次へ
                m_auto_wait -= Time.deltaTime;
                // Runs only when the hand animations are done, the result command is not in direct
                // mode, operation is not manual, the panel is in an input mode and m_auto_wait is
                // not negative. With 1 second left and 0.5 s frames it fires on the second frame.
                if (m_auto_wait <= 0)
                {
                    // Setting -1 disarms the countdown, so the two notifications go out once until
                    // notifyInput or notifySelectAuto rearms it.
                    m_auto_wait = -1;
                    TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
                    TSingleton<BattleDirectionMgr>.instance.notifyCardPlayAuto();
                }
            }
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        protected override void OnDestroy()
        {
            // Buddy slots and hand slots are released before the base singleton teardown.
            release();
            base.OnDestroy();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <returns>初期化に成功したらtrue、さもなくばfalse。</returns>
        public bool initialize()
        {
            // Releasing first means a repeated initialize starts from released slots.
            release();
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                // Each slot receives its array index, which notifyTurnPhase later uses to look up
                // the matching hands_data slot.
                m_handslots[i].initialize(i);
            }
            // On a first call this returns early because m_mode is already NONE; from another mode
            // it flags a mode change but plays no clip, since NONE has no case in setMode.
            setMode(MODE.NONE);
            // Passing false skips the BuddyBtn notification. When the display is already CARD the
            // call returns early, and cancelHandSlots does not run.
            setDisplay(DISPLAY.CARD, false);
            // Hands stay locked until notifyInput or notifySelectAuto unlocks them.
            setLockHand(true);
            SphereBtn.ins.initialize();
            SphrSelectWindow.ins.Initialize();
            BuddySlotSet.ins.initialize();
            // Only the text is set here; later code just opens and closes the belt.
            m_cardtarget_infobelt.setMsg(StrTable.format(StrTable.MAIN_ID.BATTLE, 11, 100));
            return true;
        }

        /// <summary>
        /// 開放.
        /// </summary>
        public void release()
        {
            BuddySlotSet.ins.release();
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].release();
            }
        }

        /// <summary>
        /// ハンドスロット更新.
        /// </summary>
        /// <param name="i_card_type">カードタイプ</param>
        /// <param name="i_sphr_slot">スフィアスロット</param>
        public void updateHandSlot(BATTLE5_CARD_TYPE i_card_type, BATTLE5_SPHR_SLOT i_sphr_slot)
        {
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                HandSlot handslot = m_handslots[i];
                // Both card type and sphere slot must match. Only the first match is updated, and
                // no match leaves every slot untouched.
                if ((handslot.hand.cardType == i_card_type) && (handslot.hand.sphrSlot == i_sphr_slot))
                {
                    handslot.update();
                    break;
                }
            }
        }

        /// <summary>
        /// ハンドスロット更新.
        /// </summary>
        /// <param name="i_target">対象</param>
        public void setHandSlots(TARGET i_target)
        {
            // For example, setHandSlots(TARGET.SPHERE) while the display is CARD does nothing.
            if (!checkTarget(i_target))
            {
                return;
            }
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].set();
            }
        }

        /// <summary>
        /// ハンドスロット更新.
        /// </summary>
        /// <param name="i_target">対象</param>
        public void updateHandSlots(TARGET i_target)
        {
            if (!checkTarget(i_target))
            {
                return;
            }
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].update();
            }
        }

        /// <summary>
        /// ドロータイミング対象のハンドスロットからハンドを取得.
        /// </summary>
        /// <returns>ハンドスロット。見つからなかったらnull。</returns>
        public HandSlot getHandSlotFromDrawTarget()
        {
            // Returns the first slot in array order whose draw-turn flag is set.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                if (m_handslots[i].is_draw_turn)
                {
                    return m_handslots[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 引数のカードタイプを持つハンド取得.
        /// </summary>
        /// <param name="i_card_type">カードタイプ</param>
        /// <returns>対象カードタイプのハンド。見つからなかったらnull。</returns>
        public Hand getHandForCardType(BATTLE5_CARD_TYPE i_card_type)
        {
            // Scans in array order and returns the first match.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                if (m_handslots[i].hand.cardType == i_card_type)
                {
                    return m_handslots[i].hand;
                }
            }
            return null;
        }

        /// <summary>
        /// 引数のスフィアスロットを持つハンド取得.
        /// </summary>
        /// <param name="i_sphr_slot">スフィアスロット</param>
        /// <returns>対象スフィアスロットのハンド。見つからなかったらnull。</returns>
        public Hand getHandForSphrSlot(BATTLE5_SPHR_SLOT i_sphr_slot)
        {
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                if (m_handslots[i].hand.sphrSlot == i_sphr_slot)
                {
                    return m_handslots[i].hand;
                }
            }
            return null;
        }

        /// <summary>
        /// 引数の引数を持つハンド取得.
        /// </summary>
        /// <param name="i_card_type">山札タイプ</param>
        /// <param name="i_sphr_slot">スフィアスロット</param>
        public Hand getHand(BATTLE5_CARD_TYPE i_card_type, BATTLE5_SPHR_SLOT i_sphr_slot)
        {
            // Card type takes precedence: when both arguments are set, only the card type is
            // searched, and when both are NONE the result is null.
            if (i_card_type != BATTLE5_CARD_TYPE.NONE)
            {
                return getHandForCardType(i_card_type);
            }
            if (i_sphr_slot != BATTLE5_SPHR_SLOT.NONE)
            {
                return getHandForSphrSlot(i_sphr_slot);
            }
            return null;
        }

        /// <summary>
        /// 選択状態の変更に伴う各ボタンの状態を更新.
        /// </summary>
        public void updateHandSelect()
        {
            // Order matters: slot visuals first, then cancel notifications clear target highlights
            // on all panels, then per-hand flags are recomputed before the cost and end buttons
            // read them.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].updateSelect();
            }
            // Goes through the singleton accessor. On this panel it turns single and all targets
            // off and closes the info belt.
            HandSlotSet.ins.notifySelectCancel();
            EnemySet.ins.notifySelectCancel();
            ArthurPanelSet.ins.notifySelectCancel();
            BuddySlotSet.ins.notifySelectCancel();
            updateCostOver();
            updateDecide();
            updateTarget();

            CostSet.ins.updateUse();
            CostSet.ins.playCostUse();
            EndBtn.ins.update();
        }

        /// <summary>
        /// カード選択解除.
        /// </summary>
        /// <param name="i_anim_update">アニメ更新を行うか</param>
        public void cancelHandSlots(bool i_anim_update)
        {
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            var hs = member.arthur.hands_data.getLastSelectHandSlot();
            // Only a hand that is selected but not yet decided is cancelled; a decided selection
            // survives a display switch.
            if ((hs != null) && hs.hand.isSelect() && (!hs.hand.isDecide()))
            {
                for (int i = 0; i < m_handslots.Length; ++i)
                {
                    var hand = m_handslots[i].hand;
                    // View hands and data slots are matched by the pair of card type and sphere
                    // slot.
                    if ((hand.cardType == hs.hand.card_type) && (hand.sphrSlot == hs.hand.sphr_slot))
                    {
                        selectCancel(hand);
                        break;
                    }
                }
            }
            // setDisplay passes false, so it cancels without refreshing and leaves the refresh to
            // later calls.
            if (i_anim_update)
            {
                updateHandSelect();
            }
        }

        /// <summary>アクセサ.モード設定.</summary>
        /// <param name="i_mode">i_modeの値をm_modeに代入。</param>
        public void setMode(MODE i_mode)
        {
            // Re-entering the current mode is a no-op: no clip, no wall and no mode-change flag.
            if (i_mode == m_mode)
            {
                return;
            }

            // The previous mode and pending flag are saved before overwriting, because the cleanup
            // below depends on them.
            MODE old_mode = m_mode;
            bool old_modechange = m_is_modechange;
            m_mode = i_mode;
            m_is_modechange = true;

            switch (old_mode)
            {
                case MODE.IN:
                case MODE.OUT:
                case MODE.UP:
                case MODE.DOWN:
                    // A previous transition still pending has not had its wall removed by Update,
                    // so it is removed here before the new mode may raise another.
                    if (old_modechange)
                    {
                        TSingleton<ScreenEffectMgr>.instance.deleteWall();
                    }
                    break;
            }

            // The buddy slot set is hidden on every real mode change; only UP turns it back on.
            BuddySlotSet.ins.gameObject.SetActive(false);
            switch (m_mode)
            {
                case MODE.SHOW:
                    // From IN, UP or DOWN the panel is already visible, so no clip plays; the flag
                    // is still set, and Update clears it once the other animations stop.
                    switch (old_mode)
                    {
                        case MODE.NONE:
                        case MODE.HIDE:
                        case MODE.OUT:
                            GetComponent<Animation>().Play(IN_ANIM_NAME);
                            break;
                    }
                    break;
                case MODE.HIDE:
                    // From NONE, OUT or HIDE no out clip plays, because the panel is already away.
                    switch (old_mode)
                    {
                        case MODE.SHOW:
                        case MODE.IN:
                        case MODE.UP:
                        case MODE.DOWN:
                            GetComponent<Animation>().Play(OUT_ANIM_NAME);
                            break;
                    }
                    break;
                case MODE.IN:
                    // OUT to IN plays the in clip and UP to IN plays the down clip. DOWN, NONE,
                    // SHOW or HIDE to IN plays no panel clip but still shows the buttons and
                    // raises the wall.
                    switch (old_mode)
                    {
                        case MODE.OUT:
                            GetComponent<Animation>().Play(IN_ANIM_NAME);
                            break;
                        case MODE.UP:
                            GetComponent<Animation>().Play(DOWN_ANIM_NAME);
                            break;
                    }
                    // ハンドスロット以外を表示
                    if (isOpenEndBtn())
                    {
                        // The end button slides only outside PVP battles; see isOpenEndBtn.
                        EndBtn.ins.inout(true);
                    }
                    SphereBtn.ins.inout(true, false);
                    // This wall stays until Update sees every animation finished.
                    TSingleton<ScreenEffectMgr>.instance.wall();
                    break;
                case MODE.OUT:
                    switch (old_mode)
                    {
                        case MODE.IN:
                        case MODE.UP:
                        case MODE.DOWN:
                            GetComponent<Animation>().Play(OUT_ANIM_NAME);
                            break;
                    }
                    // ハンドスロット以外を非表示
                    if (isOpenEndBtn())
                    {
                        EndBtn.ins.inout(false);
                    }
                    SphereBtn.ins.inout(false, false);
                    TSingleton<ScreenEffectMgr>.instance.wall();
                    break;
                // UP always plays the up clip whatever the previous mode, and it is the only mode
                // that shows the buddy slot set.
                case MODE.UP:
                    // カード風を下げる
                    GetComponent<Animation>().Play(UP_ANIM_NAME);
                    BuddySlotSet.ins.gameObject.SetActive(true);
                    TSingleton<ScreenEffectMgr>.instance.wall();
                    break;
                case MODE.DOWN:
                    // Entering DOWN from OUT plays the in clip, from UP the down clip; either way
                    // every buddy selection is cancelled.
                    switch (old_mode)
                    {
                        case MODE.OUT:
                            GetComponent<Animation>().Play(IN_ANIM_NAME);
                            break;
                        case MODE.UP:
                            GetComponent<Animation>().Play(DOWN_ANIM_NAME);
                            break;
                    }
                    BuddySlotSet.ins.selectCancelAll();
                    TSingleton<ScreenEffectMgr>.instance.wall();
                    break;
            }
        }

        /// <summary>アクセサ.表示設定.</summary>
        /// <param name="i_display">i_displayの値をm_displayに代入。</param>
        /// <param name="i_update_display_change">表示切替の通知を行うか</param>
        public void setDisplay(DISPLAY i_display, bool i_update_display_change = true)
        {
            // Same display means no cancel, no notification and no slot update.
            if (i_display == m_display)
            {
                return;
            }

            if (i_update_display_change)
            {
                BuddyBtn.ins.notifyChangeDisplay();
            }
            // A pending undecided selection is dropped before the switch without a UI refresh, so
            // the slots never show a selection from the other display.
            cancelHandSlots(false);

            m_display = i_display;
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].setDisplay(m_display);
            }
        }

        /// <summary>
        /// ターゲット設定
        /// </summary>
        /// <param name="i_state">ステータス</param>
        public void setTarget(TARGET_STATE i_state)
        {
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            SkillCsvData skill_csvdata = null;
            // Skill data is passed only when the last selection was a burst skill; otherwise each
            // slot gets null.
            switch (member.arthur.hands_data.getLastSelectKind())
            {
                case SELECT_KIND.BURST_SKILL:
                    skill_csvdata = member.arthur.hands_data.burstskill_decide.skill_csvdata;
                    break;
            }

            // ハンドスロットの、一体攻撃/一体回復ターゲット状態調整
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].setTarget(i_state, skill_csvdata);
            }
        }

        /// <summary>
        /// 全体ターゲット攻撃設定
        /// </summary>
        /// <param name="i_state">ステータス</param>
        public void setAllTarget(TARGET_STATE i_state)
        {
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            SkillCsvData skill_csvdata = null;
            // Any existing all-target effect is cleared before the state changes.
            GameObject.Destroy(m_alltarget_fx);
            m_alltarget_fx = null;

            // ハンドスロットの、全体攻撃ターゲット状態解除
            m_target_state = i_state;
            switch (member.arthur.hands_data.getLastSelectKind())
            {
                case SELECT_KIND.BURST_SKILL:
                    skill_csvdata = member.arthur.hands_data.burstskill_decide.skill_csvdata;
                    break;
            }
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                // Single-target highlights are always turned off here, whatever i_state is.
                m_handslots[i].setTarget(TARGET_STATE.OFF, skill_csvdata);
            }

            switch (m_target_state)
            {
                case TARGET_STATE.ON:
                    // The effect is requested only when at least one hand currently reports itself
                    // as a target.
                    if (0 < getTargetNum())
                    {
                        // Creation is asynchronous, so the callback may run after other calls have
                        // changed m_target_state or created another effect.
                        TSingleton<EffectMgr>.ins.create2DAsync(ALLTARGET_FX_NAME, Global.ANCHOR.B, Global.LAYER.BTL_FX_TOP, 0, (GameObject i_object) =>
                        {
                            if (i_object == null)
                            {
                                return;
                            }
                            // A previously arrived effect is destroyed first, so at most one is
                            // kept.
                            GameObject.Destroy(m_alltarget_fx);
                            // If targeting was switched off while loading, for example by
                            // notifyInputEnd, the new object is discarded.
                            if (m_target_state != TARGET_STATE.ON)
                            {
                                GameObject.Destroy(i_object);
                                return;
                            }

                            m_alltarget_fx = i_object;
                            // The button component sends onClickAllTarget to this game object when
                            // the effect is clicked.
                            UIButtonMessage button = m_alltarget_fx.AddComponent<UIButtonMessage>();
                            button.target = this.gameObject;
                            button.trigger = UIButtonMessage.Trigger.OnClick;
                            button.functionName = "onClickAllTarget";
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// ターゲット数の取得
        /// </summary>
        /// <returns>ターゲット数</returns>
        public int getTargetNum()
        {
            // Counts hands that report isTarget; with five slots of which two are targets it
            // returns 2, and an empty array gives 0.
            int num = 0;
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                if (m_handslots[i].hand.isTarget())
                {
                    ++num;
                }
            }
            return num;
        }

        /// <summary>
        /// 操作モードか判定
        /// </summary>
        /// <returns>操作モードならtrue</returns>
        public bool isInputMode()
        {
            // SHOW, HIDE, OUT and NONE are not input modes.
            switch (m_mode)
            {
                case MODE.IN:
                case MODE.UP:
                case MODE.DOWN:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// カードスロットのアニメ終了判定！
        /// </summary>
        /// <returns>終了しているならtrue</returns>
        public bool isAnimEndHands()
        {
            // Stops at the first slot still animating; an empty array counts as finished.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                if (!m_handslots[i].isAnimEnd())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// アニメ終了判定
        /// </summary>
        /// <returns>終了しているならtrue</returns>
        public bool isAnimEnd()
        {
            // Whenever the loop clip is playing the panel counts as finished, even if another clip
            // plays alongside it.
            bool playing = GetComponent<Animation>().isPlaying;
            if (playing)
            {
                if (GetComponent<Animation>().IsPlaying(LOOP_ANIM_NAME))
                {
                    playing = false;
                }
            }
            // The end and sphere buttons animate during IN and OUT, so their clips are included.
            return (!playing) && isAnimEndHands() && (!EndBtn.ins.GetComponent<Animation>().isPlaying) && (!SphereBtn.ins.GetComponent<Animation>().isPlaying);
        }

        /// <summary>
        /// ハンドスロットの選択の確定動作.
        /// </summary>
        /// <param name="i_hand">コマンドスロットを選択したハンド</param>
        public void selectDecide(Hand i_hand)
        {
            // A null hand is ignored.
            if (i_hand == null)
            {
                return;
            }

            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            var last_hs = member.arthur.hands_data.getLastSelectHandSlot();

            // 前回の選択は解除
            if (last_hs != null)
            {
                // The previous selection is cancelled before the cost check, so an over-cost
                // attempt still clears it. After that, only a hand whose cost fits is decided.
                selectCancel(getHand(last_hs.hand.card_type, last_hs.hand.sphr_slot));
            }

            // コスト判定
            if (!member.arthur.hands_data.isCostOver(i_hand.icon.cost))
            {
                // コスト問題なければ アクティブスフィア 常にどれか一つだけを選択状態に.
                if (i_hand.isSphr())
                {
                    // Sphere slots are numbered from 1, so i from 0 to DECK_SPHR_MAX - 1 maps to
                    // slots 1 to DECK_SPHR_MAX. With a maximum of 3 and slot 2 chosen, slots 1 and
                    // 3 are checked and any decided one is cancelled.
                    for (int i = 0; i < Const.DECK_SPHR_MAX; ++i)
                    {
                        BATTLE5_SPHR_SLOT sphr_slot = ((BATTLE5_SPHR_SLOT)(1 + i));
                        if (sphr_slot == i_hand.sphrSlot)
                        {
                            continue;
                        }

                        // The data slot is looked up by sphere slot alone; a missing slot is
                        // skipped.
                        HandsData.HandSlot hs = member.arthur.hands_data.getHandSlot(BATTLE5_CARD_TYPE.NONE, sphr_slot);
                        if (hs != null)
                        {
                            if (hs.hand.isDecide())
                            {
                                selectCancel(getHandForSphrSlot(sphr_slot));
                            }
                        }
                    }
                }

                // The skill's target kind is read before decide and passed to the enemy and Arthur
                // panels so they can show their targets.
                var target = i_hand.icon.skill_data.target;
                i_hand.decide();
                EnemySet.ins.notifySelectDecide(target);
                ArthurPanelSet.ins.notifySelectDecide(target);
                CostSet.ins.playCostUse();
            }
            // コストを超過していたら確定不可
            else
            {
                // Over cost: only the error sound plays and nothing is decided.
                Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1);
            }
        }

        /// <summary>
        /// ハンドの選択のキャンセル.
        /// </summary>
        /// <param name="i_hand">ハンド</param>
        public void selectCancel(Hand i_hand)
        {
            if (i_hand == null)
            {
                return;
            }

            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            // Looked up in hands_data by the same card type and sphere slot pair as the view hand.
            var hs = member.arthur.hands_data.getHandSlot(i_hand.cardType, i_hand.sphrSlot);

            // Read before i_hand.cancel() so the flag reflects the state before cancelling.
            bool last_decide = false;
            last_decide = (hs != null) && hs.hand.isDecide();
            i_hand.cancel();
            HandSlotSet.ins.notifySelectCancel();
            EnemySet.ins.notifySelectCancel();
            ArthurPanelSet.ins.notifySelectCancel();
            // Only undoing a decided hand goes further: the remaining undecided selections are
            // cancelled, the selection flags reset and the hand flags and buttons refreshed.
            if (last_decide)
            {
                // Undecided entries in the selected list are cancelled on their view hands;
                // entries with no view hand are skipped.
                var selected = member.arthur.hands_data.getSelectHandSlots();
                if (selected != null)
                {
                    for (int i = 0, ie = selected.Length; i < ie; ++i)
                    {
                        var s = selected[i];
                        if (s.hand.isDecide())
                        {
                            continue;
                        }

                        var sh = getHand(s.hand.card_type, s.hand.sphr_slot);
                        if (sh == null)
                        {
                            continue;
                        }

                        sh.cancel();
                    }
                }
                member.arthur.hands_data.is_selected = false;
                member.arthur.hands_data.play_state = HAND_PLAY_STATE.NONE;

                updateCostOver();
                updateDecide();
                updateTarget();

                CostSet.ins.updateUse();
                EndBtn.ins.update();
            }

            // Cost playback and the plan notification run for every cancel, decided or not.
            CostSet.ins.playCostUse();
            TSingleton<BattleDirectionMgr>.instance.notifyCardPlayPlan();
        }

        /// <summary>
        /// 選択状態をすべて解除.
        /// </summary>
        public void selectCancelAll(bool i_notify_plan = true)
        {
            // The Arthur panel is fetched before the data is cleared, then its played flag is
            // reset last.
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            var arthur = ArthurPanelSet.ins.getArthurPanel(member.member_type);
            member.arthur.hands_data.clearSelectAll();
            // The same flag gates both the plan notification and the plugin card-play call, so
            // passing false clears silently.
            if (i_notify_plan)
            {
                TSingleton<BattleDirectionMgr>.instance.notifyCardPlayPlan();
            }

            TSingleton<BattleParamMgr>.instance.resetPrevArthurDeck();
            updateHandSelect();
            EndBtn.ins.update();
            if (i_notify_plan)
            {
                TSingleton<BattlePluginMgr>.instance.UserCardPlay(member.member_type);
            }
            arthur.setCardPlayedFlag(false);
        }

        /// <summary>
        /// ターゲット選択.
        /// </summary>
        /// <param name="i_member_type">対象のメンバー種別</param>
        public void selectTarget(BATTLE5_MEMBER_TYPE i_member_type)
        {
            // Needs a last-selected hand; with none the call returns without sound or
            // notification.
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            var hs = member.arthur.hands_data.getLastSelectHandSlot();
            if (hs == null)
            {
                return;
            }

            // The target is stored in hands_data against the last selected hand's card type and
            // sphere slot.
            member.arthur.hands_data.setHandTarget(i_member_type, hs.hand.card_type, hs.hand.sphr_slot);

            Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE, 1);
            // All four panels get the decision; on this panel notifyTargetDecide clears target
            // highlights, resets selection flags and, for HANDSLOT, notifies the plan.
            HandSlotSet.ins.notifyTargetDecide(SELECT_KIND.HANDSLOT);
            ArthurPanelSet.ins.notifyTargetDecide(SELECT_KIND.HANDSLOT);
            EnemySet.ins.notifyTargetDecide(SELECT_KIND.HANDSLOT);
            BuddySlotSet.ins.notifyTargetDecide(SELECT_KIND.HANDSLOT);
        }

        /// <summary>
        /// ターゲット選択.
        /// </summary>
        /// <param name="i_card_type">対象のカード種別</param>
        public void selectTarget(BATTLE5_CARD_TYPE i_card_type)
        {
            // The card-type overload only forwards to the buddy slot set.
            BuddySlotSet.ins.selectTarget(i_card_type);
        }

        /// <summary>
        /// 全体攻撃適用
        /// </summary>
        public void onClickAllTarget()
        {
            // NONE is passed as the card type when the all-target effect is clicked.
            selectTarget(BATTLE5_CARD_TYPE.NONE);
        }

        /// <summary>
        /// 進行フェイズ通知.
        /// </summary>
        public void notifyTurnPhase()
        {
            // Turn phase resets to the card display without the BuddyBtn notification and locks
            // input.
            setDisplay(DISPLAY.CARD, false);
            setLockHand(true);

            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                // The data slot is found by the index given in initialize; view hands of slots in
                // their draw turn are hidden.
                var hs = member.arthur.hands_data.getHandSlot(m_handslots[i].index);
                if (hs.hand.is_draw_turn)
                {
                    m_handslots[i].hand.gameObject.SetActive(false);
                }
            }
            SphereBtn.ins.notifyTurnPhase();
        }

        /// <summary>
        /// 操作モード開始通知.
        /// </summary>
        public void notifyInputStart()
        {
            // Hands stay locked here; notifyInput or notifySelectAuto decides whether they unlock.
            setLockHand(true);
            // The loop relies on the member type enum running in order from USER1 to USER4;
            // members that do not exist are skipped.
            for (BATTLE5_MEMBER_TYPE mt = BATTLE5_MEMBER_TYPE.USER1; mt <= BATTLE5_MEMBER_TYPE.USER4; ++mt)
            {
                var member = TSingleton<BattleParamMgr>.instance.getMemberData(mt);
                if (member == null)
                {
                    continue;
                }
                // Clears the selected flag for every existing member, not only the player.
                member.arthur.hands_data.is_selected = false;
            }
            BuddySlotSet.ins.notifyInputStart();
            BuddyBtn.ins.notifyInputStart();
            updateCostOver();
            updateDecide();
            updateTarget();
            CostSet.ins.updateCost();
            EndBtn.ins.update();
            SphereBtn.ins.notifyInputStart();
            // Switching to IN comes last; from OUT it plays the in clip, shows the buttons and
            // raises the wall.
            setMode(MODE.IN);
        }

        /// <summary>
        /// 操作モード通知.
        /// </summary>
        public void notifyInput()
        {
            // Arms the auto-wait countdown in Update. In automatic operation the hands stay
            // locked, and in manual mode Update never counts down.
            m_auto_wait = AUTO_WAIT_TIME;
            // Hands are unlocked only in manual Arthur operation.
            setLockHand(!BattleDefs.isManualArthurOperateMode());
            BuddySlotSet.ins.notifyInput();
            SphereBtn.ins.notifyInput();
        }

        /// <summary>
        /// 操作モードの終了通知.
        /// </summary>
        public void notifyInputEnd()
        {
            // Target states and the belt are cleared before the mode switches to OUT, so no
            // highlight or effect outlives the input phase.
            setTarget(TARGET_STATE.OFF);
            setAllTarget(TARGET_STATE.OFF);
            m_cardtarget_infobelt.Close();
            setLockHand(true);
            BuddySlotSet.ins.notifyInputEnd();
            BuddyBtn.ins.notifyInputEnd();
            EndBtn.ins.reset();
            SphereBtn.ins.notifyInputEnd();
            // From IN, UP or DOWN this plays the out clip, hides the end and sphere buttons and
            // raises the wall.
            setMode(MODE.OUT);
            for (BATTLE5_MEMBER_TYPE mt = BATTLE5_MEMBER_TYPE.USER1; mt <= BATTLE5_MEMBER_TYPE.USER4; ++mt)
            {
                var member = TSingleton<BattleParamMgr>.instance.getMemberData(mt);
                if (member == null)
                {
                    continue;
                }
                member.arthur.hands_data.is_selected = false;
            }
        }

        /// <summary>
        /// カードスロットつまり現在表示しているものの上げ下げ.
        /// </summary>
        public void notifyUpDownHandSlotSet()
        {
            if (isInputMode())
            {
                // Outside an input mode the request is ignored; inside, BuddyBtn's isUp chooses UP
                // or DOWN, and a repeat of the current mode is a no-op.
                MODE toggle_mode = BuddyBtn.ins.isUp ? MODE.UP : MODE.DOWN;
                setMode(toggle_mode);
            }
        }

        /// <summary>
        /// カード使用通知.
        /// </summary>
        public void notifyCardPlayDirection()
        {
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            // Decided hands play their card and undecided ones are cancelled; a null list or a
            // missing view hand is skipped.
            var selected = member.arthur.hands_data.getSelectHandSlots();
            if (selected != null)
            {
                for (int i = 0; i < selected.Length; ++i)
                {
                    var s = selected[i];
                    var h = getHand(s.hand.card_type, s.hand.sphr_slot);
                    if (h != null)
                    {
                        // Decision state comes from hands_data, not from the view hand.
                        if (s.hand.isDecide())
                        {
                            h.cardplay();
                        }
                        else
                        {
                            h.cancel();
                        }
                    }
                }
            }

            CostSet.ins.updateUse();
            CostSet.ins.playCostUse();
        }

        /// <summary>
        /// ハンドの選択確定通知.
        /// </summary>
        /// <param name="i_select_target">選択ターゲット</param>
        public void notifySelectDecide(SKILL_TARGET i_select_target)
        {
            // Both target states are reset first, so any skill target other than the two hand
            // kinds leaves them off.
            setTarget(TARGET_STATE.OFF);
            setAllTarget(TARGET_STATE.OFF);

            switch (i_select_target)
            {
                case SKILL_TARGET.HAND_SELECT:
                case SKILL_TARGET.HAND_ALL:
                    switch(i_select_target)
                    {
                        case SKILL_TARGET.HAND_SELECT:
                            setTarget(TARGET_STATE.ON);
                            break;
                        case SKILL_TARGET.HAND_ALL:
                            setAllTarget(TARGET_STATE.ON);
                            break;
                    }
                    // When no hand can be targeted, any effect is removed and the info belt opens
                    // instead. For example, HAND_SELECT with zero eligible hands opens the belt.
                    if (getTargetNum() <= 0)
                    {
                        GameObject.Destroy(m_alltarget_fx);
                        m_alltarget_fx = null;
                        m_cardtarget_infobelt.Open();
                    }
                    break;
            }
        }

        /// <summary>
        /// ハンドの選択解除通知.
        /// </summary>
        public void notifySelectCancel()
        {
            // Clears both target states and closes the belt; called through the singleton after
            // selection changes.
            setTarget(TARGET_STATE.OFF);
            setAllTarget(TARGET_STATE.OFF);
            m_cardtarget_infobelt.Close();
        }

        /// <summary>
        /// ターゲット状況の通知.
        /// </summary>
        public void notifyUpdateTarget()
        {
            // Each hand refreshes its own target display.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].hand.notifyUpdateTarget();
            }
        }

        /// <summary>
        /// ターゲットの確定通知.
        /// </summary>
        /// <param name="i_select_target">ターゲットの種別</param>
        public void notifyTargetDecide(SELECT_KIND i_select_target)
        {
            // Resets targets and the selection flags before refreshing hands and buttons, so the
            // refresh sees no pending selection.
            setTarget(TARGET_STATE.OFF);
            setAllTarget(TARGET_STATE.OFF);
            m_cardtarget_infobelt.Close();
            var member = TSingleton<BattleParamMgr>.instance.getPlayerMemberData();
            member.arthur.hands_data.is_selected = false;
            member.arthur.hands_data.play_state = HAND_PLAY_STATE.NONE;

            updateCostOver();
            updateDecide();
            updateTarget();
            CostSet.ins.updateUse();
            CostSet.ins.playCostUse();
            EndBtn.ins.update();
            SphereBtn.ins.notifyTargetDecide();

            // Only a hand-slot target decision advances the card-play plan.
            switch (i_select_target)
            {
                case SELECT_KIND.HANDSLOT:
                    TSingleton<BattleDirectionMgr>.instance.notifyCardPlayPlan();
                    break;
            }
        }

        /// <summary>
        /// バトルのコマンドの余裕値始動.
        /// </summary>
        public void notifySelectAuto()
        {
            // Setting 0 makes Update fire on its next eligible frame: 0 passes the non-negative
            // test, the subtraction drops it to 0 or below, and the notifications go out.
            if (!BattleDefs.isManualArthurOperateMode())
            {
                m_auto_wait = 0;
            }

            // Lock state changes only while the direction is in the user input step.
            switch (TSingleton<BattleDirectionMgr>.instance.direction.step)
            {
                case BattleDirectionBase.STEP.USER_PHASE_INPUT:
                    setLockHand(!BattleDefs.isManualArthurOperateMode());
                    break;
            }
        }

        /// <summary>
        /// 選択終了の通知.
        /// </summary>
        public void notifySelectEnd()
        {
            // Input end is notified before card play.
            TSingleton<BattleDirectionMgr>.instance.notifyInputEnd();
            TSingleton<BattleDirectionMgr>.instance.notifyCardPlay();
        }

        /// <summary>
        /// 操作アーサーの選択終了の通知.
        /// </summary>
        /// <param name="i_skip_exe">カード実行をスキップ</param>
        public void notifyArthurSelectEnd(bool i_skip_exe)
        {
            // is_share_selected mirrors i_skip_exe, and only when skipping is card play notified
            // right after the select end.
            TSingleton<BattleParamMgr>.instance.resetPrevArthurDeck();
            ArthurPanelSet.ins.is_share_selected = i_skip_exe;
            TSingleton<BattleDirectionMgr>.instance.notifyArthurSelectEnd();
            if (i_skip_exe)
            {
                TSingleton<BattleDirectionMgr>.instance.notifyCardPlay();
            }
        }

        /// <summary>
        /// 部屋に戻った通知.
        /// </summary>
        public void notifyRoomComeback()
        {
            // Every slot is cleared, then the buddy slots and cost display get the same
            // notification.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                 m_handslots[i].clear();
            }
            BuddySlotSet.ins.notifyRoomComeback();
            CostSet.ins.notifyRoomComeback();
        }

        /// <summary>
        /// バトルデバッグコマンド通知.
        /// </summary>
        public void notifyBtlDbgCmd()
        {
            // ALL bypasses the display check, so every slot is set whatever is shown.
            setHandSlots(TARGET.ALL);
        }

        /// <summary>
        /// 対象が更新対象かをチェック.
        /// </summary>
        /// <param name="i_target">対象</param>
        /// <returns>存在したらtrue</returns>
        private bool checkTarget(TARGET i_target)
        {
            // Returns true when i_target matches the current display or is ALL.
            switch (i_target)
            {
                case TARGET.CARD:
                    if (m_display != DISPLAY.CARD)
                    {
                        return false;
                    }
                    break;
                case TARGET.SPHERE:
                    if (m_display != DISPLAY.SPHERE)
                    {
                        return false;
                    }
                    break;
                case TARGET.ALL:
                    break;
                // Values outside the enum are rejected.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// コスト上限かどうかチェック.
        /// </summary>
        private void updateCostOver()
        {
            // Each hand recomputes whether its cost is over the limit.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].hand.updateCostOver();
            }
        }

        /// <summary>
        /// ハンドの使用確定状態のチェック.
        /// </summary>
        private void updateDecide()
        {
            // Each hand refreshes its decided state.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].hand.updateDecide();
            }
        }

        /// <summary>
        /// ターゲット状況のチェック.
        /// </summary>
        private void updateTarget()
        {
            // Each hand refreshes its target state.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].hand.updateTarget();
            }
        }

        /// <summary>
        /// 選択ロック.
        /// </summary>
        /// <param name="i_lock">ロック状態</param>
        private void setLockHand(bool i_lock)
        {
            // Applies one lock value to every hand; there is no per-hand lock here.
            for (int i = 0; i < m_handslots.Length; ++i)
            {
                m_handslots[i].hand.setLock(i_lock);
            }
        }

        /// <summary>エンドボタンを有効にするか</summary>
        private bool isOpenEndBtn()
        {
            // The end button is used in every battle mode except PVP.
            return (TSingleton<BattleMgr>.ins.battleMode != BATTLE5_MODE.PVP);
        }
    }
}
