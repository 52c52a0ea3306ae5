/*
 * Sends a sphere sell request and passes the reply, as a SphrSellResult, to subscribers of
 * sphrSellReceiveFunc. isBusy blocks new sends from SphrSellSend until onSphrSell clears it; that
 * handler raises the event once and then removes every subscriber, so each sell needs a fresh
 * subscription.
 */
using System;
using UnityEngine;

public static class SphrSellSender
{
	public struct SphrSellResult
	{
		public int sphr_num;
		public int get_gold;
		public int total_gold;
		public proto.DeckInfo[] decks;
	}

	public static event System.Action<SphrSellResult, proto.CommonReceiveData> sphrSellReceiveFunc;

	private static bool isBusy = false;

	public static bool Initialize()
	{
		isBusy = false;
		sphrSellReceiveFunc = null;
		return true;
	}

	public static void SphrSellSend(long[] uniqidList)
	{
		if (isBusy)
			return;
		if (uniqidList == null)
			return;
		if (uniqidList.Length == 0)
			return;

		// Set after validation, so rejected input never leaves the sender busy.
		isBusy = true;

		proto.SphrSellSendData sendData = new proto.SphrSellSendData();
		sendData.uniqids = uniqidList;

		proto_cl.ProtoMgr.instance.SphrSellSend(sendData);
	}

	public static void onSphrSell(proto.SphrSellReceiveData recvData, proto.CommonReceiveData common_recv)
	{
		isBusy = false;

		if (sphrSellReceiveFunc != null)
			sphrSellReceiveFunc(new SphrSellResult
				{
				sphr_num = recvData.sphr_num,
					get_gold = recvData.get_gold,
					total_gold = recvData.gold,
					decks = recvData.decks
				}, common_recv);
			
			sphrSellReceiveFunc = null;
	}
}
