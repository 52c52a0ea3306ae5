/*
 * On click, asks the TeamRoom scene singleton to go back.
 */
using UnityEngine;

/// <summary>
/// 退出ボタン.
/// </summary>
public class TeamRmQuitBtn : UI_InOutObject
{

    private void OnClick() 
    {
		TSceneBaseBehaviourSingleton<TeamRoom>.getInstance().notifyBack();
    }
}
