/*
 * Dialog that offers an AP or BP recovery item of the type passed to Open, or a crystal
 * alternative. Open subscribes to ItemCache and requests the item list. OnGetItem unsubscribes,
 * makes sure the navigator data is initialised, and passes the response to OnOpen, which shows the
 * window, builds the picker from matching items and sets m_state. onYesClick then acts on m_state:
 * use the picked item, spend crystals, or start the crystal shortage flow. The game object stays
 * inactive from initialisation until OnOpen runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using proto;

namespace ui
{
    namespace cmn
    {
        public class CmnWindowItemUse : CmnWindowBase
        {
            //--------------------------------------------------
            // inspecotr
            //--------------------------------------------------
            [SerializeField]
            private GameObject          m_fade_object       = null;
            [SerializeField]
            private GameObject          m_scale_object      = null;
            [SerializeField]
            private NaviImage           m_navi_img          = null;
            [SerializeField]
            private UILabel             m_title_lbl         = null;
            [SerializeField]
            private UILabel             m_comment_lbl       = null;
            [SerializeField]
            private UILabel             m_timer_lbl         = null;
            [SerializeField]
            private UILabel             m_btn_lbl           = null;
            [SerializeField]
            private GameObject          m_yes_btn           = null;
            [SerializeField]
            private DynamicPicker       m_item_picker       = null;
            //--------------------------------------------------
            // data
            //--------------------------------------------------
            private List<ItemInfo>      m_iteminfo_list     = new List<ItemInfo>();
            //--------------------------------------------------		
			// property
			//--------------------------------------------------
			public List<ItemInfo> itemInfoList {
				get { return m_iteminfo_list; }
			}

            /// <summary>
            /// Chosen in OnOpen and read only by onYesClick: ITEM uses the picked item, CRYSTAL
            /// spends coins for a full heal, NONE runs the shortage process.
            /// </summary>
            enum State
            {
                NONE,
                CRYSTAL,
                ITEM,
            }
            private State               m_state             = State.NONE;
            private ITEM_TYPE           m_item_type         = ITEM_TYPE.AP_HEAL;
            //--------------------------------------------------
            // override
            //--------------------------------------------------
            protected override bool DoInitialize()
            {
                // Hidden at initialisation; OnOpen activates it once item data has arrived.
                gameObject.SetActive(false);
                return true;
            }
            //--------------------------------------------------
            // public
            //--------------------------------------------------
            public void Open(ITEM_TYPE in_item_type)
            {
                m_item_type = in_item_type;
                // The handler removes itself on the first response, so each Open call handles one
                // item list.
                ItemCache.instance.OnGetItemFunc += OnGetItem;
                ItemCache.instance.GetItemDataSend();
            }

            private void OnGetItem(ItemShowReceiveData _data)
            {
                ItemShowReceiveData receive_data = _data;

                ItemCache.instance.OnGetItemFunc -= OnGetItem;

                if (TSingleton<NaviDataContainer>.instance == null
                    || !TSingleton<NaviDataContainer>.instance.initialized)
                {
                    // When the container is not ready, it is initialised first and OnOpen is
                    // deferred to the callback; on failure an error is logged and the window never
                    // opens.
                    TSingleton<NaviDataContainer>.instance.initialize((isSuccess) =>
                    {
                        if (!isSuccess)
                        {
                            Dbg.LogError("NaviDataContainer初期化失敗。CmnWindowItemUseを開くことが出来ません。");
                            return;
                        }
                        // receive_data is captured so the deferred call sees the same response.
                        OnOpen(receive_data);
                    });
                    return;
                }
                OnOpen(receive_data);
            }

            private void OnOpen(ItemShowReceiveData receive_data)
            {
                // Every part is reset to visible and the timer hidden, since an earlier opening
                // may have changed them.
                gameObject.SetActive(true);
                m_fade_object.SetActive(true);
                m_scale_object.SetActive(true);
                m_yes_btn.SetActive(true);
                m_item_picker.gameObject.SetActive(true);
                m_timer_lbl.gameObject.SetActive(false);

                // ナビID取得と設定
                int chr_id = TSingleton<GameMgr>.instance.User.navi_type;
                m_navi_img.initialize(80);
                m_navi_img.setDataFromID(chr_id);

                // タイトル設定
                int title_add = m_item_type == ITEM_TYPE.AP_HEAL ? 0 : 10;
                // AP_HEAL reads entry (215, 500, 0); any other type reads (215, 500, 10).
                m_title_lbl.text = StrTable.getString(215, 500, 0 + title_add);

                m_iteminfo_list.Clear();

                // The picker is emptied and reset to index 0 before filling, so no entry from a
                // previous opening remains.
                m_item_picker.setItemCount(0);
                m_item_picker.setItemIndex(0, 0, false);

                if (receive_data.items != null)
                {
                    foreach (ItemInfo item in receive_data.items)
                    {
                        ItemCsvData itemCsv = TSingleton<ItemDataContainer>.instance.getItemCsvData(item.itemid);
                        // Only items whose CSV type equals the requested type are kept; items
                        // without CSV data are skipped.
                        if (itemCsv != null && itemCsv.item_type == m_item_type)
                        {
                            m_iteminfo_list.Add(item);
                            // m_state is not reset at the start, so with no matching item it keeps
                            // its previous value unless a branch below assigns it.
                            m_state = State.ITEM;
                        }
                    }

                    // Sorted by limit_time descending, then itemid ascending; limit times 50, 0
                    // and 100 end up as 100, 50, 0, so items with limit_time 0 come last.
                    m_iteminfo_list.Sort((a, b)=>{
                        int ret;
                        ret = b.limit_time - a.limit_time;
                        if(ret != 0)
                        {
                            return ret;
                        }
                        ret = a.itemid - b.itemid;
                        return ret;
                    });
                    
                    if (0 < m_iteminfo_list.Count)
                    {
                        // The first item with limit_time 0 becomes the initial selection; when
                        // none exists FindIndex returns -1 and Math.Max turns it into 0.
                        m_item_picker.setItemCount(m_iteminfo_list.Count, m_iteminfo_list.Count, true);
                        // 無限のアイテム存在する時は、そいつを初期値に設定
                        m_item_picker.setItemIndex(Math.Max(0, m_iteminfo_list.FindIndex(a => a.limit_time == 0)), false);

                        m_comment_lbl.text = string.Empty;
                        if (m_navi_img.data != null)
                            m_comment_lbl.text = m_navi_img.data.GetCommentText(m_item_type == ITEM_TYPE.AP_HEAL ? NaviCommentCsvData.COMMENT_TYPE.AP_ITEM_USE : NaviCommentCsvData.COMMENT_TYPE.BP_ITEM_USE);
                        m_btn_lbl.text = StrTable.getString(100, 0, 20);
                    }
                }

                // Also reached when receive_data.items is null.
                if (m_iteminfo_list.Count == 0)
                {
                    if (m_item_type == ITEM_TYPE.AP_HEAL)
                    {
                        // With no AP item the picker and yes button are hidden and only the timer
                        // is shown, so the yes action is not offered in this case.
                        m_timer_lbl.gameObject.SetActive(true);
                        m_yes_btn.SetActive(false);
                        m_item_picker.gameObject.SetActive(false);

                        APTimer timer = ServiceLocator<APTimer>.instance;
                        // If no APTimer is registered, the timer label and comment keep their
                        // earlier text.
                        if (timer != null)
                        {
                            // heal_sec / 60 is integer minutes, so 300 seconds gives 5; the
                            // remaining arguments are the month, day, hour, minute and second of
                            // max_time.
                            m_timer_lbl.text = StrTable.convTag(
                                string.Format(StrTable.getString(StrTable.MAIN_ID.SHOP, 500, 4)
                                , timer.heal_sec / 60
                                , timer.max_time.Month, timer.max_time.Day, timer.max_time.Hour, timer.max_time.Minute, timer.max_time.Second));
                            m_comment_lbl.text = string.Empty;
                            if (m_navi_img.data != null)
                                m_comment_lbl.text = m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.AP_WAIT);
                        }
                    }
                    else
                    {
                        // For non-AP types, a positive TotalCoin offers one crystal entry in
                        // CRYSTAL state; zero or less offers a buy prompt with button text (100,
                        // 0, 21) in NONE state.
                        if (0 < TSingleton<GameMgr>.instance.TotalCoin)
                        {
                            m_item_picker.setItemCount(1, 1, true);

                            m_comment_lbl.text = string.Empty;
                            if (m_navi_img.data != null)
                                m_comment_lbl.text = m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.BP_CRYSTAL_USE);
                            m_btn_lbl.text = StrTable.getString(100, 0, 20);

                            m_state = State.CRYSTAL;
                        }
                        else
                        {
                            m_item_picker.setItemCount(1, true);
                            m_comment_lbl.text = string.Empty;
                            if (m_navi_img.data != null)
                                m_comment_lbl.text = m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.BP_CRYSTAL_BUY);
                            m_btn_lbl.text = StrTable.getString(100, 0, 21);
                            // freestone
                            m_state = State.NONE;
                        }
                    }
                }
                Open();
            }

            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            void onYesClick()
            {
                switch (m_state)
                {
                    case State.ITEM:
                        // item_select_index indexes m_iteminfo_list, which lines up with the
                        // picker because the picker count was set from that same sorted list.
                        ItemCache.instance.UseItemSend(m_iteminfo_list[m_item_picker.item_select_index].itemid);
                        break;
                    case State.CRYSTAL:
                        CoinCache.instance.CoinUseSend(m_item_type == ITEM_TYPE.AP_HEAL ? COIN_USE_TYPE.AP_HEAL_FULL : COIN_USE_TYPE.BP_HEAL_FULL);
                        break;
                    case State.NONE:
                        TSingleton<ShortageCrystalExecutor>.instance.ExecShortageProcess();
                        break;
                }
                // The window closes right after the request is sent, without waiting for its
                // result.
                Close();
            }

            void onNoClick()
            {
                Close();
            }
        }
	}
}
