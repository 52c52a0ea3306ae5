/*
 * Battle HUD singleton that shows the team race point count and plays its in and out animations.
 */
using ui.common;
using UnityEngine;

namespace ui.battle
{
	public class TeamRaceBtlInfo : TMonoBehaviourSingleton<TeamRaceBtlInfo>
	{
		private const string IN_ANIM_NAME = "Battle_Turn_In_00";

		private const string OUT_ANIM_NAME = "Battle_Turn_Out_00";

		[SerializeField]
		private UILabel m_point_lbl;

		public void setPoint(int point)
		{
			// Negative points show as 0.
			if (point < 0)
			{
				point = 0;
			}
			m_point_lbl.text = string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_RACE, 13, 0), point);
		}

		public void inout(bool b)
		{
			// Stopping first halts whichever clip is running before the requested one plays.
			base.GetComponent<Animation>().Stop();
			Animation animation = base.GetComponent<Animation>();
			string animName;
			if (b)
			{
				animName = IN_ANIM_NAME;
			}
			else
			{
				animName = OUT_ANIM_NAME;
			}
			animation.Play(animName);
		}
	}
}
