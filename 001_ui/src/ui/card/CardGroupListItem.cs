/*
 * Draws one group button inside CardGroupList and toggles that group in the filter window.
 * updateItem reads the group at m_index from the groups of the window's current category, sizes
 * the button from its category's view type, sets the name and calls updateState for the selected
 * look. update records the index of the last successful draw in m_old_index, so notifyScroll
 * redraws only when the list has given the item a different index. A touch passes the group id to
 * the window's notifySelectGroup and then redraws this item's state.
 */
using UnityEngine;

namespace ui.card {
    public class CardGroupListItem : ui.common.CtrlClipItem {

        [SerializeField] private UISprite m_base_img;
        [SerializeField] private UILabel m_name_lbl;
        [SerializeField] private LABEL_COLOR m_on_lbl_color;
        [SerializeField] private LABEL_COLOR m_off_lbl_color;

        [SerializeField] private Vector2 shortSize;
        [SerializeField] private Vector2 largeSize;

        protected int m_index = 0;
        public int index {
            get { return this.m_index; }
            set { this.m_index = value; }
        }

        /// <summary>
        /// -1 matches no index the list assigns, so the first notifyScroll after creation redraws.
        /// </summary>
        protected int m_old_index = -1;

        private CardGroupCsvData m_group_csvdata;



        [System.Serializable]
        struct LABEL_COLOR {
            public Color body;
            public Color outline;

            public void set( UILabel ll ) {
                ll.color = this.body;
                if( this.outline != Color.clear ) {
                    ll.effectStyle = UILabel.Effect.Outline;
                    ll.effectColor = this.outline;
                } else {
                    ll.effectStyle = UILabel.Effect.None;
                }
            }
        }


        //---------------------------------.
        public override void update() {
            bool ret = this.updateItem();
            if( ret ) {
                // A failed draw leaves m_old_index unchanged, so the next scroll notification
                // tries again.
                this.m_old_index = this.m_index;
            }
        }

        public override void notifyClick( bool is_touch ) {
            if( m_group_csvdata == null ) {
                return;
            }

            if( is_touch ) {
                CardGroupFilterWindow.instance.notifySelectGroup( m_group_csvdata.id );
                this.updateState();
                Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1 );
            }
        }

        //---------------------------------.
        protected override bool updateItem() {
            CardGroupCsvData[] data_arr = TSingleton<CardGroupDataContainer>.instance.getGroupCsvDatas( CardGroupFilterWindow.instance.category_id );
            // An index past the end returns false and keeps the previously drawn group.
            if( this.m_index >= data_arr.Length ) {
                return false;
            }

            this.m_group_csvdata = data_arr[this.m_index];
            if( (object)this.m_group_csvdata == null ) {
                return false;
            }

            int category_id = this.m_group_csvdata.category_id;
            CardCategoryCsvData category_csvdata = TSingleton<CardGroupDataContainer>.instance.getCategoryCsvData( category_id );
            if( category_csvdata != null ) {
                CARD_CATEGORY_VIEW_TYPE view_type = category_csvdata.view_type;
                // Categories of view type L get largeSize for both the drawn size and the hit
                // size; every other type gets shortSize. If the category is not found, the size
                // from the last draw is kept and the base image is not rescaled.
                switch( view_type ) {
                    case CARD_CATEGORY_VIEW_TYPE.L: {
                            this.m_size = this.largeSize;
                            this.m_hit_size = this.largeSize;
                            break;
                        }
                    default: {
                            this.m_size = this.shortSize;
                            this.m_hit_size = this.shortSize;
                            break;
                        }
                }

                this.m_base_img.transform.localScale = this.m_size;
            }

            // The label width leaves 20 units of the button free: a button 180 wide allows 160.
            this.m_name_lbl.maxWidth = (int)m_size.x - 20;
            this.m_name_lbl.text = this.m_group_csvdata.name;
            this.updateState();
            return true;
        }


        protected void updateState() {
            if( this.m_group_csvdata == null ) {
                return;
            }

            bool is_on = CardGroupFilterWindow.instance.isSelectGroup( this.m_group_csvdata.id );
            if( is_on ) {
                // Same suffix swap as the category items: the last two characters become "01" when
                // selected and "00" otherwise.
                this.m_base_img.spriteName = string.Format( "{0}{1:d2}", this.m_base_img.spriteName.Substring( 0, this.m_base_img.spriteName.Length - 2 ), 1 );
                this.m_on_lbl_color.set( this.m_name_lbl );
            } else {
                this.m_base_img.spriteName = string.Format( "{0}{1:d2}", this.m_base_img.spriteName.Substring( 0, this.m_base_img.spriteName.Length - 2 ), 0 );
                this.m_off_lbl_color.set( this.m_name_lbl );
            }
        }


        public override void notifyScroll() {
            if( m_index == m_old_index ) {
                return;
            }

            this.update();
        }
    }
}
