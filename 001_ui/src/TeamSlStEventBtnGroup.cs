/*
 * Holds a left and a right event button, fills both from two commands, then repositions them so
 * that a lone visible button does not stay in its side slot.
 */
using UnityEngine;


//各ユーザーイベントボタンをまとめたクラス
public class TeamSlStEventBtnGroup : UI_InOutObject
{
    [SerializeField]
    TeamSlStEventBtn leftEventBtn;
    [SerializeField]
    TeamSlStEventBtn rightEventBtn;

    Vector3 leftDefPos = Vector3.zero;
    Vector3 rightDefPos = Vector3.zero;

    protected override void Awake()
    {
        base.Awake();

        // Captured once in Awake, before any adjustBtn call moves the buttons, so that the layout
        // can be restored later.
        leftDefPos = leftEventBtn.LocalPosition;
        rightDefPos = rightEventBtn.LocalPosition;
    }

    public void setEvent(string leftCommand, string rightCommand)
    {
        rightEventBtn.setEventData(rightCommand);
        leftEventBtn.setEventData(leftCommand);

        adjustBtn();
    }

    /// <summary>
    /// ボタンのかぶりを調整します
    /// </summary>
    private void adjustBtn()
    {
        // With exactly one button active, it goes to x = rightDefPos.x / 2 with y and z at zero; a
        // right default x of 200 puts it at 100. Otherwise both buttons return to their defaults.
        if(!rightEventBtn.IsActive && leftEventBtn.IsActive )
        {
            Vector3 pos = new Vector3();
            pos.x = rightDefPos.x / 2;
            leftEventBtn.LocalPosition = pos;
        }
        else if(!leftEventBtn.IsActive && rightEventBtn.IsActive )
        {
            Vector3 pos = new Vector3();
            pos.x = rightDefPos.x / 2;
            rightEventBtn.LocalPosition = pos;
        }
        else
        {
            leftEventBtn.LocalPosition = leftDefPos;
            rightEventBtn.LocalPosition = rightDefPos;
        }
    }
}
