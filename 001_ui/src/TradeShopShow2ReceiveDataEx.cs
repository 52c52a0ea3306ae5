/*
 * Returns the cached shops whose tab_type matches the tab selected in CardExchangeMgr, as a new
 * array; null when there is no data or no shop list.
 */
using System;
using proto;

internal static class TradeShopShow2ReceiveDataEx
{
	public static TradeShopInfo2[] GetCurrentShowInfos(this TradeShopShow2ReceiveData self)
	{
		if (self == null)
		{
			return null;
		}
		if (self.shops == null)
		{
			return null;
		}
		TRADE_SHOP_TAB_TYPE tab = TSingleton<CardExchangeMgr>.Instance.tabType;
		return Array.FindAll(self.shops, (TradeShopInfo2 shop) => shop.tab_type == (int)tab);
	}
}
