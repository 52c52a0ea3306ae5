/*
 * Sends a buddy sell request to the server and hands the reply to whoever subscribed to
 * buddySellReceiveFunc. BuddySellSend sets isBusy, which blocks further sends until onBuddySell
 * clears it; onBuddySell then copies the reply into a BuddySellResult, raises the event and drops
 * every subscriber.
 */
using System;
using UnityEngine;

public static class BuddySellSender
{
	public struct BuddySellResult
	{
		public int buddy_num;
		public int get_gold;
		public int total_gold;
		public proto.DeckInfo[] decks;
	}

	public static event System.Action<BuddySellResult, proto.CommonReceiveData> buddySellReceiveFunc;

	private static bool isBusy = false;

	public static bool Initialize()
	{
		isBusy = false;
		buddySellReceiveFunc = null;
		return true;
	}

	public static void BuddySellSend(long[] uniqidList)
	{
		if (isBusy)
			return;
		if (uniqidList == null)
			return;
		if (uniqidList.Length == 0)
			return;

		proto.BuddySellSendData sendData = new proto.BuddySellSendData();
		sendData.uniqids = uniqidList;

		isBusy = true;
		proto_cl.ProtoMgr.instance.BuddySellSend(sendData);
	}

	public static void onBuddySell(proto.BuddySellReceiveData recvData, proto.CommonReceiveData common_recv)
	{
		isBusy = false;
		if (buddySellReceiveFunc != null)
		{
			BuddySellResult result = new BuddySellResult
			{
				buddy_num = recvData.buddy_num,
				get_gold = recvData.get_gold,
				total_gold = recvData.gold,
				decks = recvData.decks
			};

			buddySellReceiveFunc(result, common_recv);
		}
		
		// Cleared even when no one listened, so callers must subscribe again before each send.
		buddySellReceiveFunc = null;
	}
}
