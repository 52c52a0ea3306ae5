/*
 * Row of a dynamic item-use picker. updateItem takes the ItemImage from its placeholder texture on
 * first use. It then fills icon, name and count from the owning window's item list at this row's
 * index. If that list is empty, it shows a random-box icon, a fixed label and the game's total
 * held count instead. Clicks are turned into scroll notifications.
 */
using ui.cmn;
using ui.common;
using UnityEngine;

#region CLASS

public class ItemUseListItem : DynamicPickerItem
{
	#region SERIALIZE

	[SerializeField]
	CmnWindowItemUse	master	= null;

	[SerializeField]
	UITexture			dmyItem			= null;
	[SerializeField]
	UILabel				labelItemName	= null;
	[SerializeField]
	UILabel				labelHave		= null;
	[SerializeField]
	UILabel				labelHaveNum	= null;
	[SerializeField]
	UILabel				labelHavePice	= null;

	#endregion // SERIALIZE


	#region VARIABLE

	ItemImage	m_item_icon	= null;

	#endregion // VARAIBLE


	#region UNITY_MONO

	public	override	void	notifyClick(bool a_hold)
	{
		// A click is forwarded as a scroll notification rather than handled as a click.
		base.notifyScroll();
	}

	protected override	bool	updateItem()
	{
		// 初期化
		if(m_item_icon == null)
		{
			// アイテム用の画像を生成
			GameObject	i_obj	= dmyItem.gameObject;
			if(i_obj != null)
			{
				m_item_icon	= i_obj.GetComponent<ItemImage>();
				// Initialized once; later calls reuse the same icon because m_item_icon stays set.
				m_item_icon.initialize(1, 0);
			}
		}

		if(m_item_icon != null)
		{
			// アイテム情報が保存されている場合
			if(master.itemInfoList.Count > 0)
			{
				// Assumes index lies within the list; the name falls back to empty when no CSV
				// entry exists.
				proto.ItemInfo	i_item	= master.itemInfoList[index];

				ItemCsvData	i_csv_data	= TSingleton<ItemDataContainer>.Instance.getItemCsvData(i_item.itemid);

				// アイテム画像表示
				SetDmyItem(i_item.itemid);

				// アイテム名
				SetLabelItemName(i_csv_data != null ? i_csv_data.name : string.Empty);

				// 所持数
				SetLabelHaveNum(i_item.num.ToString());
			}
			// アイテム情報が保存されていない場合
			else
			{
				m_item_icon.setImageFromPictID((int)ui.common.ItemIconImage.TYPE.RANDOM_BOX);

				SetLabelItemName(StrTable.getString(StrTable.MAIN_ID.SYSTEM, STR_GROUP.SYSTEM_ORB, STR_INDEX.SYSTEM_ORB_GACHA_2));
				SetLabelHaveNum(TSingleton<GameMgr>.Instance.item_have_num.ToString());
			}
		}

		return	true;
	}

	#endregion // UNITY_MONO


	#region PRIVATE

	// ダミーアイテム設定
	void	SetDmyItem(int a_item_id)
	{
		ItemCsvData		i_csv_data	= TSingleton<ItemDataContainer>.Instance.getItemCsvData(a_item_id);
		if(i_csv_data == null)
		{
			return ;
		}

		m_item_icon.setImageFromPictID(i_csv_data.pict_id);
	}

	// アイテム名
	void	SetLabelItemName(string a_arg)
	{
		labelItemName.text	= a_arg;
	}

	// 所有
	void	SetLabelHave(string a_arg)
	{
		labelHave.text	= a_arg;
	}

	// 所有数
	void	SetLabelHaveNum(string a_arg)
	{
		labelHaveNum.text	= a_arg;
	}

	// 単価
	void	SetLabelHavePice(string a_arg)
	{
		labelHavePice.text	= a_arg;
	}

	#endregion // PRIVATE
}

#endregion // CLASS
