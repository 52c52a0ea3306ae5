/*
 * Refresh button whose click asks the TeamLo scene singleton to search rooms again.
 */
using UnityEngine;

/// <summary>
/// 部屋一覧のアップデートボタンの制御
/// </summary>
public class TeamLoUpdateBtn : UI_InOutObject
{
	private void OnClick()
	{
		TSceneBaseBehaviourSingleton<TeamLo>.Instance.RoomSearch();
	}
}
