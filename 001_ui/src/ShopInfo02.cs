/*
 * Shows the player's crystal count as plain decimal text in one serialized label. Callers push the
 * value through SetCrystalNum, and the in/out base class handles showing and hiding.
 */
using UnityEngine;
using ui.common;

public class ShopInfo02 : UI_InOutObject
{
	[SerializeField] private UILabel m_crystal_num;

	// **************************************************
	// 定数、列挙.
	// **************************************************


	// **************************************************
	// 変数.
	// **************************************************


	// **************************************************
	// public methods.
	// **************************************************
	public void SetCrystalNum(int num)
	{
		m_crystal_num.text = num.ToString();
	}

	// **************************************************
	// private methods.
	// **************************************************
}
