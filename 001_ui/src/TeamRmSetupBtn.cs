/*
 * On click, asks the TeamRoom scene to send a room matching-condition reset.
 */
using UnityEngine;

/// <summary>
/// 設定ボタン.
/// </summary>
public class TeamRmSetupBtn : UI_InOutObject
{

    private void OnClick()
    {
				TSceneBaseBehaviourSingleton<TeamRoom>.getInstance().OnSendRoomMatchingConditionReset();
    }
}
