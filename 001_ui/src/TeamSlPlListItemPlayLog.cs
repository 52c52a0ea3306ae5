/*
 * Shows a turn count with its icon, and hides both when the count read back is below 1.
 */
using UnityEngine;

using ui.common;

/// <summary>
/// チームセレクト連闘プレイヤー一覧の項目プレイログ.
/// </summary>
public class TeamSlPlListItemPlayLog : INSMonoBehaviour
{
	[SerializeField] private UISprite m_icon;
	[SerializeField] private NumberTipSpriteLong m_turn_num;

	public void SetTurn(int turn)
	{
		m_turn_num.num = turn;

		ShowHide(m_turn_num.num >= 1);
	}

	public void ShowHide(bool isShow)
	{
		m_icon.gameObject.SetActive(isShow);
		m_turn_num.gameObject.SetActive(isShow);
	}
}
