/*
 * Runs the window where the player spends love-up items on one card. set loads the card and its
 * csv data, and DoOpen builds m_itemdata_list from the item cache. Each tap or drag on a row edits
 * a use count and calls _onSelectUseItem, which rebuilds the send list, the preview gauge and the
 * gold total. onDecide checks the selection and the gold and, after confirmation, sends the
 * request. onCardLoveUp starts the STEP sequence that Update drives: the gauge counts up, a
 * release is awaited, and then the window either resets for another round or plays the love-max
 * presentation and closes. List rows reach this window through the static Instance, which
 * DoInitialize sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using proto;

namespace ui.cardinfo
{
    public class CardLoveUpWindow : ui.cmn.CmnWindowBase
    {
        /// <summary>
        /// Holds one row's state: the owned item and how many of it are selected. onClickUseItem
        /// and onDragUseItem keep use_num between 0 and item_info.num.
        /// </summary>
        public class ListItemData
        {
            public ItemInfo item_info = null;           // IteminfoData
            public int use_num = 0;             // アイテムを何個使うか
        }
        /// <summary>
        /// NONE is the only step in which selection, decide and cancel are accepted. The other
        /// steps follow one another in Update, starting from onCardLoveUp.
        /// </summary>
        enum STEP
        {
            NONE = 0,   // 非選択
            LOVE_UP,    // 愛情値変化中
            WAIT,       // ボタン待機
            LOVE_MAX,   // 愛情マックス
            END,        // 終了
        }

        [SerializeField]
        private ui.common.CardImage m_chr_img = null;                       // キャラ画像
        [SerializeField]
        private UILabel m_info_lbl = null;                                  // キャラ名前
        [SerializeField]
        private ui.common.LoveSet m_love_set = null;                        // 愛情値セット
        [SerializeField]
        private ui.common.LoveSet m_after_love_set = null;                  // 変化後愛情値セット
        [SerializeField]
        private ui.common.DynamicList m_item_list = null;                   // アイテムリスト
        [SerializeField]
        private UILabel m_have_money_lbl = null;                            // 所持金
        [SerializeField]
        private UILabel m_total_money_lbl = null;                           // 使う合計金

        [SerializeField] private GameObject m_message_obj = null;           // スキルレベル アップメッセージ
        [SerializeField] private UILabel m_skill_up_lbl = null;             // スキルレベルアップのスキル名
        [SerializeField] private Transform m_skill_up_fx_link = null;       // スキルレベルアップのFx親子付け

        private STEP m_step = STEP.NONE;                            // ステップ    
        private CardInfo m_card_info = null;                        // カード情報
        private CardCsvData m_card_csvdata = null;                  // カードデータ
        /// <summary>
        /// Shared with the list rows, which index into it by their itemIndex. updateItemList
        /// rebuilds it.
        /// </summary>
        private List<ListItemData> m_itemdata_list = new List<ListItemData>();          // リストに格納しているデータ
        /// <summary>
        /// Has one entry for each row with a nonzero use count. onDecide sends it, and
        /// getTotalMoney and isUseItemMax count it.
        /// </summary>
        private List<UseLoveUpItemInfo> m_useiteminfo_list = new List<UseLoveUpItemInfo>();     // 消費アイテム情報

        private int m_love = 0;                                     // 愛情値
        private int m_support_skill_lv = 0;                         // スキルレベル
        /// <summary>
        /// Several places compare this with 100, where 100 or more counts as full love.
        /// </summary>
        private float m_love_per = 0.0f;							// 愛情値％

        private int m_after_love = 0;								// 変化後愛情値
        private float m_after_love_per = 0.0f;						// 変化後愛情値％

        private ui.common.TouchScreen m_touch_screen = null;				// 全画面タッチー
        private ui.cmn.CmnLoveMax m_lovemax_direct = null;                  // 愛情マックス演出
        private ui.card_inve.AutoSelectWindow m_auto_select_window = null;  // 自動選択窓
        private GameObject m_skillLvUpEffect = null;                        // スキルレベルアップのエフェクト

        // =============================================
        // MonoBehaviour.
        // =============================================
        void Update()
        {
            if (m_step == STEP.NONE)
            {
                return;
            }

            switch (m_step)
            {
                // 愛情値アップ演出中
                case STEP.LOVE_UP:
                    {
                        // When the count-up finishes, the touch screen is shown and the next step
                        // waits for a release.
                        if (m_love_set.isAnimEnd())
                        {
                            m_touch_screen.show();				// 画面タッチースクリーン表示
                            m_step = STEP.WAIT;
                        }
                        // スキルレベルアップの判定
                        {
                            // m_love_per follows the animated gauge here, so skill thresholds are
                            // detected at the moment the gauge passes them.
                            m_love_per = m_love_set.getLovePer();
                            bool isSkillLv = false;
                            List<SupportSkillLvupCsvData> supportSkillList = TSingleton<SupportSkillLvupDataContainer>.Instance.lvup_datacontainer;
                            // スキルレベルMAXじゃない、愛情値が100を超えていない
                            if ((m_love_per <= 100) && (supportSkillList.Count > m_support_skill_lv))
                            {
                                SupportSkillLvupCsvData scsvdata = TSingleton<SupportSkillLvupDataContainer>.Instance.getSupportSkillLvupCsvData(m_support_skill_lv + 1);
                                isSkillLv = (m_love_per >= scsvdata.love_rate);
                            }

                            // スキルレベルアップ表示とエフェクト表示
                            if (isSkillLv)
                            {
                                // スキルレベルアップメッセージ表示更新
                                onUpdateSkillLvUpMessage();
                                // スキルレベルアップエフェクト再生
                                onPlaySkillLvUpEffect();
                            }
                        }
                        break;
                    }
                case STEP.WAIT:
                    {
                        // リリースしたら
                        if ((m_touch_screen.IsTouchScreen == false) && TSingleton<InputMgr>.Instance.isRelease())
                        {
                            if (m_after_love_per >= 100.0f)
                            {
                                // The love-max presentation plays only when the preview reached
                                // 100% and the presentation reports itself valid. Otherwise the
                                // code falls through to the reset below.
                                m_lovemax_direct.initialize(m_card_info);
                                if (m_lovemax_direct.isValid())
                                {
                                    m_lovemax_direct.isMovePhot = false;
                                    m_lovemax_direct.gameObject.SetActive(true);
                                    m_lovemax_direct.play();
                                    m_step = STEP.LOVE_MAX;
                                }
                            }
                            if (m_step != STEP.LOVE_MAX)
                            {
                                set(m_card_info);
                                updateItemList();
                                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                            }
                        }
                        break;
                    }
                case STEP.LOVE_MAX:
                    {
                        // 演出が終わったら
                        if (m_lovemax_direct.isPlayEnd())
                        {
                            // The cleanup is queued on the close animation, so the presentation
                            // stays until the window finishes closing. END then keeps Update from
                            // closing the window again.
                            this.endedCloseAnimationFunc += () =>
                            {
                                m_lovemax_direct.close();
                                TMonoBehaviourSingleton<CardInfoWindow>.Instance.onCardLoveUpMax();
                                TSingleton<ScreenEffectMgr>.Instance.clearCreateWall();
                            };
                            this.Close();

                            m_step = STEP.END;
                        }
                        break;
                    }
            }
            // タップしたら
            if (TSingleton<InputMgr>.Instance.isClick())
            {
                switch (m_step)
                {
                    // 演出中
                    case STEP.LOVE_UP:
                        {
                            // A tap during the count-up asks the gauge to skip ahead. The LOVE_UP
                            // case moves on once isAnimEnd reports true.
                            m_love_set.skip();
                        }
                        break;
                }
            }
        }

        protected override void OnDestroy()
        {
            // Clears the static Instance, then destroys the separately loaded helpers and any
            // skill effect this window created.
            m_instance = null;

            if (m_touch_screen != null)
            {
                GameObject.Destroy(m_touch_screen.gameObject);
                m_touch_screen = null;
            }
            if (m_lovemax_direct != null)
            {
                GameObject.Destroy(m_lovemax_direct.gameObject);
                m_lovemax_direct = null;
            }
            if (m_auto_select_window != null)
            {
                GameObject.Destroy(m_auto_select_window.gameObject);
                m_auto_select_window = null;
            }
            if (m_skillLvUpEffect != null)
            {
                GameObject.Destroy(m_skillLvUpEffect);
                m_skillLvUpEffect = null;
            }
            base.OnDestroy();
        }

        // =============================================
        // public methods.
        // =============================================
        private static CardLoveUpWindow m_instance = null;
        // インスタンス取得用プロパティ
        public static CardLoveUpWindow Instance
        {
            get
            {
                // Null until DoInitialize runs, and null again after OnDestroy. The list rows use
                // it without a null check.
                return m_instance;
            }
        }
        public List<ListItemData> ItemDataList
        {
            get { return m_itemdata_list; }
        }
        // 情報クリア
        public void clear()
        {
            // Returning to NONE accepts selection, decide and cancel again. The gauges and the
            // list count are reset together with the data.
            m_step = STEP.NONE;
            m_card_info = null;
            m_card_csvdata = null;
            m_info_lbl.text = string.Empty;
            m_love = 0;
            m_love_per = 0.0f;
            m_love_set.setLovePer(0.0f);
            m_after_love = 0;
            m_after_love_per = 0.0f;
            m_after_love_set.setLovePer(0.0f);
            m_itemdata_list.Clear();
            m_useiteminfo_list.Clear();
            m_item_list.setItemCount(0);
            if (m_skillLvUpEffect != null)
            {
                GameObject.Destroy(m_skillLvUpEffect);
                m_skillLvUpEffect = null;
            }
        }

        // 設定
        public void set(CardInfo card_info)
        {
            // clear runs first, so a null card or a card without csv data leaves the window empty,
            // and IsCanOpen then refuses to open it.
            clear();

            m_card_info = card_info;
            if (m_card_info == null)
            {
                return;
            }

            m_card_csvdata = TSingleton<CardDataContainer>.Instance.getCardCsvData(m_card_info.cardid);
            if (m_card_csvdata == null)
            {
                return;
            }

            m_chr_img.setDataFromCardInfo(m_card_info);

            m_info_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_INFO, 100, 0, m_card_csvdata.name);	// %sの愛情 を強化する

            m_have_money_lbl.text = TSingleton<GameMgr>.Instance.user_info.gold.ToString();             // 所持金
            m_total_money_lbl.text = getTotalMoney().ToString();                            // 使う合計金

            // updateLove must run before onUpdateSkillLvUpMessage, because the skill level is
            // looked up from m_love_per.
            updateLove();

            onUpdateSkillLvUpMessage();             // スキルレベルアップメッセージ表示更新
        }

        // カードラブアップ 結果受信したら
        public void onCardLoveUp(CardLoveUpReceiveData receive_data)
        {
            // Empties the send list and refreshes the rows. The use counts in m_itemdata_list stay
            // as they were until updateItemList runs in WAIT.
            m_useiteminfo_list.Clear();
            m_item_list.updateItems();

            m_love_set.gameObject.SetActive(true);
            // The gauge counts up from the current percentage to the preview that _onSelectUseItem
            // computed from the selection.
            m_love_set.setCountUp(m_love_per, m_after_love_per);
            m_after_love_set.gameObject.SetActive(false);

            if (receive_data != null && receive_data.result_card != null && m_lovemax_direct != null)
            {
                m_lovemax_direct.SetHonorIDs(TSingleton<HonorMgr>.Instance.GetHonorNewHonorIDs(receive_data.result_card.rewards, true, false));
            }

            // This wall is cleared later, either in WAIT when the window resets or in the close
            // callback after the love-max presentation.
            TSingleton<ScreenEffectMgr>.Instance.createWall();

            m_step = STEP.LOVE_UP;
        }
        public void onEndedOpenAnimationFunc()
        {
            // The image and the list that DoOpen hid become visible only after the open animation
            // ends.
            m_chr_img.gameObject.SetActive(true);
            m_item_list.gameObject.SetActive(true);
        }

        // 決定ボタンが押されたら
        public void onDecide()
        {
            if (!IsOpened)
            {
                return;
            }
            if (m_step != STEP.NONE)
            {
                return;
            }

            // With nothing selected, or with less gold than getTotalMoney returns, an error dialog
            // is shown and no request is sent.
            if (m_useiteminfo_list.Count <= 0)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.format(StrTable.MAIN_ID.CARD_INFO, 100, 10), DialogMgr.ERROR_DIALOG_CB.CLOSE);
                return;
            }

            int total_money = getTotalMoney();
            if (TSingleton<GameMgr>.Instance.user_info.gold < total_money)
            {
                TSingleton<DialogMgr>.Instance.openErrorDialogDefault(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 120, 1), DialogMgr.ERROR_DIALOG_CB.CLOSE);
                return;
            }
            TSingleton<DialogMgr>.Instance.openTwoBtnDialog(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13), StrTable.format(StrTable.MAIN_ID.CARD_INFO, 120, 0, total_money), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0), StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10), () =>
            {
                // The array is built when the player confirms, so it reflects the selection at
                // that moment.
                TSingleton<CardMgr>.Instance.CardLoveUpSend(m_card_info.uniqid, m_useiteminfo_list.ToArray());
            }, null, null, null, true, Global.LAYER.N_TOP);
        }

        // カード整理へ
        public void onMoveToCardInventory()
        {
            if (!IsOpened)
            {
                return;
            }
            if (m_auto_select_window == null)
            {
                return;
            }

            m_auto_select_window.Open();
        }

        // 閉じる
        public void onCancel()
        {
            // Closing is refused while a love-up sequence is running.
            if (m_step != STEP.NONE)
            {
                return;
            }

            this.Close();
        }

        // アイテムクリック時
        public void onClickUseItem(ListItemData list_data)
        {
            if (list_data == null)
            {
                return;
            }
            if (m_step != STEP.NONE)
            {
                return;
            }

            // Example with 3 owned: taps give 1, 2, 3 and then 0. When the preview is already at
            // 100%, a tap clears that item instead, which is the only change isSelectable allows
            // in that state.
            if (isAfterLoveMax())
            {
                list_data.use_num = 0;
            }
            else
            {
                list_data.use_num++;
                // 所持アイテム数超えた
                if (list_data.use_num > list_data.item_info.num)
                {
                    list_data.use_num = 0;
                }
            }
            _onSelectUseItem();
        }

        // アイテムドラッグ時
        public void onDragUseItem(ListItemData list_data, int plus_num)
        {
            if (list_data == null)
            {
                return;
            }
            if (m_step != STEP.NONE)
            {
                return;
            }
            // Adds one at a time and recalculates after each, so the loop stops as soon as the
            // preview reaches 100% or the owned count. With plus_num 10, 7 owned and 4 selected,
            // it adds 3.
            for (int i = 0; i < plus_num; i++)
            {
                if (isAfterLoveMax())
                {
                    return;
                }
                // 所持アイテム数超えた
                if (list_data.use_num >= list_data.item_info.num)
                {
                    return;
                }
                list_data.use_num++;
                _onSelectUseItem();
            }
        }

        // アイテム使用数が最大値か
        public bool isUseItemMax()
        {
            // アイテム使用数が最大値
            if (m_useiteminfo_list.Count >= Const.CARD_LOVE_UP_USE_ITEM_MAX)
            {
                // The count is of distinct items in the send list, not their total quantity. With
                // a limit of N, N different items can be chosen in any amounts.
                return true;
            }

            return false;
        }

        // 変化後愛情値が最大値か
        public bool isAfterLoveMax()
        {
            // Reads the preview percentage, which _onSelectUseItem recomputes after every
            // selection change.
            return m_after_love_per >= 100.0f ? true : false;
        }

        protected override bool DoInitialize()
        {
            // Instance becomes available here, before the asynchronous loads below complete.
            m_instance = this;

            m_chr_img.initialize(20, false);
            m_love_set.initialize();
            m_love_set.setStrSetting(true, StrTable.MAIN_ID.CARD_INFO, 100, 1);
            m_after_love_set.initialize();
            m_after_love_set.setStrSetting(true, StrTable.MAIN_ID.CARD_INFO, 100, 2);

            this.endedOpenAnimationFunc += onEndedOpenAnimationFunc;

            this.gameObject.SetActive(false);

            // アイテム情報読み込み待ち
            this.InitWait();

            // Each InitWait in this method is matched by one InitWaitEnd in its callback,
            // including loads that return null. The handler here calls ClearCallbackFunc before
            // ending its wait.
            TSingleton<ItemCache>.InstanceOrCreate.OnGetItemFunc += (ItemShowReceiveData receiveData) =>
            {  // アイテムデータ更新
                TSingleton<ItemCache>.InstanceOrCreate.ClearCallbackFunc();
                this.InitWaitEnd();
            };
            TSingleton<ItemCache>.InstanceOrCreate.GetItemDataSend();

            // Each helper is loaded only when it is not already present. Each load adds its own
            // wait.
            if (m_touch_screen == null)
            {
                this.InitWait();
                UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (GameObject a) =>
                {
                    this.InitWaitEnd();
                    if (a == null)
                    {
                        return;
                    }
                    m_touch_screen = a.GetComponent<ui.common.TouchScreen>();
                }, this);
            }

            if (m_lovemax_direct == null)
            {
                this.InitWait();
                UIMgr.create2DAsync("Cmn_LoyaltyMax", Global.ANCHOR.C, Global.LAYER.N, (GameObject a) =>
                {
                    this.InitWaitEnd();
                    if (a == null)
                    {
                        return;
                    }
                    m_lovemax_direct = a.GetComponent<ui.cmn.CmnLoveMax>();
                    // Kept inactive until WAIT activates it for the love-max presentation.
                    m_lovemax_direct.gameObject.SetActive(false);
                }, this);
            }
            if (m_auto_select_window == null)
            {
                this.InitWait();
                UIMgr.create2DAsync("CardInve_AutoFusionSet", Global.ANCHOR.C, Global.LAYER.N_TOP, (GameObject the_object) =>
                {
                    this.InitWaitEnd();
                    if (the_object == null)
                    {
                        return;
                    }
                    m_auto_select_window = the_object.GetComponent<ui.card_inve.AutoSelectWindow>();
                    m_auto_select_window.m_on_decision_auto_select_func += onAutoFusionSetting;
                    m_auto_select_window.setTopButtonText(StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 10));
                    m_auto_select_window.setBottomButtonText(StrTable.getString(StrTable.MAIN_ID.AUTO_FUSION, 0, 11));
                    // Stays hidden until onMoveToCardInventory opens it.
                    the_object.SetActive(false);
                }, this);
            }

            return true;
        }

        protected override void DoOpen()
        {
            // Hidden while the open animation runs. updateItemList also discards any earlier
            // selection.
            m_chr_img.gameObject.SetActive(false);
            m_item_list.gameObject.SetActive(false);

            updateItemList();
        }

        protected override void DoClose()
        {
            m_chr_img.gameObject.SetActive(false);
            m_item_list.gameObject.SetActive(false);
        }

        protected override bool IsCanOpen()
        {
            // Every refusal shows a belt dialog and ends at the Destroy below, so a window that
            // cannot open is removed rather than kept hidden.
            if (m_card_info == null || m_card_csvdata == null)
            {
                TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.format(StrTable.MAIN_ID.CARD_INFO, 20, 10), null, null, null);
            }
            else
            {
                // 愛情値がMAXの場合は開けない
                if (m_card_info.love >= m_card_csvdata.love_max)
                {
                    TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.format(StrTable.MAIN_ID.CARD_INFO, 20, 11), null, null, null);
                }
                else
                {
                    // Premium-rarity cards cannot use LOVEUP_NORMAL items. This is the same filter
                    // updateItemList applies, so the window opens only when at least one row would
                    // appear.
                    bool is_rarity_plus = m_card_csvdata.IsPremiumRarity();
                    List<ItemInfo> itemlist = TSingleton<ItemCache>.Instance.GetItemInfoList(new ITEM_TYPE[] { ITEM_TYPE.LOVE_UP });
                    List<ItemInfo> list = itemlist.FindAll((ItemInfo iteminfo) =>
                    {
                        // レア以外なら
                        if (!is_rarity_plus)
                        {
                            return true;
                        }
                        ItemCsvData itemcsvdata = TSingleton<ItemDataContainer>.Instance.getItemCsvData(iteminfo.itemid);
                        // アイテムの種類が低レアなら除外
                        if (itemcsvdata.item_role == ITEM_ROLE.LOVEUP_NORMAL)
                        {
                            return false;
                        }
                        return true;
                    });

                    // アイテムがない
                    if (list.Count <= 0)
                    {
                        TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.format(StrTable.MAIN_ID.CARD_INFO, 20, 12), null, null, null);
                    }
                    else
                    {
                        // 倉庫にあるカード
                        if (TSingleton<CardWarehouseMgr>.Instance != null && TSingleton<CardWarehouseMgr>.Instance.GetCardInfoFromUniqID(m_card_info.uniqid) != null)
                        {
                            TSingleton<DialogMgr>.Instance.openBeltDialog(StrTable.format(StrTable.MAIN_ID.CARD_INFO, 20, 13), null, null, null);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            GameObject.Destroy(this.gameObject);
            return false;
        }

        // =============================================
        // private.
        // =============================================
        // 使う合計金取得
        private int getTotalMoney()
        {
            // Example: 3 of an item priced 100 and 1 of an item priced 500 give 800. The per-item
            // price comes from getLoveUpPrice.
            int total_money = 0;
            for (int i = 0; i < m_useiteminfo_list.Count; i++)
            {
                int money = TSingleton<ItemDataContainer>.Instance.getLoveUpPrice(m_useiteminfo_list[i].itemid);
                total_money += money * m_useiteminfo_list[i].num;
            }
            return total_money;
        }

        // スキルレベルアップメッセージ表示更新
        private void onUpdateSkillLvUpMessage()
        {
            if (m_card_csvdata == null || m_card_info == null) { return; }
            // The percentage is truncated to int for the lookup, so 59.9 is looked up as 59.
            m_support_skill_lv = TSingleton<SupportSkillLvupDataContainer>.Instance.GetSupportSkillLV((int)m_love_per);

            int[] skill_ids = m_card_csvdata.skill_id.support_skillids;	// カードスキルID情報（なければ0）
            bool isSkilllevelUp = false;
            // スキルIDの配列要素の範囲内スキルレベル+1が格納されているかどうか
            if (m_support_skill_lv >= 0 && (skill_ids.Length > (m_support_skill_lv + 1)))
            {
                // When the array has an entry for the next level, the message shows only if that
                // entry is nonzero. The label text is picked by the current level.
                isSkilllevelUp = (m_card_csvdata.skill_id.support_skillids[m_support_skill_lv + 1] != 0);
                m_skill_up_lbl.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 130, m_support_skill_lv);
            }
            // スキルIDの最大値を情報内の配列参照してるかどうか
            else if (m_love_per >= 100f)
            {
                // At 100% with no next entry, the entry at the current level decides instead.
                isSkilllevelUp = (m_card_csvdata.skill_id.support_skillids[m_support_skill_lv] != 0);
            }

            // The message and the effect anchor are switched together, so the effect parent is
            // hidden whenever the message is.
            m_message_obj.SetActive(isSkilllevelUp);
            m_skill_up_fx_link.gameObject.SetActive(isSkilllevelUp);
        }

        // スキルレベルアップエフェクト再生
        private void onPlaySkillLvUpEffect()
        {
            // Removes the previous effect before loading a new one. The callback also destroys any
            // effect that an earlier overlapping load attached, so each arriving effect replaces
            // the last.
            if (m_skillLvUpEffect != null)
            {
                GameObject.Destroy(m_skillLvUpEffect);
                m_skillLvUpEffect = null;
            }
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_SkillLevelUp00", m_skill_up_fx_link, 0.0f, (GameObject obj) =>
            {
                if (obj == null)
                {
                    return;
                }
                if (m_skillLvUpEffect != null)
                {
                    GameObject.Destroy(m_skillLvUpEffect);
                }
                m_skillLvUpEffect = obj;
            });
        }

        // 自動融合設定
        private void onAutoFusionSetting(ui.card_inve.AutoSelectWindow.AutoSelectMode auto_select_mode)
        {
            return;
        }


        // 愛情値 更新
        private void updateLove()
        {
            // Needs m_card_info and m_card_csvdata to be set; set checks both before calling here.
            m_love = m_card_info.love;
            m_love_per = m_card_csvdata.getLovePer(m_love);

            // Shows the current gauge and hides the preview gauge.
            m_love_set.gameObject.SetActive(true);
            m_love_set.setLovePer(m_love_per);
            m_after_love_set.gameObject.SetActive(false);
        }

        // アイテムリスト更新
        private void updateItemList()
        {
            if (m_card_info == null || m_card_csvdata == null)
            {
                return;
            }

            bool is_rarity_plus = m_card_csvdata.IsPremiumRarity();
            List<ItemInfo> itemlist = TSingleton<ItemCache>.Instance.GetItemInfoList(new ITEM_TYPE[] { ITEM_TYPE.LOVE_UP });
            List<ItemInfo> linkitemlist = itemlist.FindAll((ItemInfo iteminfo) =>
            {
                // レア以外なら
                if (!is_rarity_plus)
                {
                    return true;
                }
                ItemCsvData itemcsvdata = TSingleton<ItemDataContainer>.Instance.getItemCsvData(iteminfo.itemid);
                // アイテムの種類が低レアなら除外
                if (itemcsvdata.item_role == ITEM_ROLE.LOVEUP_NORMAL)
                {
                    return false;
                }
                return true;
            });

            // Rebuilding resets every use count to zero and empties the send list, which discards
            // any selection.
            m_itemdata_list.Clear();
            m_useiteminfo_list.Clear();

            for (int i = 0; i < linkitemlist.Count; i++)
            {
                ListItemData item_data = new ListItemData();
                item_data.item_info = linkitemlist[i];
                item_data.use_num = 0;
                m_itemdata_list.Add(item_data);
            }

            m_item_list.setItemCount(m_itemdata_list.Count);
            // Scrolls back to the first row before the rows refresh.
            m_item_list.setItemIndex(0, false);
            m_item_list.updateItems();
        }

        // アイテム選択した時の共通の処理
        private void _onSelectUseItem()
        {
            // Both lists are rebuilt from the rows on every change rather than adjusted. The send
            // list therefore has one entry for each row with a nonzero count, in row order.
            m_after_love = m_love;
            m_useiteminfo_list.Clear();
            for (int i = 0; i < m_itemdata_list.Count; i++)
            {
                ListItemData list_data = m_itemdata_list[i];
                if (list_data.use_num <= 0)
                {
                    continue;
                }
                UseLoveUpItemInfo info = new UseLoveUpItemInfo();
                info.itemid = list_data.item_info.itemid;
                info.num = list_data.use_num;
                m_useiteminfo_list.Add(info);

                // Example: m_love 500 and one row for which calcAddLove gives 120 yield
                // m_after_love 620.
                m_after_love += CardUtility.calcAddLove(list_data.item_info.itemid, list_data.use_num);
            }
            // 使っている
            if (m_after_love != m_love)
            {
                // m_after_love_per is recomputed in both branches, so isAfterLoveMax stays current
                // even after every count returns to zero.
                m_after_love_per = m_card_csvdata.getLovePer(m_after_love);

                // With a selection, the preview gauge replaces the current one. With none, the
                // current gauge returns.
                m_after_love_set.gameObject.SetActive(true);
                m_after_love_set.setLovePer(m_after_love_per);
                m_love_set.gameObject.SetActive(false);
            }
            else
            {
                m_after_love_per = m_card_csvdata.getLovePer(m_after_love);

                m_after_love_set.gameObject.SetActive(false);
                m_after_love_set.setLovePer(m_after_love_per);
                m_love_set.gameObject.SetActive(true);
            }
            // Refreshing every row updates each row's count and its enabled tint, since
            // isSelectable depends on the totals computed here.
            m_item_list.updateItems();
            m_total_money_lbl.text = getTotalMoney().ToString();             // 使う合計金
        }
    }
}
