/*
 * Holds serialized references to the crystal shop's picker list and its scroll bar and exposes
 * them read-only. Other code can then fill and scroll the list, while the in/out base class
 * handles showing and hiding.
 */
using UnityEngine;
using ui.common;

public class ShopCrystal : UI_InOutObject
{
	[SerializeField] private DynamicPicker m_list;
	[SerializeField] private ScrollBar m_scroll_bar;

	// **************************************************
	// 定数、列挙.
	// **************************************************


	// **************************************************
	// 変数.
	// **************************************************


	// **************************************************
	// public methods.
	// **************************************************
	public DynamicPicker list{ get{ return m_list; } }
	public ScrollBar scrollBar{ get{ return m_scroll_bar; } }

	// **************************************************
	// private methods.
	// **************************************************
}
