/*
 * Slides a status belt in or out to follow the matching state: the player-waiting message hides
 * it, and the waiting-to-start message, formatted with member_num, shows it.
 */
using UnityEngine;

public class TeamRaceMatchingInfoBelt : UI_InOutObject
{
	public enum TYPE
	{
		PlayerWaiting,
		WaitingStart
	}

	[SerializeField]
	private UILabel m_msg_label;

	private TYPE m_type;

	protected override void Awake()
	{
		base.Awake();
		// m_type defaults to PlayerWaiting, so the belt starts with that message and is closed if
		// it was open.
		setMessage(m_type);
	}

	public void setMessage(TYPE type, int member_num = 0)
	{
		m_type = type;
		switch (m_type)
		{
		case TYPE.PlayerWaiting:
			m_msg_label.text = StrTable.getString(241, 0, 10);
			if (base.isOpen)
			{
				Close();
			}
			break;
		case TYPE.WaitingStart:
			m_msg_label.text = StrTable.convTag(string.Format(StrTable.getString(241, 0, 11), member_num));
			if (!base.isOpen)
			{
				Open();
			}
			break;
		}
	}
}
