/*
 * Fills one draw button of the confirm window from a gacha entry: a count line and a cost line, or
 * fixed daily text, plus an optional comment for a failed play check. Some errors turn the button
 * into a close button. onClick then either sends the stored entry to the window's OnButton or
 * calls OnCloseButton, depending on the mode the last initialize left.
 */
namespace ui.gacha
{
	using UnityEngine;
	using proto;

	public class GachaCheckWindowBtn : INSMonoBehaviour
	{
		[SerializeField]
		private GachaCheckWindow m_window = null;

		[SerializeField]
		private UILabel m_label_num = null;

		[SerializeField]
		private UILabel m_label_point = null;

		[SerializeField]
		private UILabel m_label_comment = null;

		[SerializeField]
		private GameObject m_obj_gacha_btn = null;

		[SerializeField]
		private UILabel m_label_btn = null;

		private GachaInfo m_gacha_info = null;
		/// <summary>
		/// Set by setCloseBtn and reset on every initialize through setNormalBtn; onClick branches
		/// on it.
		/// </summary>
		private bool m_is_close = false;

		public bool initialize(GachaInfo gachaInfo)
		{
			if (gachaInfo == null)
			{
				return(false);
			}
			m_gacha_info = gachaInfo;

			m_label_comment.text = string.Empty;
			setNormalBtn();
			string szContent1 = string.Empty;
			string szContent2 = string.Empty;
			bool isDaily = gachaInfo.is_daily_first != 0; // デイリーかどうか
			bool is_stepup = gachaInfo.is_stepup_price != 0; //ステップガチャであるかどうか

			//デイリーではない時
			if (!isDaily)
			{
				// The cost string ID is derived from the pay type value minus 2.
				int StrID = (int)gachaInfo.pay_type - 2;
				//所持量
				int possessionNum = GachaCalculator.GetPossessionNumFromPayType(gachaInfo);
				//プレイ可能回数
				int numpp= GachaCalculator.PossibleExecutionNum(gachaInfo, possessionNum);
				//ステップ引き計算
				int numValue = gachaInfo.play_count - gachaInfo.play_count_priority_price;
				//ガチャの最大実行回数が可能回数よりも小さいときは最大実行回数を回数とする
				if (gachaInfo.card_num_max < numpp)
				{
					// The count is capped at card_num_max, and if it is below card_num it is
					// raised to card_num unless card_num equals the max; e.g. max 10, card_num 1
					// and 25 affordable gives 10, while 0 affordable gives 1.
					numpp = gachaInfo.card_num_max;
				}
				else if (numpp < gachaInfo.card_num && gachaInfo.card_num != gachaInfo.card_num_max)
				{
					numpp = gachaInfo.card_num;
				}
				if(is_stepup)
				{
					// numValue is play_count minus play_count_priority_price; zero picks one text,
					// any other value shows numValue plus 1, e.g. 5 and 3 show 3.
					switch(numValue)
					{
					case 0:
						szContent1 = StrTable.format(StrTable.MAIN_ID.GACHA, 0, 11);
						break;
					default:
						szContent1 = StrTable.format(StrTable.MAIN_ID.GACHA, 0, 12, numValue + 1);
						break;
					}
				}
				else
				{
					szContent1=StrTable.format(StrTable.MAIN_ID.GACHA, 0, 10, numpp);
				}
				//アイテムだった時
				if (gachaInfo.pay_type == PAY_TYPE.ITEM)
				{
					ItemCsvData item=TSingleton<ItemDataContainer>.Instance.getItemCsvData (gachaInfo.pay_typeid);
					if(item != null)
					{
						// The cost is price times the adjusted count, e.g. 50 times 10 shows 500,
						// with the item's name for item payment; if the item is not found the cost
						// line stays empty.
						szContent2=StrTable.format(StrTable.MAIN_ID.GACHA, 0, StrID, item.name, gachaInfo.price*numpp);
					}
				}
				else
				{
					szContent2=StrTable.format(StrTable.MAIN_ID.GACHA, 0, StrID, gachaInfo.price*numpp);
				}
			}
			else
			{
				// Daily entries skip all counting and show fixed text.
				szContent1 = StrTable.format(StrTable.MAIN_ID.GACHA, 0, 11);
				szContent2 = StrTable.format(StrTable.MAIN_ID.GACHA, 0, 3);
			}
		
			m_label_num.text = szContent1;
			m_label_point.text = szContent2;

			return(true);
		}

		public bool initialize(GachaInfo gachaInfo, GachaChecker.ErrorType err)
		{
			if (gachaInfo == null)
			{
				return(false);
			}
			// The normal setup runs first, so an error only adds a comment and may swap the
			// button; a Crystal error keeps the draw button.
			initialize(gachaInfo);
			switch(err)
			{
			case GachaChecker.ErrorType.Crystal:
				m_label_comment.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 23, 4));
				break;
			case GachaChecker.ErrorType.FriendPoint:
				setCloseBtn();
				m_label_comment.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 23, 0));
				break;
			case GachaChecker.ErrorType.Item:
				setCloseBtn();
				// Uses m_gacha_info, which the initialize call just above has set.
				ItemCsvData item = TSingleton<ItemDataContainer>.Instance.getItemCsvData(m_gacha_info.pay_typeid);
				if (item != null)
				{
					m_label_comment.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.GACHA, 23, 2, item.name));
				}
				break;
			}
			return(true);
		}

		private void setNormalBtn()
		{
			m_is_close = false;
			m_obj_gacha_btn.SetActive(true);
			m_label_btn.gameObject.SetActive(false);
		}

		private void setCloseBtn()
		{
			m_is_close = true;
			m_label_btn.gameObject.SetActive(true);
			m_label_btn.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12);
			m_obj_gacha_btn.SetActive(false);
		}

		private void onClick()
		{
			if (m_is_close)
			{
				m_window.OnCloseButton();
			}
			else
			{
				m_window.OnButton(m_gacha_info);
			}
		}
	}
}
