/*
 * Shows the room password and lets the release button be turned on or off; a click asks the
 * TeamRaceMatching scene to reset its room matching conditions.
 */
using UnityEngine;

public class TeamRaceMatchingPartyInfo : UI_InOutObject
{
	[SerializeField]
	private UILabel m_password_label;

	[SerializeField]
	private UIButton m_release_btn;

	public void SetPassword(string password)
	{
		m_password_label.text = password;
	}

	public void setEnableReleaseBtn(bool enable)
	{
		m_release_btn.isEnabled = enable;
	}

	private void OnClick()
	{
		TSceneBaseBehaviourSingleton<TeamRaceMatching>.getInstance().OnSendRoomMatchingConditionReset();
	}
}
