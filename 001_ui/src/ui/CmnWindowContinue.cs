/*
 * Runs the battle continue dialog. On open it reads the player's coin total, death state and the
 * battle's continue mode. From these it fills the labels, shows the crystal or rookie panel, greys
 * or enables the yes button, and shows the deck leader's image, comment and voice. DoInitialize
 * stores the static instance and DoDestroy clears it, so list rows can reach the open window. Yes
 * closes the window and asks BattleDirectionMgr to continue, or starts a crystal purchase that
 * reopens this window; no or back cancels, or after an annihilation asks again in a second window.
 * Team battles add a countdown whose expiry cancels, and a wait-info panel; coin-update callbacks
 * stay registered only while the window is open.
 */
using UnityEngine;

namespace ui
{
    namespace cmn
    {
        //--------------------------------------------------------------------------------------------------
        // CmnWindowContinue
        //--------------------------------------------------------------------------------------------------
        public class CmnWindowContinue : CmnWindowDropBase
        {
            //==============================================================================================
            // member Static
            //==============================================================================================
            protected static CmnWindowContinue m_instance = null;                           // インスタンス

            //==============================================================================================
            // member serialized
            //==============================================================================================
            [SerializeField] protected UILabel    m_title_lbl   = null;                     // タイトル
            [SerializeField] protected UILabel    m_text_lbl    = null;                     // テキスト
            /// <summary>
            /// Info line text; DoOpen colours it white in free and coin mode and gray in rookie
            /// mode.
            /// </summary>
            [SerializeField] protected UILabel    m_continue_info_lbl   = null;
            /// <summary>
            /// Crystal panel group, made active only in COIN continue mode.
            /// </summary>
            [SerializeField] protected GameObject m_set_crystal_obj     = null;
            [SerializeField] protected UILabel    m_crystal_own_lbl   = null;
            [SerializeField] protected UILabel    m_crystal_num_lbl   = null;
            /// <summary>
            /// Rookie bonus panel group, made active only in ROOKIE continue mode.
            /// </summary>
            [SerializeField] protected GameObject m_set_rookie_obj     = null;
            [SerializeField] protected UILabel    m_rookie_bonus_lbl   = null;
            [SerializeField] protected UILabel    m_rookie_bonus_info_lbl   = null;
            [SerializeField] protected ui.common.CardImage m_chr_img = null;              // キャラ画像
            [SerializeField] protected UILabel    m_comment_lbl = null;                   // コメント
            /// <summary>
            /// The last two characters of this sprite's name encode the enabled state;
            /// setEnableYesButton rewrites them.
            /// </summary>
            [SerializeField] protected UISprite   m_yes_btn_img = null;                   // YESボタン
            /// <summary>
            /// Set to the default common string on every open, then replaced by the
            /// remaining-continue count in rookie mode.
            /// </summary>
            [SerializeField] protected UILabel    yesBtnLbl = null;                       // YESボタン

            /// <summary>
            /// Call setMode before setTimer and before opening, because DoOpen, setTimer and every
            /// button handler branch on this value.
            /// </summary>
            public enum MODE
            {
                SOLOBATTLE = 0,
                TEAMBATTLE,
            }

            //==============================================================================================
            // member 非Static
            //==============================================================================================
            protected MODE m_mode = MODE.SOLOBATTLE;
            /// <summary>
            /// Paid plus free coins from cbUpdateCoinNum; zero sends onYesClick to the purchase or
            /// error path.
            /// </summary>
            protected int  m_coin_num = 0;              // コイン数
            /// <summary>
            /// In solo mode DoOpen overwrites this with the annihilation result; onNoClick uses it
            /// to choose between asking again and cancelling directly.
            /// </summary>
            protected bool m_is_die_self = true;        // 自身が死んだか
            /// <summary>
            /// -1 means no voice, and OnOpen then plays nothing.
            /// </summary>
            protected int  m_open_voice_id = -1;        // ダイアログで読み上げる「コンティニュー音声」のID
            protected ui.common.Timer m_timer = null;   // チーム戦のタイマー
            /// <summary>
            /// Tracks the shown state, so timerInOut ignores a request that matches it and does not
            /// replay the animation.
            /// </summary>
            protected bool m_timer_is_in = false;

            /// <summary>
            /// Countdown length passed to the timer in team mode.
            /// </summary>
            private static readonly float TIME_CONTINUE     = 10.0f;
            private static readonly string TIMER_IN_ANIM_NAME   = "Cmn_Std_In02_00";
            private static readonly string TIMER_OUT_ANIM_NAME  = "Cmn_Std_Out02_00";

            /// <summary>
            /// Found by FindObjectOfType in DoInitialize and may be null, in which case
            /// waitinfoInOut does nothing.
            /// </summary>
            protected ui.battle.ContinueWaitInfo m_wait_info = null;      // 別プレイヤーのコンティニュー待ち

            //==============================================================================================
            // メソッド
            //==============================================================================================
            public static CmnWindowContinue Instance { get { return m_instance; } }
            /// <summary>
            /// Lowercase alias returning the same static instance.
            /// </summary>
            public static CmnWindowContinue instance { get { return m_instance; } }

            //==============================================================================================
            // ファンクション
            //==============================================================================================
            public void setMode( MODE a_mode )
            {
                m_mode = a_mode;
            }

            /// <summary>
            /// Only team mode finds the "Cmn_Time" object and its TimeCounter, initialises it,
            /// routes expiry to notifyTimerEndFunc and leaves it stopped; DoOpen later starts it
            /// through timerInOut(true). Solo mode leaves m_timer null, so the timer calls do
            /// nothing.
            /// </summary>
            public void setTimer()
            {
                m_timer = null;
                m_timer_is_in = false;
                switch (m_mode)
                {
                    case MODE.TEAMBATTLE:
                        {
                            var p_obj = GameObject.Find("Cmn_Time");
                            m_timer = p_obj.GetComponent<ui.common.TimeCounter>();
                            if (m_timer != null)
                            {
                                m_timer.initialize(TIME_CONTINUE, 0.0f, true);
                                m_timer.setNotifyEndFunc(this.notifyTimerEndFunc);
                                // Kept stopped until the dialog opens.
                                m_timer.setRun(false);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Does nothing without a timer or when the state is unchanged. Showing runs the timer
            /// and plays the in-clip; hiding pauses it and plays the out-clip.
            /// </summary>
            public void timerInOut(bool a_is_in)
            {
                if(m_timer == null)
                {
                    return;
                }
                if( a_is_in == m_timer_is_in)
                {
                    return;
                }
                m_timer_is_in = a_is_in;
                if ( m_timer_is_in)
                {
                    m_timer.setRun(true);
                    // Stop comes before Play, so a clip still running from the opposite transition
                    // is cut off.
                    m_timer.GetComponent<Animation>().Stop();
                    m_timer.GetComponent<Animation>().Play(TIMER_IN_ANIM_NAME);
                }
                else
                {
                    m_timer.setRun(false);
                    m_timer.GetComponent<Animation>().Stop();
                    m_timer.GetComponent<Animation>().Play(TIMER_OUT_ANIM_NAME);
                }
            }

            /// <summary>
            /// Shows or hides the panel for waiting on other players' continue.
            /// </summary>
            public void waitinfoInOut(bool a_is_in)
            {
                if(m_wait_info == null)
                {
                    return;
                }
                m_wait_info.inout(a_is_in);
            }

            void cbUpdateCoinNum(proto.UserInfo a_info)
            {
                // For example, 3 paid coins and 2 free coins give 5.
                m_coin_num = a_info.coin + a_info.coin_free;
            }
            /// <summary>
            /// Subscribes to both user-info events, so either kind of response refreshes the coin
            /// count while the window is open.
            /// </summary>
            void addUserInfoCB()
            {
                GameMgr p_game_mgr = TSingleton<GameMgr>.instance;
                p_game_mgr.onUserInfoCoinReceiveCallback += cbUpdateCoinNum;
                p_game_mgr.onUserInfoReceiveCallback += cbUpdateCoinNum;
            }
            /// <summary>
            /// In C#, removing a handler that is not subscribed does nothing, so the second call
            /// made when onYesClick is followed by Close is harmless.
            /// </summary>
            void subUserInfoCB()
            {
                GameMgr p_game_mgr = TSingleton<GameMgr>.instance;
                p_game_mgr.onUserInfoCoinReceiveCallback -= cbUpdateCoinNum;
                p_game_mgr.onUserInfoReceiveCallback -= cbUpdateCoinNum;
            }

            /// <summary>
            /// Wired by onNoClick to the second window's left button: gives up the continue, after
            /// showing the wait panel in team mode.
            /// </summary>
            public void onLeftButtonFunc()
            {
                switch (m_mode)
                {
                    case MODE.TEAMBATTLE:
                        waitinfoInOut(true);
                        break;
                    default:
                        break;
                }
                TSingleton<BattleDirectionMgr>.instance.onCancelContinue();
            }

            //--------------------------------------------------------------------------------------------------
            //! @brief   Windowを右ボタンで閉じた時の処理です。
            //! @param   none
            //! @return  none
            //--------------------------------------------------------------------------------------------------
            public void onRightButtonFunc()
            {
                // Wired to the second window's right button and back action: reopens this dialog
                // so the player can choose again.
                Open();
            }

            /// <summary>
            /// Runs when the team countdown ends, with the same result as giving up.
            /// </summary>
            public void notifyTimerEndFunc(ui.common.Timer a_t)
            {
                Close();
                // Clears normal-kind popups, including any confirmation window onNoClick added to
                // PopupUIMgr, so none stays open after the timeout.
                TSingleton<PopupUIMgr>.instance.clear(PopupUIMgr.KIND.NORMAL);

                switch (m_mode)
                {
                    case MODE.TEAMBATTLE:
                        waitinfoInOut(true);
                        break;
                    default:
                        break;
                }
                TSingleton<BattleDirectionMgr>.instance.onCancelContinue();
            }


            //--------------------------------------------------------------------------------------------------
            //! @brief   「コンティニューする」が押された時の処理です。
            //! @param   none
            //! @return  none
            //--------------------------------------------------------------------------------------------------
            public void onYesClick()
            {
                // 確認モードを抜け出す
                switch (m_mode)
                {
                    // Both modes take the same path; the battle manager's continue mode decides
                    // what yes does.
                    case CmnWindowContinue.MODE.SOLOBATTLE:
                    case CmnWindowContinue.MODE.TEAMBATTLE:
                        switch (TSingleton<global::battle.BattleMgr>.instance.continueMode)
                        {
                            // Free and rookie continues need no coin check, so the window
                            // unsubscribes, closes and continues at once.
                            case global::battle.CONTINUE_MODE.FREE:
                            case global::battle.CONTINUE_MODE.ROOKIE:
                                subUserInfoCB();
                                Close();
                                // コンティニュー実行
                                TSingleton<BattleDirectionMgr>.instance.onExecContinue();
                                break;
                            // Coin mode with zero coins: solo closes and opens the purchase flow,
                            // while team shows an error and leaves this window open. Any other
                            // coin count continues.
                            case global::battle.CONTINUE_MODE.COIN:
                                // コインが 0 だったら、購入画面を出す
                                if (0 == m_coin_num)
                                {
                                    // チーム戦ならエラーダイアログだけにする
                                    if (m_mode != MODE.TEAMBATTLE)
                                    {
                                        // コイン更新のコールバックを解除する
                                        subUserInfoCB();

                                        // ウィンドウを閉じる
                                        Close();

                                        // The purchase flow reopens this window whether the player
                                        // buys or cancels.
                                        openBuyWindow();
                                    }
                                    else
                                    {
                                        var p_error_dialog = TSingleton<DialogMgr>.instance;
                                        // The coin callback stays subscribed here, so a later coin
                                        // update still refreshes m_coin_num.
                                        p_error_dialog.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 200), DialogMgr.ERROR_DIALOG_CB.CLOSE);
                                    }
                                }
                                else
                                {
                                    // コイン更新のコールバックを解除する
                                    subUserInfoCB();

                                    // ウィンドウを閉じる
                                    Close();

                                    // コンティニュー実行
                                    TSingleton<BattleDirectionMgr>.instance.onExecContinue();
                                }
                                break;
                        }
                        break;
                }
            }


            //--------------------------------------------------------------------------------------------------
            //! @brief   「進む」が押された時の処理です。
            //! @param   none
            //! @return  none
            //--------------------------------------------------------------------------------------------------
            public void onNoClick()
            {
                // 確認モードを抜け出す
                Close();

                // Closes first, then takes one of three paths. Own member dead but the team not
                // wiped out: cancel directly. Team wiped out: ask again in a second window. Own
                // member alive: show the team wait panel and cancel.
                if(m_is_die_self)
                {
                    // 死亡している場合は全滅確認
                    if( false == isAnnihilation() )
                    {
                        TSingleton<BattleDirectionMgr>.instance.onCancelContinue();
                    }
                    else
                    {
                        // Loads the confirmation prefab asynchronously under the centre anchor, so
                        // the lambda runs later. A null result returns without cancelling or
                        // reopening.
                        UIMgr.create2DAsync( "Cmn_Window02", Global.getAnchor( Global.ANCHOR.C ).transform, ( GameObject a_obj ) =>
                        {
                            GameObject checkui_obj = a_obj;
                            if ( checkui_obj == null )
                            {
                                return;
                            }

                            CmnWindow02 win = checkui_obj.GetComponent<CmnWindow02>();
                            if ( win != null )
                            {
                                // Kept inactive while its handlers and texts are set, and handed
                                // to PopupUIMgr afterwards.
                                checkui_obj.SetActive( false );

                                win.SetAutoClose( true );

                                win.SetLeftButtonText( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 0 ) );
                                win.SetRightButtonText( StrTable.getString( StrTable.MAIN_ID.COMMON, 0, 10 ) );

                                // The left button gives up, while the right button and back reopen
                                // this dialog. The window object is destroyed when its close
                                // animation ends.
                                win.onLeftButtonFunc += this.onLeftButtonFunc;
                                win.onRightButtonFunc += this.onRightButtonFunc;
                                win.notifyBackFunc += this.onRightButtonFunc;
                                win.endedCloseAnimationFunc += () => Destroy(checkui_obj);

                                // Solo mode uses string IDs 50 and 52, team mode uses 51 and 53.
                                switch (m_mode)
                                {
                                    case CmnWindowContinue.MODE.SOLOBATTLE:
                                        win.SetTitleText(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 50));
                                        win.SetBodyText(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 52));
                                        break;
                                    case CmnWindowContinue.MODE.TEAMBATTLE:
                                        win.SetTitleText(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 51));
                                        win.SetBodyText(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 53));
                                        break;
                                }

                                TSingleton<PopupUIMgr>.instance.add(checkui_obj, PopupUIMgr.KIND.NORMAL, true);
                            }
                            else
                            {
                                // When the prefab has no CmnWindow02, the object is dropped and
                                // the continue is cancelled, so the battle flow still moves on.
                                Destroy(checkui_obj);
                                TSingleton<BattleDirectionMgr>.instance.onCancelContinue();
                            }
                        }, this );
                    }
                }
                else
                {
                    // Own member alive: there is nothing to confirm.
                    switch (m_mode)
                    {
                        default:
                            break;
                        case MODE.TEAMBATTLE:
                            waitinfoInOut(true);
                            break;
                    }
                    TSingleton<BattleDirectionMgr>.instance.onCancelContinue();
                }
            }

            //==============================================================================================
            // override
            //==============================================================================================

            protected override bool DoInitialize()
            {
                // Publishes the static instance and hides the window until it is opened.
                m_instance = this;
                gameObject.SetActive(false);

                m_wait_info = FindObjectOfType<ui.battle.ContinueWaitInfo>();
                if(m_wait_info != null)
                {
                    m_wait_info.initialize();
                }

                // The continue voice plays once the open animation has finished, not when DoOpen
                // runs.
                this.endedOpenAnimationFunc += this.OnOpen;

                return true;
            }


            /// <summary>
            /// Releasing the voice and clearing the instance makes list rows' updateItem return
            /// false from then on.
            /// </summary>
            protected override void DoDestroy()
            {
                if (m_sound_data != null)
                {
                    m_sound_data.release();
                    m_sound_data = null;
                }
                m_instance = null;
            }

            /// <summary>
            /// Handle for the open voice; released at the next DoOpen and in DoDestroy.
            /// </summary>
            private SoundData2D m_sound_data = null;    // 開いた時に鳴らすボイス

            protected override void DoOpen()
            {
                // コインの数
                GameMgr p_game_mgr = TSingleton<GameMgr>.instance;
                // Seeds the coin count from the current user info, then subscribes for updates
                // while the window is open.
                cbUpdateCoinNum(p_game_mgr.userInfo);
                addUserInfoCB();

                // 自身が死んで任るか
                var p_mem_data = TSingleton<global::battle.BattleParamMgr>.instance.getPlayerMemberData();
                // Own member's death; solo mode replaces it below.
                m_is_die_self = p_mem_data.isDead() && true;


                // ボタン
                if (yesBtnLbl != null)
                {
                    // Reset on every open, because rookie mode may have changed the label last
                    // time.
                    yesBtnLbl.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0);
                }

                // チームかソロか
                switch (m_mode)
                {
                    case MODE.SOLOBATTLE:
                        {
                            m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 1 );

                            // In solo mode the flag becomes "all of USER1 to USER4 dead". It picks
                            // text 12 or 13 here and the branch taken in onNoClick.
                            m_is_die_self = isAnnihilation();

                            m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, m_is_die_self ? 12 : 13 );
                            TeamBtMgr p_team_bt_mgr = TSingleton<TeamBtMgr>.instance;
                            // Appends an extra line when the tower boss being challenged is the
                            // current boss.
                            if (p_team_bt_mgr != null &&
                                p_team_bt_mgr.mbossType == TeamBtMgr.BOSS_TYPE.TOWER &&
                                p_team_bt_mgr.GetChallengeTowerBossID() == p_team_bt_mgr.mbossInfo.bossid)
                                m_text_lbl.text += StrTable.convTag(StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 60));
                        }
                        break;
                    case MODE.TEAMBATTLE:
                        {
                            // Team mode picks title 0 or 1 by the player's own death.
                            m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, m_is_die_self ? 0 : 1);
                            m_text_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, m_is_die_self ? 12 : 13);
                        }
                        break;
                }

                // コンティニュー情報表示
                switch (TSingleton<global::battle.BattleMgr>.instance.continueMode)
                {
                    case global::battle.CONTINUE_MODE.FREE:
                        {
                            // The server's free-continue count is formatted into the info text.
                            int freeCount = TSingleton<TeamBtMgr>.instance.mbsvFreeContinueCnt;
                            m_continue_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 20, freeCount);
                            m_continue_info_lbl.color = Color.white;
                            m_set_crystal_obj.SetActive(false);
                            m_set_rookie_obj.SetActive(false);
                        }
                        break;

                    case global::battle.CONTINUE_MODE.COIN:
                        {
                            m_continue_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, m_is_die_self ? 30 : 31);
                            m_continue_info_lbl.color = Color.white;                    
                            m_crystal_own_lbl.text = StrTable.getString(StrTable.MAIN_ID.BATTLE, 10, 34);
                            // The coin count is written without padding, followed by a unit
                            // string; 5 coins gives "5" plus the unit.
                            m_crystal_num_lbl.text = string.Format("{0:D}{1}", m_coin_num, StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 4));
                            m_set_crystal_obj.SetActive(true);
                            m_set_rookie_obj.SetActive(false);
                            // チーム戦ではコインコンティニューしない(B46_11062_00_S1)
                            switch(m_mode)
                            {
                                // Solo stays enabled even with zero coins, because onYesClick then
                                // offers the purchase.
                                case MODE.SOLOBATTLE:
                                    setEnableYesButton(true);
                                    break;
                                case MODE.TEAMBATTLE:
                                    // Team mode greys the button below 1 coin, to match the error
                                    // that onYesClick shows.
                                    setEnableYesButton( (m_coin_num >= 1) && true);
                                    break;
                            }
                            break;
                        }

                    case global::battle.CONTINUE_MODE.ROOKIE:
                        {
                            TeamBtMgr team_bt_mgr = TSingleton<TeamBtMgr>.instance;
                            // Falls back to 1 when there is no TeamBtMgr.
                            int rookie_free_num = ((team_bt_mgr != null) ? team_bt_mgr.mbsvFreeContinueLimit : 1);        //(NULLチェック漏れけどとりあえず修正)
                            // Remaining continues are the limit minus the used count plus 1; a
                            // limit of 3 with 1 used gives 3. Without TeamBtMgr this is 0, and the
                            // default label stays.
                            int continue_num = ((team_bt_mgr != null) ? team_bt_mgr.mbsvFreeContinueLimit - team_bt_mgr.mbsvFreeContinueCnt + 1 : 0);
                            m_continue_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, m_is_die_self ? 30 : 31);
                            m_continue_info_lbl.color = Color.gray;                    
                            m_rookie_bonus_lbl.text = StrTable.getString(StrTable.MAIN_ID.BATTLE, 10, 33);
                            m_rookie_bonus_info_lbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 32, rookie_free_num);

                            m_set_crystal_obj.SetActive(false);
                            m_set_rookie_obj.SetActive(true);
                            if (yesBtnLbl != null &&
                                continue_num > 0)
                            {
                                yesBtnLbl.text = StrTable.format(StrTable.MAIN_ID.BATTLE, 10, 70, continue_num);
                            }
                            setEnableYesButton(true);
                            break;
                        }
                }

                // リーダーカードのキャラクター画像とセリフ

                var p_card_mgr = TSingleton<CardMgr>.instance;
                var info = p_card_mgr.select_deck_info;

                // Finds the selected deck's leader card through its unique ID at the leader index.
                proto.CardInfo cardInfo = p_card_mgr.GetCardInfoFromUniqID(info.card_uniqid[(int)info.leader_card_idx]);
                {
                    // 開く時のボイスを削除
                    if (m_sound_data != null)
                    {
                        // Any earlier voice is released before a new voice ID is chosen.
                        m_sound_data.release();
                        m_sound_data = null;
                    }
                }

                if (cardInfo != null)
                {
                    CardDataContainer cardDataContainer = TSingleton<CardDataContainer>.instance;
                    CardCsvData csvData = cardDataContainer.getCardCsvData(cardInfo.cardid);
                    // Continue voice and comment come from the leader card's CSV data.
                    m_open_voice_id = csvData.GetVoiceID(CardCsvData.VOICE_TYPE.CONTINUE);
                    m_chr_img.initialize( 10, false );
                    m_chr_img.setDataFromCardInfo(cardInfo);
                    m_comment_lbl.text = csvData.GetComment(CardCsvData.COMMENT_TYPE.CONTINUE);
                }
                else
                {
                    // No leader card means no voice on open.
                    m_open_voice_id = -1;
                }

                // List rows (CmnWindowContinueListItem) read their entries from rewardinfo_list
                // through Instance.
                this.updateItemList();

                switch (m_mode)
                {
                    // Starts the countdown on open in team mode. m_timer is null if setTimer was
                    // not called or found no TimeCounter.
                    case MODE.TEAMBATTLE:
                        if (m_timer != null)
                        {
                            timerInOut(true);
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Stops coin tracking once the window is closed.
            /// </summary>
            protected override void DoClose()
            {
                subUserInfoCB();
            }


            protected override void DoNotifyBack()
            {
                // ×と同じ
                onNoClick();
            }

            //--------------------------------------------------------------------------------------------------
            //! @brief   コンティニュー OK ボタンの有効/無効
            //! @param   [in] 有効かどうかをフラグで渡します。
            //! @return  none
            //--------------------------------------------------------------------------------------------------
            protected void setEnableYesButton(bool a_enable)
            {
                // Keeps the sprite name minus its last two characters and appends 00 when enabled
                // or 02 when disabled; a name ending "00" becomes one ending "02". The name needs
                // at least two characters.
                m_yes_btn_img.spriteName = string.Format("{0}{1:d2}", m_yes_btn_img.spriteName.Substring(0, m_yes_btn_img.spriteName.Length - 2), a_enable ? 0 : 2);
            }


            //--------------------------------------------------------------------------------------------------
            //! @brief   購入ウィンドウを開きます
            //! @param   none
            //! @return  none
            //--------------------------------------------------------------------------------------------------
            protected void openBuyWindow()
            {
                // Both callbacks reopen this dialog, then the shortage process starts.
                ShortageCrystalExecutor p_executor = TSingleton<ShortageCrystalExecutor>.instance;
                p_executor.onCancelBuyCrystalFunc += () => { Open(); };
                p_executor.onBuyCrystalFunc += () => { Open(); };
                p_executor.ExecShortageProcess();
            }

            /// <summary>
            /// Counts dead members in slots USER1 to USER4 and skips empty slots, so an empty slot
            /// never counts as dead. Returns true when the count reaches Const.BATTLE5_USER_MAX.
            /// </summary>
            bool isAnnihilation()
            {
                global::battle.MemberData mem_data = null;
                int die_num = 0;
                for (BATTLE5_MEMBER_TYPE i = BATTLE5_MEMBER_TYPE.USER1; i <= BATTLE5_MEMBER_TYPE.USER4; i++)
                {

                    mem_data = TSingleton<global::battle.BattleParamMgr>.instance.getMemberData(i);
                    if (mem_data == null)
                    {
                        continue;
                    }
                    if (mem_data.isDead())
                    {
                        die_num++;
                    }
                }

                return die_num >= Const.BATTLE5_USER_MAX;
            }

            /// <summary>
            /// Hooked to the end of the open animation in DoInitialize; plays the voice chosen in
            /// DoOpen.
            /// </summary>
            void OnOpen()
            {
                if (m_open_voice_id != -1)
                {
                    m_sound_data = Sound.onShotVoice(m_open_voice_id, 1.0f);
                }
            }

        }
    }
}
