/*
 * A dynamic-list item for the card list whose click handler does nothing and whose update always
 * reports success.
 */
using UnityEngine;

using proto;

//カード一覧
public class DeckCardListItem : ui.common.DynamicListItem
{
#region DYNAMIC_LIST_IF
	//ボタン等が押された
	override public void notifyClick(bool is_hit)
	{
	}

	//アイテムの更新
	override protected bool updateItem()
	{
		return true;
	}
#endregion

}
