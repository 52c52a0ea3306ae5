/*
 * Fills four pairs of number widgets with a card's HP, attack, intelligence and mind values before
 * and after fusion. SetBonusStatus is the only method and needs both CardInfo objects.
 */
using proto;
using ui.common;
using UnityEngine;

public class ExpFusionResultStatusBonusDisp : INSMonoBehaviour
{


    // 初期化は基本外部に依頼() 初期化済みチェックも無し

    [SerializeField]
    private NumberTipSpriteLong oldHPNumber;

    [SerializeField]
    private NumberTipSpriteLong newHPNumber;


    [SerializeField]
    private NumberTipSpriteLong oldAtkNumber;

    [SerializeField]
    private NumberTipSpriteLong newAtkNumber;


    [SerializeField]
    private NumberTipSpriteLong oldIntNumber;

    [SerializeField]
    private NumberTipSpriteLong newIntNumber;


    [SerializeField]
    private NumberTipSpriteLong oldMndNumber;

    [SerializeField]
    private NumberTipSpriteLong newMndNumber;

    /**
     * 強化後としているが、今後合成は味方入れ替え時にも使用するので強化に特定する表現を避ける
     */

    public void SetBonusStatus(CardInfo before, CardInfo after)
    {
        // Each old and new value is copied straight from its CardInfo field, with no difference
        // calculation or clamping.
        this.oldHPNumber.number = before.hp;
        this.newHPNumber.number = after.hp;

        this.oldAtkNumber.number = before.atkp;
        this.newAtkNumber.number = after.atkp;

        this.oldIntNumber.number = before.intp;
        this.newIntNumber.number = after.intp;

        this.oldMndNumber.number = before.mndp;
        this.newMndNumber.number = after.mndp;
    }
}
