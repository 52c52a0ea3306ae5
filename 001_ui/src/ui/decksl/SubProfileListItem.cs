/*
 * Shows one group name in the subprofile list nested in a skill row. The parent row's index
 * selects the card, and this item's own index selects one of that card's valid group ids.
 */
using UnityEngine;

namespace ui.decksl
{
	public class SubProfileListItem : ui.common.DynamicListItem
	{


		[SerializeField]
		UILabel m_lbl;

		[SerializeField]
		SkillListItem m_parent_item;


		protected override bool updateItem()
		{
			//! 設定前に消しておく
			m_lbl.text = string.Empty;


			//! 存在チェック
			if (SkillListWindow.instance == null)
			{
				return false;
			}

			//! カードステータス取得
			proto.CardInfo l_info = SkillListWindow.instance.GetCardInfo(m_parent_item.item_index);
			if (l_info == null)
			{
				return false;
			}

			//! カード静的情報取得
			CardCsvData l_csvdata = TSingleton<CardDataContainer>.instance.getCardCsvData(l_info.cardid);

			int[] l_group_ids = l_csvdata.profile.GetValidGroupIDs();

			//! 範囲外はスルー
			if (m_index >= l_group_ids.Length)
			{
				return false;
			}


			//! カードグループデータ取得
			CardGroupCsvData l_group_csv = TSingleton<CardGroupDataContainer>.instance.getGroupCsvData(l_group_ids[m_index]);

			if (l_group_csv == null)
			{
				return false;
			}

			//! 設定
			m_lbl.text = l_group_csv.name;

			return true;
		}


	} // class SubProfileListItem

} // namespace
