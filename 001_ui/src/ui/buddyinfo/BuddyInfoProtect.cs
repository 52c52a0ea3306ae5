/*
 * Shows a companion's passive skill explanation at a given level in a LabelClip, falling back to
 * the CARD_INFO string when the skill is not found; null input hides it.
 */
using UnityEngine;
using global::battle;

namespace ui.buddyinfo
{
	public class BuddyInfoProtect : INSMonoBehaviour
	{
		[SerializeField]
		private    ui.common.LabelClip            LabelClip;

		/// <summary>
		/// Skips silently when no LabelClip is assigned.
		/// </summary>
		public	void	@set(string info)
		{
			if (this.LabelClip != null) {
				this.LabelClip.setText(info);
			}
		}
		/// <summary>
		/// Uses the companion instance's own level.
		/// </summary>
		public	void	@set(proto.BuddyInfo info)
		{
			if (info != null) { 
				this.@set(TSingleton<BuddyDataContainer>.ins.getBuddyCsvData(info.buddyid), info.lv);
			} else	{
				base.gameObject.SetActive(false);
			}
		}

		public	void	@set(BuddyCsvData csv, int _level)
		{

			if (csv != null) { 
				SkillCsvData playerSkillCsvData = TSingleton<SkillDataContainer>.ins.getPlayerSkillCsvData(csv.skill_id.passive_skillid);
				if (playerSkillCsvData == null) {
					this.@set(StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0));
				}
				else {
					this.@set(TSingleton<BattlePluginMgr>.ins.GetSkillInfo2Explan(playerSkillCsvData.explan, playerSkillCsvData, _level));
				}
			} else	{
				base.gameObject.SetActive(false);
			}
		}


	}
}
