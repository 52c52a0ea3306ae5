/*
 * Sends a card sell request through one of two protocol messages, chosen by view mode, and reports
 * either reply through the single one-shot cardSellReceiveFunc event. isBusy blocks sends until
 * one of the two receive handlers clears it; each handler fills a CardSellResult, with warehouse
 * replies flagged is_warehouse and carrying no decks, and then drops every subscriber.
 */
using System;
using UnityEngine;
using card_inve;

public static class CardSellSender
{
	public struct CardSellResult
	{
		public bool is_warehouse;
		public int card_num;
		public int get_gold;
		public int total_gold;
		public proto.DeckInfo[] decks;
	}

	public static event System.Action<CardSellResult, proto.CommonReceiveData> cardSellReceiveFunc;

	private static bool isBusy = false;

	public static bool Initialize()
	{
		isBusy = false;
		cardSellReceiveFunc = null;
		return true;
	}

	public static void CardSellSend(long[] uniqidList, int[] noList, InventoryViewMode mode)
	{
		if (isBusy)
			return;
		if (uniqidList == null || noList == null)
			return;
		// Only both arrays empty is rejected; one empty array with the other filled still sends.
		if (uniqidList.Length == 0 && noList.Length == 0)
			return;

		isBusy = true;

		switch (mode)
		{
		case InventoryViewMode.Warehouse:
			// The warehouse message carries only the uniqids; noList is not sent.
			proto.CardContainerSellSendData contData = new proto.CardContainerSellSendData();
			contData.uniqids = uniqidList;
			proto_cl.ProtoMgr.instance.CardContainerSellSend(contData);
			break;

		default:
			proto.CardSellSendData sendData = new proto.CardSellSendData();
			sendData.uniqids = uniqidList;
			sendData.cardids = noList;
			proto_cl.ProtoMgr.instance.CardSellSend(sendData);
			break;
		}
	}

	public static void OnCardSellReceive(proto.CardSellReceiveData recvData, proto.CommonReceiveData common_recv)
	{
		isBusy = false;

		if (cardSellReceiveFunc != null)
			cardSellReceiveFunc(new CardSellResult
			{
				is_warehouse = false,
				card_num = recvData.card_num,
				get_gold = recvData.get_gold,
				total_gold = recvData.gold,
				decks = recvData.decks
			}, common_recv);
		
		cardSellReceiveFunc = null;
	}

	public static void OnCardSellReceive(proto.CardContainerSellReceiveData recvData, proto.CommonReceiveData common_recv)
	{
		isBusy = false;

		if (cardSellReceiveFunc != null)
			cardSellReceiveFunc(new CardSellResult
				{
					is_warehouse = true,
				card_num = recvData.card_container_num,
					get_gold = recvData.get_gold,
					total_gold = recvData.gold,
					decks = null
				}, common_recv);
			
			// Runs whether or not anyone listened, so each sell needs a new subscription.
			cardSellReceiveFunc = null;
	}
}
