/// <summary>
/// Quit button that passes a click to the TeamRaceMatching scene's back handling.
/// </summary>
public class TeamRaceMatchingQuitBtn : UI_InOutObject
{
	private void OnClickQuit()
	{
		TSceneBaseBehaviourSingleton<TeamRaceMatching>.getInstance().notifyBack();
	}
}
