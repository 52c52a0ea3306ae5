/*
 * Writes skill-kind counts into labels, with label k-1 showing kind value k. The counts come from
 * the partner, else from the row's kind_nums, else zeros.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// チームセレクト連闘プレイヤー一覧の項目のスキルのステータス.
/// </summary>
public class TeamSlPlListItemSkillKind : INSMonoBehaviour
{
	[SerializeField] UILabel[] skillTypeNumLabels;

	public void SetInfo(TeamSlPl.PartnerData data)
	{
		int[] skillKindNums = null;
		if (data == null)
		{
			// With no data, eight zeros are used.
			skillKindNums = Enumerable.Repeat(0, 8).ToArray();
		}
		else if (data.partner != null)
		{
			skillKindNums = data.partner.kind_nums;
		}
		else if (data.kind_nums != null)
		{
			skillKindNums = data.kind_nums;
		}

		foreach (SKILL_KIND skillKind in Enum.GetValues(typeof(SKILL_KIND)))
		{
			// Stops at the first kind whose value exceeds the label count. Example: with 5 labels,
			// kinds 1 to 5 are filled.
			if ((int)skillKind > skillTypeNumLabels.Length)
			{
				break;
			}
			if (skillKind == SKILL_KIND.NULL)
			{
				continue;
			}

			// A missing or too short count array shows 0 for that kind.
			if (data == null || skillKindNums == null || (int)skillKind >= skillKindNums.Length)
			{
				SetSkillKindNum((int)skillKind, 0);
			}
			else
			{
				SetSkillKindNum((int)skillKind, skillKindNums[(int)skillKind]);
			}
		}
	}

	private void SetSkillKindNum(int kind, int kindNum)
	{
		if (skillTypeNumLabels == null ||  kind - 1 >= skillTypeNumLabels.Length)
		{
			return;
		}

		skillTypeNumLabels[kind - 1].text = kindNum.ToString();
	}
}
