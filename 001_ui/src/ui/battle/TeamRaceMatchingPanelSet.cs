/*
 * Holds the member panels of one race room and fills them from BattlesvMgr room data or from a
 * single member's info. Panels are indexed by member type minus one, from USER1 up to but not
 * including ENEMY1. After that, lookups go by each panel's member_type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.battle
{
	public class TeamRaceMatchingPanelSet : INSMonoBehaviour
	{
		[SerializeField]
		private List<TeamRaceMatchingMemberPanel> m_member_panel_list = new List<TeamRaceMatchingMemberPanel>();

		private long m_room_id;

		protected override void OnDestroy()
		{
			for (int i = 0; i < m_member_panel_list.Count; i++)
			{
				Object.Destroy(m_member_panel_list[i]);
			}
			m_member_panel_list.Clear();
			base.OnDestroy();
		}

		public void initialize(int idx)
		{
			m_room_id = TSingleton<BattlesvMgr>.getInstance().getOrderOfRaceRoomID(idx);
			// The list must hold a panel at index (int)type - 1 for every type in this range.
			for (BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1; type < BATTLE5_MEMBER_TYPE.ENEMY1; type++)
			{
				RoomMemberInfo raceRoomMemberInfo = TSingleton<BattlesvMgr>.getInstance().GetRaceRoomMemberInfo(type, m_room_id);
				if (raceRoomMemberInfo != null)
				{
					m_member_panel_list[(int)type - 1].initialize(type, raceRoomMemberInfo);
				}
				else
				{
					// Empty slots get a placeholder with no name, costume 0, and the member type
					// value reused as the character type.
					m_member_panel_list[(int)type - 1].initialize(type, (ARTHUR_TYPE)type, string.Empty, 0);
				}
			}
		}

		public void initialize(RoomMemberInfo member_info)
		{
			m_room_id = member_info.roomid;
			for (BATTLE5_MEMBER_TYPE type = BATTLE5_MEMBER_TYPE.USER1; type < BATTLE5_MEMBER_TYPE.ENEMY1; type++)
			{
				// Only the matching member's panel is set up; the others keep what they showed.
				if (member_info.member_type == type)
				{
					m_member_panel_list[(int)type - 1].initialize(type, member_info);
				}
			}
		}

		public long getRoomID()
		{
			return m_room_id;
		}

		public List<TeamRaceMatchingMemberPanel> getMemberPanelList()
		{
			return m_member_panel_list;
		}

		public TeamRaceMatchingMemberPanel getMemberPanel(BATTLE5_MEMBER_TYPE type)
		{
			for (int i = 0; i < m_member_panel_list.Count; i++)
			{
				if (m_member_panel_list[i].member_type == type)
				{
					return m_member_panel_list[i];
				}
			}
			// Null when no panel has the type, for example a panel that release() reset to NONE.
			return null;
		}

		public void RoomIn(RoomMemberInfo member_info)
		{
			foreach (TeamRaceMatchingMemberPanel panel in m_member_panel_list)
			{
				if (member_info.member_type == panel.member_type)
				{
					panel.RoomIn(member_info);
					break;
				}
			}
		}
	}
}
