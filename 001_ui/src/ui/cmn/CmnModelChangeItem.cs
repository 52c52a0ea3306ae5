/*
 * One row of the costume picker list. It draws the costume for its list index, marks itself when
 * that index is the window's current choice, and reports a press back to the window.
 */
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnModelChangeItem : DynamicListItem
    {
        [SerializeField]
        private CmnModelChangeWindow m_master;
        [SerializeField]
        private ModelChangeImage m_change_model_image;
        [SerializeField]
        private UITexture m_select_icon;

        protected override void Awake() {
            m_change_model_image.initialize();
            TextureMgr.loadCmnAsync("select", (texture) => {
                m_select_icon.mainTexture = texture;
            }, this);

            base.Awake();
        }

        public void Update() {
            // Checked every frame, so the mark follows selection changes without the window
            // touching each row.
            m_select_icon.gameObject.SetActive(index == m_master.favorite_ali_idx);
        }

        public override void notifyClick(bool is_lpress) {
            // Only a press with is_lpress true selects the row; both cases still reach the base
            // handler.
            if (is_lpress) {
                Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
                m_master.notifySelectModel(index);
            }

            base.notifyClick(is_lpress);
        }

        protected override bool updateItem() {
            var csv = m_master.geCostumeData(this.index);

            // Index 0, and indexes without costume data, fall back to picture id 0.
            m_change_model_image.setImage(((csv != null) ? csv.pict_id : 0), m_master.at_type, 1);

            return base.updateItem();
        }
    }
}
