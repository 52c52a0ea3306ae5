/*
 * Writes one count per attribute into labels, with label i-1 showing attribute value i. The counts
 * come from the partner if there is one, else from the row's own attr_nums, else zeros.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// チームセレクト連闘プレイヤー一覧の項目のステータス.
/// </summary>
public class TeamSlPlListItemAttr : INSMonoBehaviour
{
	[SerializeField] UILabel[] attrLabels;

	public void SetInfo(TeamSlPl.PartnerData data)
	{
		int[] attrNums = null;
		if (data == null)
		{
			attrNums = Enumerable.Repeat(0, Enum.GetValues(typeof(ATTR)).Length).ToArray();
		}
		else if (data.partner != null)
		{
			attrNums = data.partner.attr_nums;
		}
		else if (data.attr_nums != null)
		{
			attrNums = data.attr_nums;
		}

		foreach (ATTR attr in Enum.GetValues(typeof(ATTR)))
		{
			// Attributes after DARK are not shown, and NULL is skipped.
			if (attr > ATTR.DARK)
			{
				break;
			}
			if (attr == ATTR.NULL)
			{
				continue;
			}

			// A missing array, or one too short for this attribute, shows 0.
			if (data == null || attrNums == null || (int)attr >= attrNums.Length)
			{
				SetAttr((int)attr, 0);
			}
			else
			{
				SetAttr((int)attr, attrNums[(int)attr]);
			}
		}
	}

	private void SetAttr(int attr, int val)
	{
		if (attrLabels == null || attr - 1 >= attrLabels.Length)
		{
			return;
		}

		attrLabels[attr - 1].text = val.ToString();
	}
}
