using UnityEngine;

//カードアプリのカードスキル用リスト
namespace ui.common
{
    //スキルリスト
    public class SkillList : CardClCardList
    {
    }
}
