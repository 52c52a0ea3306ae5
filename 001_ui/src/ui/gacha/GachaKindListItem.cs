/*
 * Each list entry shows the button texture of the gacha category at its itemIndex, and asks the
 * Gacha scene to select that category when clicked.
 */
namespace ui.gacha
{
    using UnityEngine;

    /// <summary>
    /// ガチャ の ガチャ選択画面 画面左上に表示されてた種別ガチャ選択リストのItem
    /// </summary>
    public class GachaKindListItem : ui.common.DynamicListItem
    {
        /// <summary>
        /// 背景テクスチャ
        /// </summary>
        [SerializeField]
        private UITexture buttonTexture;
        
        /// <summary>
        /// 更新処理
        /// </summary>
        protected override bool updateItem()
        {
            global::GachaSelector.CategoryData category_data = TSceneBaseBehaviourSingleton<Gacha>.Instance.GachaSelector.GetCategoryData(this.itemIndex);
            // No category at this index leaves the item untouched but still reports success.
            if (category_data == null) {
                return true;
            }
            FileLoader loader = ServiceLocator<FileLoader>.instance;
            if (loader != null) {
                // Drops load callbacks still registered under this item before a new one is queued
                // with the same owner.
                loader.removeCallback(this);
            }
            int pictid = category_data.category_info.pictid;
            TextureMgr.loadGachaBtnAsync(pictid, delegate(Texture2D tex) {
                this.buttonTexture.mainTexture = tex;
            }, this);
            return true;
        }
        
        /// <summary>
        /// リストアイテムクリック通知
        /// </summary>
        public override void notifyClick(bool isCancel)
        {
            base.notifyClick(isCancel);
            if (!isCancel) {
                return;
            }
            TSceneBaseBehaviourSingleton<Gacha>.Instance.SelectGachaCategory(this.itemIndex, 0);
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
        }
    }
}
