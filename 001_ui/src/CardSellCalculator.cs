/*
 * Adds up the gold a selection of cards, spheres or buddies would sell for. Each id is resolved to
 * the owned item's info, then to that item's CSV row, whose sell value is added; ids that resolve
 * to nothing add zero.
 */
using System;
using UnityEngine;

public static class CardSellCalculator
{
	public enum ListType
	{
		Card,
		Sphere,
		Buddy,
	}
	/// <summary>
	/// no_list is read in step with sell_cards only for Card, so there it must be at least as long;
	/// a null or empty sell_cards gives 0.
	/// </summary>
	public static int CalcSellPrice(long[] sell_cards, int[] no_list, ListType type)
	{
		if (sell_cards == null)
			return 0;

		if (sell_cards.Length == 0)
			return 0;

		int retValue = 0;

		switch (type)
		{
		case ListType.Card:
			CardDataContainer cardData = TSingleton<CardDataContainer>.instance;

			for (int i = 0, len = sell_cards.Length; i < len; ++i)
			{
				proto.CardInfo ci = CardUtility.GetCardInfoFromID(sell_cards[i], no_list[i]);
				if (ci == null)
					continue;
				CardCsvData data = cardData.getCardCsvData(ci.cardid);
				if (data == null)
					continue;
				
				retValue += data.sell;
			}
			break;

		case ListType.Sphere:
			SphrContainer cphrData = TSingleton<SphrContainer>.instance;

			for (int i = 0, len = sell_cards.Length; i < len; ++i)
			{
				// A linear search of the owned sphere array runs once per selected id.
				proto.SphrInfo si = Array.Find(TSingleton<CardMgr>.instance.cardshow_data.sphr_array, (x) => x.uniqid == sell_cards[i]);
				if (si == null)
					continue;
				SphrCsvData data = cphrData.getData(si.sphrid);
				if (data == null)
					continue;

				retValue += data.sell_gold;
			}
			break;

		case ListType.Buddy:
			BuddyDataContainer buddyData = TSingleton<BuddyDataContainer>.instance;

			for (int i = 0, len = sell_cards.Length; i < len; ++i)
			{
				proto.BuddyInfo si = Array.Find(TSingleton<CardMgr>.instance.cardshow_data.buddy_array, (x) => x.uniqid == sell_cards[i]);
				if (si == null)
					continue;
				BuddyCsvData data = buddyData.getBuddyCsvData(si.buddyid);
				if (data == null)
					continue;

				retValue += data.sell;
			}
			break;
		}

		return retValue;
	}
}
