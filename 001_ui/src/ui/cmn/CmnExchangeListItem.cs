/*
 * A row of the exchange window's material list, showing one price entry of the selected lineup and
 * whether the owned amount covers it. updateItem reads the lineup and BuyNum from the parent
 * window and finds the owned entries that match the price's type and id. It then writes the name
 * and the required total through SetNeedItemString or SetNeedCoinString, chosen by the shop type,
 * or by the price type for MULTI shops.
 */
using UnityEngine;
using ui.common;

namespace ui.cmn
{
	public class CmnExchangeListItem : DynamicListItem
	{
		[SerializeField] private UILabel itemText;

		[SerializeField] private UILabel numText;

		[SerializeField] private CmnExchangeConfirmWindow parentWindow;

		protected override bool updateItem()
		{
			proto.TradeShopLineupInfo2 selectTradeShopLinupInfo = parentWindow.SelectTradeShopLinupInfo;
			if (selectTradeShopLinupInfo == null)
			{
				return false;
			}
			proto.TradeShopInfo2 trade_shop = TSceneBaseBehaviourSingleton<CardExchange>.manager._cardExchangeInfo.trade_shop;
			int buyNum = parentWindow.BuyNum;
			// The labels are cleared first, so a row with no matching owned entry, or one in a
			// CARD shop, stays blank.
			itemText.text = string.Empty;
			numText.text = string.Empty;
			if (base.index >= selectTradeShopLinupInfo.prices.Length)
			{
				return false;
			}
			for (int i = 0; i < trade_shop.owns.Length; i++)
			{
				if (selectTradeShopLinupInfo.prices[base.index].type != trade_shop.owns[i].type || selectTradeShopLinupInfo.prices[base.index].id != trade_shop.owns[i].id)
				{
					continue;
				}
				// The required total scales with the set count. For example, a price of 4 with
				// BuyNum 2 needs 8, and owning exactly 8 is enough.
				bool canAfford = trade_shop.owns[i].num >= selectTradeShopLinupInfo.prices[base.index].num * buyNum;
				switch ((TRADE_SHOP_TYPE)trade_shop.shop_type)
				{
				case TRADE_SHOP_TYPE.CARD:
					break;
				case TRADE_SHOP_TYPE.ITEM:
					SetNeedItemString(selectTradeShopLinupInfo.prices[base.index], canAfford);
					break;
				case TRADE_SHOP_TYPE.SECURE_COIN:
					SetNeedCoinString(selectTradeShopLinupInfo.prices[base.index], canAfford);
					break;
				case TRADE_SHOP_TYPE.MULTI:
					// Price types other than the three listed leave the row blank.
					switch (selectTradeShopLinupInfo.prices[base.index].type)
					{
					case 3:
					case 6:
						SetNeedCoinString(selectTradeShopLinupInfo.prices[base.index], canAfford);
						break;
					case 4:
						SetNeedItemString(selectTradeShopLinupInfo.prices[base.index], canAfford);
						break;
					}
					break;
				}
			}
			return true;
		}

		private void SetNeedItemString(proto.TradeShopPointInfo priceInfo, bool can_exchange)
		{
			// A reward record is built only so Reward.getName can look up the item's display name.
			proto.RewardInfo rewardInfo = new proto.RewardInfo();
			rewardInfo.type = 8;
			rewardInfo.reward_typeid = priceInfo.id;
			itemText.text = StrTable.convTag((!can_exchange) ? StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, 6, Reward.getName(rewardInfo)) : Reward.getName(rewardInfo));
			// The amount text uses string id 5 when the amount is short and id 4 otherwise, and
			// both are given the price times BuyNum. The name is wrapped in id 6 only when short.
			numText.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, (!can_exchange) ? 5 : 4, priceInfo.num * parentWindow.BuyNum));
		}

		private void SetNeedCoinString(proto.TradeShopPointInfo priceInfo, bool can_exchange)
		{
			// The name here is a fixed common string, wrapped in id 6 when short, the same way as
			// for items.
			itemText.text = StrTable.convTag((!can_exchange) ? StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, 6, StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 3)) : StrTable.getString(StrTable.MAIN_ID.COMMON, 20, 3));
			numText.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.CARD_EXCAHGE, 30, (!can_exchange) ? 5 : 4, priceInfo.num * parentWindow.BuyNum));
		}
	}
}
