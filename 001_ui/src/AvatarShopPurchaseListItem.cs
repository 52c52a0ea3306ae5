/*
 * Shows one price set of the parts being bought, picked by itemIndex from the sales_list of the
 * data the purchase window holds. Each cost row shows a reward icon for its pay type, the price
 * and the amount held. It serves as the row of the purchase window's swipeable list of price sets.
 */
using proto;
using UnityEngine;

/// <summary>
/// 装備ショップ 購入申請ビュー アイテム
/// </summary>
public class AvatarShopPurchaseListItem : ui.common.DynamicPickerItem
{
	[System.Serializable]
	public class NeedItem
	{
		public GameObject gameobject;
		public ui.common.RewardIcon reward_icon;
		public UILabel num_label;
		public UILabel possession_label;
	}

	[SerializeField] protected AvatarShopPurchaseWindow m_root_window;
	[SerializeField] protected NeedItem[] m_need_items;

	///////////////////////////////////////////////////////////
	#region override
	///////////////////////////////////////////////////////////

	protected override bool updateItem()
    {
		AvatarShopList.Data data = m_root_window.GetSelectAvatarPartsData();
		// With no data in the window, the method returns false and the row is left as it is.
		if (data == null)
        {
			return false;
        }

		AvatarShopLineupSalesInfoList sales = data.info.sales_list[itemIndex];
		// Rows past the set's cost count are hidden. m_need_items needs at least
		// AVATAR_SHOP_SALES_MAX entries, and costs beyond that count are never shown.
		for (int i = 0; i < Const.AVATAR_SHOP_SALES_MAX; i++)
        {
			m_need_items[i].gameobject.SetActive(i < sales.sales.Length);
			if(m_need_items[i].gameobject.activeSelf)
            {
				RewardInfo need_item = new RewardInfo();

				int possession = 0;
				switch (sales.sales[i].pay_type)
				{
					case PAY_TYPE.GOLD:
						need_item.type = (int)REWARD_TYPE.GOLD;
						possession = TSingleton<GameMgr>.instance.User.gold;
						break;
					case PAY_TYPE.FP:
						need_item.type = (int)REWARD_TYPE.FP;
						possession = TSingleton<GameMgr>.instance.User.fp;
						break;
					case PAY_TYPE.COIN:
						need_item.type = (int)REWARD_TYPE.COIN;
						possession = TSingleton<GameMgr>.instance.TotalCoin;
						break;
					case PAY_TYPE.SECURE_COIN:
						// SECURE_COIN shows the coin icon but counts only User.coin, while COIN
						// counts TotalCoin.
						need_item.type = (int)REWARD_TYPE.COIN;
						possession = TSingleton<GameMgr>.instance.User.coin;
						break;
					case PAY_TYPE.ITEM:
						need_item.type = (int)REWARD_TYPE.ITEM;
						need_item.reward_typeid = sales.sales[i].pay_typeid;
						possession = TSingleton<ItemCache>.instance.GetHaveItemNumFromID(sales.sales[i].pay_typeid);
						break;
					// An unlisted pay type logs an error and keeps a default RewardInfo with 0
					// held.
					default:
						Dbg.LogError("設定されていない支払いタイプです");
						break;
				}
				

				m_need_items[i].reward_icon.setReward(need_item, false);
				// A price of 300 shows as x300.
				m_need_items[i].num_label.text = string.Format("x{0:D}", sales.sales[i].price);
				m_need_items[i].possession_label.text = StrTable.format(StrTable.MAIN_ID.AVATAR, 105, 0, possession);
			}	
		}

		return true;
    }
	#endregion
}
