/*
 * Shows one category button in the card group filter and keeps its look in step with the selection
 * held by CardGroupFilterWindow.instance. updateItem takes the category at m_index from the
 * container's category array, writes its name and calls updateState. A touch hands the category id
 * to the window, which switches category and refreshes both lists unless that category is already
 * chosen; the item then redraws itself. updateState asks the window whether this category is
 * selected and sets the sprite suffix and label colours to match.
 */
using UnityEngine;

namespace ui.card {
    public class CardCategoryListItem : ui.common.DynamicListItem {

        [SerializeField] private UISprite m_base_img;
        [SerializeField] private UILabel m_name_lbl;
        [SerializeField] private LABEL_COLOR m_on_lbl_color;
        [SerializeField] private LABEL_COLOR m_off_lbl_color;


        private CardCategoryCsvData m_data;


        /// <summary>
        /// A colour pair for the label. An outline equal to Color.clear turns the outline effect
        /// off instead of drawing a transparent outline.
        /// </summary>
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
        public override void notifyClick( bool is_touch ) {
            if( m_data == null ) {
                return;
            }

            // Only a touch (is_touch true) selects a category; any other notification does
            // nothing.
            if( is_touch ) {
                CardGroupFilterWindow.instance.notifySelectCategory( m_data.id );
                this.updateState();
                Sound.onShotSE( Sound.SE_ID.BUTTON_DECIDE00, 1 );
            }
        }


        //---------------------------------.
        protected override bool updateItem() {
            CardCategoryCsvData[] data_arr = TSingleton<CardGroupDataContainer>.instance.getCategoryCsvDatas(null);
            // An index past the end returns false and leaves m_data as it was.
            if( this.m_index >= data_arr.Length ) {
                return false;
            }

            this.m_data = data_arr[this.m_index];
            if( (object)this.m_data == null ) {
                return false;
            }

            this.m_name_lbl.text = this.m_data.name;

            this.updateState();
            return true;
        }


        protected void updateState() {
            if( this.m_data == null ) {
                return;
            }

            bool is_on = CardGroupFilterWindow.instance.isSelectCategory( this.m_data.id );
            if( is_on ) {
                // Replaces the last two characters of the current sprite name with "01", so
                // "tab_bg00" becomes "tab_bg01". The name needs at least two characters or
                // Substring throws.
                this.m_base_img.spriteName = string.Format( "{0}{1:d2}", this.m_base_img.spriteName.Substring( 0, this.m_base_img.spriteName.Length - 2 ), 1 );
                this.m_on_lbl_color.set( this.m_name_lbl );
            } else {
                this.m_base_img.spriteName = string.Format( "{0}{1:d2}", this.m_base_img.spriteName.Substring( 0, this.m_base_img.spriteName.Length - 2 ), 0 );
                this.m_off_lbl_color.set( this.m_name_lbl );
            }
        }
    }
}
