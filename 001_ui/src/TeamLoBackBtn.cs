/// <summary>
/// 戻るボタンのマネジメント
/// </summary>
public class TeamLoBackBtn : UI_InOutObject
{
	/// <summary>
	/// Click handler that forwards the back action to the TeamLo scene's notifyBack.
	/// </summary>
	private void OnClick()
	{
		TSceneBaseBehaviourSingleton<TeamLo>.Instance.notifyBack();
	}
}
