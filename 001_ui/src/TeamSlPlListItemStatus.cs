/*
 * Fills the HP, INT, ATK and MND labels. The partner's stats win over the row's own values; data
 * itself must not be null.
 */
using UnityEngine;

/// <summary>
/// チームセレクト連闘プレイヤー一覧の項目のステータス.
/// </summary>
public class TeamSlPlListItemStatus : INSMonoBehaviour
{
	[SerializeField] private UILabel m_hp;
	[SerializeField] private UILabel m_int;
	[SerializeField] private UILabel m_atk;
	[SerializeField] private UILabel m_mnd;

	public void SetInfo(TeamSlPl.PartnerData data)
	{
		if (data.partner != null)
		{
			SetHP(data.partner.hp);
			SetInt(data.partner.intp);
			SetAtk(data.partner.atkp);
			SetMnd(data.partner.mndp);
		}
		else
		{
			SetHP(data.hp);
			SetInt(data.intp);
			SetAtk(data.atkp);
			SetMnd(data.mndp);
		}
	}

	private void SetHP(int num)
	{
		m_hp.text = num.ToString();
	}

	private void SetInt(int num)
	{
		m_int.text = num.ToString();
	}

	private void SetAtk(int num)
	{
		m_atk.text = num.ToString();
	}

	private void SetMnd(int num)
	{
		m_mnd.text = num.ToString();
	}
}
