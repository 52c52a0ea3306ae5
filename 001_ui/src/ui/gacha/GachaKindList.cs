/*
 * Fills the category list with one entry per gacha category from the Gacha scene's selector, jumps
 * back to index 0 and refreshes every item.
 */
namespace ui.gacha
{
    using UnityEngine;

    /// <summary>
    /// ガチャ のガチャ選択画面 画面左上にあるやりたい種別ガチャ画像のリスト
    /// </summary>
    public class GachaKindList : UI_InOutObject
    {
        // DynamicListのGameObject
        [SerializeField]
        private ui.common.DynamicList m_dynamic_list;
        
        // Initialize.
        public void Initialize()
        {
            this.m_dynamic_list.setItemCount(TSceneBaseBehaviourSingleton<Gacha>.Instance.GachaSelector.GetGachaCategoryNum());
            this.m_dynamic_list.setItemIndex(0, false);
            this.m_dynamic_list.updateItems();
        }
    }
}
