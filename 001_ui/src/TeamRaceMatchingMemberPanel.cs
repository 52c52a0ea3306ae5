/*
 * Shows one race room member's character image, job icon and name. initialize prepares the panel
 * for a member slot, and RoomIn refreshes it when that member joins, telling CPU and human members
 * apart by tint, name and sound effect.
 */
using ui.common;
using UnityEngine;

public class TeamRaceMatchingMemberPanel : INSMonoBehaviour
{
	[SerializeField]
	protected ArthurImage m_arthur_img;

	[SerializeField]
	protected UILabel m_arthur_name_lbl;

	[SerializeField]
	protected UISprite m_arthur_icon;

	protected BATTLE5_MEMBER_TYPE m_member_type;

	public BATTLE5_MEMBER_TYPE member_type
	{
		get
		{
			return m_member_type;
		}
	}

	public virtual bool initialize(BATTLE5_MEMBER_TYPE type, ARTHUR_TYPE a_type, string name, int costume_id)
	{
		release();
		m_arthur_img.initialize(81, 30, 97);
		m_arthur_img.setCostume(costume_id);
		// The icon name carries the type as two digits, so type 3 gives RaceJob_03.
		m_arthur_icon.spriteName = $"RaceJob_{(int)a_type:d2}";
		m_member_type = type;
		m_arthur_img.setType((int)a_type);
		m_arthur_name_lbl.text = name;
		return true;
	}

	public bool initialize(BATTLE5_MEMBER_TYPE type, RoomMemberInfo member_info)
	{
		return initialize(type, (ARTHUR_TYPE)member_info.arthur_type, member_info.name, member_info.costume_id);
	}

	public void release()
	{
		// NONE keeps the panel from matching lookups that compare member_type.
		m_member_type = BATTLE5_MEMBER_TYPE.NONE;
		m_arthur_name_lbl.text = string.Empty;
	}

	public virtual void RoomIn(RoomMemberInfo member_info)
	{
		ArthurImage arthurImage = m_arthur_img;
		int costume_id;
		// CPU members always get costume 0, a localized name and a grey tint.
		if (member_info.is_cpu != 0)
		{
			costume_id = 0;
		}
		else
		{
			costume_id = member_info.costume_id;
		}
		arthurImage.setCostume(costume_id);
		m_arthur_img.setType(member_info.arthur_type);
		if (member_info.is_cpu != 0)
		{
			m_arthur_name_lbl.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 0, 0));
			m_arthur_img.image.color = Color.grey;
		}
		else
		{
			m_arthur_name_lbl.text = member_info.name;
			m_arthur_img.image.color = Color.white;
		}
		// Temporary member data updates the panel without sound; real joins play a sound that
		// differs for CPU and human members.
		if (!member_info.is_temp_data)
		{
			int se_id = (member_info.is_cpu != 0) ? 1064002 : 1064001;
			Sound.onShotSE((Sound.SE_ID)se_id);
		}
	}
}
