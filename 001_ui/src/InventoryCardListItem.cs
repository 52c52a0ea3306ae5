/*
 * Shows one card from CardMgr's cardshow_data in an inventory list, and on a press reports this
 * item's index to test_selectcard.
 */
using UnityEngine;

using proto;

//カード一覧
public class InventoryCardListItem : ui.common.DynamicListItem 
{
	//表示
	[SerializeField]
	private ui.common.CardIcon40_00 m_card_icon;

	#region カード一覧 通知
#region DYNAMIC_LIST_IF
	//ボタン等が押された
	override public void notifyClick(bool new_flag)
	{
		//押されたのは自分だけだと思うので押されたアイテムのインデックスだけセットする
		if(new_flag)
        {
            TSceneBaseBehaviourSingleton<test_selectcard>.Instance.selectInventory(m_index);
        }
	}

	//アイテムの更新
	override protected bool updateItem()
	{
		var card_manager = TSingleton<CardMgr>.Instance;
		// With no array, or an index past its end, the icon is set to id -1 and false is returned.
		if (card_manager.cardshow_data.card_array == null || m_index >= card_manager.cardshow_data.card_array.Length) {
			m_card_icon.setDataFromID(-1);
			return false;
		}
		//情報登録
        m_card_icon.setDataFromID(card_manager.cardshow_data.card_array[m_index].cardid);

		return true;
	}
	#endregion
	#endregion
}
