/*
 * Shows the result of a gacha ticket draw from the data ItemCache holds about the last play, and
 * offers to draw again with the same count. DoOpen picks between a re-use and a close button,
 * sizes the reward list, then fills the count labels. The re-use click hands ItemCache's play
 * count to OnReUseItemFunc and then calls OnCloseButtonFunc.
 */
using System;
using UnityEngine;
using proto;
using ui.common;

namespace ui
{
	namespace cmn
	{
        public class CmnWindowGachaResult : CmnWindowBase
        {
            //--------------------------------------------------
            // inspector
            //--------------------------------------------------
            [SerializeField]
            private GameObject useItemBtn = null;
            [SerializeField]
            private GameObject closeBtn = null;

            [SerializeField]
            DynamicList rewardList = null;

            [SerializeField]
            UILabel reUseCountLbl = null;
            [SerializeField]
            UILabel itemCountLbl = null;
            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            public System.Action OnCloseButtonFunc = null;
            // ガチャチケットを再び使う
            public System.Action<int> OnReUseItemFunc = null;
            //--------------------------------------------------
            // override
            //--------------------------------------------------
            protected override void DoOpen()
            {
                GachaItemPlayReceiveData gachaItemPlayInfo = ItemCache.instance.get_gacha_play_receive_data;
                // Without play data nothing is updated, so the buttons and labels keep whatever
                // state they had.
                if(gachaItemPlayInfo == null)
                    return;
                // 使ったチケットのアイテム数取得
                int reuse_item_count = ItemCache.instance.get_play_count;
                // ボタンの表示切替
                // アイテムが足りている=再使用出来る
                bool is_reuse_enought = gachaItemPlayInfo.item.num >= reuse_item_count;
                // Example: 5 tickets left after drawing 10 shows only the close button; 10 left
                // after drawing 10 shows re-use. Exactly one of the two buttons is active.
                useItemBtn.SetActive(is_reuse_enought);
                closeBtn.SetActive(!is_reuse_enought);

                // ガチャ結果表示
                if (gachaItemPlayInfo.present_box_cards.Length <= 0)
                    return;

                // The item count is set before updateItems so the list builds one entry per
                // received card.
                rewardList.setItemCount(gachaItemPlayInfo.present_box_cards.Length);
                rewardList.updateItems();
                
                // ガチャチケットのデータ取得
                ItemCsvData irem_csv_data = TSingleton<ItemDataContainer>.instance.getItemCsvData(gachaItemPlayInfo.item.itemid);
                // An empty card list or an unknown ticket returns early, leaving both count labels
                // unchanged.
                if(irem_csv_data == null)
                    return;
                
                // ガチャ回数テキスト
                reUseCountLbl.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 3, reuse_item_count);
                if(is_reuse_enought)
                {
                    // ガチャチケット所持数
                    itemCountLbl.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 1, irem_csv_data.name, gachaItemPlayInfo.item.num);
                }
                else
                {
                    itemCountLbl.text = StrTable.format(StrTable.MAIN_ID.ITEM_INVENTORY, 120, 4);
                }

            }
            //--------------------------------------------------
            // callback
            //--------------------------------------------------
            void OnCloseButton()
            {
                if(OnCloseButtonFunc != null)
                    OnCloseButtonFunc();
            }

            void OnClickReUseItemButton()
            {
                // Read at click time, so the re-draw uses the same count as the draw just shown.
                int reuse_count = ItemCache.instance.get_play_count;
                if(OnReUseItemFunc != null)
                    OnReUseItemFunc(reuse_count);
                OnCloseButton();
            }

		}
	}
}
