/*
 * Asks how many gacha tickets to spend when a ticket is used from the inventory. Open checks that
 * the item is a gacha ticket, caps the draw count at USE_ITEM_MAX and picks between a single-draw
 * and a multi-draw button. It then fills the labels, and only after that opens the base window.
 * Both draw buttons pass a count to OnGachaDecisionButton and then call OnCloseButtonFunc. The
 * back action calls OnCloseButtonFunc alone, and the window does not close itself here.
 */
using System;
using UnityEngine;
using proto;

namespace ui
{
    namespace cmn
    {
        public class CmnWindowGachaCheck : CmnWindowBase
        {
            //--------------------------------------------------
            // inspector
            //--------------------------------------------------
            [SerializeField]
            private UILabel m_use_item_name = null;
            [SerializeField]
            private UILabel m_use_item_num_lbl = null;
            [SerializeField]
            private UILabel m_multi_use_btn_lbl = null;
            [SerializeField]
            private GameObject m_onlyOneUseBtn = null;
            [SerializeField]
            private GameObject m_canUseMultiBtn = null;
            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            public System.Action OnCloseButtonFunc = null;
            /// <summary>
            /// Receives the number of draws: 1 from the single button, m_use_item_max from the
            /// multi button.
            /// </summary>
            public System.Action<int> OnGachaDecisionButton = null;
            //--------------------------------------------------
            // data
            //--------------------------------------------------
            // 一度にガチャる回数
            private int m_use_item_max = 0;
            // ガチャID
            private int m_gacha_id = 0;
            // アイテムを一回に引ける最大の数
            private readonly int USE_ITEM_MAX = 10;
            //--------------------------------------------------
            // public
            //--------------------------------------------------
            /// <summary>
            /// インベントリから開かれる想定
            /// </summary>
            /// <param name="itemInfo"></param>
            public void Open(ItemInfo itemInfo)
            {
                // Any failed check returns before Open(), so the window stays closed and the
                // previous count is kept.
                if(itemInfo == null)
                    return;

                // データリストからガチャチケットを見つけて
                ItemCsvData itemCsv = TSingleton<ItemDataContainer>.instance.getItemCsvData(itemInfo.itemid);
                if (itemCsv == null)
                    return;
                if (itemCsv.item_type != ITEM_TYPE.GACHA)
                    return;

                // Example: holding 25 tickets gives 10, holding 3 gives 3, holding 1 gives 1.
                m_use_item_max = itemInfo.num >= USE_ITEM_MAX ? USE_ITEM_MAX : itemInfo.num;

                // More than one usable ticket shows the multi button with the capped count;
                // exactly one shows only the single button.
                bool is_active = m_use_item_max > 1;
                m_onlyOneUseBtn.SetActive(!is_active);
                m_canUseMultiBtn.SetActive(is_active);


                // ガチャ名
                m_use_item_name.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 0, itemCsv.name);
                // 個数
                m_use_item_num_lbl.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 1, itemCsv.name, itemInfo.num);
                // 使用するボタンの文言
                m_multi_use_btn_lbl.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 2, m_use_item_max);

                Open();
            }

            //--------------------------------------------------
            // override
            //--------------------------------------------------
            protected override void OnDestroy()
            {
                // Dropping the delegates on destroy releases the caller's objects held through
                // them.
                OnCloseButtonFunc = null;
                OnGachaDecisionButton = null;
                base.OnDestroy();
            }

            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            // 一回ひく
            void OnClickOneUseBtn()
            {
                if (OnGachaDecisionButton != null)
                    OnGachaDecisionButton(1);
                // The close callback runs after the decision callback, so the caller learns the
                // count before it is told to close.
                OnCloseButton();
            }

            // 複数回ひく
            void OnClickMultiUseBtn()
            {
                if (OnGachaDecisionButton != null)
                    OnGachaDecisionButton(m_use_item_max);
                OnCloseButton();
            }

            protected override void DoNotifyBack()
            {
                // Back goes through the same close callback as the buttons, but without a draw.
                OnCloseButton();
            }

            void OnCloseButton()
            {
                if (OnCloseButtonFunc != null)
                    OnCloseButtonFunc();
            }
        }
	}
}
