/*
 * Caches the trade shop data from the server and sends shop list, lineup and purchase requests.
 * Each send sets isConnecting and, where one is given, stores a single pending callback; the
 * matching handler clears the flag, stores the response and hands the callback off once. The
 * lookups search the cached shops for a shop, for a lineup, or for how many of a lineup the owned
 * items can pay for. After a successful purchase, the cached shop list is replaced by the one in
 * the purchase response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using proto;
using proto_cl;

public class CardExchangeMgr : TSingleton<CardExchangeMgr>
{
	/// <summary>
	/// Pending callback of the last shop list request; a new request replaces one that is still
	/// pending.
	/// </summary>
	private Action m_callback;

	/// <summary>
	/// Pending result callback of the last purchase request.
	/// </summary>
	private Action<bool> m_ret_callback;

	public TradeShopShow2ReceiveData tradeShopShowData { get; private set; }

	public TradeShopBuy2ReceiveData tradeShopBuyData { get; private set; }

	public TRADE_SHOP_TAB_TYPE tabType { get; set; }

	public bool isConnecting { get; private set; }

	/// <summary>
	/// Returns the first shop with the given id, or null when nothing is cached or no shop matches.
	/// </summary>
	public TradeShopInfo2 IsShop(int shop_id)
	{
		if (tradeShopShowData == null)
		{
			return null;
		}
		if (tradeShopShowData.shops == null)
		{
			return null;
		}
		TradeShopInfo2[] shops = tradeShopShowData.shops;
		foreach (TradeShopInfo2 tradeShopInfo in shops)
		{
			if (tradeShopInfo.trade_shopid == shop_id)
			{
				return tradeShopInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches all cached shops in order and returns the first lineup with the id.
	/// </summary>
	public TradeShopLineupInfo2 IsStock(int lineup_id)
	{
		if (tradeShopShowData == null)
		{
			return null;
		}
		if (tradeShopShowData.shops == null)
		{
			return null;
		}
		TradeShopInfo2[] shops = tradeShopShowData.shops;
		foreach (TradeShopInfo2 tradeShopInfo in shops)
		{
			TradeShopLineupInfo2 tradeShopLineupInfo = IsStock(tradeShopInfo, lineup_id);
			if (tradeShopLineupInfo != null)
			{
				return tradeShopLineupInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Expects shop.lineups to be non-null; returns null when no lineup has the id.
	/// </summary>
	public TradeShopLineupInfo2 IsStock(TradeShopInfo2 shop, int lineup_id)
	{
		TradeShopLineupInfo2[] lineups = shop.lineups;
		foreach (TradeShopLineupInfo2 tradeShopLineupInfo2 in lineups)
		{
			if (tradeShopLineupInfo2.lineupid == lineup_id)
			{
				return tradeShopLineupInfo2;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns 0 when there is no data, no matching lineup, or no price matched by an owned entry
	/// of the same type and id. A price with num 0 or below is skipped.
	/// </summary>
	public int GetCanExchangeMaxNum(int lineup_id)
	{
		if (tradeShopShowData == null)
		{
			return 0;
		}
		if (tradeShopShowData.shops == null)
		{
			return 0;
		}
		int maxNum = 0;
		bool found = false;
		TradeShopInfo2[] shops = tradeShopShowData.shops;
		foreach (TradeShopInfo2 tradeShopInfo in shops)
		{
			for (int j = 0; j < tradeShopInfo.lineups.Length; j++)
			{
				if (tradeShopInfo.lineups[j].lineupid != lineup_id)
				{
					continue;
				}
				for (int k = 0; k < tradeShopInfo.lineups[j].prices.Length; k++)
				{
					for (int l = 0; l < tradeShopInfo.owns.Length; l++)
					{
						if (tradeShopInfo.lineups[j].prices[k].type == tradeShopInfo.owns[l].type && tradeShopInfo.lineups[j].prices[k].id == tradeShopInfo.owns[l].id && tradeShopInfo.lineups[j].prices[k].num > 0)
						{
							// Integer division: owning 25 against a price of 10 affords 2.
							int affordNum = tradeShopInfo.owns[l].num / tradeShopInfo.lineups[j].prices[k].num;
							// The smallest count over all prices is kept, since each price must be
							// paid. The first matching price sets the value, and later prices can
							// only lower it.
							if (!found || affordNum < maxNum)
							{
								// A stock_remain_num of 0 or below sets no limit. With 2
								// affordable, stock 5 gives 2 and stock 1 gives 1.
								int stockNum = (tradeShopInfo.lineups[j].stock_remain_num <= 0) ? affordNum : tradeShopInfo.lineups[j].stock_remain_num;
								maxNum = Mathf.Min(affordNum, stockNum);
								found = true;
							}
						}
					}
				}
			}
		}
		// Capped at 999, whatever the owned and stock counts are.
		return Mathf.Min(maxNum, 999);
	}

	public void TradeShopShow2Send(Action callback_ = null)
	{
		isConnecting = true;
		m_callback = callback_;
		TradeShopShow2SendData trade_shop = new TradeShopShow2SendData();
		ProtoMgr.instance.TradeShopShow2Send(trade_shop);
	}

	public void onTradeShopShow2(ref TradeShopShow2ReceiveData recv, CommonReceiveData common)
	{
		isConnecting = false;
		// The response is stored even on failure, and the callback still runs.
		tradeShopShowData = recv;
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
		// Cleared before invoking, so the callback can start a new request and store its own
		// callback.
		Action action = m_callback;
		m_callback = null;
		action?.Invoke();
	}

	/// <summary>
	/// Sends without setting isConnecting; the result arrives in onTradeShopLineupShow.
	/// </summary>
	public void TradeShopLineupShowSend(int shop_id)
	{
		TradeShopLineupShowSendData tradeShopLineupShowSendData = new TradeShopLineupShowSendData();
		tradeShopLineupShowSendData.trade_shopid = shop_id;
		TradeShopLineupShowSendData trade_shop_lineup = tradeShopLineupShowSendData;
		ProtoMgr.instance.TradeShopLineupShowSend(trade_shop_lineup);
	}

	/// <summary>
	/// The lineups of the shop asked for are current again: the shops are fetched and the scene opens that shop.
	/// </summary>
	public void onTradeShopLineupShow(CommonReceiveData common)
	{
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}
		TradeShopShow2Send(TSceneBaseBehaviourSingleton<CardExchange>.Instance.OpenHowToGetShop);
	}

	public void TradeShopBuy2Send(int _lineupid, List<long> _uniqids, int _num, Action<bool> ret_callback)
	{
		isConnecting = true;
		m_ret_callback = ret_callback;
		TradeShopBuy2SendData tradeShopBuy2SendData = new TradeShopBuy2SendData();
		tradeShopBuy2SendData.lineupid = _lineupid;
		TradeShopBuy2SendData tradeShopBuy2SendData2 = tradeShopBuy2SendData;
		long[] uniqids;
		// A null list is sent as null uniqids, not as an empty array.
		if (_uniqids != null)
		{
			List<long> list = _uniqids;
			uniqids = list.ToArray();
		}
		else
		{
			uniqids = null;
		}
		tradeShopBuy2SendData2.uniqids = uniqids;
		tradeShopBuy2SendData.num = _num;
		TradeShopBuy2SendData trade_buy = tradeShopBuy2SendData;
		ProtoMgr.instance.TradeShopBuy2Send(trade_buy);
	}

	public void onTradeShopBuy2(ref TradeShopBuy2ReceiveData recv, CommonReceiveData common)
	{
		isConnecting = false;
		tradeShopBuyData = recv;
		if (common.res_code < 0)
		{
			TSingleton<DialogMgr>.Instance.openErrorDialogDefault(ref common, DialogMgr.ERROR_DIALOG_CB.CLOSE);
		}
		else
		{
			// Only on success are the cached shops, the user's card counts and any returned decks
			// updated; this step expects tradeShopShowData to be loaded already.
			tradeShopShowData.shops = recv.shops;
			UserInfo userInfo = TSingleton<GameMgr>.Instance.user_info;
			userInfo.card_num = recv.user.card_num;
			userInfo.card_container_num = recv.user.card_container_num;
			if (recv.decks != null)
			{
				DeckInfo[] decks = recv.decks;
				foreach (DeckInfo deckInfo in decks)
				{
					TSingleton<CardMgr>.Instance.SetDeckInfo(deckInfo);
				}
			}
		}
		Action<bool> action = m_ret_callback;
		m_ret_callback = null;
		// Reports true only for res_code 0: a positive code shows no error dialog and updates the
		// data, yet the callback receives false.
		action?.Invoke(common.res_code == 0);
	}
}
