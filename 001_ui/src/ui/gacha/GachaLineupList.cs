/*
 * Picker of gacha groups for the current category: Initialize empties it, and SetGachaCategory
 * sizes it to the category's groups, scrolls to the given index and opens it.
 */
namespace ui.gacha
{
    using System;
    using UnityEngine;

    public class GachaLineupList : UI_InOutObject
    {
        // ガチャのグループ選択用 左スライド
        [SerializeField]
        private ui.common.DynamicPicker m_dynamic_picker;
        
        // Initialize.
        public void Initialize()
        {
            this.m_dynamic_picker.setItemCount(0);
        }
        
        // ガチャ選択画面のカテゴリーを設定して表示する
        public void SetGachaCategory( int index )
        {
            // Without a current category nothing changes and the list is not opened.
            if (TSceneBaseBehaviourSingleton<Gacha>.Instance.CurrentCategoryData != null)
            {
                this.m_dynamic_picker.setItemCount(TSceneBaseBehaviourSingleton<Gacha>.Instance.CurrentCategoryData.group_data_list.Count);
                this.m_dynamic_picker.setItemIndex(index, false);
                this.m_dynamic_picker.updateItems();
                this.Open( null );
            }
        }
    }
}
