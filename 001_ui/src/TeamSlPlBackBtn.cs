/*
 * The back handler returns through the TeamSlPl scene, and only if that scene instance exists.
 */
using UnityEngine;

/// <summary>
/// 戻るボタン.
/// </summary>
public class TeamSlPlBackBtn : UI_InOutObject
{

    private void onClickBack()
    {
		if (TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance ()!=null) {
			TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance ().onReturn();
		}
    }
}
