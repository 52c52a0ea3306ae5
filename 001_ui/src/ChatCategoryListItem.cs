/*
 * Shows one category icon in the chat stamp category list and reports taps through a shared static
 * callback. The HISTORY and MY_FAVORITE indices map to index minus one. Other indices read the
 * stamp list at index minus two.
 */
using ui.common;
using UnityEngine;

public class ChatCategoryListItem : DynamicListItem
{
    [SerializeField]
    private ChatCategoryImage categoryIcon;
    private bool is_enable = true;
    /// <summary>
    /// Static, so one handler serves every item in the list.
    /// </summary>
    public static System.Action<int> click_callback = null;

    protected override void Awake()
    {
        base.Awake();
        this.categoryIcon.initialize();
    }

    protected override bool updateItem()
    {
        int categori = 0;
        if (this.categoryIcon != null)
        {
            switch (((ChatStampMgr.KIND) this.itemIndex))
            {
                case ChatStampMgr.KIND.HISTORY:
                case ChatStampMgr.KIND.MY_FAVORITE:
                    categori = this.itemIndex - 1;
                    break;

                default:
                    // An index past the end of the stamp list returns false. A null entry returns
                    // true and leaves the icon as it was.
                    if (TSingleton<ChatStampMgr>.instance.stamp_list.Count <= (this.itemIndex - 2))
                    {
                        return false;
                    }
                    StampData data = TSingleton<ChatStampMgr>.instance.stamp_list[this.itemIndex - 2];
                    if (data == null)
                    {
                        return true;
                    }
                    categori = data.display_order.category;
                    break;
            }
            this.categoryIcon.setData(categori);
            // The icon is highlighted when its item index equals the Chat scene's selected
            // category id.
            this.categoryIcon.setSelected(TSceneBaseBehaviourSingleton<Chat>.instance.select_category_id == this.itemIndex);
        }
        return true;
    }

    public override void notifyClick(bool is_end)
    {
        // Fires only when the touch ends and the item is enabled, playing the decide sound first.
        if (is_end && (this.is_enable && (click_callback != null)))
        {
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
            click_callback(this.itemIndex);
        }
    }
}
