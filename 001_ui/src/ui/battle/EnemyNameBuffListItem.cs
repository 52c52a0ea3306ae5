/*
 * Fills one entry of a condition list in an enemy name window. updateItem asks the parent window
 * for the condition at this item's index and shows that condition's icon. The number sprite is
 * shown only for a positive count. It returns false when the window has no condition at that index
 * and true once the entry is filled.
 */
using UnityEngine;
using ui.common;

namespace ui.battle
{
    public class EnemyNameBuffListItem : DynamicListItem
    {
        // protected & private method
        //------------------------------------------------
        protected override bool updateItem()
        {
            BattleCondIcon.Cond cond = parentEnemyNameWindow.GetCondIcon(index);
            if (cond == null) {
                return false;
            }
            enemyCondIcon.setImage(cond.cond);
            
            // A count of zero or less hides the number sprite, so a condition without a count
            // shows only its icon.
            if (cond.count > 0) {
                numSprite.gameObject.SetActive(true);
                numSprite.updateNumber(cond.count);
            }
            else {
                numSprite.gameObject.SetActive(  false);
            }           
            return true;
        }
        //------------------------------------------------
        // メンバ変数
        //------------------------------------------------
        [SerializeField]
        CondIcon enemyCondIcon;                          // CondIcon.
        
        [SerializeField]
        NumberTipSpriteLong numSprite;                  // NumberTipSpriteLong.
        
        [SerializeField]
        EnemyName parentEnemyNameWindow;
    }
}
