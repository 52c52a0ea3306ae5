/*
 * Shows the selected costume's picture for a given Arthur type by forwarding to its model image
 * with a fixed third argument of 0.
 */
using UnityEngine;
using ui.common;

namespace ui.cmn
{
    public class CmnModelChangeTex: UI_InOutObject
    {
        [SerializeField]
        private ModelChangeImage m_change_model_img;

        public void setImage(int costumeid, ARTHUR_TYPE at_type) {
            m_change_model_img.setImage(costumeid, at_type, 0);
        }
    }
}
