/*
 * One text row for CardInveSelectListWindow. Its text, selected look and click reporting all go
 * through static events that the window subscribes to.
 */
using UnityEngine;

namespace ui.card {
    public class CardInveSimpleListItem : ui.common.DynamicListItem {
        [SerializeField]
        private UILabel m_item_lbl;

        [SerializeField]
        private UISprite m_base_sprite;

        [SerializeField]
        private string m_selected_sprite_name;

        [SerializeField]
        private string m_unselected_sprite_name;

        public static event System.Action<int, bool> m_select_callback;
        public static event System.Func<int, bool> m_is_select_item;
        public static event System.Func<int, string> m_update_callback;

        protected override bool updateItem() {
            // If either query event has no subscriber, the row is left as it is and reports
            // success without calling the base updateItem. With several subscribers, each Func
            // event returns the last one's result.
            if (m_update_callback == null)
                return true;
            if (m_is_select_item == null)
                return true;

            m_item_lbl.text = m_update_callback(m_index);
            m_base_sprite.spriteName = m_is_select_item(m_index) ? m_selected_sprite_name : m_unselected_sprite_name;

            return base.updateItem();
        }

        public override void notifyClick( bool is_touch) {
            if (m_select_callback != null)
                m_select_callback(m_index, is_touch);

            // The sprite follows is_touch directly, and the sound plays only on touch.
            m_base_sprite.spriteName = is_touch ? m_selected_sprite_name : m_unselected_sprite_name;
            if (is_touch) {
                Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1);
            }
        }
    }
}
