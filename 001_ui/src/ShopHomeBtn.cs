/*
 * The shop's home button. The owner must assign the Shop through the write-only instance property
 * before the first click, because onClick calls ReturnHome on that stored Shop directly.
 */
using UnityEngine;
using ui.common;

public class ShopHomeBtn : UI_InOutObject
{
	// **************************************************
	// 定数、列挙.
	// **************************************************

	// **************************************************
	// 変数.
	// **************************************************
	private Shop m_instance;

	// **************************************************
	// public methods.
	// **************************************************
	public Shop instance{ set{ m_instance = value; } }

	// **************************************************
	// private methods.
	// **************************************************
	private void onClick()
	{
		m_instance.ReturnHome();
	}
}
