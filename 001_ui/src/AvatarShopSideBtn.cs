/*
 * Button handler that asks the linked shop list to open its sort window.
 */
using UnityEngine;

/// <summary>
/// 装備ショップ 並びかえボタン
/// </summary>
public class AvatarShopSideBtn : UI_InOutObject
{
	[SerializeField] private AvatarShopList m_shop_list;

	private void onClick()
	{
		m_shop_list.openSortWindow();
	}
}
