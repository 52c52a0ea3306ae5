/*
 * One row of the condition icon list: it pulls its entry from the parent ParamPanel by index,
 * draws the condition icon and shows a stack count only when it is above zero.
 */
using UnityEngine;

namespace ui.battle
{
    public class ParamPanelBuffListItem : ui.common.DynamicListItem
    {
        [SerializeField]
        private ui.common.CondIcon condIcon;
        [SerializeField]
        ui.common.NumberTipSpriteLong numSprite;

        //バトルパーティパネルのインスタンスへの参照
        [SerializeField]
        private ParamPanel parentWindow;

        protected override bool updateItem()
        {
            // No entry for this index makes updateItem return false.
            var cond = parentWindow.GetCondIcon(index);
            if(cond == null)
            {
                return false;
            }
            else
            {
                //状態異常アイコン画像更新
                condIcon.setImage(cond.cond);

                //効果重ねがけ数更新
                if(cond.count > 0)
                {
                    numSprite.gameObject.SetActive(true);
                    numSprite.updateNumber(cond.count);
                }
                else
                {
                    numSprite.gameObject.SetActive(false);
                }
            }

            return true;
        }
    }
}
