/*
 * Fills one row of the honors list for the card shown in the open CardInfoWindow: it builds the
 * honor list from the card's data, takes the entry at this row's index and shows its name and a
 * string-table text chosen by how it is obtained.
 */
using System.Collections.Generic;
using UnityEngine;
using honor;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** カード情報画面の誉れリストアイテムクラス
	 */
	//-----------------------------------------------------------------------
	public class CardInfoHonorListItem : ui.common.DynamicListItem
	{
		[SerializeField] private UILabel					m_name_lbl							= null;		//　名前
		[SerializeField] private UILabel					m_get_lbl							= null;		// 取得方法

		//-------------------------------------------------------------
		/** カード情報アイテムを更新 */
		//-------------------------------------------------------------
		protected override bool updateItem()
		{
			// カードCSVテーブルから該当するカードの情報を取得.
			if( TMonoBehaviourSingleton< CardInfoWindow>.instance == null)
			{
				return false;
			}

			CardCsvData card_csvdata	= TSingleton< CardDataContainer>.instance.getCardCsvData( TMonoBehaviourSingleton< CardInfoWindow>.instance.cardID);
			List<HonorData> honor_list	= HonorDefs.getHonorDataListFromCardCsvData( card_csvdata);

			// Rows beyond the card's honor count report false and stay empty.
			if( index >= honor_list.Count)
			{
				return false;
			}

			HonorData honor_data = honor_list[ index];
			// 名前
			this.m_name_lbl.text = honor_data.name;
			// 取得方法
			m_get_lbl.text = StrTable.format( StrTable.MAIN_ID.HONOR, 1, (int)honor_data.get_type);

			return true;
		}


	} // class CardInfoHonorListItem
}; // ui.cardinfo
